/*
 * Count badge for a button. Set hides it for 0. Otherwise it shows the number on the small
 * background for 1 to 9, and on the wide background for larger counts. Above
 * OutGameConst.mypageNewsOverlimitCount the text becomes "99+". SetInteractive grays both the text
 * and the background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NewCtrl : MonoBehaviour
{
	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private Image m_Background;

	[SerializeField]
	private Sprite[] m_BackgroundSprites;
	
	/// <summary>
	/// unity func
	/// </summary>
	private void OnDestroy()
	{
		m_Background.sprite = null;
		for(int i = 0;i < m_BackgroundSprites.Length;++i) {
			m_BackgroundSprites[i] = null;
		}
	}
	

	public void Set(int a_cnt)
	{
		if (a_cnt == 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// The over-limit check runs first. Example: 5 gives sprite 0 with "5", and 42 gives
			// sprite 1 with "42" unless 42 is over the limit.
			if(a_cnt > OutGameConst.mypageNewsOverlimitCount) {
				m_Text.text = "99+";
				m_Background.sprite = m_BackgroundSprites[1];
			}else if(a_cnt < 10) {
				m_Background.sprite = m_BackgroundSprites[0];
				m_Text.text = a_cnt.ToString();
			}else {
				m_Background.sprite = m_BackgroundSprites[1];
				m_Text.text = a_cnt.ToString();
			}
			// Resizes the background to whichever sprite was just chosen, small or wide.
			m_Background.SetNativeSize();
			gameObject.SetActive(true);
		}
	}

	public void SetInteractive(bool enabled)
	{
		if (enabled)
		{
			m_Text.color = Color.white;
			m_Background.color = Color.white;
		}
		else
		{
			m_Text.color = Color.gray;
			m_Background.color = Color.gray;
		}

	}
}
