// Stand-in for UnityEngine runtime services (Debug, Time, Application, Screen, Input, SystemInfo, Handheld ...) (Unity engine): plain desktop values; logs go to standard output.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            Console.Out.WriteLine(kind.Length > 0 ? kind + ": " + message : message?.ToString() ?? "Null");
            Console.Out.Flush();
        }
        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception", exception);
    }

    public static class Time
    {
        internal static float m_FixedTime;
        static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta;
        static int s_Frame;
        internal static void Advance(float step)
        {
            s_Frame++;
            s_UnscaledDelta = step;
            s_Delta = Math.Min(step, maximumDeltaTime) * timeScale;
            s_Time += s_Delta;
            s_Unscaled += step;
        }
        public static float time => s_Time;
        public static float deltaTime => s_Delta;
        /// <summary>
        /// smoothDeltaTime gives the raw deltaTime with no smoothing, unlike Unity, which smooths
        /// it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// realtimeSinceStartup is only the sum of the steps given to Advance, so it stays fixed
        /// within a frame, unlike Unity, which reads a real clock.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        public static int frameCount => s_Frame;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// fixedDeltaTime is fixed at 0.02 and cannot be set here, while Unity lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
    }

    public static class Application
    {
        /// <summary>
        /// isPlaying is always true here, whereas Unity reports false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string dataPath => Engine.DataPath;
        /// <summary>
        /// persistentDataPath is the same folder as dataPath here; in Unity they are separate
        /// locations.
        /// </summary>
        public static string persistentDataPath => Engine.DataPath;
        public static string streamingAssetsPath => Path.Combine(Engine.DataPath, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL only writes the address to the log, where Unity asks the system to open it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() => Engine.QuitRequested = true;
        // no camera or microphone here: nothing is authorised
        public static bool HasUserAuthorization(UserAuthorization mode) => false;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 whatever the window, where Unity reports the current
        /// resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    // No keyboard, mouse or touch screen is read: nothing is pressed or touched, but the finger a StandInInput drag holds down
    // (until Release), which the first button reports held.
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector3 acceleration => new Vector3(0f, 0f, -1f);
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => button == 0 && EventSystems.StandInInput.s_Held != null;
        public static string[] GetJoystickNames() => new string[0];
        public static float GetAxis(string axisName) => 0f;
    }

    public static class SystemInfo
    {
        static string s_DeviceId;
        // made once for this machine and kept in DeviceId.txt in the data folder
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId != null) return s_DeviceId;
                string path = Path.Combine(Engine.DataPath, "DeviceId.txt");
                if (File.Exists(path)) return s_DeviceId = File.ReadAllText(path).Trim();
                s_DeviceId = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Engine.DataPath);
                File.WriteAllText(path, s_DeviceId);
                return s_DeviceId;
            }
        }
        public static string deviceModel => "Desktop";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here; in Unity it hides the native activity indicator on iOS and Android.
        /// </summary>
        public static void StopActivityIndicator() { }
    }

    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }

    // No Java runtime here: calls answer with default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
