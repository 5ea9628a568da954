using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace BattleDefineStart
{
    /// <summary>
    /// Does Unity's part at launch: the first scene's resident managers, the scene table and the first load.
    /// Nothing here decides what the game does.
    /// </summary>
    public static class Launcher
    {
        public const string FirstScene = "SQ_Intro";

        /// <summary>
        /// The objects the first scene holds: the event system, the sound library's initializer and atom, then the resident managers
        /// that register themselves in SA in their Awake, kept across scenes.
        /// </summary>
        public static readonly string[] ResidentManagers =
        {
            "UnityEngine.EventSystems.EventSystem", "CriWareInitializer", "CriAtom", "SQManager", "CommonCanvasCtrl", "HeaderCtrl", "CommonMenuCtrl", "APILoadingCtrl", "ChangeViewLoadingCtrl",
            "TipLoadingCtrl", "CommonDialogCtrl", "APIErrorDialogCtrl", "AssetBundleManager", "ServerResourceManager",
            "ResidentResourceManager", "SoundManagerCtrl", "Adx2Manager", "Adx2Installer", "PhotonNetworkCtrl",
            "cItemIconPoolManager", "FontManager", "AndroidBackKeyCtrl", "TutorialManager", "HadoopLogManager",
            "ShakePhysicsCtrl", "InputEffectCtrl", "GoogleLoginFlag", "ThreadManager", "WebViewCtrl",
        };

        /// <summary>
        /// What else a resident object carries in the scene, where its own code looks it up with GetComponent(InChildren).
        /// </summary>
        static readonly Dictionary<string, string[]> s_Parts = new Dictionary<string, string[]>
        {
            { "CommonDialogCtrl", new[] { "UnityEngine.Animator", "DialogAutoResizer" } },
            { "HeaderCtrl", new[] { "UnityEngine.Animator" } },
            { "APILoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "ChangeViewLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "TipLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
        };

        /// <summary>
        /// Fields that point at a part on the object itself (the view that shows and hides the whole object).
        /// </summary>
        static readonly Dictionary<string, string> s_OwnParts = new Dictionary<string, string>
        {
            { "APILoadingCtrl", "m_CanvasGroupAlpha" },
            { "ChangeViewLoadingCtrl", "m_CanvasGroupAlpha" },
            { "TipLoadingCtrl", "m_CanvasGroupAlpha" },
        };

        /// <summary>
        /// Object lists a resident's own code indexes, filled as the scene fills them: field name and how many blank objects.
        /// </summary>
        static readonly Dictionary<string, (string field, int count)> s_Lists = new Dictionary<string, (string, int)>
        {
            { "APILoadingCtrl", ("m_ObjectLoadCharas", 1) },
            { "ChangeViewLoadingCtrl", ("m_ObjectLoadCharas", 1) },
        };

        static readonly Assembly s_Game = Assembly.Load("Game");
        static readonly Assembly s_Libraries = typeof(UnityEngine.Object).Assembly;

        /// <summary>The data folder shipped beside the start.</summary>
        public static string DefaultDataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Names the data folder, builds the resident objects, hands the stand-in the scene table and loads the
        /// first scene; the caller then runs frames.
        /// </summary>
        public static void Setup(string dataPath)
        {
            Engine.DataPath = dataPath;
            SceneManager.activeSceneChanged += (from, to) =>
            {
                ActiveScene = to.name;
                Console.WriteLine("[scene] " + to.name);
            };

            GameObject resident = new GameObject("Resident");
            UnityEngine.Object.DontDestroyOnLoad(resident);
            foreach (string name in ResidentManagers)
            {
                Type type = GameType(name);
                if (type == null)
                {
                    Console.WriteLine("[start] not in the build: " + name);
                    continue;
                }
                // The managers sit on UI canvases in the real scene, so they carry a RectTransform.
                GameObject go = new GameObject(type.Name, typeof(RectTransform));
                go.transform.SetParent(resident.transform, false);
                if (s_Parts.TryGetValue(name, out string[] parts))
                    foreach (string part in parts)
                        go.AddComponent(GameType(part));
                // Awake waits while the object is inactive, so the lists are in place before it runs, as in a scene.
                go.SetActive(false);
                Component manager = go.AddComponent(type);
                if (s_OwnParts.TryGetValue(name, out string own))
                {
                    FieldInfo field = type.GetField(own, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    field.SetValue(manager, go.GetComponent(field.FieldType));
                }
                if (s_Lists.TryGetValue(name, out var list))
                    type.GetField(list.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                        .SetValue(manager, BlankChildren(go, list.field, list.count));
                go.SetActive(true);
            }

            foreach (string scene in SceneNames())
            {
                Type ctrl = GameType(scene + "Ctrl") ?? GameType(scene);
                Engine.RegisterScene(scene, () =>
                {
                    if (ctrl != null && typeof(Component).IsAssignableFrom(ctrl))
                        new GameObject(ctrl.Name, typeof(RectTransform)).AddComponent(ctrl);
                });
            }
            SceneManager.LoadScene(FirstScene, LoadSceneMode.Single);
        }

        static GameObject[] BlankChildren(GameObject parent, string name, int count)
        {
            GameObject[] children = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                children[i] = new GameObject(name + i, typeof(RectTransform));
                children[i].transform.SetParent(parent.transform, false);
            }
            return children;
        }

        /// <summary>Every scene name in SQManager's list.</summary>
        static IEnumerable SceneNames()
        {
            Type sqManager = GameType("SQManager");
            Component manager = UnityEngine.Object.FindObjectOfType(sqManager) as Component;
            IDictionary list = sqManager.GetField("m_SQ_List", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager) as IDictionary;
            return list.Values;
        }

        static Type GameType(string name) => s_Game.GetType(name, false) ?? s_Libraries.GetType(name, false);

        /// <summary>Clicks the active object of that name, as a touch does.</summary>
        public static bool Tap(string name)
        {
            GameObject go = GameObject.Find(name);
            return go != null && StandInInput.Tap(go);
        }

        /// <summary>The scene the stand-in last made active.</summary>
        public static string ActiveScene { get; private set; }
    }
}
