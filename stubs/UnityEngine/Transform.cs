// Stand-in for UnityEngine.Transform (Unity engine): hierarchy node with local and world transform.
namespace UnityEngine
{
    public class Transform : Component, System.Collections.IEnumerable
    {
        public System.Collections.IEnumerator GetEnumerator() { yield break; }
    }
}
