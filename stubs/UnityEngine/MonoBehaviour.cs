// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with lifecycle, coroutines and Invoke.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
