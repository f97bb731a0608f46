// Stand-in for Unity (UnityEngine): time, input, camera, screen, application, cursor, audio and the
// renderers that src/ uses, as plain holders. There is no renderer and no sound output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {

    public static class Time {
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime, timeScale = 1f;
    }

    public enum KeyCode { Tab = 9, Space = 32 }

    /// <summary>
    /// The start presses keys and buttons for one frame; the frame step clears them.
    /// </summary>
    public static class Input {
        public static Vector3 mousePosition;
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static HashSet<int> buttons = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
    }

    public static class Screen {
        public static int width = 1920, height = 1080;
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public static class Application {
        public static bool isMobilePlatform;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");

        /// <summary>
        /// Writes a plain image (PPM) of the background colour: there is no renderer.
        /// </summary>
        public static void CaptureScreenshot(string filename) {
            Color c = Camera.main.backgroundColor;
            byte[] pixel = { (byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255) };
            using FileStream file = File.Create(filename);
            file.Write(Encoding.ASCII.GetBytes($"P6 {Screen.width} {Screen.height} 255\n"));
            for (int i = 0; i < Screen.width * Screen.height; i++) file.Write(pixel);
        }
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        /// <summary>
        /// Ignores the camera's rotation and projection and maps as an orthographic camera facing
        /// along z would, unlike Unity, which uses the camera's full transform and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float unit = orthographicSize * 2 / pixelRect.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelRect.x - pixelRect.width / 2) * unit, c.y + (p.y - pixelRect.y - pixelRect.height / 2) * unit, c.z + p.z);
        }
    }

    public class ParticleSystem : MonoBehaviour {
        public bool playOnAwake = true;
        public bool isPlaying;

        void OnEnable() {
            if (playOnAwake) Play();
        }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Component {
        public Color color;
    }

    public class Collider2D : Behaviour { }

    public class Material : Object { }

    public class LineRenderer : Component {
        public bool useWorldSpace;
        public Material material;
        public int sortingOrder, numPositions;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public Vector3[] positions;

        public void SetPositions(Vector3[] positions) {
            this.positions = positions;
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1f;
        /// <summary>
        /// Changes only through these calls, so it stays true after a clip ends; in Unity it turns
        /// false when a clip that does not loop finishes.
        /// </summary>
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Plays nothing, unlike Unity, which plays the given clip once without changing the
        /// source's clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioClip : Object {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] data, int offsetSamples) {
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples) {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AsyncOperation {
        public float progress;
    }
}
