/*
 * Fades a sibling AudioSource in from 0 at Start and on the player's EnterScene event, and out
 * from 1 on ExitScene; each trigger stops any running fade, so the latest one wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmbientAudioSource : MonoBehaviour
{
    private AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
        PlayerControllerPrototype.ExitScene.AddListener(SceneUnload);
        PlayerControllerPrototype.EnterScene.AddListener(SceneLoad);
        StopAllCoroutines();
        SceneLoad();
    }

    void SceneLoad()
    {
        StopAllCoroutines();
        source.volume = 0;
        StartCoroutine(VolumeChange(0.01f));
    }

    /// <summary>
    /// The first step runs before the loop because a start of exactly 0 or 1 would fail its test;
    /// at 0.01 per fixed step a full fade takes 100 steps.
    /// </summary>
    IEnumerator VolumeChange(float amountPerStep)
    {
        source.volume += amountPerStep;
        source.volume = Mathf.Clamp(source.volume, 0, 1);
        yield return new WaitForFixedUpdate();
        while (source.volume < 1 && source.volume > 0)
        {
            source.volume += amountPerStep;
            source.volume = Mathf.Clamp(source.volume, 0, 1);
            yield return new WaitForFixedUpdate();
        }
    }

    void SceneUnload()
    {
        StopAllCoroutines();
        source.volume = 1;
        StartCoroutine(VolumeChange(-0.01f));
    }

    void OnDestroy()
    {
        PlayerControllerPrototype.ExitScene.RemoveListener(SceneUnload);
        PlayerControllerPrototype.EnterScene.RemoveListener(SceneLoad);
    }
}
