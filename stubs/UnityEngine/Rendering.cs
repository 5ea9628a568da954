// Stand-in for UnityEngine rendering classes (Renderer, Camera, Material, Shader, Texture, Sprite, Canvas ...) (Unity engine): hold values, draw nothing.
namespace UnityEngine
{
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class ParticleSystem : Component { }
    public class Camera : Behaviour { }
    public class Light : Behaviour { }
    public class Material : Object { }
    public class Shader : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class WebCamTexture : Texture { }
    public struct WebCamDevice { }
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class Font : Object { }
    public sealed class Canvas : Behaviour { }
    public sealed class CanvasGroup : Behaviour { }
    public sealed class CanvasRenderer : Component { }
    public class RectOffset { }
    public static class QualitySettings { }
    public static class Gizmos { }
    public class GUIStyle { }
    public class GUIStyleState { }
}
