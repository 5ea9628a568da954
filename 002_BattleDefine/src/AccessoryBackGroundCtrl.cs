/*
 * Fills the Image on this object with a background loaded through ResourceUtil. IsFinishedLoad
 * turns true once the load callback has run, even when no sprite came back.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccessoryBackGroundCtrl : MonoBehaviour
{
	private Image m_BackGround;

	private bool m_IsFinishedLoad;

	public void Init()
	{
		m_IsFinishedLoad = false;
		m_BackGround = GetComponent<Image>();
		ResourceUtil.LoadBackground(OutGameConst.bg_AccName, delegate(Sprite sprite)
		{
			if (sprite != null)
			{
				m_BackGround.sprite = sprite;
			}
			m_IsFinishedLoad = true;
		}, true);
	}

	public bool IsFinishedLoad()
	{
		return m_IsFinishedLoad;
	}

	private void OnDestroy()
	{
		if (m_BackGround.sprite != null)
		{
			m_BackGround.sprite = null;
		}
	}
}
