// Stand-in for UnityEngine yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation ...) (Unity engine).
namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction { }
}
