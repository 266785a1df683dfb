using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class DestroyPermanent : MonoBehaviour
{
    public string myName;
    public bool useGameobjectName;
    private string uniqueName;
    private bool savedNow;
    // Start is called before the first frame update
    void Start()
    {
        if(useGameobjectName) {
            myName = gameObject.name;
        }
        // The key includes the scene name so that equal names in different scenes are kept apart.
        uniqueName = myName + "_" + SceneManager.GetActiveScene().name;
        if(GameManager.instance.data.genericSaveBool.Contains(uniqueName)) {
            Destroy(gameObject);
        }
        // Subscribed on a static event; SceneChange removes it once this object is gone.
        SceneManager.activeSceneChanged += SceneChange;
    }

    public void SceneChange(Scene current, Scene next) {
        // A record made by unloading the scene is cleared at the scene change, once.
        if(savedNow && GameManager.instance.data.genericSaveBool.Contains(uniqueName)) {
            GameManager.instance.data.genericSaveBool.Remove(uniqueName);
            savedNow = false;
        }
        if(this == null) {
            SceneManager.activeSceneChanged -= SceneChange;
        }
    }

    void OnDestroy() {
        print("RAW SAUCE");
        // Any destruction records the key, including unloading when the scene changes; only
        // the unloading one (its scene no longer loaded) is marked to be cleared.
        if(!GameManager.instance.data.genericSaveBool.Contains(uniqueName)) {
            print("NO KETCHUP");
            savedNow = !gameObject.scene.isLoaded;
            GameManager.instance.data.genericSaveBool.Add(uniqueName);
        }
    }
}
