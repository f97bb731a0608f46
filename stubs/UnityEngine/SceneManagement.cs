// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): the scenes are those the start
// registers, in order; a load happens on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        public static List<Action> scenes = new List<Action>();

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
            AsyncOperation operation = new AsyncOperation();
            Engine.load = () => {
                scenes[sceneBuildIndex]();
                operation.progress = 1;
            };
            return operation;
        }
    }
}
