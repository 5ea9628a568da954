// Stand-in for UnityEngine.ScriptableObject (Unity engine): data asset object.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
