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
        // Subscribed on a static event; the handler keeps running after this object is gone.
        SceneManager.activeSceneChanged += SceneChange;
    }

    public void SceneChange(Scene current, Scene next) {
        // A destruction recorded during this scene is cleared at the next scene change.
        if(savedNow && GameManager.instance.data.genericSaveBool.Contains(uniqueName)) {
            GameManager.instance.data.genericSaveBool.Remove(uniqueName);
        }
    }

    void OnDestroy() {
        print("RAW SAUCE");
        // Any destruction records the key, including unloading when the scene changes.
        if(!GameManager.instance.data.genericSaveBool.Contains(uniqueName)) {
            print("NO KETCHUP");
            savedNow = true;
            GameManager.instance.data.genericSaveBool.Add(uniqueName);
        }
    }
}
