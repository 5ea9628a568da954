// Stand-in for UnityEngine runtime services (Debug, Time, Application, Screen, Input, SystemInfo, PlayerPrefs, JsonUtility ...) (Unity engine).
namespace UnityEngine
{
    public static class Debug { }
    public static class Time { }
    public static class Application { }
    public static class Screen { }
    public static class Input { }
    public struct Touch { }
    public static class SystemInfo { }
    public static class PlayerPrefs { }
    public static class JsonUtility { }
    public static class Handheld { }
    public static class SleepTimeout { }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    public class AndroidJavaObject : System.IDisposable { public void Dispose() { } }
    public class AndroidJavaClass : AndroidJavaObject { }
}
