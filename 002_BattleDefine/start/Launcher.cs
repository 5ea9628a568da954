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
            "cItemIconPoolManager", "FontManager", "AndroidBackKeyCtrl", "HadoopLogManager",
            "ShakePhysicsCtrl", "InputEffectCtrl", "GoogleLoginFlag", "ThreadManager", "WebViewCtrl",
        };

        /// <summary>
        /// What else an object of the scene carries, where its own code looks it up with GetComponent(InChildren).
        /// </summary>
        static readonly Dictionary<string, string[]> s_Parts = new Dictionary<string, string[]>
        {
            { "CommonDialogCtrl", new[] { "UnityEngine.Animator", "DialogAutoResizer" } },
            { "HeaderCtrl", new[] { "UnityEngine.Animator" } },
            { "CommonMenuCtrl", new[] { "UnityEngine.Animator" } },
            { "SQ_CharacterInfoCtrl", new[] { "SQ_CharacterInfo_Burnish", "SQ_CharacterInfo_SortableCharacterList" } },
            { "APILoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "ChangeViewLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "TipLoadingCtrl", new[] { "UnityEngine.CanvasGroup", "CanvasGroupTweenAlpha" } },
            { "LogoCtrl", new[] { "UnityEngine.CanvasGroup" } },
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
        /// Values the scene sets on its object's fields: field name and value.
        /// </summary>
        static readonly Dictionary<string, (string field, string value)> s_Values = new Dictionary<string, (string, string)>
        {
            { "SQ_Debug_EmoteCtrl", ("m_Mode", "START") },
        };

        /// <summary>
        /// Scenes whose class is not named scene + "Ctrl".
        /// </summary>
        static readonly Dictionary<string, string> s_SceneClasses = new Dictionary<string, string>
        {
            { "SQ_UserInfo", "SQ_UserInfoPageCtrl" },
        };

        /// <summary>
        /// Object lists a scene object's own code indexes, filled as the scene fills them: field name and how many blank objects.
        /// </summary>
        static readonly Dictionary<string, (string field, int count)[]> s_Lists = new Dictionary<string, (string, int)[]>
        {
            { "APILoadingCtrl", new[] { ("m_ObjectLoadCharas", 1) } },
            { "ChangeViewLoadingCtrl", new[] { ("m_ObjectLoadCharas", 1) } },
            { "SettingPerformanceSkipConfigCtrl", new[] { ("m_MenuSliders", 3), ("m_MenuButtons", 3), ("m_MenuOnOffTexts", 3), ("m_MenuTexts", 3), ("m_MenuDescs", 3) } },
            { "SettingDamageSizeCtrl", new[] { ("m_DamageSizeElement", 3) } },
            { "NewCtrl", new[] { ("m_BackgroundSprites", 2) } },
            { "TakeoverViewCtrl", new[] { ("m_SpriteList", 6) } },
            { "CommonDialogCtrl", new[] { ("m_SpriteButtons", 3) } },
        };

        static readonly Assembly s_Game = Assembly.Load("Game");
        static readonly Assembly s_Libraries = typeof(UnityEngine.Object).Assembly;

        /// <summary>The data folder shipped beside the start.</summary>
        public static string DefaultDataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Names the data folder, builds the resident objects, hands the stand-in the scene table and loads the
        /// first scene (SQ_Intro unless another is named); the caller then runs frames.
        /// </summary>
        public static void Setup(string dataPath, string firstScene = FirstScene)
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
                Build(type, resident.transform);
            }

            foreach (string scene in SceneNames())
            {
                Type ctrl = GameType(s_SceneClasses.TryGetValue(scene, out string name) ? name : scene + "Ctrl") ?? GameType(scene);
                Engine.RegisterScene(scene, () =>
                {
                    new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
                    if (ctrl != null && typeof(Component).IsAssignableFrom(ctrl))
                        Build(ctrl, null);
                });
            }
            SceneManager.LoadScene(firstScene, LoadSceneMode.Single);
        }

        /// <summary>
        /// One object of the scene with its script. It sits on a UI canvas in the real scene, so it carries a
        /// RectTransform. It is built inactive, so that Awake runs only once the parts the scene gives it and the
        /// placeholders below it are in place, as when a scene is read.
        /// </summary>
        static void Build(Type type, Transform parent)
        {
            GameObject go = new GameObject(type.Name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(false);
            Component script = go.AddComponent(type);
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                if (c != null && s_Parts.TryGetValue(c.GetType().Name, out string[] parts))
                    foreach (string part in parts)
                        if (c.gameObject.GetComponent(GameType(part)) == null)
                            c.gameObject.AddComponent(GameType(part));
                if (c != null && s_Lists.TryGetValue(c.GetType().Name, out var lists))
                    foreach (var list in lists)
                        FillList(c, list.field, list.count);
            }
            if (s_OwnParts.TryGetValue(type.Name, out string own))
            {
                FieldInfo field = type.GetField(own, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                field.SetValue(script, go.GetComponent(field.FieldType));
            }
            if (s_Values.TryGetValue(type.Name, out var value))
            {
                FieldInfo field = type.GetField(value.field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                field.SetValue(script, Enum.Parse(field.FieldType, value.value));
            }
            go.SetActive(true);
        }

        /// <summary>An array or list of blank entries: objects below the owner (or a component each carries), or blank sprites.</summary>
        static void FillList(Component owner, string name, int count)
        {
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            bool array = field.FieldType.IsArray;
            Type element = array ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
            IList list = array ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(field.FieldType);
            for (int i = 0; i < count; i++)
            {
                object entry = Blank(element, owner.gameObject, name + i);
                if (array) list[i] = entry;
                else list.Add(entry);
            }
            field.SetValue(owner, list);
        }

        static object Blank(Type type, GameObject parent, string name)
        {
            if (type == typeof(Sprite))
                return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return type == typeof(GameObject) ? child : (object)child.AddComponent(type);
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
