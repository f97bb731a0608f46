using UnityEngine;

public class GameManager : MonoBehaviour {

    // true while a run is live
    public static bool isRunning;

    /// <summary>
    /// Puts the title screen back once the replay is cleared.
    /// </summary>
    public void UninitUI() {
        UIManager ui = GetComponent<UIManager>();
        ui.gameOverPanel.SetActive(false);
        ui.titlePanel.SetActive(true);
    }
}
