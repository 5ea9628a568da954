// Stand-in for UnityEngine.RectTransform, RectTransformUtility (Unity engine): 2D layout transform.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }

    public static class RectTransformUtility
    {
    }
}
