// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Events (the engine is not rebuilt).
// A load completes at the end of the frame: roots not kept by DontDestroyOnLoad are destroyed, the
// builder the host registered under that name runs (none: an empty scene), then sceneLoaded is raised.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { EngineHost.s_PendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.s_ActiveScene }; }

        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners only: nothing is bound in an editor here.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}
