/*
 * Cleans up Unity objects when a screen closes, in three groups. Destroy methods remove objects,
 * and for runtime-made sprites their textures too. Release methods hand loaded sprites back with
 * Resources.UnloadAsset. Collect methods unload unused assets and then run the .NET garbage
 * collector. The ref overloads also null the caller's variable, the array and Image overloads
 * unwrap to the single-sprite versions, and null inputs are skipped throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を閉じる時の後始末 (破棄と参照の解放). どれも null を渡されたら何もしない.
/// </summary>
public static class MemUtil
{
	//=========================================================================
	//  破棄.
	//=========================================================================

	/// <summary>
	/// オブジェクト (コンポーネントならそのコンポーネントだけ) を破棄して参照を消す.
	/// </summary>
	public static void SafeDestroy<T>(ref T obj) where T : Object
	{
		// Unity's overloaded comparison also treats an already destroyed object as null, so a
		// repeated call only clears the reference.
		if (obj != null)
		{
			Object.Destroy(obj);
		}
		obj = null;
	}

	/// <summary>
	/// GameObject を破棄して参照を消す.
	/// </summary>
	public static void SafeDestroyGameObject(ref GameObject obj)
	{
		if (obj != null)
		{
			Object.Destroy(obj);
		}
		obj = null;
	}

	/// <summary>
	/// Image の絵を解放し, Image を破棄して参照を消す.
	/// </summary>
	public static void SafeDestroyImage(ref Image image)
	{
		if (image != null)
		{
			// The sprite is unloaded and detached from the Image before the Image component itself
			// is destroyed.
			SafeReleaseSprite(image);
			Object.Destroy(image);
		}
		image = null;
	}

	/// <summary>
	/// Image の絵 (Sprite とそのテクスチャ) を破棄し, Image も破棄する.
	/// </summary>
	public static void SafeDestroyImageAndSprite(Image image)
	{
		if (image == null)
		{
			return;
		}
		// Unlike SafeDestroyImage, this destroys the sprite and its texture with Object.Destroy
		// instead of unloading them through Resources.
		SafeDestroySpriteAndTexture2D(image);
		Object.Destroy(image);
	}

	/// <summary>
	/// 実行中に作った Sprite とそのテクスチャを破棄して参照を消す.
	/// </summary>
	public static void SafeDestroySpriteAndTexture2D(ref Sprite sprite)
	{
		if (sprite != null)
		{
			if (sprite.texture != null)
			{
				// The texture is destroyed separately because destroying the Sprite alone leaves
				// its texture alive.
				Object.Destroy(sprite.texture);
			}
			Object.Destroy(sprite);
		}
		sprite = null;
	}

	/// <summary>
	/// Image が表示している, 実行中に作った Sprite とそのテクスチャを破棄する.
	/// </summary>
	public static void SafeDestroySpriteAndTexture2D(Image image)
	{
		if (image == null)
		{
			return;
		}
		Sprite sprite = image.sprite;
		// The Image is cleared first, so it never keeps pointing at the destroyed sprite.
		image.sprite = null;
		SafeDestroySpriteAndTexture2D(ref sprite);
	}

	//=========================================================================
	//  解放 (読み込んだ絵の資源を返す).
	//=========================================================================

	public static void SafeReleaseSprite(Sprite sprite)
	{
		if (sprite != null)
		{
			Resources.UnloadAsset(sprite);
		}
	}

	public static void SafeReleaseSprite(ref Sprite sprite)
	{
		SafeReleaseSprite(sprite);
		sprite = null;
	}

	public static void SafeReleaseSprite(Sprite[] sprites)
	{
		if (sprites == null)
		{
			return;
		}
		for (int i = 0; i < sprites.Length; i++)
		{
			// Each element is passed by ref, so the array slots are nulled while the array itself
			// stays with the caller.
			SafeReleaseSprite(ref sprites[i]);
		}
	}

	public static void SafeReleaseSprite(ref Sprite[] sprites)
	{
		SafeReleaseSprite(sprites);
		sprites = null;
	}

	public static void SafeReleaseSprite(Image image)
	{
		if (image == null)
		{
			return;
		}
		SafeReleaseSprite(image.sprite);
		// The Image is emptied even when its sprite was already null.
		image.sprite = null;
	}

	public static void SafeReleaseSprite(Image[] images)
	{
		if (images == null)
		{
			return;
		}
		for (int i = 0; i < images.Length; i++)
		{
			SafeReleaseSprite(images[i]);
		}
	}

	//=========================================================================
	//  回収.
	//=========================================================================

	/// <summary>
	/// 使われていない資源を返し, GC を走らせる.
	/// </summary>
	public static void CollectAsset()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// 使われていない資源を返し終えるまで待つコルーチン (owner の上で動く).
	/// </summary>
	public static Coroutine Collect(MonoBehaviour owner)
	{
		return owner.StartCoroutine(mfCoCollect());
	}

	private static IEnumerator mfCoCollect()
	{
		// Waiting on the unload operation means GC.Collect runs only after the unload has
		// finished, whereas CollectAsset does not wait.
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
