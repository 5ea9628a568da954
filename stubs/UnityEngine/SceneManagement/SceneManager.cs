// Stand-in for UnityEngine.SceneManagement (Unity engine): scene loads built from the table the start hands over.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
    public struct Scene { }
    public enum LoadSceneMode { Single, Additive }
}
