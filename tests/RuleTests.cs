/*
 * Checks the edges that the features rely on: indices that wrap, an index past a list, calls that
 * only set a value, and score lists capped at five. Each test sets statics or fields next to the
 * edge, then makes one call or key press and checks the result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and edge cases that the game's features rest on.
/// </summary>
public class RuleTests : SceneTest {

    [Fact]
    public void TabWrapsFromAchromatomalyToProtanopia() {
        ColorBlindFilter filter = Find<ColorBlindFilter>();
        // Achromatomaly is taken as the last mode, so one Tab must wrap to the first.
        filter.mode = ColorBlindMode.Achromatomaly;
        Press(KeyCode.Tab);
        Assert.Equal(ColorBlindMode.Protanopia, filter.mode);
    }

    [Fact]
    public void SwitchPaletteWrapsAndAnIndexOnlySetsIt() {
        ColorManager cm = Find<ColorManager>();
        Color background = Camera.main.backgroundColor;
        // With an index the palette is only set, with no fade, so the background is unchanged
        // after 18 frames; the step without an index then wraps from 1 to 0.
        cm.SwitchPalette(1);
        Wait(0.3f);
        Assert.Equal(background, Camera.main.backgroundColor);
        cm.SwitchPalette();
        Assert.Equal(0, ColorManager.curPaletteIndex);
        // A colour that is not in the palette gives -1.
        Assert.Equal(-1, cm.GetColorIndex(new Color(0.5f, 0.5f, 0.5f)));
    }

    [Fact]
    public void ChangeCBModeWrapsFromTheLastTypeToNormal() {
        UIManager ui = Find<UIManager>();
        // 8 is taken as the last type, so ChangeCBMode wraps to 0.
        ColorManager.curCBTypeIndex = 8;
        ui.ChangeCBMode();
        Assert.Equal(0, ColorManager.curCBTypeIndex);
        Assert.Equal("Normal", ui.cb.text);
    }

    [Fact]
    public void ChangeInitLevelStepsWrapsAndNeedsTheTitleScreen() {
        UIManager ui = Find<UIManager>();
        // levelMulti steps by 2 through 0, 2 and 4 and then wraps; the label shows levelMulti + 1,
        // and one of the three level buttons is lit.
        ui.ChangeInitLevel();
        Assert.Equal(2, LevelManager.levelMulti);
        Assert.Equal("level 3", ui.initLevel.text);
        Assert.Equal(new[] { false, true, false }, ui.levelButtonGraphics.Select(g => g.activeSelf));
        ui.ChangeInitLevel();
        ui.ChangeInitLevel();
        Assert.Equal(0, LevelManager.levelMulti);

        // Once ContactInitGame is destroyed, which takes one frame, the change must do nothing.
        Object.Destroy(Find<ContactInitGame>().gameObject);
        Wait(0);
        ui.ChangeInitLevel();
        Assert.Equal(0, LevelManager.levelMulti);
    }

    [Fact]
    public void UpdateOptionsShowsTheCurrentTypeAndLevel() {
        UIManager ui = Find<UIManager>();
        ColorManager.curCBTypeIndex = 2;
        LevelManager.levelMulti = 4;
        ui.UpdateOptions();
        Assert.Equal(Find<ColorManager>().cbPalettesList[2].palettes[0].colors.Take(3), ui.paletteButtonGraphics.Select(i => i.color));
        Assert.Equal(new[] { false, false, true }, ui.levelButtonGraphics.Select(g => g.activeSelf));
    }

    [Fact]
    public void PlayFXClipSetsAPitchAndIgnoresAnIndexPastTheList() {
        SoundManager sound = Find<SoundManager>();
        sound.PlayFXClip(2);
        Assert.Equal(sound.fxClips[2], sound.fxSource.clip);
        Assert.InRange(sound.fxSource.pitch, 0.75f, 1f);
        // An index equal to the length must be ignored, which leaves clip 2.
        sound.PlayFXClip(sound.fxClips.Length);
        Assert.Equal(sound.fxClips[2], sound.fxSource.clip);
    }

    [Fact]
    public void SortScoresKeepsFiveAFigureAndMergesEachFigureOnItsOwn() {
        ScoreManager scores = Find<ScoreManager>();
        // Player pi gets level i + 1 and kills 6 - i, so p0 has the lowest level but the most
        // kills, and only the level list drops p0; time and combo stay 0 from the base.
        for (int i = 0; i < 6; i++) Play(scores, "p" + i, i + 1, 6 - i);
        Assert.DoesNotContain("p0", scores.levelDict.Keys);
        Assert.Contains("p0", scores.poppedDict.Keys);

        // p0's level 9 replaces its entry, but its popped count stays 6 even though this run had
        // 1.
        Play(scores, "p0", 9, 1);
        Assert.Equal(9, scores.levelDict["p0"]);
        Assert.Equal(6, scores.poppedDict["p0"]);
        Assert.All(new[] { scores.levelDict.Count, scores.timeDict.Count, scores.comboDict.Count, scores.poppedDict.Count }, n => Assert.Equal(5, n));
    }

    static void Play(ScoreManager scores, string player, int level, int kills) {
        scores.currentPlayer = player;
        LevelManager.level = level;
        LevelManager.totalKills = kills;
        scores.SortScores();
    }
}
