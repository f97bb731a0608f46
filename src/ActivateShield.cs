/*
 * Grows the object to unit scale over 0.75 seconds whenever it is enabled, and collapses it to
 * zero when disabled.
 */
using UnityEngine;
using System.Collections;

public class ActivateShield : MonoBehaviour {
    void OnEnable() {
        StartCoroutine(Grow(0.75f));
    }

    void OnDisable() {
        transform.localScale = Vector3.zero;
    }

    public IEnumerator Grow(float totalT) {
        float t = 0;
        Vector3 initScale = transform.localScale;
        Vector3 maxScale = Vector3.one;

        while (t < totalT) {
            // Starts from the scale at enable time, which is zero after a previous OnDisable.
            transform.localScale = Vector3.Lerp(initScale, maxScale, t / totalT);
            t += Time.deltaTime;
            yield return null;
        }
    }
}
