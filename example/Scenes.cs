/*
 * Builds the game's two scenes in code: Register adds FirstScreen, then Game. FirstScreen holds a
 * camera and a SceneLoader aimed at index 1. Game creates the camera with its filters, one
 * Managers object carrying every manager, the sound sources with silent clips, the spawn settings
 * and points, six pools, the prefab templates and the UI references. Builders set fields straight
 * after AddComponent, which works because the engine defers Awake and OnEnable until a scene build
 * returns.
 */
using System;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, wired as the Inspector would: scene 0 is the first screen, scene 1 the game with
/// what its features use. Art is a blank placeholder: sprites are plain colours, clips are silent.
/// </summary>
public static class Scenes {

    public static void Register() {
        // Clearing first keeps a second Register call from appending two more entries.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(FirstScreen);
        SceneManager.scenes.Add(Game);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component {
        GameObject go = new GameObject(name);
        // Without a parent the object is a root; a scene load kills the roots and takes their
        // children with them.
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static GameObject MainCamera() {
        Camera cam = Make<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.gameObject;
    }

    static void FirstScreen() {
        MainCamera();
        SceneLoader loader = Make<SceneLoader>("SceneLoader");
        // The field is private, so it is set by reflection; 1 matches Game's place in Register's
        // list.
        typeof(SceneLoader).GetField("scene", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader, 1);
    }

    static void Game() {
        GameObject cam = MainCamera();
        cam.AddComponent<ColorBlindFilter>();
        cam.AddComponent<ColorBlindFilterHelper>();
        ScreenManager screen = cam.AddComponent<ScreenManager>();
        screen.wStandalone = 1080;
        screen.hStandalone = 810;
        Make<ParticleSystem>("Ripple").playOnAwake = false;

        GameObject managers = new GameObject("Managers");
        managers.AddComponent<ColorManager>().cbPalettesList = Palettes();
        // Every manager shares this object, so GetComponent finds its siblings;
        // GameManager.UninitUI reaches UIManager that way.
        UIManager ui = managers.AddComponent<UIManager>();
        managers.AddComponent<ScoreManager>();
        SpawnManager spawn = managers.AddComponent<SpawnManager>();
        SoundManager sound = managers.AddComponent<SoundManager>();
        managers.AddComponent<CameraManager>();
        managers.AddComponent<Screenshot>();
        managers.AddComponent<GameManager>();

        Make<ReplayLine>("ReplayLine").mat = new Material();

        sound.musicSource = Make<AudioSource>("Music");
        sound.fxSource = Make<AudioSource>("FX");
        sound.musicClips = Clips("music", 4, 2f);
        sound.fxClips = Clips("fx", 4, 0.5f);

        spawn.eInit = 1f;
        spawn.eRate = 3f;
        spawn.eSpeedMin = 1f;
        spawn.eSpeedMax = 2f;
        spawn.puSpeed = 0.5f;
        spawn.eMinSpawn = 2;
        spawn.eMaxSpawn = 4;
        spawn.puSpawnpoints = new GameObject("Spawnpoints").transform;
        // Four points at (±2, ±2, 0), made children of Spawnpoints in this order.
        foreach (Vector3 p in new[] { new Vector3(-2, 2, 0), new Vector3(2, 2, 0), new Vector3(-2, -2, 0), new Vector3(2, -2, 0) }) {
            Transform point = new GameObject("Spawnpoint").transform;
            point.SetParent(spawn.puSpawnpoints);
            point.position = p;
        }
        foreach (string pool in new[] { "Enemy", "Pickup", "Player", "Shield", "Hole", "EnemyGib" }) {
            // poolName is in place before the pool's Awake registers it in PoolManager.Pools under
            // that name, since Awake waits until the builder returns.
            Make<SpawnPool>(pool + "Pool").poolName = pool;
        }
        spawn.enemy = Prefab("Enemy", "Enemy", typeof(Move), typeof(Contact));
        spawn.pickup = Prefab("Pickup", "Pickup", typeof(Move), typeof(Contact), typeof(Collider2D));
        spawn.player = Prefab("Player", "Player");
        spawn.shield = Prefab("Shield", "Shield", typeof(ActivateShield));
        // Instantiate copies localScale along with the Transform, so shields and holes spawn at
        // zero scale.
        spawn.shield.localScale = Vector3.zero;
        spawn.hole = Prefab("Hole", "Hole");
        spawn.hole.localScale = Vector3.zero;
        // Each copy of the hole carries its own copy of this child.
        Make<ParticleSystem>("Particles", spawn.hole);
        spawn.eGib = Prefab("EnemyGib", "Untagged");

        ui.titlePanel = new GameObject("titlePanel");
        ui.gameOverPanel = Inactive("gameOverPanel");
        ui.comboPanel = Inactive("comboPanel");
        ui.topScores = Inactive("topScores");
        // prefab keeps the entry template out of searches and updates; copies made by Instantiate
        // are ordinary objects.
        ui.entry = new GameObject("entry", typeof(RectTransform)) { prefab = true };
        Make<Text>("Text", ui.entry.transform);
        ui.category = Make<Text>("category");
        ui.topCombo = Make<Text>("topCombo");
        ui.bottomCombo = Make<Text>("bottomCombo");
        ui.cb = Make<Text>("cb");
        ui.cbValueTexts = Enum.GetNames(typeof(CBType));
        ui.initLevel = Make<Text>("initLevel");
        ui.initLevelTexts = new[] { "level 1", "level 3", "level 5" };
        ui.levelButtonGraphics = Enumerable.Range(0, 3).Select(i => new GameObject("levelButton" + i)).ToArray();
        ui.paletteButtonGraphics = Enumerable.Range(0, 3).Select(i => Make<Image>("paletteButton" + i)).ToArray();
        ui.currentPlayer = Make<InputField>("currentPlayer");

        Make<ContactInitGame>("ContactInitGame");
        Make<MyExampleScript>("MyExampleScript");
    }

    static GameObject Inactive(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static Transform Prefab(string name, string tag, params Type[] components) {
        // tag and prefab are set after the constructor has added the components, so outside a
        // scene build those components would wake while the template still counts as live.
        GameObject go = new GameObject(name, components) { tag = tag, prefab = true };
        Make<SpriteRenderer>("Sprite", go.transform);
        return go.transform;
    }

    static AudioClip[] Clips(string name, int count, float seconds) {
        // The length is seconds × 1000 samples at 1000 Hz on one channel: 2 seconds gives 2000
        // samples.
        return Enumerable.Range(0, count).Select(i => AudioClip.Create(name + i, (int)(seconds * 1000), 1, 1000, false)).ToArray();
    }

    // 9 colour-blind types x 2 palettes x 5 distinct colours
    static PalettesByType[] Palettes() {
        // Red is type/8, green is the palette index and blue is c/4, so all 90 colours differ;
        // type 8, palette 1, slot 4 is white.
        return Enumerable.Range(0, 9).Select(type => new PalettesByType {
            palettes = Enumerable.Range(0, 2).Select(palette => new Palette {
                colors = Enumerable.Range(0, 5).Select(c => new Color(type / 8f, palette, c / 4f)).ToArray()
            }).ToArray()
        }).ToArray();
    }
}
