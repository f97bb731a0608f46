// Stand-in for Ultimate Mobile's camera (SA.Common.Pattern.Singleton<T>, UM_Camera): there is no phone,
// so its gallery is the folder Gallery under Application.persistentDataPath, which receives the capture.
using System;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern {

    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        public static T Instance => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

public class UM_Camera : SA.Common.Pattern.Singleton<UM_Camera> {

    public void SaveScreenshotToGallery() {
        string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
        Directory.CreateDirectory(gallery);
        Application.CaptureScreenshot(Path.Combine(gallery, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".ppm"));
    }
}
