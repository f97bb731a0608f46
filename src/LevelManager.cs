/// <summary>
/// The run's figures; levelMulti is the initial level chosen in the options (0, 2 or 4).
/// </summary>
public class LevelManager {
    public static int level;
    public static int levelMulti;
    public static float totalTime;
    public static int hiCombo;
    public static int totalKills;
}
