// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement) and Resources, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<string> loadedScenes = new HashSet<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        /// Registers a scene of the build by name with the code that makes its objects, in place of its scene file.
        public static void Scene(string name, Action build) => scenes[name] = build;

        /// Registers an asset that Resources.Load finds under the path.
        public static void Resource(string path, Object asset) => resources[path] = asset;

        static partial void ResetScenes()
        {
            scenes.Clear();
            loadedScenes.Clear();
            resources.Clear();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Host.resources.TryGetValue(path, out Object asset) ? asset as T : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    /// Loading and unloading finish at once: a load builds the scene's objects before it returns, an unload
    /// destroys them at the end of the frame. Every load is additive (the only mode the game uses).
    public static class SceneManager
    {
        /// Like the engine, finds only a loaded scene; any other name gives a Scene that is not loaded.
        public static Scene GetSceneByName(string name) =>
            Host.loadedScenes.Contains(name) ? new Scene { name = name, isLoaded = true } : default;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Host.scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            string outer = Host.CurrentScene;
            Host.CurrentScene = sceneName;
            try { Host.Build(build); }
            finally { Host.CurrentScene = outer; }
            Host.loadedScenes.Add(sceneName);
            return new AsyncOperation { done = true };
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!Host.loadedScenes.Remove(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' can't be unloaded because it is not loaded.");
                return null;
            }
            foreach (GameObject go in Host.Objects.Where(g => g.scene == sceneName && !g.destroyed).ToArray()) Object.Destroy(go);
            return new AsyncOperation { done = true };
        }
    }
}
