/*
 * Extends a two-axis infinite scroll of character icons. It collects the icon controllers that the
 * base creates and adds two per-update behaviours: 3D effects are switched on for icons near the
 * viewport, and a "not displayed" marker is placed in the slot after the last listed character.
 * UpdateNoDispIcon works out that slot from the pooled position of the first character. It may
 * also grow the content by one item, and _updateItems shows the marker once the slot scrolls into
 * place.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ソート可能なキャラリストのスクロールコントロールクラス
/// </summary>
public class cSortableCharaListScrollCtrl : TwoAxisInfiniteScroll
{

    #region SerializeField

    /// <summary>
    /// If this is null, _updateItems skips the effect check for every icon.
    /// </summary>
    [SerializeField]
    private RectTransform				m_ViewportTransform		= null;		// ViewportのTransform
    /// <summary>
    /// Filled by _createItems with each pooled item that has a cCharaIconCtrl.
    /// </summary>
    [SerializeField]
    private List<cCharaIconCtrl>		m_CharaIconCtrls		= new List<cCharaIconCtrl>();

    #endregion

    #region private variable

    //	0キャラが存在する場合
    private string						m_LastCharaID;
    /// <summary>
    /// A value of -1 means no slot was found, and _updateItems then skips the marker.
    /// </summary>
    private int							m_LastCharaObjIndex;
    private int							m_NoDisplayIconObjIndex;
    /// <summary>
    /// This count includes the extra one added when isChangeLeader is true.
    /// </summary>
    private int							m_TotalListNumber;

    #endregion

    #region property

    public List<cCharaIconCtrl> CharaIconCtrls{ get { return m_CharaIconCtrls; } }

    #endregion

    #region public method

    public void UpdateNoDispIcon(RectTransform scrollRectContent, string firstCharaID, string lastCharaID, int _totalListNumber, bool isChangeLeader, List<CharaVO> fixdList = null)
	{
		// Finds the first active icon whose character is firstCharaID; every marker is hidden
		// along the way.
		int findex = -1;
		m_LastCharaID = lastCharaID;
		m_LastCharaObjIndex = -1;
		m_NoDisplayIconObjIndex = -1;
		m_TotalListNumber = _totalListNumber;
		if( isChangeLeader )
		{
			++m_TotalListNumber;
		}
		for (int i = 0; i < m_CharaIconCtrls.Count; ++i)
		{
			m_CharaIconCtrls [i].ShowNoDisplayIcon (false);
			if (findex < 0) 
			{
				if (m_CharaIconCtrls [i].gameObject.activeInHierarchy)
				{
					if (m_CharaIconCtrls [i].CharaVO.chara_id == firstCharaID)
					{
						findex = i;
					}
				}
			
			}
		}          

        if (findex >= 0)
        {
            // Example with 12 pooled icons, findex = 3 and 20 listed characters: (3 + 19) % 12 =
            // 10, so the marker goes in slot 11. With 21 characters the last is slot 11, and the
            // marker slot 12 wraps to 0 below. This uses _totalListNumber, so the leader increment
            // does not change the slot.
            m_LastCharaObjIndex = ((findex + (_totalListNumber - 1)) % m_CharaIconCtrls.Count);
            m_NoDisplayIconObjIndex = m_LastCharaObjIndex + 1;
        }

        // If every character is already listed, or the first one was not found, there is no marker
        // slot.
        if (m_TotalListNumber >= (fixdList != null ? fixdList.Count : SVO.chara_list.chara.Count) || m_LastCharaObjIndex < 0)
        {
            m_NoDisplayIconObjIndex = -1;
            return;
        }

        m_NoDisplayIconObjIndex %= m_CharaIconCtrls.Count;
        m_CharaIconCtrls[m_NoDisplayIconObjIndex].SetNoDisplayText(string.Format(text_mast_Proxy.Get_string("ACCESSORY_NODISPLAY_MESSAGE"), text_mast_Proxy.Get_string("PROPER_NOUN_HEROINE")));
        // If the marker slot is 0 or a multiple of SubAxisItemCount, the content grows by one item
        // size along the scroll direction.
        if (m_NoDisplayIconObjIndex == 0 || m_NoDisplayIconObjIndex % this.SubAxisItemCount == 0)
        {
            Vector2 pos = Vector2.zero;
            if (this.direction == Direction.Vertical)
            {
                pos.y = this.ItemScaleY;
            }
            else
            {
                pos.x = this.ItemScaleX;
            }
            scrollRectContent.sizeDelta = scrollRectContent.sizeDelta + pos;
        }
    }

    #endregion

    #region override method

    protected override void _createItems(IInfiniteScrollSetup _iInfiniteScroll)
    {
        base._createItems(_iInfiniteScroll);
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            // Items without a cCharaIconCtrl are skipped, so indexes in this list can differ from
            // the indexes in m_ItemList.
            cCharaIconCtrl ctl = m_ItemList[i].GetComponent<cCharaIconCtrl>();
            if (ctl != null)
            {
                m_CharaIconCtrls.Add(ctl);
                ctl.ShowNoDisplayIcon(false);
            }
        }
    }

    protected override void _updateItems()
    {
        base._updateItems();

        // Viewport上端のキャラにReviseGuideEffect、キャラのSEを出す为の处理
        float margin = m_ItemBase.sizeDelta.y / 10f;
		for (int i = 0; i < m_CharaIconCtrls.Count; ++i) 
		{
			m_CharaIconCtrls [i].ShowNoDisplayIcon (false);
			if (m_ViewportTransform == null)
			{
				continue;
			}
			// The icon position is converted into viewport space so that it can be compared with
			// rect.yMin and rect.yMax.
			Vector3 castPos = m_ViewportTransform.InverseTransformPoint(m_CharaIconCtrls[i].transform.transform.position);
			if (m_CharaIconCtrls [i].gameObject.activeSelf)
			{
				if (m_CharaIconCtrls[i].IsAbleToActive3DEffect())
				{
                    float posY = castPos.y;
					// Taken together, the two checks turn effects on when the y position lies from
					// yMin up to yMax + margin, and off outside that range. Example: viewport
					// -400..400 with margin 20; y = 410 is on and y = 430 is off.
					if (m_ViewportTransform.rect.yMin > posY)
                    {
                        SetActive3DEffect(false, i);
                    }
					else if (m_ViewportTransform.rect.yMax > castPos.y - margin)
                    {
                        SetActive3DEffect(true, i);
                    }
					if (m_ViewportTransform.rect.yMax < castPos.y - margin)
                    {
                        SetActive3DEffect(false, i);
                    }
					else if (m_ViewportTransform.rect.yMin < posY)
                    {
                        SetActive3DEffect(true, i);
                    }
				}
			}
		}

		// No last-character slot was found in UpdateNoDispIcon, so there is no marker to show.
		if (m_LastCharaObjIndex == -1) {
			return;
		}
        // 追加した0キャラの処理
        if (m_NoDisplayIconObjIndex >= 0 && m_TotalListNumber < SVO.chara_list.chara.Count && !string.IsNullOrEmpty(m_LastCharaID))
        {
			// The marker is shown only if the pooled slot still holds the last character and the
			// marker slot sits at or below it.
			if (m_CharaIconCtrls [m_LastCharaObjIndex].CharaVO.chara_id == m_LastCharaID) 
			{
				if (m_CharaIconCtrls [m_LastCharaObjIndex].gameObject.activeInHierarchy) 
				{
					if (m_CharaIconCtrls [m_NoDisplayIconObjIndex].transform.localPosition.y <= m_CharaIconCtrls [m_LastCharaObjIndex].transform.localPosition.y) 
					{
						m_CharaIconCtrls [m_NoDisplayIconObjIndex].gameObject.SetActive (true);
						m_CharaIconCtrls [m_NoDisplayIconObjIndex].ShowNoDisplayIcon (true);

					}
				}
			}
        }
    }

	private void SetActive3DEffect( bool active, int index )
	{
		if (active)
		{
			// Each effect is started only when it is not already active.
			if(!m_CharaIconCtrls[index].IsActiveReviseGuideEffect()) {
				m_CharaIconCtrls[index].SetReviseGuideEffect();
			}
			if (!m_CharaIconCtrls[index].IsActiveSpecialEffect()) {
				m_CharaIconCtrls[index].ActivateSpecialEffect();
			}
		}
		else
		{
			m_CharaIconCtrls[index].Disable3DEffect();
		}
	}

    #endregion
} // cSortableCharaListScrollCtrl
