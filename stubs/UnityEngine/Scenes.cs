// Stand-in for Unity's UnityEngine.SceneManagement: the build list, scene loads and sceneLoaded.
// Not Unity: a plain working replacement; the engine loop (Engine.Frame) finishes the loads.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return Engine.BuildScenes.Count; } }

        /// <summary>The scene is loaded on the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Engine.BuildScenes.Contains(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.loads.Add((sceneName, mode));
        }

        internal static void Loaded(string name, LoadSceneMode mode)
        {
            foreach (var handler in sceneLoaded?.GetInvocationList().ToList() ?? new System.Collections.Generic.List<System.Delegate>())
            {
                Engine.Run(() => ((UnityAction<Scene, LoadSceneMode>)handler)(new Scene { name = name }, mode));
            }
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) { return "Assets/Scenes/" + Engine.BuildScenes[buildIndex] + ".unity"; }
    }
}
