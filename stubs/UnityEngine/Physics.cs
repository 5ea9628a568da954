// Stand-in for UnityEngine physics (Rigidbody, Collider, Physics, Ray, RaycastHit, Plane, LayerMask) (Unity engine): holds values, simulates nothing.
namespace UnityEngine
{
    public class Rigidbody : Component { }
    public class Collider : Component { }
    public class BoxCollider : Collider { }
    public static class Physics { }
    public struct Ray { }
    public struct RaycastHit { }
    public struct Plane { }
    public struct LayerMask { }
}
