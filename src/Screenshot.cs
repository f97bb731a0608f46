/*
 * Saves a screenshot to the gallery through the UM_Camera singleton on mobile, and otherwise to a
 * file named Ping.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {

    public void TakeScreenshot() {
        if (Application.isMobilePlatform) {
            SA.Common.Pattern.Singleton<UM_Camera>.Instance.SaveScreenshotToGallery();
        }
        else {
            Application.CaptureScreenshot("Ping");
        }
    }
}
