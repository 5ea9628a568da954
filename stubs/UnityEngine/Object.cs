// Stand-in for UnityEngine.Object (Unity engine): base of every engine object, with Unity's null rules.
namespace UnityEngine
{
    public class Object
    {
    }
}
