using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the save file holds. GameManager writes it with JsonUtility, so every field here is
/// a plain serializable one.
/// </summary>
[Serializable]
public class GameData
{
    // Keys of things that stay done: broken walls, opened doors, beaten challenges, dead enemies.
    public List<string> genericSaveBool = new List<string>();
    // Collected item names end in "_scene_" plus the build index; the image list runs parallel.
    public List<string> itemsCollected = new List<string>();
    public List<string> itemsCollectedImages = new List<string>();
    public int maxHP = 10;
    public int currency;
    // An empty door means the save was made on a bench.
    public string currentSaveScene;
    public string currentSaveDoor;
    public string lastDeathScene;
    public Vector3 lastDeathPosition;
    public bool hasDash;
    public bool hasDoubleJump;
    public bool hasWallJump;
    public bool completeTutorial;
}
