// Stand-in for UnityEngine enumerations (Unity engine).
namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's members are declared, at Unity's own numbers, so other values still
    /// cast in but have no name here.
    /// </summary>
    public enum KeyCode { Escape = 27, A = 97, C = 99, S = 115, V = 118, X = 120, Z = 122, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345 }
    public enum TouchPhase { Began, Ended = 3 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Desktop = 3 }
    public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft = 3, MiddleCenter, MiddleRight, LowerCenter = 7, LowerRight }
    public enum HideFlags { HideInHierarchy = 1 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Clamp = 1 }
    public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
    public enum PrimitiveType { Cube = 3, Plane, Quad }
    public enum UserAuthorization { WebCam = 1 }
}
