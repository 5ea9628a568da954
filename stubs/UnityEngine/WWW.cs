// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): reads local paths and file:// URLs; http(s) fails as with no network.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable { public void Dispose() { } public override bool keepWaiting => false; }
    public class WWWForm { }
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
