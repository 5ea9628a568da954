// Stand-in for UnityEngine.AI (Unity engine): NavMeshAgent holds values; there is no baked nav mesh, so an agent is never on one.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, HighQualityObstacleAvoidance = 4 }

    public class NavMeshAgent : Behaviour
    {
        public float radius { get; set; } = 0.5f;
        public float speed { get; set; } = 3.5f;
        public int areaMask { get; set; } = -1;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isOnNavMesh => false;
        public Vector3 nextPosition { get => transform.position; set { } }
        public bool SetDestination(Vector3 target) => false;
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return false; }
    }

    public static class NavMesh
    {
        public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
    }
}
