/*
 * Each left click starts loading the inspector-set build-index scene asynchronously. The coroutine
 * only waits until loading reports 0.9 progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {

    [SerializeField] int scene;
    AsyncOperation async;

	void Update () {
        if (Input.GetMouseButtonDown(0)) {
            StartCoroutine(LoadNewScene());
        }
	}

    IEnumerator LoadNewScene() {
        async = SceneManager.LoadSceneAsync(scene);

        while (async.progress < 0.9f) {
            yield return null;
        }
    }
}
