// Stand-in for the Unity engine's scene manager: loading removes the current scene's objects and asks the host to build the next.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Built from the index in this stub, unlike Unity, which gives the scene asset's name.
        /// </summary>
        public string name { get { return "Scene" + buildIndex; } }
    }

    public static class SceneManager
    {
        static int activeIndex;
        internal static int sceneForNewObjects;
        static readonly List<KeyValuePair<int, LoadSceneMode>> pending = new List<KeyValuePair<int, LoadSceneMode>>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>Raised once a scene's index is loaded, so the host can build that scene's objects.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { buildIndex = activeIndex }; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (Host.InFrame) pending.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
            else Load(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation(() => Load(sceneBuildIndex, mode));
            operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            // Destroys the scene's root objects at once and returns a finished operation, unlike
            // Unity, where unloading runs over later frames.
            foreach (GameObject go in Host.Objects())
                if (go.scene == sceneBuildIndex && ReferenceEquals(go.transform.parent, null)) Object.Destroy(go);
            var op = new AsyncOperation(null);
            op.Finish();
            return op;
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Host.Objects())
                    if (!go.keptOnLoad && ReferenceEquals(go.transform.parent, null)) Object.Destroy(go);
                activeIndex = index;
            }
            int before = sceneForNewObjects;
            sceneForNewObjects = index;
            sceneLoaded?.Invoke(new Scene { buildIndex = index }, mode);
            sceneForNewObjects = mode == LoadSceneMode.Single ? index : before;
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in operations.ToArray())
                if (op.Tick()) operations.Remove(op);
            var loads = new List<KeyValuePair<int, LoadSceneMode>>(pending);
            pending.Clear();
            foreach (var load in loads) Load(load.Key, load.Value);
        }

        internal static void Reset()
        {
            activeIndex = 0; sceneForNewObjects = 0; pending.Clear(); operations.Clear(); sceneLoaded = null;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for the engine's AsyncOperation: progress and isDone advance over frames.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly System.Action complete;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation(System.Action complete) { this.complete = complete; }
        internal void Finish() { progress = 1f; isDone = true; }
        internal bool Tick()
        {
            // Progress climbs by a fixed 0.3 per tick up to 0.9 here, unlike Unity, where it
            // follows the real loading.
            if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return false; }
            if (!allowSceneActivation) return false;
            Finish();
            complete?.Invoke();
            return true;
        }
    }
}
