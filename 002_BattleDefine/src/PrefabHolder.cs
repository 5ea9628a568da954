using UnityEngine;

/// <summary>
/// プレハブを親の下に生成して, 生成したものの T を返す.
/// </summary>
public static class PrefabHolder
{
	/// <summary>
	/// prefab を parent の子として生成し, その T コンポーネントを返す. prefab が null なら null.
	/// </summary>
	public static T InstantiatePrefabTo<T>(GameObject prefab, Transform parent) where T : Component
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = Object.Instantiate(prefab, parent, false);
		obj.name = prefab.name;
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// Resources の path のプレハブを parent の子として生成し, その T コンポーネントを返す.
	/// 読めなければ null.
	/// </summary>
	public static T InstantiatePrefabTo<T>(string path, Transform parent) where T : Component
	{
		return InstantiatePrefabTo<T>(Resources.Load<GameObject>(path), parent);
	}
}
