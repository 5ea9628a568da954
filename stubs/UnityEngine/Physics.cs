// Stand-in for UnityEngine physics (Rigidbody, Collider, Physics, Ray, RaycastHit, LayerMask) (Unity engine): hold values; nothing is simulated and no ray hits.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Sets the transform at once, where Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    // abstract, as Unity's: a scene or prefab holds one of the concrete colliders
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; } = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; } = 0.5f;
        public float height { get; } = 2f;
    }

    public class Joint : Component
    {
        public Vector3 connectedAnchor { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; }
        public Vector3 point { get; }
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known, so a project's own layer names give -1 here.
        /// </summary>
        public static int NameToLayer(string layerName) => System.Array.IndexOf(s_Names, layerName);
    }
}
