/*
 * Shows one character portrait in a list. Init sets the sprite, size and horizontal offset, and
 * uses the character record to decide whether the portrait is lit and clickable. OnClick hit-tests
 * a pointer against the texture's alpha and returns the id, or an empty string. Open and close
 * requests are held until the Animator rests in the opposite loop state, and Update then fires the
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterListContentCtrl : MonoBehaviour
{
	[SerializeField]
	public Image m_CharacterImage;

	[SerializeField]
	public GameObject m_OnSalvageIcon;

	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	private Texture2D m_texture2D;

	private RectTransform m_rectTransform;

	private string m_CharacterId;

	private bool m_Clickable;

	public void Init(string characterId, Sprite sprite = null)
	{
		m_Animator = GetComponent<Animator>();
		RectTransform component = m_CharacterImage.GetComponent<RectTransform>();
		Vector3 localPosition = component.localPosition;
		// Resetting x first makes the shift at the end of Init start from zero, so calling Init
		// again does not stack offsets.
		localPosition.x = 0f;
		component.localPosition = localPosition;
		m_CharacterId = characterId;
		if (sprite != null)
		{
			m_CharacterImage.sprite = sprite;
			m_texture2D = sprite.texture;
			Vector2 sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
			component.sizeDelta = sizeDelta;
		}
		m_rectTransform = GetComponent<RectTransform>();
		CharaVO charaVOByCharaId = SVO.chara_list.GetCharaVOByCharaId(m_CharacterId);
		// A known record gives a white portrait that is clickable only when is_salvage is false.
		// The id c00001 and ids with no record go black and unclickable unless SVO.IsDummyProxy is
		// set.
		if (charaVOByCharaId != null && m_CharacterId != "c00001")
		{
			m_CharacterImage.color = Color.white;
			m_OnSalvageIcon.SetActive(charaVOByCharaId.is_salvage);
			m_Clickable = !charaVOByCharaId.is_salvage;
		}
		else
		{
			m_CharacterImage.color = Color.black;
			m_Clickable = false;
			if (SVO.IsDummyProxy)
			{
				m_CharacterImage.color = Color.white;
				m_Clickable = true;
			}
		}
		chara_image_position_mast_VO chara_image_position_mast_VO2 = chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(characterId);
		Vector3 localPosition2 = component.localPosition;
		if (chara_image_position_mast_VO2 != null)
		{
			// face_position_pacentage[0] is a fraction of the image width. With width 400 and 0.3
			// the image moves 120 units left; with no record it moves by half the width (200).
			localPosition2.x -= component.sizeDelta.x * chara_image_position_mast_VO2.face_position_pacentage[0];
		}
		else
		{
			localPosition2.x -= component.sizeDelta.x * 0.5f;
		}
		component.localPosition = localPosition2;
	}

	private void AllDestroyGameObjectAndCtrl()
	{
		Resources.UnloadAsset(m_CharacterImage.mainTexture);
		m_texture2D = null;
		m_CharacterImage.sprite = null;
	}

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	private void Update()
	{
		// A request made mid-animation waits here until the Animator is in CloseLoop and not
		// transitioning.
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
		if (m_CloseRq && IsOpen())
		{
			Close();
			m_CloseRq = false;
		}
	}

	public string OnClick(Vector2 a_globalPos)
	{
		if (!m_Clickable)
		{
			return string.Empty;
		}
		Color pixel = default(Color);
		Vector3 vector = m_CharacterImage.gameObject.transform.InverseTransformPoint(a_globalPos);
		// Without a stored texture, every point counts as opaque. With a texture, a fully
		// transparent pixel rejects the click.
		pixel = (m_texture2D != null) ? m_texture2D.GetPixel((int)vector.x, (int)vector.y) : Color.white;
		if (pixel.a == 0f)
		{
			return string.Empty;
		}
		return m_CharacterId;
	}

	public RectTransform GetTransform()
	{
		return m_rectTransform;
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	public void Open()
	{
		m_CharacterImage.gameObject.SetActive(true);
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	public void Close()
	{
		m_Animator.SetTrigger("Close");
		m_CharacterImage.gameObject.SetActive(false);
	}
}
