// Not part of Unity's API: the stand-in's frame loop, scene table and data-folder setting, driven by the start (Unity engine stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        // ---- settings the start may set ----

        static string s_DataPath;
        /// The data folder that Resources, AssetBundle, TextAsset and PlayerPrefs read from:
        /// environment variable GAME_DATA_DIR, else ./GameData; the start may set it.
        public static string DataPath
        {
            get => s_DataPath ??= Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string e && e.Length > 0 ? e : "GameData");
            set => s_DataPath = value == null ? null : Path.GetFullPath(value);
        }

        /// The animator controller file (a path in the data folder) that an Animator gets when it is made, unless its
        /// prefab file names another; null gives none.
        public static string AnimatorController { get; set; }

        /// Set when the game called Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // ---- scene table ----

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();

        /// Registers a scene: its builder creates the scene's root objects (new GameObject, AddComponent, field values);
        /// Awake/OnEnable run after the builder returns, as after a scene file is read.
        public static void RegisterScene(string name, Action builder)
        {
            s_Builders[name] = builder;
        }

        /// Fills the array or list field at PATH (field names joined by '.', from <paramref name="owner"/>) with N blank
        /// entries, as a prefab file's "lists" does: the scene's own lists, which the start gives its scene objects.
        public static void FillList(Component owner, string path, int count)
        {
            if (!AssetFiles.Apply(new[] { owner }, path, count, default, owner.name))
                Debug.LogError(owner.name + ": no field at " + path);
        }

        /// Adds the components named to the owner's object, as a prefab file's "components" does: the parts the start gives
        /// its scene objects.
        public static void AddParts(Component owner, string[] components)
        {
            AssetFiles.AddComponents(owner.gameObject, System.Text.Json.JsonSerializer.SerializeToElement(components), owner.name);
        }

        /// Adds the components named to the object the field at PATH points at, as a prefab file's "children" does (a field
        /// typed as an abstract component gets a blank of the concrete one named).
        public static void AddParts(Component owner, string path, string[] components)
        {
            if (!AssetFiles.Apply(new[] { owner }, path, 0, System.Text.Json.JsonSerializer.SerializeToElement(components), owner.name))
                Debug.LogError(owner.name + ": no object at " + path);
        }

        /// Gives the Animator on the object of <paramref name="owner"/> the controller file (a path in the data folder), as a
        /// prefab file's "assets" names one: a scene object whose Animator plays another controller than the common one.
        public static void SetAnimatorController(Component owner, string file)
        {
            owner.GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)AssetFiles.Load(DataPath, file, typeof(RuntimeAnimatorController));
        }

        /// Gives the field at PATH the asset file (a path in the data folder), as a prefab file's "assets" does: a scene
        /// object's reference to an asset, such as a Spine skeleton's data.
        public static void SetAsset(Component owner, string path, string file)
        {
            if (!AssetFiles.Apply(new[] { owner }, path, 0, System.Text.Json.JsonSerializer.SerializeToElement(file), owner.name, DataPath))
                Debug.LogError(owner.name + ": no field at " + path);
        }

        /// Leaves the reference at PATH empty, as a prefab file's "values" null does (no placeholder fills it, there or in
        /// its copies): a reference the scene leaves for the object's own code to fill.
        public static void LeaveEmpty(Component owner, string path)
        {
            if (!AssetFiles.Apply(new[] { owner }, path, 0, System.Text.Json.JsonSerializer.SerializeToElement<object>(null), owner.name))
                Debug.LogError(owner.name + ": no field at " + path);
        }

        /// Takes the object out of its scene, as a prefab asset that a scene object's field refers to is in none: it runs no
        /// lifecycle of its own, and its copies are made (and run) as from the prefab.
        public static void MakeAsset(GameObject go)
        {
            Transform t = go.transform;
            if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            else RemoveRoot(go);
            SetScene(t, 0);
        }

        // ---- frame loop ----

        /// Length of one frame in seconds, fixed; Time advances by this step each frame (times Time.timeScale).
        public static float FrameTime { get; } = 1f / 60f;

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        public static void RunFrame()
        {
            SynchronizationContext.SetSynchronizationContext(s_MainThread);
            Time.Advance(FrameTime);
            AsyncOperation.FinishLoads();
            while (Time.m_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.m_FixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate", true);
            }
            foreach (MonoBehaviour b in Lifecycle.s_Behaviours.ToArray())
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled) { b.m_Started = true; Messages.Message(b, "Start"); }
            Call("Update", true);
            s_MainThread.RunPosted();
            Scheduler.RunInvokes();
            Scheduler.Resume(0);
            Animator.SendEvents();
            Call("LateUpdate", true);
            Scheduler.Resume(1);
            ProcessDestroys();
            ProcessSceneLoads();
        }

        // Unity's main thread holds a SynchronizationContext: a callback posted to it (a task's continuation on
        // TaskScheduler.FromCurrentSynchronizationContext) runs on that thread in a later frame, after Update.
        static readonly MainThreadContext s_MainThread = new MainThreadContext();

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback callback, object state)> m_Posted = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) { lock (m_Posted) m_Posted.Enqueue((d, state)); }

            public override SynchronizationContext CreateCopy() => this;

            public void RunPosted()
            {
                int count;
                lock (m_Posted) count = m_Posted.Count;
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) posted;
                    lock (m_Posted) posted = m_Posted.Dequeue();
                    posted.callback(posted.state);
                }
            }
        }

        static void Call(string message, bool startedOnly)
        {
            foreach (MonoBehaviour b in Lifecycle.s_Behaviours.ToArray())
                if ((!startedOnly || b.m_Started) && b.isActiveAndEnabled && Messages.Has(b, message)) Messages.Message(b, message);
        }

        /// Calls OnApplicationQuit on every live behaviour and writes PlayerPrefs, as Unity does on exit.
        public static void Shutdown()
        {
            Call("OnApplicationQuit", false);
            PlayerPrefs.Save();
        }

        // ---- destruction ----

        static readonly List<(Object obj, float at)> s_Timed = new List<(Object, float)>();
        static readonly List<Object> s_Pending = new List<Object>();

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) { s_Timed.Add((obj, Time.time + t)); return; }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_Pending.Add(obj);
        }

        static void ProcessDestroys()
        {
            for (int i = s_Timed.Count - 1; i >= 0; i--)
                if (Time.time >= s_Timed[i].at) { QueueDestroy(s_Timed[i].obj, 0f); s_Timed.RemoveAt(i); }
            while (s_Pending.Count > 0)
            {
                Object[] batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go: Lifecycle.DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not allowed."); obj.m_DestroyPending = false; break;
                case Component c: Lifecycle.DestroyComponent(c); break;
                default: obj.m_Destroyed = true; break;
            }
        }

        // ---- scenes and their roots ----

        internal sealed class SceneData
        {
            public int Handle; public string Name; public bool Loaded = true;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        static int s_NextHandle = 3;
        static readonly SceneData s_Ddol = new SceneData { Handle = 1, Name = "DontDestroyOnLoad" };
        internal static readonly List<SceneData> s_Scenes = new List<SceneData> { new SceneData { Handle = 2, Name = "" } };
        internal static SceneData s_Active = s_Scenes[0];
        static SceneData s_Building;

        internal static int SceneForNewObjects => (s_Building ?? s_Active).Handle;

        internal static SceneData Data(int handle)
        {
            if (handle == s_Ddol.Handle) return s_Ddol;
            foreach (SceneData s in s_Scenes) if (s.Handle == handle) return s;
            return null;
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.m_Scene == 0) return;
            SceneData s = Data(go.m_Scene);
            if (s == null) { s = s_Active; SetScene(go.transform, s.Handle); }
            if (!s.Roots.Contains(go)) s.Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => Data(go.m_Scene)?.Roots.Remove(go);
        internal static int RootIndex(GameObject go) => Data(go.m_Scene)?.Roots.IndexOf(go) ?? 0;

        internal static void SetScene(Transform t, int handle)
        {
            foreach (Transform x in Hierarchy.Subtree(t)) x.gameObject.m_Scene = handle;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            var all = new List<GameObject>();
            foreach (SceneData s in s_Scenes) all.AddRange(s.Roots);
            all.AddRange(s_Ddol.Roots);
            return all;
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in Roots())
                foreach (Transform t in Hierarchy.Subtree(root.transform))
                    if (!t.gameObject.m_Destroyed) yield return t.gameObject;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            RemoveRoot(go);
            SetScene(go.transform, s_Ddol.Handle);
            s_Ddol.Roots.Add(go);
        }

        // ---- scene loading ----

        sealed class LoadRequest { public string Name; public LoadSceneMode Mode; public AsyncOperation Op; }
        static readonly List<LoadRequest> s_Loads = new List<LoadRequest>();

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (name == null || !s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            s_Loads.Add(new LoadRequest { Name = name, Mode = mode, Op = op });
            return op;
        }

        static void ProcessSceneLoads()
        {
            while (s_Loads.Count > 0)
            {
                LoadRequest r = s_Loads[0];
                s_Loads.RemoveAt(0);
                Load(r);
            }
        }

        static void Load(LoadRequest r)
        {
            Scene old = new Scene(s_Active.Handle);
            if (r.Mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Scenes.ToArray()) Unload(s, false);
            }
            var data = new SceneData { Handle = s_NextHandle++, Name = r.Name };
            s_Scenes.Add(data);
            if (r.Mode == LoadSceneMode.Single || s_Active == null || !s_Scenes.Contains(s_Active)) s_Active = data;
            s_Building = data;
            Lifecycle.Suspend();
            try { s_Builders[r.Name]?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Lifecycle.Resume(); s_Building = null; }
            var built = new List<Component>();
            foreach (GameObject root in data.Roots.ToArray())
                foreach (Transform t in Hierarchy.Subtree(root.transform)) built.AddRange(t.gameObject.m_Components);
            Lifecycle.Suspend();
            try { foreach (Component c in built) Serialized.FillPlaceholders(c); }
            finally { Lifecycle.Resume(); }
            foreach (GameObject root in data.Roots.ToArray()) Lifecycle.ActivateTree(root);
            r.Op.Finish();
            if (r.Mode == LoadSceneMode.Single) SceneManager.RaiseActiveSceneChanged(old, new Scene(data.Handle));
        }

        internal static void Unload(SceneData s) => Unload(s, true);

        static void Unload(SceneData s, bool keepOne)
        {
            foreach (GameObject root in s.Roots.ToArray()) DestroyNow(root);
            s.Roots.Clear();
            s.Loaded = false;
            s_Scenes.Remove(s);
            if (s_Active == s) s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
            if (s_Active == null && keepOne)
            {
                // Unity always has a scene; an empty one stands in until the next load
                s_Active = new SceneData { Handle = s_NextHandle++, Name = "" };
                s_Scenes.Add(s_Active);
            }
        }
    }
}
