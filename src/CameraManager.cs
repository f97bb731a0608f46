/*
 * Shakes the main camera and pushes tagged enemies outward. It keeps static state for other code:
 * the shake flag, the startup orthographic size and a ripple particle system that plays for the
 * length of each shake.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : MonoBehaviour {
    public static bool isShaking;
    private static ParticleSystem ps;
    public static float camSize = 0;
    private float dist;

    void Awake() {
        camSize = Camera.main.orthographicSize;
        ps = GameObject.Find("Ripple").GetComponent<ParticleSystem>();
    }

    public static void ChangeBGColor(Color c) {
        Camera.main.backgroundColor = c;
    }

    public void StartShake(float totalT, float magnitude) {
        StartCoroutine(Shake(totalT, magnitude));
    }

    IEnumerator Shake(float totalT, float magnitude) {

        GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject go in gos) {
            // Inverse distance from the origin, so nearer enemies get a larger value: an enemy 2
            // units away passes 5 * 0.5 = 2.5.
            dist = 1 / Vector3.Distance(Vector3.zero, go.transform.position);
            go.GetComponent<Move>().SwitchDirection(Directions.AWAY, 5 * dist);
            
        }
        
        isShaking = true;
        ps.Play();
        float t = 0;
        Vector3 originalCamPos = Camera.main.transform.position;

        while (t < totalT) {
            t += Time.deltaTime;
            float percentComplete = t / totalT;
            // Full strength for the first 75% of the shake, then fades linearly to zero; at 87.5%
            // done, 4 * 0.875 - 3 = 0.5 gives a damper of 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(x, y, originalCamPos.z);

            yield return null;
        }
        Camera.main.transform.position = originalCamPos;
        isShaking = false;
        ps.Stop();
    }
}
