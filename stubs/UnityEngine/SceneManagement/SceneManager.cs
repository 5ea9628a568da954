// Stand-in for UnityEngine.SceneManagement (Unity engine): scene loads built from the table the start hands over (UnityEngine.StandIn.Engine.RegisterScene).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        Engine.SceneData Data => Engine.Data(m_Handle);
        public string name => Data?.Name;
        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void RaiseActiveSceneChanged(Scene from, Scene to)
        {
            try { activeSceneChanged?.Invoke(from, to); } catch (Exception e) { Debug.LogException(e); }
        }

        public static int sceneCount => Engine.s_Scenes.Count;

        // The load completes at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode);

        /// <summary>
        /// Unloading the only loaded scene succeeds here and leaves an empty unnamed scene in its
        /// place, while Unity refuses to unload the last loaded scene.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            foreach (Engine.SceneData s in Engine.s_Scenes.ToArray())
                if (s.Name == sceneName) { Engine.Unload(s); return true; }
            return false;
        }
    }
}
