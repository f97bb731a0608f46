/*
 * Keeps each player's best level, total time, highest combo and kill count in four name-keyed
 * dictionaries, each saved under a matching ES2 key. Start loads whichever keys exist. SortScores
 * merges the current run from LevelManager's static values, trims each table to its top five and
 * saves. ResetScores empties both memory and storage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScoreManager : MonoBehaviour {

    /// <summary>
    /// Must be set before SortScores, since it is the key for all four tables.
    /// </summary>
    public string currentPlayer;

    public Dictionary<string, int> levelDict = new Dictionary<string, int>();
    public Dictionary<string, float> timeDict = new Dictionary<string, float>();
    public Dictionary<string, int> comboDict = new Dictionary<string, int>();
    public Dictionary<string, int> poppedDict = new Dictionary<string, int>();

    void Start () {
        LoadScores();
    }

    public void SortScores() {

        // Each figure merges on its own: a player can be kept in one top five and trimmed from another.
        if (!levelDict.ContainsKey(currentPlayer) || levelDict[currentPlayer] < LevelManager.level) {
            // Only a higher figure replaces a stored one: with 3 stored, reaching level 5 stores
            // 5, while reaching 2 keeps 3.
            levelDict[currentPlayer] = LevelManager.level;
        }
        if (!timeDict.ContainsKey(currentPlayer) || timeDict[currentPlayer] < LevelManager.totalTime) {
            timeDict[currentPlayer] = LevelManager.totalTime;
        }
        if (!comboDict.ContainsKey(currentPlayer) || comboDict[currentPlayer] < LevelManager.hiCombo) {
            comboDict[currentPlayer] = LevelManager.hiCombo;
        }
        if (!poppedDict.ContainsKey(currentPlayer) || poppedDict[currentPlayer] < LevelManager.totalKills) {
            poppedDict[currentPlayer] = LevelManager.totalKills;
        }

        // Every table ranks highest first, total time included.
        var itemsLevel = from pair in levelDict orderby pair.Value descending select pair;
        var itemsTime = from pair in timeDict orderby pair.Value descending select pair;
        var itemsCombo = from pair in comboDict orderby pair.Value descending select pair;
        var itemsPopped = from pair in poppedDict orderby pair.Value descending select pair;

        // With six players, Take(5) drops the lowest. Since orderby keeps input order for equal
        // values, ties fall in the dictionary's enumeration order.
        var topLevel = itemsLevel.Take(5);
        var topTime = itemsTime.Take(5);
        var topCombo = itemsCombo.Take(5);
        var topPopped = itemsPopped.Take(5);

        // ToDictionary builds new instances, so anything holding the old public dictionaries no
        // longer sees updates.
        levelDict = topLevel.ToDictionary(pair => pair.Key, pair => pair.Value);
        timeDict = topTime.ToDictionary(pair => pair.Key, pair => pair.Value);
        comboDict = topCombo.ToDictionary(pair => pair.Key, pair => pair.Value);
        poppedDict = topPopped.ToDictionary(pair => pair.Key, pair => pair.Value);

        SaveScores();
    }

    public void ResetScores() {
        levelDict.Clear();
        timeDict.Clear();
        comboDict.Clear();
        poppedDict.Clear();

        // Each stored key is deleted only if present, so a later LoadScores finds nothing and the
        // tables stay empty.
        if (ES2.Exists("levelDict")) {
            ES2.Delete("levelDict");
        }
        if (ES2.Exists("timeDict")) {
            ES2.Delete("timeDict");
        }
        if (ES2.Exists("comboDict")) {
            ES2.Delete("comboDict");
        }
        if (ES2.Exists("poppedDict")) {
            ES2.Delete("poppedDict");
        }
    }

    void SaveScores() {
        ES2.Save(levelDict, "levelDict");
        ES2.Save(timeDict, "timeDict");
        ES2.Save(comboDict, "comboDict");
        ES2.Save(poppedDict, "poppedDict");
    }

    void LoadScores() {
        // A missing key leaves that table as it was, which is empty on a first run.
        if (ES2.Exists("levelDict")) {
            levelDict = ES2.LoadDictionary<string, int>("levelDict");
        }
        if (ES2.Exists("timeDict")) {
            timeDict = ES2.LoadDictionary<string, float>("timeDict");
        }
        if (ES2.Exists("comboDict")) {
            comboDict = ES2.LoadDictionary<string, int>("comboDict");
        }
        if (ES2.Exists("poppedDict")) {
            poppedDict = ES2.LoadDictionary<string, int>("poppedDict");
        }
        
    }

}
