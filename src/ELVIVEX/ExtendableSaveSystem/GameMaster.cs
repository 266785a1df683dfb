/*
 * Button-facing wrappers that save and load through the SaveMaster on the same object, using one
 * fixed folder, name and extension.
 */
using UnityEngine;

namespace ELVIVEX.ExtendableSaveSystem
{
    [RequireComponent(typeof(SaveMaster))]
    public class GameMaster : MonoBehaviour
    {
        public void SaveGame()
        {
            GetComponent<SaveMaster>().Save("Assets/Saves/", "save", ".data");
            Debug.Log("Game saved");
        }

        public void LoadGame()
        {
            GetComponent<SaveMaster>().Load("Assets/Saves/", "save", ".data");
            Debug.Log("Game loaded");
        }
    }
}
