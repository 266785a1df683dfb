using System.IO;
using UnityEngine;

/// <summary>
/// Holds the save data across scene loads and writes it to a JSON file in persistentDataPath.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public GameData data = new GameData();

    // Scene a new game starts in, used while no scene has been saved yet.
    [SerializeField] private string firstScene;

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    private void Awake()
    {
        // Only the first instance survives scene loads; later ones destroy themselves.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SaveGame()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
    }

    public void LoadGame()
    {
        // Without a save file the current data is kept.
        if (File.Exists(SavePath))
        {
            data = JsonUtility.FromJson<GameData>(File.ReadAllText(SavePath));
        }
    }

    public void ClearData()
    {
        data = new GameData();
    }

    public void StartGame()
    {
        LoadGame();
        LoadSaveScene();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void OnPlayerDeath(Vector3 position, string scene)
    {
        // The player's SceneLoaded spawns the corpse here once this scene is entered again.
        data.lastDeathPosition = position;
        data.lastDeathScene = scene;
        SaveGame();
        LoadSaveScene();
    }

    /// <summary>
    /// Index of the first collected item whose name, less its "_scene_N" suffix, is itemName, so
    /// "key" finds "key_scene_2"; Mathf.Infinity when none is held. consume removes the item and
    /// its image.
    /// </summary>
    public float CheckIDOfItem(string itemName, bool consume)
    {
        for (int i = 0; i < data.itemsCollected.Count; i++)
        {
            string collected = data.itemsCollected[i];
            int suffix = collected.LastIndexOf("_scene_");
            if (suffix >= 0)
            {
                collected = collected.Remove(suffix);
            }
            if (collected == itemName)
            {
                if (consume)
                {
                    data.itemsCollected.RemoveAt(i);
                    if (i < data.itemsCollectedImages.Count)
                    {
                        data.itemsCollectedImages.RemoveAt(i);
                    }
                }
                return i;
            }
        }
        return Mathf.Infinity;
    }

    private void LoadSaveScene()
    {
        // The player's Init seats it on the bench (or at the door) once the saved scene is
        // active; with nothing saved yet the game begins at firstScene.
        if (string.IsNullOrEmpty(data.currentSaveScene))
        {
            SceneLoader.LoadSceneWithStandardDelay(firstScene);
        }
        else
        {
            SceneLoader.LoadSceneWithStandardDelay(data.currentSaveScene);
        }
    }
}
