/*
 * Shows one accessory icon. A non-empty ID starts an asynchronous icon load and shows a loading
 * indicator. An empty or null ID shows the spacer sprite and the empty mark at once.
 * IsLoadCompleted reports whether the latest request has finished.
 */
using UnityEngine;

public class CharaStatusAccessoryCtrl : MonoBehaviour
{

	[SerializeField] private GameObject m_EmptyMark;

	[SerializeField]
	private UnityEngine.UI.Image m_Icon;
	[SerializeField]
	private Sprite m_Spacer;
	[SerializeField]
	private GameObject m_LoadingUI;

	private	bool m_IsLoadComplete;

	private string m_LastAccessoryID;

	private void AllDestroyGameObjectAndCtrl()
	{

	}

	#region 全生成物破棄とオブジェクト破棄

	private void OnDestroy()
	{
		//全生成物破棄
		AllDestroyGameObjectAndCtrl();
	}

	#endregion

	public void Make(string a_AccessoryID)
	{
		if(!string.IsNullOrEmpty(a_AccessoryID))
		{
			// Repeating the same ID skips the reload; ResetLastAccessorID clears it so that the
			// next Make loads again.
			if(m_LastAccessoryID == a_AccessoryID)
			{
				return;
			}
			m_LastAccessoryID = a_AccessoryID;
			m_EmptyMark.SetActive(false);
			m_LoadingUI.SetActive(true);
			m_IsLoadComplete = false;
			ResourceUtil.LoadAccessoryIconSprite(a_AccessoryID, LoadCompleteCallback);
		}
		else
		{
			m_Icon.sprite = m_Spacer;
			m_LoadingUI.SetActive(false);
			m_EmptyMark.SetActive(true);
			m_IsLoadComplete = true;
		}
	}

	public void ResetLastAccessorID()
	{
		m_LastAccessoryID = null;
	}

	void LoadCompleteCallback(Sprite sprite)
	{
		// Guards against the load finishing after the Image has been destroyed.
		if(m_Icon == null){
			return ;
		}

		m_LoadingUI.SetActive(false);
		m_Icon.sprite = sprite;
		m_IsLoadComplete = true;
	}

	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}
}
