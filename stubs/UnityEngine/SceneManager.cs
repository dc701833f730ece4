// Stand-in for the Unity engine: scene loading, where each scene is built by code the host registered under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Host: the builder of each scene, by name.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Host: the name of the scene loaded last.</summary>
        public static string current { get; private set; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Engine.Destroy(root);
            Engine.loading = true;
            scenes[sceneName]();
            Engine.loading = false;
            current = sceneName;
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToList())
                Engine.Refresh(root);
            return new AsyncOperation { isDone = true };
        }
    }
}
