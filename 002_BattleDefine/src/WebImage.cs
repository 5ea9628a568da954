/*
 * Loads images from URLs into an Image with fade-out and fade-in animations, caching each decoded
 * sprite by URL. A new load closes the shown picture and waits for CloseLoop. The sprite is
 * applied only if its URL is still the latest one requested. _open counts Open triggers not yet
 * matched by a Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WebImage : MonoBehaviour
{
	[SerializeField] private Image _image;
	[SerializeField] private Animator _pictureAnimator;

	private bool _activate;
	private bool _isError;
	private bool _isReady;
	private int _open;
	private string _url;
	private Dictionary<string, Sprite> _spriteDictionary = new Dictionary<string, Sprite>();

	public void LoadImage(string url)
	{
		StartCoroutine(CoLoadImage(url));
	}

	public void Activate()
	{
		_activate = true;
	}

	public bool IsReady()
	{
		return _isReady;
	}

	private IEnumerator CoLoadImage(string url)
	{
		_isError = false;
		_isReady = false;
		_url = url;

		if (_open > 0)
		{
			_pictureAnimator.SetTrigger("Close");
			_open--;
		}

		Sprite sprite;

		// Cached sprites skip the network and the Activate wait, but they still wait for the close
		// animation.
		if (_spriteDictionary.TryGetValue(url, out sprite))
		{
			while (!IsClosed())
				yield return null;
			if (_url == url)
				SetSprite(sprite);
			yield break;
		}

		while (!_activate) yield return null;

		Log("WebImage:" + url);
		WWW www = new WWW(url);

		yield return www;

		// On a failed download or decode the picture stays closed, but _isReady becomes true so
		// callers stop waiting.
		if (www.error != null)
		{
			LogError(www.error);
			_isError = true;
			_isReady = true;
		}
		else
		{
			// LoadImage resizes this 2x2 texture to match the decoded image.
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);

			if (texture.LoadImage(www.bytes))
			{
				sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
				// The sprite is cached even when a newer request has replaced _url, so a later
				// request for it skips the download.
				_spriteDictionary.Add(url, sprite);
				if (_url == url)
				{
					while (!IsClosed())
						yield return null;
					if (_url == url)
						SetSprite(sprite);
				}
			}
			else
			{
				LogError("WebImage: image could not be decoded " + url);
				_isError = true;
				_isReady = true;
			}
		}
	}

	private void SetSprite(Sprite sprite)
	{
		_image.sprite = sprite;
		_isReady = true;
		_pictureAnimator.SetTrigger("Open");
		_open++;
	}

	public bool IsClosed()
	{
		return _pictureAnimator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	public bool IsClosing()
	{
		return _pictureAnimator.GetCurrentAnimatorStateInfo(0).IsName("Close");
	}

	[System.Diagnostics.Conditional("DEBUG_LOG_ON")]
	private void Log(string log)
	{
		Debug.Log(log);
	}

	[System.Diagnostics.Conditional("DEBUG_LOG_ON")]
	private void LogError(string log)
	{
		Debug.LogError(log);
	}
}
