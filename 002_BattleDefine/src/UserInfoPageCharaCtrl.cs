/*
 * Shows the user's favorite character. Awake reads the level and id from SVO.m_UserInfoViewData,
 * looks up the total power in SVO.chara_list, and starts loading the bust-up image. Open and close
 * use request flags, and Update fires the Animator trigger once the animator rests in CloseLoop or
 * OpenLoop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoPageCharaCtrl : MonoBehaviour
{
	[SerializeField]
	public Text m_FavoriteLvText;

	[SerializeField]
	public Text m_FavoriteTotalPowerText;

	[SerializeField]
	public Image m_CharacterImage;

	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private Texture2D m_CharaImageTexture;

	private void Awake()
	{
		this.m_Animator = base.GetComponent<Animator>();
		string favorite_chara_id = SVO.m_UserInfoViewData.favorite_chara_id;
		this.m_FavoriteLvText.text = SVO.m_UserInfoViewData.favorite_chara_level.ToString();
		// When the id is not found in chara_list, the total power text falls back to the literal
		// below.
		CharaVO charaVOByCharaId = SVO.chara_list.GetCharaVOByCharaId(favorite_chara_id);
		if (charaVOByCharaId != null)
		{
			this.m_FavoriteTotalPowerText.text = charaVOByCharaId.current_total.ToString();
		}
		else
		{
			this.m_FavoriteTotalPowerText.text = "999";
		}
		ResourceUtil.LoadBustupCharaImage(favorite_chara_id, new Action<Texture2D>(this.CharaImageLoadCompleteCallback));
	}

	private void Update()
	{
		// A request stays set until its trigger fires, so one made during a transition waits for
		// the animator to settle.
		if (this.m_OpenRq && this.IsClose())
		{
			this.Open();
			this.m_OpenRq = false;
		}
		if (this.m_CloseRq && this.IsOpen())
		{
			this.Close();
			this.m_CloseRq = false;
		}
	}

	public void OpenRq()
	{
		this.m_OpenRq = true;
		this.m_CloseRq = false;
	}

	public bool IsOpen()
	{
		return !this.m_Animator.IsInTransition(0) && this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop");
	}

	public void Open()
	{
		this.m_Animator.SetTrigger("Open");
	}

	/// <summary>
	/// There is no already-closed guard here. The close flag stays pending until the animator next
	/// rests in OpenLoop or until OpenRq clears it.
	/// </summary>
	public void CloseRq()
	{
		this.m_OpenRq = false;
		this.m_CloseRq = true;
	}

	public bool IsClose()
	{
		return !this.m_Animator.IsInTransition(0) && this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	public void Close()
	{
		this.m_Animator.SetTrigger("Close");
	}

	private void AllDestroyGameObjectAndCtrl()
	{
		// Only references are dropped here; no object is destroyed.
		this.m_CharaImageTexture = null;
		this.m_CharacterImage.sprite = null;
	}

	private void OnDestroy()
	{
		this.AllDestroyGameObjectAndCtrl();
	}

	private void CharaImageLoadCompleteCallback(Texture2D tex)
	{
		this.m_CharaImageTexture = tex;
		// A null texture leaves the image's sprite and colour untouched. A loaded texture is shown
		// at native size with a left-centre pivot, and its colour is reset to white.
		if (null != this.m_CharaImageTexture)
		{
			this.m_CharacterImage.sprite = Sprite.Create(this.m_CharaImageTexture, new Rect(0f, 0f, (float)this.m_CharaImageTexture.width, (float)this.m_CharaImageTexture.height), new Vector2(0f, 0.5f));
			this.m_CharacterImage.SetNativeSize();
			this.m_CharacterImage.color = Color.white;
		}
	}
}
