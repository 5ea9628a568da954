/*
 * Plays a sample when the user releases a volume slider: voice stops all voice and plays the
 * confirm voice, SE plays common SE 0, and BGM plays nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingSliderDrag : MonoBehaviour, IPointerUpHandler, IEventSystemHandler
{
	private Adx2Const.CATEGORY m_Category;

	public void Init(Adx2Const.CATEGORY category)
	{
		m_Category = category;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (m_Category == Adx2Const.CATEGORY.VOICE)
		{
			SA.m_SoundManagerCtrl.StopAllVoice();
			SA.m_SoundManagerCtrl.PlayVoice(OutGameConst.settingVoiceVolumeConfirmKey, 1f, 1f);
		}
		else if (m_Category == Adx2Const.CATEGORY.SE)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
		}
	}
}
