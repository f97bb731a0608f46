/*
 * Spawns and despawns game objects through PoolManager pools looked up by name. These cover enemy
 * waves on a repeating timer, pickups and shields at child spawnpoints, the player, gibs and
 * holes. Colors come from the ColorManager's current palette, and enemies and regular pickups
 * avoid the current screen color. ColorManager and SoundManager are read from this same GameObject
 * in Start, so InitSpawnManager and the spawn methods must run after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class SpawnManager : MonoBehaviour {

    public float eInit, eRate, eSpeedMin, eSpeedMax;
    public float puInit, puSpeed;
    public float shInit;
    public int eMinSpawn, eMaxSpawn;

    public Transform enemy, pickup, player, shield, hole;
    public Transform eGib, puGib, pGib, pFormGib, sGib;
    public Transform puSpawnpoints;

    int eToSpawn;
    /// <summary>
    /// Shields, pickups and initial pickups all share this value, so consecutive spawns of any of
    /// them use different points. The starting -1 lets the first pick be any point.
    /// </summary>
    int lastSpawnpointIndex = -1;

    ColorManager cm;
    SoundManager sm;

    List<Color> pickupColorList = new List<Color>();

    /// <summary>
    /// Cached waits, reused by every DespawnHole run.
    /// </summary>
    WaitForSeconds wfs1 = new WaitForSeconds(1f);
    WaitForSeconds wfs2 = new WaitForSeconds(2f);

    void Start () {
        cm = GetComponent<ColorManager>();
        sm = GetComponent<SoundManager>();
    }

    public void InitSpawnManager() {
        ResetPickupColorList();

        // Cancelling first keeps repeated calls from stacking several enemy timers.
        if (IsInvoking("SpawnEnemy")) {
            CancelInvoke("SpawnEnemy");
        }
        // The first wave comes after eInit seconds, then one every eRate seconds.
        InvokeRepeating("SpawnEnemy", eInit, eRate);
    }

    public void SpawnPlayer() {
        Transform go = SpawnTransform("Player", player);
        go.localScale = Vector3.zero;
        StartCoroutine(GrowPlayer(go, 0.5f));
    }

    IEnumerator GrowPlayer(Transform tr, float totalT) {
        Vector3 initScale = tr.localScale;
        Vector3 maxScale = Vector3.one;

        float t = 0;

        while (t < totalT) {
            tr.localScale = Vector3.Lerp(initScale, maxScale, t/totalT);
            t += Time.deltaTime;
            yield return null;
        }
    }

    public void SpawnShield() {
        int puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);

        // Needs at least two spawnpoints, since otherwise a repeated pick can never change.
        while (puSpawnIndex == lastSpawnpointIndex) {
            puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);
        }
        lastSpawnpointIndex = puSpawnIndex;

        Vector2 puSpawnPos = puSpawnpoints.GetChild(puSpawnIndex).position;
        Transform go = SpawnTransform("Shield", shield);

        go.position = puSpawnPos;
    }

    public void SpawnEnemy() {
        Color spawnColor = ChooseEnemyColor();
        int spawnColorIndex = cm.GetColorIndex(spawnColor);

        if (spawnColorIndex == -1) {
            return;
        }

        // Random.Range excludes its integer upper bound, while the loop runs through eToSpawn
        // inclusive. With eMinSpawn 2, eMaxSpawn 4 and level 1, eToSpawn is 2 to 4 and 3 to 5
        // enemies appear, all in one color.
        eToSpawn = Random.Range(eMinSpawn, eMaxSpawn + LevelManager.level);

        for (int i=0; i<=eToSpawn; i++) {
            Vector2 spawnPos = ChooseSpawnPos(2.5f);
            Transform go = SpawnTransform("Enemy", enemy);
            // Both speed bounds rise by (level + levelMulti * 2) * 0.1, so level 3 and levelMulti
            // 1 add 0.5.
            float levelChangeMulti = (LevelManager.level + LevelManager.levelMulti * 2) * 0.1f;
            float randS = Random.Range(eSpeedMin + levelChangeMulti, eSpeedMax + levelChangeMulti);

            SetPositionSpeedColorAndColorIndex(go, spawnPos, randS, spawnColor, spawnColorIndex);
        }
    }

    public Transform SpawnInitPickup() {
        // The first pickup takes the background color, and null is returned when GetColorIndex
        // reports -1 for it.
        Color spawnColor = Camera.main.backgroundColor;
        int spawnColorIndex = cm.GetColorIndex(spawnColor);

        if (spawnColorIndex == -1) {
            return null;
        }

        // Choose a spawnpoint
        int puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);

        while (puSpawnIndex == lastSpawnpointIndex) {
            puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);
        }
        lastSpawnpointIndex = puSpawnIndex;

        Vector3 puSpawnPos = puSpawnpoints.GetChild(puSpawnIndex).position;

        Transform go = SpawnTransform("Pickup", pickup);
        // This pickup starts with its collider off and at 45 times normal scale, and its transform
        // is returned to the caller.
        go.GetComponent<Collider2D>().enabled = false;
        go.localScale = new Vector3(45f, 45f, 1f);

        SetPositionSpeedColorAndColorIndex(go, puSpawnPos, puSpeed, spawnColor, spawnColorIndex);

        return go;
    }

    public void SpawnPickup() {
        Color spawnColor = ChoosePickupColor();
        int spawnColorIndex = cm.GetColorIndex(spawnColor);

        if (spawnColorIndex == -1) {
            return;
        }

        // Choose a spawnpoint
        int puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);

        while (puSpawnIndex == lastSpawnpointIndex) {
            puSpawnIndex = Random.Range(0, puSpawnpoints.childCount);
        }
        lastSpawnpointIndex = puSpawnIndex;

        Vector3 puSpawnPos = puSpawnpoints.GetChild(puSpawnIndex).position;

        Transform go = SpawnTransform("Pickup", pickup);

        SetPositionSpeedColorAndColorIndex(go, puSpawnPos, puSpeed, spawnColor, spawnColorIndex);
    }

    public void SpawnGib(string obj, Transform tr, Vector3 pos, float time = 1f) {
        Transform newGib = PoolManager.Pools[obj].Spawn(tr, pos, Quaternion.identity);
        // The pool despawns the gib after time seconds.
        PoolManager.Pools[obj].Despawn(newGib, time);
    }

    public void SpawnHole(Vector3 pos) {
        Transform hole = SpawnTransform("Hole", this.hole);
        hole.position = pos;

        // A hole grows over 0.5 s and stops its particles after 2 s. It waits 1 s more, then
        // shrinks over 0.75 s and despawns.
        StartCoroutine(GrowHole(true, hole, 0.5f));
        StartCoroutine(DespawnHole(hole));
    }

    IEnumerator DespawnHole(Transform t) {
        yield return wfs2;
        t.GetComponentInChildren<ParticleSystem>().Stop();
        yield return wfs1;
        StartCoroutine(GrowHole(false, t, 0.75f));
    }

    Vector2 ChooseSpawnPos(float distance = 0.75f) {
        float angle = Random.Range(0f, 2*Mathf.PI);
        // Sine and cosine of one angle already form a unit vector, so the point lies on a circle
        // of radius camSize times distance; enemies use 2.5.
        Vector2 point = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        return point.normalized * CameraManager.camSize * distance;
    }

    Transform SpawnTransform(string obj, Transform t) {
        return PoolManager.Pools[obj].Spawn(t);
    }

    /// <summary>
    /// Requires Move and Contact on the object, and a SpriteRenderer on its first child.
    /// </summary>
    void SetPositionSpeedColorAndColorIndex(Transform t, Vector2 pos, float s, Color c, int i) {
        t.position = pos;
        t.GetComponent<Move>().speed = s;
        t.GetChild(0).GetComponent<SpriteRenderer>().color = c;
        t.GetComponent<Contact>().colorIndex = i;
    }

    Color ChooseEnemyColor() {
        List<int> chosenColors = new List<int>();

        // Enemies take one of palette colors 0 to 3 other than the screen color; screen color 4
        // picks from 0, 1 and 2.
        switch (ColorManager.curScreenColor) {
            case 0:
                chosenColors.AddRange(new int[] { 1, 2, 3 });
                break;
            case 1:
                chosenColors.AddRange(new int[] { 0, 2, 3 });
                break;
            case 2:
                chosenColors.AddRange(new int[] { 0, 1, 3 });
                break;
            case 3:
                chosenColors.AddRange(new int[] { 0, 1, 2 });
                break;
            case 4:
                chosenColors.AddRange(new int[] { 0, 1, 2 });
                break;
        }

        int chosenColorIndex = chosenColors[Random.Range(0, chosenColors.Count)];
        return cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[chosenColorIndex];
    }

    Color ChoosePickupColor() {
        Color spawnColor = pickupColorList[Random.Range(0, pickupColorList.Count)];

        // Redraws until the color differs from the screen color, so the list needs at least one
        // other color.
        while (spawnColor == cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[ColorManager.curScreenColor]) {
            spawnColor = pickupColorList[Random.Range(0, pickupColorList.Count)];
        }

        return spawnColor;
    }

    public void ResetPickupColorList() {
        pickupColorList.Clear();
        // The copied colors do not follow later palette changes until this runs again.
        foreach (Color c in cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors) {
            pickupColorList.Add(c);
        }
    }

    public static void DespawnTransform(string obj, Transform t, float s=0) {
        // Checking IsSpawned first makes despawning an already returned object a no-op.
        if (PoolManager.Pools[obj].IsSpawned(t)) {
            PoolManager.Pools[obj].Despawn(t, s);
        }
    }

    public void DespawnAllEnemies() {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        // Each enemy also leaves a gib and plays effect clip 3.
        foreach (GameObject e in enemies) {
            DespawnTransform("Enemy", e.transform);
            SpawnGib("EnemyGib", eGib, e.transform.position);
            sm.PlayFXClip(3);
        }
    }

    IEnumerator GrowHole(bool expanding, Transform tr, float totalT) {
        // Starts from the current scale; when shrinking, the hole is despawned only after the loop
        // ends.
        Vector3 initScale = tr.localScale;
        Vector3 endScale = Vector3.one;

        if (!expanding) {
            endScale = Vector3.zero;
        }

        float t = 0;

        while (t < totalT) {
            tr.localScale = Vector3.Lerp(initScale, endScale, t / totalT);
            t += Time.deltaTime;
            yield return null;
        }

        if (!expanding) {
            DespawnTransform("Hole", tr);
        }
    }

}
