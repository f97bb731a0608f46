/*
 * Exercises the game's features one at a time on the scene 1 that the SceneTest base loads after
 * it resets the shared statics. Each test calls the game's public members or fills the Input stub,
 * advances time with Wait in frames of 1/60 s, and then asserts on scene objects, statics, saves
 * and files. Timed checks use ranges or a few spare frames because time moves a whole frame at a
 * time: Wait(0.75f) is 45 frames and Wait(2.05f) is 123.
 */
using System;
using System.IO;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each thing the game does, through the scene the start loads.
/// </summary>
public class GameTests : SceneTest {

    [Fact]
    public void ShieldGrowsInAndResetsWhenDespawned() {
        Find<SpawnManager>().SpawnShield();
        Transform shield = Find<ActivateShield>().transform;
        Assert.Equal(0, shield.localScale.x);
        // 45 frames; the range below allows for the grow not landing on exactly 1.
        Wait(0.75f);
        Assert.InRange(shield.localScale.x, 0.95f, 1f);
        // The despawn must put the scale back to zero, so the pooled shield grows in again on its
        // next spawn.
        SpawnManager.DespawnTransform("Shield", shield);
        Assert.Equal(Vector3.zero, shield.localScale);
    }

    [Fact]
    public void ShakePushesEnemiesAwayMovesTheCameraAndPutsItBack() {
        Assert.Equal(Camera.main.orthographicSize, CameraManager.camSize);
        // A copy of the enemy placed at x = 2, so the push shows as its x growing.
        GameObject enemy = Object.Instantiate(Find<SpawnManager>().enemy.gameObject);
        enemy.transform.position = new Vector3(2, 0, 0);
        ParticleSystem ripple = GameObject.Find("Ripple").GetComponent<ParticleSystem>();
        Vector3 home = Camera.main.transform.position;

        // Read as 0.5 s of shake at most 0.3 off centre; the enemy's speed must be 2.5 on the same
        // frame as the call.
        Find<CameraManager>().StartShake(0.5f, 0.3f);
        Assert.True(CameraManager.isShaking && ripple.isPlaying);
        Assert.Equal(2.5f, enemy.GetComponent<Move>().speed);
        for (int i = 0; i < 20; i++) {
            Wait(0);
            Assert.True(Math.Abs(Camera.main.transform.position.x) <= 0.3f && Math.Abs(Camera.main.transform.position.y) <= 0.3f);
        }
        Assert.True(enemy.transform.position.x > 2);
        // 30 more frames make 50 in all, past the 0.5 s, so the camera must be back exactly at
        // home.
        Wait(0.5f);
        Assert.Equal(home, Camera.main.transform.position);
        Assert.False(CameraManager.isShaking || ripple.isPlaying);

        CameraManager.ChangeBGColor(new Color(1, 0, 0));
        Assert.Equal(new Color(1, 0, 0), Camera.main.backgroundColor);
    }

    [Fact]
    public void SpaceTogglesTheDifferenceAndTabStepsTheMode() {
        ColorBlindFilter filter = Find<ColorBlindFilter>();
        Press(KeyCode.Space);
        Assert.True(filter.showDifference);
        // Press runs one frame with the key down; Tab from the mode the scene starts in must give
        // Protanopia.
        Press(KeyCode.Tab);
        Assert.Equal(ColorBlindMode.Protanopia, filter.mode);
    }

    [Fact]
    public void SwitchPaletteFadesTheBackgroundAndRecoloursEnemiesAndPickup() {
        SpawnManager spawn = Find<SpawnManager>();
        spawn.ResetPickupColorList();
        spawn.SpawnEnemy();
        spawn.SpawnPickup();

        Find<ColorManager>().SwitchPalette();
        Assert.Equal(1, ColorManager.curPaletteIndex);
        // Type 0 and palette 1, since the base reset both indices to 0 and SwitchPalette stepped
        // once.
        Color[] colors = Find<ColorManager>().cbPalettesList[0].palettes[1].colors;
        Wait(0.3f);
        Assert.Equal(colors[ColorManager.curScreenColor], Camera.main.backgroundColor);
        // 15 more frames, 33 in all, for each enemy and the pickup to show the colour at its own
        // colorIndex.
        Wait(0.25f);
        // FindGameObjectWithTag gives one pickup, so only one of the two spawned pickups is
        // checked.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy").Append(GameObject.FindGameObjectWithTag("Pickup"))) {
            Assert.Equal(colors[go.GetComponent<Contact>().colorIndex], SpriteColor(go.transform));
        }
    }

    [Fact]
    public void AudioClipSavesAndLoadsWithEasySave() {
        float[] samples = { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f };
        AudioClip clip = AudioClip.Create("beep", 3, 2, 8000, false);
        clip.SetData(samples, 0);
        ES2.Save(clip, "clip");

        AudioClip loaded = ES2.Load<AudioClip>("clip");
        Assert.Equal(("beep", 3, 2, 8000), (loaded.name, loaded.samples, loaded.channels, loaded.frequency));
        float[] data = new float[6];
        loaded.GetData(data, 0);
        Assert.Equal(samples, data);
    }

    [Fact]
    public void ReplayLineRecordsSegmentsDrawsThemAndClears() {
        ReplayLine line = Find<ReplayLine>();
        GameManager.isRunning = true;
        line.InitLine();
        // One frame per position; the repeated 200 must add no point, which leaves 3 points in the
        // first segment.
        foreach (float x in new[] { 100f, 200f, 200f, 300f }) {
            Input.mousePosition = new Vector3(x, 500, 0);
            Wait(0);
        }
        // The new segment must start at the first segment's last point, so with 400 it holds 2
        // points.
        line.CreateNewSeg();
        Input.mousePosition = new Vector3(400, 500, 0);
        Wait(0);
        GameManager.isRunning = false;

        line.EndLine();
        LineRenderer[] renderers = line.transform.Cast<Transform>().Select(t => t.GetComponent<LineRenderer>()).ToArray();
        Assert.Equal(new[] { 3, 2 }, renderers.Select(r => r.numPositions));
        Assert.Equal(renderers[0].positions[2], renderers[1].positions[0]);
        Assert.False(Cursor.visible);
        // 123 frames: by then the replay has started, the cursor is back and the line is nearly
        // full size.
        Wait(2.05f);
        Assert.True(Cursor.visible && line.isReplaying);
        Assert.InRange(line.transform.localScale.x, 0.95f, 1f);

        UIManager ui = Find<UIManager>();
        ui.gameOverPanel.SetActive(true);
        ui.titlePanel.SetActive(false);
        line.DestroyLines();
        Wait(0);
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Assert.False(line.isReplaying || ui.gameOverPanel.activeSelf);
        Assert.True(ui.titlePanel.activeSelf);
    }

    [Fact]
    public void ClickOnTheFirstScreenLoadsTheGame() {
        Load(0);
        Assert.Null(Find<UIManager>());
        Input.buttons.Add(0);
        // The first frame reads the click and asks for scene 1; the stub's SceneManager runs the
        // load only on the frame after, hence the second Wait.
        Wait(0);
        Wait(0);
        Assert.NotNull(Find<UIManager>());
    }

    [Fact]
    public void HighScoresAreStoredShownAndKeptForTheNextStart() {
        UIManager ui = Find<UIManager>();
        LevelManager.level = 3;
        LevelManager.totalTime = 12.5f;
        LevelManager.hiCombo = 4;
        LevelManager.totalKills = 20;
        ui.currentPlayer.text = "";

        ui.AddPlayerName();
        Assert.False(ui.currentPlayer.enabled);
        Assert.Equal("top scores : level", ui.category.text);
        string[] shown = { "No Name : level 3", "No Name : 12.50 seconds", "No Name : 20 popped", "No Name : 4 hit combo" };
        for (int category = 0; category < 4; category++) {
            ui.DisplayScore(category);
            Wait(0);
            Assert.Equal(new[] { shown[category] }, Entries(ui));
        }

        // The save folder stays the same, so the reloaded ScoreManager must read the stored level
        // back.
        Load(1);
        ScoreManager scores = Find<ScoreManager>();
        Assert.Equal(3, scores.levelDict["No Name"]);
        scores.ResetScores();
        Assert.Empty(scores.levelDict);
        Assert.False(ES2.Exists("levelDict"));
    }

    [Fact]
    public void DesktopViewportIsCentredOnTheScreen() {
        ScreenManager screen = Find<ScreenManager>();
        // The base leaves isMobilePlatform false; on a 1920 by 1080 screen a 1280 by 720 viewport
        // would sit at (320, 180).
        Rect expected = new Rect((Screen.width - screen.wStandalone) / 2, (Screen.height - screen.hStandalone) / 2, screen.wStandalone, screen.hStandalone);
        Assert.Equal(expected, Camera.main.pixelRect);
    }

    [Fact]
    public void ScreenshotWritesPingOnDesktopAndToTheGalleryOnMobile() {
        // Ping is a relative path, so the file lands in the working directory and is removed at
        // once.
        Find<Screenshot>().TakeScreenshot();
        Assert.True(File.Exists("Ping"));
        File.Delete("Ping");

        Application.isMobilePlatform = true;
        Find<Screenshot>().TakeScreenshot();
        // On mobile the shot goes to a Gallery folder under persistentDataPath, which is the
        // temporary folder.
        Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery")));
        Assert.False(File.Exists("Ping"));
    }

    [Fact]
    public void MusicRepeatsOutsideARunRotatesInOneAndStops() {
        SoundManager sound = Find<SoundManager>();
        sound.PlayMusicClip(1);
        Assert.Equal(sound.musicClips[1], sound.musicSource.clip);
        // 126 frames outside a run: the clip must repeat, not change.
        Wait(2.1f);
        Assert.Equal(1, sound.currentClipIndex);
        Assert.True(sound.musicSource.isPlaying);

        GameManager.isRunning = true;
        Wait(2f);
        // In a run the index is 2 after 2 s and 1 after 2 more, wrapping past the end to 1 rather
        // than 0.
        Assert.Equal(2, sound.currentClipIndex);
        Wait(2f);
        Assert.Equal(1, sound.currentClipIndex);

        sound.PauseMusicClip();
        Assert.False(sound.musicSource.isPlaying);
        sound.UnpauseMusicClip();
        Assert.True(sound.musicSource.isPlaying);
        sound.StopMusicClip();
        Wait(2.1f);
        Assert.False(sound.musicSource.isPlaying);
    }

    [Fact]
    public void EnemyWavesComeOnTheirCircleOutOfTheScreenColour() {
        SpawnManager spawn = Find<SpawnManager>();
        spawn.InitSpawnManager();
        // About three frames before eInit no enemy exists; six frames later the wave has come.
        Wait(spawn.eInit - 0.05f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Wait(0.1f);

        GameObject[] wave = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.InRange(wave.Length, spawn.eMinSpawn + 1, spawn.eMaxSpawn + LevelManager.level);
        foreach (GameObject enemy in wave) {
            Assert.NotEqual(Camera.main.backgroundColor, SpriteColor(enemy.transform));
            // A ring 0.2 wide ending at 2.5 camera sizes: with a camSize of 5 that is 12.3 to 12.5
            // from the origin.
            Assert.InRange(enemy.transform.position.magnitude, 2.5f * CameraManager.camSize - 0.2f, 2.5f * CameraManager.camSize);
        }
        Wait(spawn.eRate);
        // By eRate a second wave has added enemies and the first has moved more than 2 units in.
        Assert.True(GameObject.FindGameObjectsWithTag("Enemy").Length > wave.Length);
        Assert.True(wave[0].transform.position.magnitude < 2.5f * CameraManager.camSize - 2);
    }

    [Fact]
    public void PickupsPlayerHoleAndGibsComeAndGoFromTheirPools() {
        SpawnManager spawn = Find<SpawnManager>();
        Transform init = spawn.SpawnInitPickup();
        Assert.Equal(Camera.main.backgroundColor, SpriteColor(init));
        Assert.False(init.GetComponent<Collider2D>().enabled);
        Assert.Equal(new Vector3(45, 45, 1), init.localScale);
        spawn.ResetPickupColorList();
        spawn.SpawnPickup();
        Vector3[] points = spawn.puSpawnpoints.Cast<Transform>().Select(t => t.position).ToArray();
        Vector3[] pickups = GameObject.FindGameObjectsWithTag("Pickup").Select(p => p.transform.position).ToArray();
        // Every pickup stands on a spawn point, and the first two stand on different ones.
        Assert.True(pickups.All(points.Contains) && pickups[0] != pickups[1]);

        spawn.SpawnPlayer();
        spawn.SpawnHole(new Vector3(1, 1, 0));
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Transform hole = GameObject.FindGameObjectWithTag("Hole").transform;
        Assert.True(hole.GetComponentInChildren<ParticleSystem>().isPlaying);
        // 123 frames to grow in and stop the hole's particles; 120 more and the hole is back in
        // its pool and inactive.
        Wait(2.05f);
        Assert.InRange(player.localScale.x, 0.95f, 1f);
        Assert.InRange(hole.localScale.x, 0.95f, 1f);
        Assert.False(hole.GetComponentInChildren<ParticleSystem>().isPlaying);
        Wait(2f);
        Assert.False(PoolManager.Pools["Hole"].IsSpawned(hole) || hole.gameObject.activeSelf);

        spawn.SpawnEnemy();
        // No Enemy-tagged object may remain, FX clip 3 is set and an EnemyGib copy appears, which
        // is gone after 63 frames.
        spawn.DespawnAllEnemies();
        Transform gib = GameObject.Find("EnemyGib(Clone)").transform;
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Assert.Equal(Find<SoundManager>().fxClips[3], Find<SoundManager>().fxSource.clip);
        Wait(1.05f);
        Assert.False(gib.gameObject.activeSelf);
    }

    [Fact]
    public void ChangeCBModeStepsTheTypeAndRecoloursSwatchesBackgroundAndPickup() {
        UIManager ui = Find<UIManager>();
        Transform pickup = Find<SpawnManager>().SpawnInitPickup();

        // From type 0 to 1: the label and swatches change at once, and the background and pickup
        // after 33 frames.
        ui.ChangeCBMode();
        Assert.Equal(1, ColorManager.curCBTypeIndex);
        Assert.Equal("Protanopia", ui.cb.text);
        Color[] colors = Find<ColorManager>().cbPalettesList[1].palettes[0].colors;
        Assert.Equal(colors.Take(3), ui.paletteButtonGraphics.Select(i => i.color));
        Wait(0.55f);
        Assert.Equal(colors[ColorManager.curScreenColor], Camera.main.backgroundColor);
        Assert.Equal(colors[pickup.GetComponent<Contact>().colorIndex], SpriteColor(pickup));
    }

    [Fact]
    public void ShowTextHoldsThreeRealSecondsThenFadesAndComboCloses() {
        UIManager ui = Find<UIManager>();
        // With timeScale 0 the text still runs on real time: full at 2.9 s, part faded at 4.0 s
        // and gone at 5.1 s.
        Time.timeScale = 0;
        ui.ShowText(ui.topCombo);
        Wait(2.9f);
        Assert.Equal(1, ui.topCombo.color.a);
        Wait(1.1f);
        Assert.InRange(ui.topCombo.color.a, 0.1f, 0.9f);
        Wait(1.1f);
        Assert.Equal(0, ui.topCombo.color.a);

        ui.ShowText(ui.topCombo);
        Wait(2f);
        // A second call 2 s in must restart the hold, so 4.9 s after the first call the text is
        // still at full alpha.
        ui.ShowText(ui.topCombo);
        Wait(2.9f);
        Assert.Equal(1, ui.topCombo.color.a);

        Time.timeScale = 1;
        // The combo panel must close after its 1 s, checked at 63 frames.
        ui.OpenCombo(1f);
        Assert.True(ui.comboPanel.activeSelf);
        Wait(1.05f);
        Assert.False(ui.comboPanel.activeSelf);
    }
}
