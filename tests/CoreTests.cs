/*
 * Tests game-wide code: GameData saving, loading and clearing through UIFunctions and GameManager,
 * the ExtendableSaveSystem putting a transform back, EnemyGenerator's text, and the static
 * transform and vector helpers. Each test starts from the fresh engine and temporary save folder
 * that EngineTest sets up. The save test goes through a full engine reset between saving and
 * loading, so only what reached the disk can carry the values across.
 */
using System.IO;
using ELVIVEX.ExtendableSaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests : EngineTest
{
    /// <summary>
    /// The tests reach the manager only through GameManager.instance, which the instantiated
    /// GameManager prefab is expected to provide. The UIFunctions object carries the save, load and
    /// clear calls.
    /// </summary>
    static UIFunctions NewGameManagerAndButtons()
    {
        Object.Instantiate(Resources.Load<GameObject>("GameManager"));
        return new GameObject("Buttons").AddComponent<UIFunctions>();
    }

    [Fact]
    public void J1_GameDataIsSavedLoadedClearedAndItemsFound()
    {
        UIFunctions ui = NewGameManagerAndButtons();
        GameData data = GameManager.instance.data;
        data.currency = 7;
        data.itemsCollected.Add("key_scene_2");
        data.itemsCollectedImages.Add("Placeholder");
        ui.SaveGame();

        // The reset drops every object, and the path is set again to the same folder afterwards,
        // as in EngineTest's constructor. The new manager then reads the file the first one wrote.
        EngineHost.Reset();
        EngineHost.PersistentDataPath = saveFolder;
        ui = NewGameManagerAndButtons();
        // A fresh manager starts at 0, so the 7 seen after LoadGame can only come from the file.
        Assert.Equal(0, GameManager.instance.data.currency);
        ui.LoadGame();
        Assert.Equal(7, GameManager.instance.data.currency);
        // The stored entry is "key_scene_2", and asking for "key" gives 0. An item never collected
        // gives Mathf.Infinity.
        Assert.Equal(0f, GameManager.instance.CheckIDOfItem("key", false));
        Assert.Equal(Mathf.Infinity, GameManager.instance.CheckIDOfItem("sword", false));
        // With true, the match is removed from both lists: the names and their images.
        GameManager.instance.CheckIDOfItem("key", true);
        Assert.Empty(GameManager.instance.data.itemsCollected);
        Assert.Empty(GameManager.instance.data.itemsCollectedImages);

        // After ClearData, a load gives back the starting currency of 0.
        ui.ClearData();
        ui.LoadGame();
        Assert.Equal(0, GameManager.instance.data.currency);
    }

    [Fact]
    public void J2_ExtendableSaveSystemPutsTransformsBack()
    {
        // The save system's files land in the working directory here, so the directory is pointed
        // at the test's folder and restored in finally even if an assert fails.
        string oldDirectory = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(saveFolder);
        try
        {
            GameMaster master = new GameObject("Master").AddComponent<GameMaster>();
            // Adding GameMaster is expected to bring a SaveMaster with it.
            Assert.NotNull(master.GetComponent<SaveMaster>());
            Transform box = new GameObject("Box").AddComponent<TransformSaver>().transform;
            box.position = new Vector3(1, 2, 0);
            box.rotation = Quaternion.Euler(0, 0, 30);
            box.localScale = new Vector3(2, 2, 1);
            master.SaveGame();

            box.position = Vector3.zero;
            box.rotation = Quaternion.identity;
            box.localScale = Vector3.one;
            master.LoadGame();
            Assert.True(new Vector3(1, 2, 0) == box.position);
            // The Euler z angle is compared to three decimal places, since the quaternion round
            // trip can leave a tiny error.
            Assert.Equal(30f, box.eulerAngles.z, 3);
            Assert.Equal(new Vector3(2, 2, 1), box.localScale);
        }
        finally
        {
            Directory.SetCurrentDirectory(oldDirectory);
        }
    }

    [Fact]
    public void J3_EnemyGeneratorWritesFiveLinesBoundedByComplexity()
    {
        GameObject go = new GameObject("Generator");
        Text output = new GameObject("Text").AddComponent<Text>();
        EnemyGenerator generator = go.AddComponent<EnemyGenerator>();
        Set(generator, "outputText", output);
        Set(generator, "complexity", 3);
        // Generation is random, so it runs 20 times, and each output must keep the same five-line
        // shape.
        for (int i = 0; i < 20; i++)
        {
            generator.GenerateEnemy();
            string[] lines = output.text.Split('\n');
            Assert.Equal(5, lines.Length);
            Assert.StartsWith(" To dodge ", lines[2]);
            // With complexity 3, the dodge line and the attack line may each hold one or two
            // comma-separated entries.
            Assert.InRange(lines[2].Split(',').Length, 1, 2);
            Assert.StartsWith("Attacks with ", lines[3]);
            Assert.InRange(lines[3].Split(',').Length, 1, 2);
        }
    }

    [Fact]
    public void J4_TransformHelpersFlipTurnAndMove()
    {
        Transform t = new GameObject("Mover").transform;
        // SetFlip(false) sets scale x to -1, and SetFlip(true) sets it back to 1.
        BoltExtensions.SetFlip(false, t);
        Assert.Equal(-1f, t.localScale.x);
        BoltExtensions.SetFlip(true, t);
        Assert.Equal(1f, t.localScale.x);

        Assert.True(BoltExtensions.GetFacingRight(t));
        BoltExtensions.SetLeftRight(false, t);
        Assert.False(BoltExtensions.GetFacingRight(t));
        BoltExtensions.FlipLeftRight(t);
        Assert.True(BoltExtensions.GetFacingRight(t));
        // A 180-degree turn about z also counts as facing left, so GetFacingRight reads the
        // rotation as well as the scale.
        t.rotation = Quaternion.Euler(0, 0, 180);
        Assert.False(BoltExtensions.GetFacingRight(t));
        t.rotation = Quaternion.identity;

        // SetFlipRotate with true turns the transform 180 degrees about y.
        BoltExtensions.SetFlipRotate(t, true);
        Assert.Equal(180f, t.localEulerAngles.y, 3);
        Assert.Equal(1, BoltExtensions.BoolAsPosOrNeg(true));
        Assert.Equal(-1, BoltExtensions.BoolAsPosOrNeg(false));

        t.rotation = Quaternion.identity;
        t.position = Vector3.zero;
        // A speed of 10 moves the transform by 0.2 along x, a fiftieth of the speed.
        BoltExtensions.MoveForward(10, t, true);
        Assert.True(new Vector3(0.2f, 0, 0) == t.position);
        // Without the scaling flag, the vector (0, 3) moves the transform by all of its 3 units.
        BoltExtensions.MoveDirection(new Vector2(0, 3), t, false, false);
        Assert.True(new Vector3(0.2f, 3, 0) == t.position);
        // With the extra 2 and true, y rises by exactly 2 more, from 3 to 5. The direction's
        // length of 3 therefore does not scale this step.
        BoltExtensions.MoveDirection(new Vector2(0, 3), 2, t, false, true);
        Assert.True(new Vector3(0.2f, 5, 0) == t.position);

        // Turning from forward to left about the up axis measures 90 degrees, to two decimal
        // places.
        Assert.Equal(90f, CustomStaticMethods.GetAngleAroundAxis(Vector3.forward, Vector3.up, Vector3.left), 2);
        // (1, 1, 0) lies on the up side, so it points in the up direction; down is opposite and
        // does not.
        Assert.True(CustomStaticMethods.VectorPointsInDirection(Vector3.up, new Vector3(1, 1, 0)));
        Assert.False(CustomStaticMethods.VectorPointsInDirection(Vector3.up, Vector3.down));
    }
}
