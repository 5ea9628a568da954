// Stand-in for UnityEngine.GameObject (Unity engine): a node of the scene holding components.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
    }
}
