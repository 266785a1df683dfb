/*
 * Shows one tutorial prompt at a time as the player progresses: get up after lying down five
 * seconds, jump until passing x 36, then attack until x 60. tutAlpha moves toward tutOn by frame
 * time and is applied to every child CanvasRenderer, and a new prompt starts only after the last
 * one has faded to 0.
 */
using UnityEngine;
using TMPro;

public class UITutorial : MonoBehaviour
{
    private CanvasRenderer[] rends;

    private float wakeTimer;

    private float tutAlpha;
    private bool tutOn;

    private bool inWalkTut;
    private bool inAttackTut;

    [SerializeField] UIInputImage inpImage;
    [SerializeField] TextMeshProUGUI tutorialText;

    PlayerStatesPrototype pState;
    void Start()
    {
        rends = GetComponentsInChildren<CanvasRenderer>(true);
        pState = PlayerControllerPrototype.protoPlayer.pState;

        // Players who have completed the tutorial never see it; the object is destroyed at start.
        if(GameManager.instance.data.completeTutorial)
            Destroy(gameObject);
    }

    void Update()
    {
        // Binding index for the prompt: 0 when not on a gamepad, 1 on a gamepad.
        int getInput = 0;
        if(PlayerInputReader.inputReader0.isGamepad)
        {
            getInput = 1;
        }

        if (pState.lyingDown)
        {
            wakeTimer += Time.deltaTime;
            if (wakeTimer >= 5f)
                tutOn = true;
            inpImage.DisplayInput(getInput == 1, PlayerInputReader.inputReader0.controls.Overworld.Interact.bindings[getInput].ToString());
            tutorialText.text = "To Get Up";
        }
        else
        {
            tutOn = false;
            if ((tutAlpha == 0 || inWalkTut))
            {
                inpImage.DisplayInput(getInput == 1, PlayerInputReader.inputReader0.controls.Overworld.Jump.bindings[getInput].ToString());
                tutorialText.text = "To Jump";
                tutOn = true;
                inWalkTut = true;
            }
            if (pState.transform.position.x > 36)
            {
                inWalkTut = false;
                // On the first frame past x 36 inWalkTut is cleared while alpha is above 0, so the
                // jump prompt fades out before this one starts.
                if (tutAlpha == 0 || inAttackTut)
                {
                    inpImage.DisplayInput(getInput == 1, PlayerInputReader.inputReader0.controls.Overworld.Attack.bindings[getInput].ToString());
                    tutorialText.text = "To Attack";
                    tutOn = true;
                    inAttackTut = true;
                    GameManager.instance.data.completeTutorial = true;
                }

                if (pState.transform.position.x > 60)
                {
                    tutOn = false;
                    // The object is destroyed only once the prompt has fully faded.
                    if (tutAlpha == 0)
                        Destroy(gameObject);
                }
            }
        }

        if (tutOn)
            tutAlpha += Time.deltaTime;
        else
            tutAlpha -= Time.deltaTime;

        // Clamping to 0..1 makes a full fade take one second of frame time.
        tutAlpha = Mathf.Clamp01(tutAlpha);

        SetTutAlpha(tutAlpha);
    }

    void SetTutAlpha(float a)
    {
        for (int i = 0; i < rends.Length; i++)
            rends[i].SetAlpha(a);
    }
}
