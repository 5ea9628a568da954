// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): a marker.
namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
