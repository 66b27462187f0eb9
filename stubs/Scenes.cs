// Stand-in for Unity's SceneManager: the host registers each scene's name and a method that builds
// it (build index = order). Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int index;
        public int buildIndex => index;
        public string name => index >= 0 && index < SceneManager.scenes.Count ? SceneManager.scenes[index].name : string.Empty;

        public GameObject[] GetRootGameObjects()
        {
            int i = index;
            return Engine.objects.Where(g => g.sceneIndex == i && g.transform.parent == null && !g.persistent).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static int active = -1, pending = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => scenes.Count;

        /// <summary>Host call: registers a scene; its build index is the order of registration.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => new Scene { index = active };

        public static void LoadScene(int buildIndex) => pending = buildIndex;

        public static void LoadScene(string name)
        {
            pending = scenes.FindIndex(s => s.name == name);
            if (pending < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded: it is not in the build settings."); pending = -1; }
        }

        /// <summary>At the end of a frame: destroys the old scene but what is kept, builds the new one, raises sceneLoaded.</summary>
        internal static bool LoadPending()
        {
            if (pending < 0 || pending >= scenes.Count) {
                if (pending != -1) Debug.LogError($"Scene {pending} couldn't be loaded: it is not in the build settings.");
                pending = -1;
                return false;
            }
            int index = pending;
            pending = -1;
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) Engine.DestroyNow(g);
            Engine.touching.Clear();
            active = index;
            Engine.Build(scenes[index].build);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            return true;
        }

        internal static void Reset()
        {
            scenes.Clear();
            active = pending = -1;
            sceneLoaded = null;
        }
    }
}
