/*
 * On non-mobile platforms, centers the main camera viewport: a 1920-wide window with wStandalone
 * 1280 gives x = 320.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {

    public float wStandalone, hStandalone;
    public float wMobile, hMobile;

    void Start () {
        if (!Application.isMobilePlatform) {
            Camera.main.pixelRect = new Rect((Screen.width * 0.5f) - (wStandalone * 0.5f), (Screen.height * 0.5f) - (hStandalone * 0.5f), wStandalone, hStandalone);
        }
    }
}
