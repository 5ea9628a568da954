/*
 * Per-cell holder in the accessory scroll: Reset finds and caches the first child carrying an
 * AccessoryCtrl, and GetAccessoryCtrl returns it, or null before Reset or when no child has one.
 */
using UnityEngine;

public class AccessoryScrollContent : MonoBehaviour
{
	private AccessoryCtrl m_AccessoryCtrl;

	void OnDestroy()
	{
		m_AccessoryCtrl = null;
	}

	public void Reset()
	{
		// Searches only while nothing is cached, so a cached control is kept even if the children
		// later change.
		if (m_AccessoryCtrl == null)
		{
			for (int i = 0; i < this.transform.childCount; i++)
			{
				AccessoryCtrl accessoryCtrl = this.transform.GetChild(i).GetComponent<AccessoryCtrl>();
				if (accessoryCtrl != null)
				{
					m_AccessoryCtrl = accessoryCtrl;
					break;
				}
			}
		}
	}

	public AccessoryCtrl GetAccessoryCtrl()
	{
		return m_AccessoryCtrl;
	}
}
