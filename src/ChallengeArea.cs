/*
 * Runs a locked wave fight. Entering the trigger closes the gates and spawns the first wave, and
 * Update spawns each later wave once the live enemy count falls to the previous wave's
 * endwaveCount. When the last wave is fully cleared, the gates reopen and a per-scene flag is
 * saved, which makes Start disable the area on later loads. Enemies are pre-placed objects that
 * StartWave switches on.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChallangeAreaWave
{
    /// <summary>
    /// When live enemies fall to or below this count, the next wave starts; the last wave's value
    /// is forced to 0 at runtime.
    /// </summary>
    public int endwaveCount;
    public GameObject[] Enemies;
}

public class ChallengeArea : MonoBehaviour
{
    [SerializeField] public List<ChallangeAreaWave> waves = new List<ChallangeAreaWave>();
    [SerializeField] private Animator[] gates;
    [SerializeField] private AmbientMusicExtraLayer musicPlayer;
    public bool isActive;
    public bool isBeaten;
    /// <summary>
    /// Destroyed enemies read as null and are dropped at the start of each Update.
    /// </summary>
    private List<GameObject> activeEnemies = new List<GameObject>();
    /// <summary>
    /// Counts waves started, so waves[currentWaveIndex - 1] is the wave in play; it reaches
    /// waves.Count + 1 only after the last wave is cleared.
    /// </summary>
    private int currentWaveIndex;
    // Start is called before the first frame update
    void Start()
    {
        OpenAllGates();   
        // The key holds only the scene name, so every ChallengeArea in one scene shares one saved
        // flag.
        isBeaten = GameManager.instance.data.genericSaveBool.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_ChallengeArea");
        if (isBeaten)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for(int i = 0; i < activeEnemies.Count; i += 1)
        {
            if(activeEnemies[i] == null)
            {
                activeEnemies.RemoveAt(i);
            }
        }
        if (isActive)
        {
            if(currentWaveIndex > waves.Count)
            {
                OpenAllGates();
                isActive = false;
                isBeaten = true;
                if (!GameManager.instance.data.genericSaveBool.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_ChallengeArea")){
                    GameManager.instance.data.genericSaveBool.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_ChallengeArea");
                }
                else
                {
                    print("Challenge area in " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " has already been beaten. This is strange");
                }
                return;
            }

            // Trace with two waves. The trigger starts wave 0, setting the index to 1. When live
            // enemies drop to waves[0].endwaveCount, wave 1 starts; the index becomes 2, which
            // equals Count, so wave 1's endwaveCount is set to 0. When no enemies remain,
            // StartWave spawns nothing and raises the index to 3, so the next Update ends the
            // fight.
            if (activeEnemies.Count <= waves[currentWaveIndex - 1].endwaveCount)
            {
                StartWave();
                if(currentWaveIndex - 1 == waves.Count - 1)
                {
                    print("Last Wave");
                    waves[currentWaveIndex - 1].endwaveCount = 0;
                }
            }
            if (musicPlayer != null)
            {
                musicPlayer.isPlaying = true;
            }
        }
        else
        {
            if(musicPlayer != null)
            {
                musicPlayer.isPlaying = false;
            }
        }
    }

    void StartWave()
    {
        if (currentWaveIndex <= waves.Count-1)
        {
            for (int i = 0; i < waves[currentWaveIndex].Enemies.Length; i += 1)
            {
                waves[currentWaveIndex].Enemies[i].SetActive(true);
                activeEnemies.Add(waves[currentWaveIndex].Enemies[i]);
            }
        }
        currentWaveIndex += 1;
    }

    void CloseAllGates()
    {
        for (int i = 0; i < gates.Length; i+=1)
        {
            gates[i].SetBool("open", false);
        }
    }

    void OpenAllGates()
    {
        for (int i = 0; i < gates.Length; i += 1)
        {
            gates[i].SetBool("open", true);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player")) {
            if (!isBeaten)
            {
                if(currentWaveIndex == 0)
                {
                    isActive = true;
                    CloseAllGates();
                    StartWave();
                    // A single wave is also the last one, so it too must be fully cleared.
                    if (waves.Count == 1) waves[0].endwaveCount = 0;
                }
            }
        }
    }
}
