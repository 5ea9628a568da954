// Stand-in for UnityEngine animation classes (Animator, AnimatorStateInfo, RuntimeAnimatorController) (Unity engine): hold values, animate nothing.
namespace UnityEngine
{
    public class Animator : Behaviour { }
    public struct AnimatorStateInfo { }
    public class RuntimeAnimatorController : Object { }
}
