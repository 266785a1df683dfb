/*
 * Keeps one HUD alive across scene loads and copies the player's state onto it each GUI pass: the
 * health bar, the charge icons, and a currency counter that catches up to the real amount. It
 * shows item pickup notes and grants movement abilities when essential items are collected. It
 * also plays damage and heal animations when other code calls in. If the player or the canvas
 * camera goes missing, it looks them up again, so a newly loaded scene can supply fresh ones.
 */
using UnityEngine.Audio;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManagerPrototype : MonoBehaviour
{
    public Canvas canvas;
    public bool startFaded = true;

    public static UIManagerPrototype UIManInstance;

    public AudioSource UIAudioSource;

    #region Player
    [SerializeField]
    public PlayerControllerPrototype player;

    [SerializeField]
    private Slider healthBar;

    [SerializeField]
    public Animator healthAnim;

    [SerializeField]
    private Transform chargeHolder;

    [SerializeField]
    public Animator wheelAnim;

    [SerializeField]
    public ParticleSystem chargeParticle;

    [SerializeField]
    public ParticleSystem chargeParticleShoot;

    /// <summary>
    /// Displayed currency count; it lags behind the player's real amount and is counted up toward
    /// it in FixedUpdate.
    /// </summary>
    private int currencyByMyCount = 0;

    /// <summary>
    /// Last seen gap between the real amount and the displayed count, used to notice new pickups.
    /// </summary>
    private int currencyDifByMyCount = 0;

    /// <summary>
    /// Seconds since the gap last grew; counting up starts once this reaches 3.
    /// </summary>
    private float timeSinceCurrencyChange;

    [SerializeField]
    private Text currencyText;

    [SerializeField]
    private Text currencyDifText;

    #endregion
    #region Menu
    [Space(5f)]
    [Header("Menu")]
    public UISelectionTracker selectVisual;
    public Animator screenFade;
    #endregion

    #region Item Collect Note
    [Header("Item Collect Note")]
    public GameObject itemCollectNote;
    public Text itemCollectText;
    public Image itemCollectSprite;
    public AudioSource collectSoundSource;
    private Coroutine collectItemRoutine;

    #endregion

    #region Essential Item Collect
    [Header("Essential Item Collect")]
    public GameObject essentialItemNote;
    public Text essentialItemName;
    public Text essentialItemText;
    public Image essentialItemSprite;


    [SerializeField]
    private Sprite dashSprite;
    [SerializeField]
    private Sprite doublejumpSprite;
    [SerializeField]
    private Sprite walljumpSprite;
    #endregion

    [Header("Sound FX")]
    [SerializeField] private AudioClip healSound;

    void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; any later copy, such
        // as one placed in a reloaded scene, destroys itself before touching anything.
        if (UIManInstance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        UIManInstance = this;

        if (player == null)
        {
            player = PlayerControllerPrototype.protoPlayer;
        }

        if (player == null)
        {
            print("No player in scene. Very Very Bad");
        }

        if (startFaded)
        {
            screenFade.Play("visible");
        }

        if(canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }

    }

    void Update()
    {
        // This object outlives scenes, so the player and main camera of a newly loaded scene are
        // picked up here once the old ones are gone.
        if(player == null)
        {
            player = FindObjectOfType<PlayerControllerPrototype>();
        }

        if(canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }

    }

    #region Item Collect Note
    public void CollectItem(string name, Sprite image)
    {
        itemCollectText.text = "Collected " + name;
        itemCollectSprite.sprite = image;

        // A note still showing restarts its 3 seconds for the new item.
        if (collectItemRoutine != null)
        {
            StopCoroutine(collectItemRoutine);
        }
        collectItemRoutine = StartCoroutine(CollectItemEnum());
    }

    /// <summary>
    /// Opens the essential item panel, fills it for the given ability and sets the matching flag on
    /// the player. The panel stays open until EndEssentialItemCollect is called, and an item
    /// matching none of the three cases keeps the previous text and sprite.
    /// </summary>
    public void CollectEssentialItem(EssentialItem.EssentialItems item)
    {
        essentialItemNote.gameObject.SetActive(true);
        if (item == EssentialItem.EssentialItems.Dash)
        {
            essentialItemName.text = "Fast feet of speed.";
            essentialItemText.text = "press left click to go woooosh.";
            essentialItemSprite.sprite = dashSprite;
            player.hasDash = true;
        }

        if (item == EssentialItem.EssentialItems.DoubleJump)
        {
            essentialItemName.text = "Placeholder";
            essentialItemText.text = "o e o a a ting tang walla wala bing bang";
            essentialItemSprite.sprite = doublejumpSprite;
            player.hasDoubleJump = true;
        }

        if (item == EssentialItem.EssentialItems.WallJump)
        {
            essentialItemName.text = "Crab Claw";
            essentialItemText.text = "With claws of crab, hook onto walls and jump off of them. like a crab.";
            essentialItemSprite.sprite = walljumpSprite;
            player.hasWallJump = true;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so while Time.timeScale is 0 the note stays up until play
    /// resumes.
    /// </summary>
    IEnumerator CollectItemEnum()
    {
        itemCollectNote.SetActive(true);
        collectSoundSource.Play();
        yield return new WaitForSeconds(3f);
        itemCollectNote.SetActive(false);
    }
    public void EndEssentialItemCollect()
    {
        essentialItemNote.gameObject.SetActive(false);
    }
    #endregion

    void OnGUI()
    {
        // Nothing to show until Update has found a player again.
        if (player == null)
        {
            return;
        }
        // OnGUI can run several times per frame; the steps here only assign values, so repeated
        // calls in one frame give the same result.
        healthBar.value = player.health;

        // Needs at least maxCharge children under chargeHolder, each with an Animator. With charge
        // 2 and maxCharge 4, children 0 and 1 get Charge true and children 2 and 3 get false.
        for(int i = 0; i < player.maxCharge; i++)
        {
            chargeHolder.GetChild(i).GetComponent<Animator>().SetBool("Charge", (i < player.charge));
        }

        currencyText.text = currencyByMyCount.ToString();
        // Shows the amount still to be counted; a real amount of 50 with 30 displayed gives " +
        // 20".
        currencyDifText.text = " + " + ((player.currencyAmount - currencyByMyCount).ToString());
        // Only a growing gap restarts the 3 second wait, so a new pickup delays the count; a
        // shrinking gap, as during counting, just records the new value.
        if(currencyDifByMyCount != (player.currencyAmount - currencyByMyCount))
        {
            if(currencyDifByMyCount < (player.currencyAmount - currencyByMyCount))
            {
                timeSinceCurrencyChange = 0;
            }
            currencyDifByMyCount = (player.currencyAmount - currencyByMyCount);
        }
    
        if(player.currencyAmount == currencyByMyCount)
        {
            currencyDifText.gameObject.SetActive(false);
        }
        else
        {
            currencyDifText.gameObject.SetActive(true);
        }
    }

    void FixedUpdate()
    {
        if (player == null)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this timer advances once
        // per physics step.
        timeSinceCurrencyChange += Time.deltaTime;
        if(timeSinceCurrencyChange >= 3)
        {
            if(currencyByMyCount < player.currencyAmount)
            {
                // The step grows with the square of the time past 3 s, is at least 1 and never
                // exceeds the remaining gap. At 3.5 s the step is 0.25, raised to 1; at 5 s it is
                // 4; at 13 s it is 100, but with 30 left it adds 30. The count only moves upward.
                currencyByMyCount += Mathf.RoundToInt(Mathf.Clamp(Mathf.Pow(timeSinceCurrencyChange - 3, 2), 1, player.currencyAmount - currencyByMyCount));
            }
        }
    }

    #region UiAnims
    public void DamageUIAnim()
    {
        healthAnim.SetTrigger("hurt");

    }

    /// <summary>
    /// Pairs with HealUIAnimEnd. This call starts the wheel spin, the charge particles and the heal
    /// sound; the end call triggers the heal animation, stops the charge particles and plays the
    /// shoot burst.
    /// </summary>
    public void HealUIAnimStart()
    {
        wheelAnim.SetTrigger("SpinWheel");
        chargeParticle.Play();
        UIAudioSource.PlayOneShot(healSound);
    }

    public void HealUIAnimEnd()
    {
        healthAnim.SetTrigger("heal");
        chargeParticle.Stop();
        chargeParticleShoot.Play();

    }
    #endregion
}
