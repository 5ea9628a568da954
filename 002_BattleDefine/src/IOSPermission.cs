/// <summary>
/// iOS側で許可をとるリスト
/// </summary>
public enum IOSPermission
{
	/// <summary>
	/// カメラ
	/// </summary>
	CAMERA,
	
    /// <summary>
	/// カメラロール
	/// </summary>
    CAMERA_ROLL,
}
