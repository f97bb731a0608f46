using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {

    public Text title; // the title of the panel that is up

    public GameObject titlePanel; // begin, high scores, quit
    public GameObject quitPanel; // quit confirmation
    public GameObject optionsPanel; // color blind, initial level
    public GameObject comboPanel; // how to get combos
    public GameObject gameOverPanel; // game over
    public GameObject levelPanel; // select initial level
    public GameObject instructionPanel; // swipe, circling
    public GameObject topScores;// high scores
    public GameObject entry; // scores entries with player name
    public Text topCombo; // top screen message
    public Text bottomCombo; // bottom screen message
    public Text level; // show level in palette
    public Text category; // category for high scores
    public GameObject quitButton;
    public GameObject screenshotButton;

    // game over details
    public Text gameOverTime;
    public Text gameOverLevel;
    public Text gameOverKills;
    public Text gameOverCombo;

    // options - initial level, palette
    public Text cb;
    public Text initLevel;
    public GameObject[] levelButtonGraphics;
    public string[] cbValueTexts;
    public string[] initLevelTexts;
    public GameObject[] seeds;
    public UnityEngine.UI.Image[] paletteButtonGraphics;
    public UnityEngine.UI.Image untilNextImage;


    ColorManager cm; // color/palette stuff
    ScoreManager sc; // high score stuff
    Coroutine waitToFade, fade; // the message's delay and fade, stopped when a new message comes



    /// <summary>
    /// The background starts on the first colour of the current palette, because Start sets it
    /// directly with no fade.
    /// </summary>
    void Start()
    {
        
        // get palette and highscore references

        cm = GetComponent<ColorManager>();

        sc = GetComponent<ScoreManager>();
        
        
        // set the background color based on the palette
        Camera.main.backgroundColor = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[0];

    }



    #region options menu stuff

    /// <summary>
    /// Refreshes the palette swatches and the level selection together so the options panel matches
    /// the static indices when it opens.
    /// </summary>
    public void UpdateOptions()
    {
        
        UpdatePalette();

        UpdateInitLevel();
    }


    // options button in options menu
    public void ChangeCBMode()
    {
        // increment the color blind mode (all 9 are possible (0-8: normal, protanopia, protanomaly,
        // deuteranopia, deuteranomaly, tritanopia, tritonamoly, achromatopsia, achromatomaly)
        ColorManager.curCBTypeIndex++;
        
        // stay within bounds
        if (ColorManager.curCBTypeIndex >= (int)CBType.Length)
        {
            // CBType.Length is the count of types (9), so the index wraps from 8 back to 0.
            ColorManager.curCBTypeIndex = (int)CBType.Normal;
        }

        // change the text to reflect the current mode
        cb.text = cbValueTexts[ColorManager.curCBTypeIndex];
        
        // switch to the first palette of the corresponding cbType
        UpdatePalette();
    }

    /// <summary>
    /// Each swatch i takes colour i of the current palette, so the palette needs at least as many
    /// colours as there are swatches.
    /// </summary>
    public void UpdatePalette()
    {

        // display the palette the player is currently using

        // go through the three button color pictches
        for (int i = 0; i < paletteButtonGraphics.Length; i++)
        {
            // based on cb type, give the pitches the proper colors (indexed together)
            paletteButtonGraphics[i].color = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[i];
        }
        
        
        // change the background color of the panel and bg

        
        StartCoroutine(SwitchBGColor(0.5f));

        // The pickup always reads palette 0 of the colour-blind type, whatever palette is current.
        SwitchPickupColor();
    }

    public void SwitchPickupColor()
    {
        


        // change the color of the item in the middle of the options panel

        // find the gameobject in the middle of the screen
        GameObject pu = GameObject.FindGameObjectWithTag("Pickup");
        
        // make sure it exists
        if (pu != null)
        {

            // change the pickup sprite's color to what the color index is
            SpriteRenderer s = pu.GetComponentInChildren<SpriteRenderer>();

            // the appropriate color
            Color c = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[0].colors[pu.GetComponent<Contact>().colorIndex];
            
            // change it over time
            StartCoroutine(LerpColor(s, c, 0.5f));
        }

    }


    // as seen from http://forum.unity3d.com/threads/smooth-transition-between-colors.367225/
    IEnumerator SwitchBGColor(float totalT)
    {

        // Fades from the present camera colour, so a fade started mid-fade carries on from where
        // the earlier one had got to.
        Color initColor = Camera.main.backgroundColor;
        Color endColor = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[ColorManager.curScreenColor];
        float t = 0.0f;
        while (t < totalT)
        {
            Camera.main.backgroundColor = Color.Lerp(initColor, endColor, t / totalT);
            // Unscaled time lets the fade run even while timeScale is 0.
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        
        
        // The loop stops before t reaches totalT, so this sets the exact end colour, e.g. the last
        // step at t 0.49 of 0.5 is only 98% of the way.
        Camera.main.backgroundColor = endColor;
    }

    IEnumerator LerpColor(SpriteRenderer sr, Color endColor, float totalT)
    {

        Color initColor = sr.color;
        
        float t = 0.0f;
        while (t < totalT)
        {
            sr.color = Color.Lerp(initColor, endColor, t / totalT);
            // This uses scaled time, so this fade follows timeScale.
            t += Time.deltaTime;
            yield return null;
        }


        sr.color = endColor;
    }

    // back button in level panel
    public void ChangeInitLevel()
    {
        // don't have it when in the game
        if (FindObjectOfType<ContactInitGame>() == null)
            return;

        // levelMulti steps 0, 2, 4, and the next step to 6 wraps to 0. Halving it gives text and
        // button index 0, 1 or 2.
        LevelManager.levelMulti += 2;
        
        if (LevelManager.levelMulti >= 5)
            LevelManager.levelMulti = 0;

        initLevel.text = initLevelTexts[LevelManager.levelMulti/2];

        UpdateInitLevel();
    }
    
    void UpdateInitLevel()
    {
        // Exactly one graphic is active, the one at levelMulti/2. All are off if that index is
        // past the array.
        for (int i = 0; i < levelButtonGraphics.Length; i++)
        {
            if (i == LevelManager.levelMulti/2)
            {
                levelButtonGraphics[i].SetActive(true);
            }
            else
            {
                levelButtonGraphics[i].SetActive(false);
            }
        }
    }

    #endregion

    // shows the text for 3 seconds and then fades it out
    public void ShowText(Text text)
    {
        if (waitToFade != null)
            StopCoroutine(waitToFade);
        if (fade != null)
            StopCoroutine(fade);
        // The delay and the fade both use real time, so the message fades even while the game is
        // paused.
        waitToFade = StartCoroutine(WaitToFadeText(text));
    }

    IEnumerator WaitToFadeText(Text text)
    {
        // make it visible
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);

        // wait 3 seconds
        yield return new WaitForSecondsRealtime(3f);


        // make a color with transparency
        Color endColor = new Color(text.color.r, text.color.g, text.color.b, 0f);
        
        // fade it out over 2 seconds
        fade = StartCoroutine(FadeText(text, endColor, 2f));
    }


    IEnumerator FadeText(Text text, Color endColor, float totalT)
    {
        // Starts from the current colour, which WaitToFadeText has just made fully opaque.
        Color initColor = text.color;

        float t = 0.0f;
        while (t < totalT)
        {
            text.color = Color.Lerp(initColor, endColor, t / totalT);
            t += Time.unscaledDeltaTime;
            yield return null;
        }


        text.color = endColor;

    }

    public void OpenCombo(float t)
    {

        comboPanel.SetActive(true);

        // Invoke counts scaled time, unlike the text fades, so the panel closes t seconds of game
        // time later.
        Invoke("CloseCombo", t);
    }

    void CloseCombo()
    {
        comboPanel.SetActive(false);
    }

    #region high scores

    // done button in high scores
    public void AddPlayerName()
    {
        // make sure they entered something, no name otherwise
        if (currentPlayer.text == string.Empty) currentPlayer.text = "No Name";

        // assign the name
        sc.currentPlayer = currentPlayer.text;
        
        // disable input field, can't be changed after this point
        currentPlayer.enabled = false;

        // show the high scores window
        topScores.SetActive(true);


        // organize based on all three categories

        sc.SortScores();

        // show the top level scores (0)
        DisplayScore(0);
    }


    /// <summary>
    /// Filled in by the player and then locked by AddPlayerName. An empty entry is stored as "No
    /// Name".
    /// </summary>
    public InputField currentPlayer; // entered name at the end of the game, starting from palette screen before game start

    // used for showing the high score categories
    public void DisplayScore(int category)
    {
        // show it if it isn't already visible
        if (!topScores.activeSelf && sc.levelDict.Count > 0)
            topScores.SetActive(true);

        // clear out highscore entries
        foreach (Transform child in topScores.transform)
        {
            // delete entries
            if (child.name.Contains("entry"))
                Destroy(child.gameObject);
        }


        // show a specific category
        switch(category)
        {

            // all of these are organized in ScoreManager by score (level, frog count, etc.)
            // and are sorted in ScoreManager via the SortScores function that uses these dictionaries
            

            // most levels completed
            case 0:
                this.category.text = "top scores : level";
                foreach (KeyValuePair<string, int> kvp in sc.levelDict)
                {
                    // Instantiated clones keep the prefab name plus "(Clone)". The cleanup loop
                    // only removes them if that name contains "entry".
                    GameObject o = Instantiate(entry);
                    o.transform.position = Vector3.zero;
                    RectTransform rt = o.GetComponent<RectTransform>();
                    // SetParent keeps world scale by default, so the local scale is reset to one
                    // after parenting under the canvas.
                    o.transform.SetParent(topScores.transform);
                    rt.localScale = Vector3.one;

                    Text text = o.GetComponentInChildren<Text>();
                    text.text = kvp.Key + " : level " + kvp.Value; 
                }
                break;

            // longest time played
            case 1:
                this.category.text = "top scores : time";
                foreach (KeyValuePair<string, float> kvp in sc.timeDict)
                {
                    GameObject o = Instantiate(entry);
                    o.transform.position = Vector3.zero;
                    RectTransform rt = o.GetComponent<RectTransform>();
                    o.transform.SetParent(topScores.transform);
                    rt.localScale = Vector3.one;

                    Text text = o.GetComponentInChildren<Text>();
                    // F2 rounds to two decimals, e.g. 12.345 shows as "12.35 seconds".
                    text.text = kvp.Key + " : " + kvp.Value.ToString("F2") + " seconds";
                }
                break;

            // most frogs popped
            case 2:
                this.category.text = "top scores : dots popped";
                foreach (KeyValuePair<string, int> kvp in sc.poppedDict)
                {
                    GameObject o = Instantiate(entry);
                    o.transform.position = Vector3.zero;
                    RectTransform rt = o.GetComponent<RectTransform>();
                    o.transform.SetParent(topScores.transform);
                    rt.localScale = Vector3.one;

                    Text text = o.GetComponentInChildren<Text>();
                    text.text = kvp.Key + " : " + kvp.Value + " popped";
                }
                break;

            // largest combo
            case 3:
                this.category.text = "top scores : biggest combo";
                foreach (KeyValuePair<string, int> kvp in sc.comboDict)
                {
                    GameObject o = Instantiate(entry);
                    o.transform.position = Vector3.zero;
                    RectTransform rt = o.GetComponent<RectTransform>();
                    o.transform.SetParent(topScores.transform);
                    rt.localScale = Vector3.one;

                    Text text = o.GetComponentInChildren<Text>();
                    text.text = kvp.Key + " : " + kvp.Value + " hit combo";
                }
                break;
        }
    }

    #endregion

}
