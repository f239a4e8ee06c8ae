// Stand-in for UnityEngine.SceneManagement.SceneManager and SceneUtility. The host sets
// the build list and registers a builder per scene (the objects that scene file would hold); loads run
// at the end of frames: progress rises to 0.9, waits for allowSceneActivation, then the old scene's
// objects (but DontDestroyOnLoad ones) are destroyed and the builder runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        class Load { public AsyncOperation op; public int buildIndex; public int frames; public bool immediate; }

        static string[] buildList = new string[0];
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Load> queue = new List<Load>();
        static readonly Dictionary<int, int> loaded = new Dictionary<int, int> { [0] = 0 };
        static int nextHandle = 1;
        const int FramesTo90 = 9;

        static SceneManager()
        {
            Engine.Resetting += () => { queue.Clear(); loaded.Clear(); loaded[0] = 0; nextHandle = 1; };
            Engine.FrameEnd += Step;
        }

        /// <summary>Host: the scenes in build settings, in order; a bare name stands for "Assets/Scenes/NAME.unity".
        /// The world that Engine.Reset leaves is the scene at index 0. Kept across Engine.Reset.</summary>
        public static string[] BuildList
        {
            get => buildList.ToArray();
            set => buildList = (value ?? new string[0]).Select(ToPath).ToArray();
        }
        /// <summary>Host: builds the objects of a scene (by name) when it is loaded. Kept across Engine.Reset.</summary>
        public static void RegisterBuilder(string sceneName, Action build) => builders[sceneName] = build;

        static string ToPath(string entry)
        {
            if (entry.EndsWith(".unity")) return entry;
            return (entry.Contains('/') ? (entry.StartsWith("Assets/") ? "" : "Assets/") : "Assets/Scenes/") + entry + ".unity";
        }
        static string NameAt(int index) => index >= 0 && index < buildList.Length ? Path.GetFileNameWithoutExtension(buildList[index]) : "";

        internal static string NameOf(int handle) => handle == -1 ? "DontDestroyOnLoad" : loaded.TryGetValue(handle, out int i) ? NameAt(i) : null;

        public static int sceneCountInBuildSettings => buildList.Length;
        public static Scene GetActiveScene() => new Scene(Engine.activeSceneHandle);

        public static void LoadScene(string sceneName) => Queue(IndexOfName(sceneName), sceneName, true);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(IndexOfName(sceneName), sceneName, false);

        static int IndexOfName(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName)) return -1;
            int i = Array.FindIndex(buildList, p => Path.GetFileNameWithoutExtension(p) == sceneName);
            return i >= 0 ? i : SceneUtility.GetBuildIndexByScenePath(sceneName);
        }

        static AsyncOperation Queue(int index, string sceneName, bool immediate)
        {
            if (index < 0 || index >= buildList.Length)
            {
                Debug.LogError(sceneName != null
                    ? $"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings..."
                    : $"Scene with build index: {index} couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var load = new Load { op = new AsyncOperation(), buildIndex = index, immediate = immediate };
            queue.Add(load);
            return load.op;
        }

        /// <summary>End of frame: the first queued load advances; loads run one after another.</summary>
        static void Step()
        {
            if (queue.Count == 0) return;
            var load = queue[0];
            if (!load.immediate && load.op.progress < 0.9f)
            {
                load.frames++;
                load.op.progress = load.frames >= FramesTo90 ? 0.9f : load.frames * (0.9f / FramesTo90);
            }
            if (load.immediate || (load.op.progress >= 0.9f && load.op.allowSceneActivation)) Activate(load);
        }

        static void Activate(Load load)
        {
            queue.Remove(load);
            foreach (var go in Engine.objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) Engine.DestroyNow(go);
            loaded.Remove(Engine.activeSceneHandle);
            int handle = nextHandle++;
            loaded[handle] = load.buildIndex;
            Engine.activeSceneHandle = handle;
            if (builders.TryGetValue(NameAt(load.buildIndex), out var build)) build();
            load.op.Complete();
        }
    }

    public static partial class SceneUtility
    {
        /// <summary>Accepts the path with or without "Assets/" and ".unity"; -1 when it is not in the build list.</summary>
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            var paths = SceneManager.BuildList;
            if (string.IsNullOrEmpty(scenePath)) return -1;
            string p = scenePath.EndsWith(".unity") ? scenePath : scenePath + ".unity";
            if (!p.StartsWith("Assets/")) p = "Assets/" + p;
            return Array.IndexOf(paths, p);
        }
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            var paths = SceneManager.BuildList;
            return buildIndex >= 0 && buildIndex < paths.Length ? paths[buildIndex] : "";
        }
    }
}
