/*
 * Loads scenes through a loading scene, optionally wrapped in a fade to and from black.
 * LoadSceneThroughLoadScreen stores the target statically and opens the loading scene. That
 * scene's SceneLoader loads the target asynchronously with time frozen and updates a bar, then
 * unfreezes time and activates the target. LoadSceneWithFade instead spawns a persistent helper
 * that fades in a black overlay, takes the load-screen path, waits for the target to become
 * active, then fades out and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives the switch into the loading scene; it must be set before that scene's
    /// Start reads it.
    /// </summary>
    public static string sceneToLoad;

    [SerializeField]
    private Image loadBar;

    [SerializeField]
    private Animator littleLoadIcon;

    private void Start()
    {
        StartCoroutine(LoadSceneAsync());
    }

    IEnumerator LoadSceneAsync()
    {
        // Freezing time does not stall this coroutine, because all its waits run on real time or
        // frame ends.
        Time.timeScale = 0;
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneToLoad);
        // Activation replaces this scene and its coroutine, so it waits until time runs again.
        operation.allowSceneActivation = false;
        yield return new WaitForSecondsRealtime(0.5f);
        littleLoadIcon.SetBool("visible", true);
        // Progress holds at 0.9 while activation is held back.
        while (operation.progress < 0.9f)
        {
            loadBar.fillAmount = operation.progress;
            yield return new WaitForEndOfFrame();
        }

        littleLoadIcon.SetBool("visible", false);
        yield return new WaitForSecondsRealtime(0.5f);
        Time.timeScale = 1;
        operation.allowSceneActivation = true;
    }

    public static void LoadSceneThroughLoadScreen(string sceneName)
    {
        sceneToLoad = sceneName;
        SceneManager.LoadScene("LoadingScene");
    }

    /// <summary>
    /// Persists across scene loads, as its canvas does, so one coroutine can cover both fades
    /// around the switch.
    /// </summary>
    private class SceneLoaderFade : MonoBehaviour
    {
        public string sceneName;
        public float fadeTime;

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(Fade());
        }

        private void Update()
        {

        }

        private IEnumerator Fade()
        {
            float timer = Time.realtimeSinceStartup + fadeTime;
            GameObject specialFadeCanvas = new GameObject("specialFadeCanvas");
            Canvas thisCanvas = specialFadeCanvas.AddComponent<Canvas>();
            thisCanvas.sortingOrder = 1;
            thisCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            DontDestroyOnLoad(specialFadeCanvas);

            GameObject faderObj = Instantiate((GameObject)Resources.Load("BlackScreenImage"), specialFadeCanvas.transform);

            Image faderImage = faderObj.GetComponent<Image>();

            // Alpha is 1 minus the remaining share of fadeTime: with fadeTime 0.5 and 0.2 s left,
            // it is 0.6. Real time keeps the fade moving while timeScale is 0, and a fadeTime of 0
            // skips the loop.
            while (Time.realtimeSinceStartup < timer)
            {
                Color currentColor = faderImage.color;
                currentColor.a = 1 - ((timer - Time.realtimeSinceStartup) / fadeTime);
                faderImage.color = currentColor;
                yield return new WaitForEndOfFrame();
            }

            SceneLoader.LoadSceneThroughLoadScreen(sceneName);
            // The loading scene replaces this one at the end of the frame; waiting it out keeps a
            // reload of the current scene from ending the wait below at once.
            yield return null;
            // Scene names are compared case-insensitively.
            yield return new WaitUntil(() => SceneManager.GetActiveScene().name.ToLower() == sceneName.ToLower());
            // The loading scene froze time and resets it before the target scene activates.
            Time.timeScale = 1;
            yield return new WaitForEndOfFrame();
            timer = Time.realtimeSinceStartup + fadeTime;
            while (Time.realtimeSinceStartup < timer)
            {
                Color currentColor = faderImage.color;
                currentColor.a = (timer - Time.realtimeSinceStartup) / fadeTime;
                faderImage.color = currentColor;
                yield return new WaitForEndOfFrame();
            }

            Destroy(specialFadeCanvas);
            // Both objects were kept with DontDestroyOnLoad, so they persist until destroyed here.
            Destroy(gameObject);
        }

        private void OnDestroy()
        {

        }
    }

    /// <summary>
    /// Only creates the helper; the fade begins when the helper's Start runs, and the current scene
    /// keeps running until the load screen opens.
    /// </summary>
    public static void LoadSceneWithFade(string sceneName, float fadeTime)
    {
        SceneLoaderFade holdThing = new GameObject() { name = "SceneLoaderFaderThing" }.AddComponent<SceneLoaderFade>();
        holdThing.sceneName = sceneName;
        holdThing.fadeTime = fadeTime;
    }

    public static void LoadSceneWithStandardDelay(string sceneName)
    {
        LoadSceneWithFade(sceneName, 0.5f);
    }
}
