/*
 * Gives each test a fresh load of scene 1 with the static state reset and the saves kept in a
 * temporary folder, plus helpers that advance frames, press keys and read the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the start's scene 1 as the program does, the statics it relies on set first and the saves in a
/// temporary folder.
/// </summary>
public abstract class SceneTest : IDisposable {

    /// <summary>
    /// A new folder for each test instance, which Dispose removes with its contents.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Statics outlive each test, so they are set before the load; because the tests share them,
    /// parallel runs are turned off for the assembly.
    /// </summary>
    protected SceneTest() {
        Application.persistentDataPath = folder;
        Application.isMobilePlatform = false;
        Time.timeScale = 1;
        GameManager.isRunning = false;
        ColorManager.curCBTypeIndex = ColorManager.curPaletteIndex = ColorManager.curScreenColor = 0;
        LevelManager.level = LevelManager.levelMulti = LevelManager.hiCombo = LevelManager.totalKills = 0;
        LevelManager.totalTime = 0;
        Load(1);
    }

    public void Dispose() {
        Directory.Delete(folder, true);
    }

    protected static void Load(int scene) {
        Scenes.Register();
        SceneManager.LoadSceneAsync(scene);
        Wait(0);
    }

    // frames of 1/60 s, at least one
    protected static void Wait(float seconds) {
        // Rounded to whole frames: 0.3 s is 18 frames, and 0 still runs one frame.
        for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0; i--) Engine.Frame(1 / 60f);
    }

    protected static void Press(KeyCode key) {
        Input.keys.Add(key);
        Wait(0);
    }

    protected static T Find<T>() where T : Object {
        return Object.FindObjectOfType<T>();
    }

    protected static Color SpriteColor(Component c) {
        return c.GetComponentInChildren<SpriteRenderer>().color;
    }

    protected static string[] Entries(UIManager ui) {
        return ui.topScores.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
    }
}
