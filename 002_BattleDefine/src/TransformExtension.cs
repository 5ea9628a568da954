using UnityEngine;

/// <summary>
/// Transform の位置・回転・拡大の一部だけを書き換える.
/// RectTransform も Transform なのでそのまま使える.
/// </summary>
public static class TransformExtension
{
	/// <summary>ローカルの拡大を (x, y, z) にする.</summary>
	public static void SetLocalScale(this Transform transform, float x, float y, float z)
	{
		transform.localScale = new Vector3(x, y, z);
	}

	/// <summary>ローカルの拡大の x だけを変える.</summary>
	public static void SetLocalScaleX(this Transform transform, float x)
	{
		Vector3 scale = transform.localScale;
		scale.x = x;
		transform.localScale = scale;
	}

	/// <summary>ローカルの拡大の y だけを変える.</summary>
	public static void SetLocalScaleY(this Transform transform, float y)
	{
		Vector3 scale = transform.localScale;
		scale.y = y;
		transform.localScale = scale;
	}

	/// <summary>ローカル座標を (x, y, z) にする.</summary>
	public static void SetLocalPosition(this Transform transform, float x, float y, float z)
	{
		transform.localPosition = new Vector3(x, y, z);
	}

	/// <summary>ローカル座標の x だけを変える.</summary>
	public static void SetLocalPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	/// <summary>ワールド座標の x だけを変える.</summary>
	public static void SetPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	/// <summary>ローカルの回転 (オイラー角) の x だけを変える.</summary>
	public static void SetLocalEulerAnglesX(this Transform transform, float x)
	{
		Vector3 angles = transform.localEulerAngles;
		angles.x = x;
		transform.localEulerAngles = angles;
	}

	/// <summary>
	/// parent の子にして, ローカルの位置・回転・拡大を初期値 (0, 回転なし, 1) に戻す.
	/// </summary>
	public static void SetParentAndReset(this Transform transform, Transform parent)
	{
		transform.SetParent(parent, false);
		transform.Reset();
	}

	/// <summary>ローカルの位置・回転・拡大を初期値 (0, 回転なし, 1) に戻す.</summary>
	public static void Reset(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
}
