// Stand-in for UnityEngine.AI (Unity engine): NavMeshAgent holds values, navigates nothing.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
    public static class NavMesh { }
}
