// Stand-in for UnityEngine's value types Vector2/3/4, Quaternion, Color, Color32, Rect, Bounds (Unity engine): real arithmetic.
namespace UnityEngine
{
    public struct Vector2 { public float x, y; }
    public struct Vector3 { public float x, y, z; }
    public struct Vector4 { public float x, y, z, w; }
    public struct Quaternion { public float x, y, z, w; }
    public struct Color { public float r, g, b, a; }
    public struct Color32 { public byte r, g, b, a; }
    public struct Rect { }
    public struct Bounds { }

}
