/*
 * Displays an award's name and mini icon: Init looks the award up by id and hides this object if
 * it is missing; otherwise it sets the name and starts loading the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardDisplayCtrl : MonoBehaviour
{
	[SerializeField]
	protected Image m_IconImage;
	[SerializeField]
	protected Text m_AwardNameText;

	private BaseDebug m_BaseDebug;

	public void Init(string _awardId)
	{
		award_mast_VO voAward = award_mast_proxy.Get_award_mast_VO_From_Id(_awardId);
		if (voAward == null) {
			// The logger is created lazily, only the first time an id is not found.
			if (m_BaseDebug == null) {
				m_BaseDebug = new BaseDebug ();
			}
			m_BaseDebug.Log ("称号が見つかりませんでした。：" + _awardId);
			SetActive (false);
			return;
		}
		m_AwardNameText.text = voAward.award_name;
		// The icon stays hidden until the load calls OnLoadIconFinished with the sprite.
		m_IconImage.enabled = false;
		
		ResourceUtil.LoadAwardMiniIconImage(voAward.award_id, OnLoadIconFinished);
	}
	
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	private void OnLoadIconFinished(Sprite _sprite)
	{
		m_IconImage.sprite = _sprite;
		m_IconImage.enabled = true;
	}
}
