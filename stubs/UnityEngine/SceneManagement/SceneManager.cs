// Stand-in for UnityEngine.SceneManagement: scenes are not files here. Loading a scene destroys
// the objects not kept with DontDestroyOnLoad at the end of the frame, makes it the active scene and
// raises sceneLoaded; whoever plays the host builds the scene's objects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Scene names in build order; a name not listed gets the next index when first loaded.</summary>
        public static readonly List<string> BuildOrder = new List<string>();
        private static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            World.pendingScene = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            World.pendingScene = BuildOrder[sceneBuildIndex];
        }

        internal static void SetActive(string sceneName)
        {
            if (!BuildOrder.Contains(sceneName))
            {
                BuildOrder.Add(sceneName);
            }
            _active = new Scene { name = sceneName, buildIndex = BuildOrder.IndexOf(sceneName) };
        }

        internal static void Activate(string sceneName)
        {
            World.UnloadScene();
            SetActive(sceneName);
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            BuildOrder.Clear();
            _active = new Scene();
        }
    }
}
