/*
 * Public wrappers that let UI buttons forward game start, quit, save, load and data clearing to
 * the GameManager singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIFunctions : MonoBehaviour
{
    public void StartGame()
    {
        GameManager.instance.StartGame();
    }

    public void QuitGame()
    {
        print("EndingPrototype");
        GameManager.instance.QuitGame();
    }

    public void SaveGame()
    {
        GameManager.instance.SaveGame();
    }
    public void LoadGame()
    {
        GameManager.instance.LoadGame();
    }

    public void ClearData()
    {
        GameManager.instance.ClearData();
        // Saving straight after clearing runs the cleared state through the same save call.
        SaveGame();
    }

    public void OpenTidetaleDiscord()
    {
        Application.OpenURL("https://discord.gg/example");
    }
}
