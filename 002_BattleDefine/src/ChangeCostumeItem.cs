/*
 * One row of the costume list holds a character id and, for NORMAL rows, a costume id. It loads
 * the matching thumbnail, shows a sound icon when flagged and draws a selected or unselected
 * frame. The owner binds the row with one of the two Init overloads, sets the highlight with
 * ChangeSprite and recomputes isInitialCostume with Refresh. A click reports the row index and its
 * id to the callback given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeCostumeItem : MonoBehaviour
{
    [SerializeField] ButtonCtrl m_ButtonCtrl;
    [SerializeField] Image m_BackgroundFrame;
    [SerializeField] Sprite m_SelectSprite;
    [SerializeField] Sprite m_DisSelectSprite;
    [SerializeField] Image m_SoundIcon;
    [SerializeField] Image m_Thumbnail;
    /// <summary>
    /// Row index in the owner's list, passed back on click.
    /// </summary>
    int m_Id;
    /// <summary>
    /// Null for SPECIAL rows; the special Init's skip check relies on that.
    /// </summary>
    string m_CostumeId;

    Action<int, string> m_ButtonClickAction;

    public string chara_id { get; private set; }
    public ChangeCostumeCtrl.CostumeListType costumeType { get; private set; }
    public Sprite sprite { get; private set; }

    /// <summary>
    /// Whether the row matches what the viewed character currently has: its costume for NORMAL
    /// rows, its character for SPECIAL rows.
    /// </summary>
    public bool isInitialCostume { get; private set; }

    void OnDestroy()
    {
        ReleaseSprite();
        m_Thumbnail = null;
    }

    void ReleaseSprite()
    {
        sprite = null;
        m_Thumbnail.sprite = null;
    }

    /// <summary>
    /// Resets the frame to unselected and rebinds the click on every Init, even when the thumbnail
    /// reload is skipped.
    /// </summary>
    void InitFrameAndButton(Action<int,string> a_action)
    {
        m_BackgroundFrame.sprite = m_DisSelectSprite;
        m_ButtonClickAction = a_action;
        m_ButtonCtrl.SetOnPointerClickCallback(OnClick);
    }
    /// <summary>
    /// 通常衣装用の初期化
    /// </summary>
    public void Init(int a_id, string a_chara_id, string a_costume_id, bool has_bgm_flag, Action<int, string> a_action)
    {
        costumeType = ChangeCostumeCtrl.CostumeListType.NORMAL;

        InitFrameAndButton(a_action);
        isInitialCostume = a_costume_id == SVO.on_view_chara.costume_id ? true : false;

        // Skips reloading when a thumbnail is already loaded for the same index, character and
        // costume. Because sprite stays null until a load delivers a sprite, a failed load is
        // tried again on the next Init.
        if (sprite != null)
        {
            if (m_Id == a_id)
            {
                if (chara_id == a_chara_id)
                {
                    if (m_CostumeId == a_costume_id)
                    {
                        return;
                    }
                }
            }
        }
        m_Id = a_id;
        chara_id = a_chara_id;
        m_CostumeId = a_costume_id;

        m_SoundIcon.gameObject.SetActive(has_bgm_flag);
        // Clears the old thumbnail so a reused row does not keep the previous image while the new
        // one loads.
        ReleaseSprite();

        ResourceUtil.LoadCostumeThumbnailSprite(chara_id, m_CostumeId, (sp) => {
            if (sp != null)
            {
                m_Thumbnail.sprite = sp;
                sprite = m_Thumbnail.sprite;
            }
        });
    }

    /// <summary>
    /// 特殊衣装用の初期化
    /// </summary>
    public void Init(int a_id, string a_chara_id, bool has_bgm_flag, Action<int, string> a_action)
    {
        costumeType = ChangeCostumeCtrl.CostumeListType.SPECIAL;

        InitFrameAndButton(a_action);
        isInitialCostume = a_chara_id == SVO.on_view_chara.chara_id ? true : false;

        if (sprite != null)
        {
            if (m_Id == a_id)
            {
                if (chara_id == a_chara_id)
                {
                    if (m_CostumeId == null)
                    {
                        return;
                    }
                }
            }
        }
        m_Id = a_id;
        chara_id = a_chara_id;
        m_CostumeId = null;

        m_SoundIcon.gameObject.SetActive(has_bgm_flag);
        ReleaseSprite();

        // Special rows load the thumbnail with the character id given as both the character and
        // the costume.
        ResourceUtil.LoadCostumeThumbnailSprite(chara_id, chara_id, (sp) => {
            if (sp != null)
            {
                m_Thumbnail.sprite = sp;
                sprite = m_Thumbnail.sprite;
            }
        });
    }

    /// <summary>
    /// 初期衣装状態を更新
    /// </summary>
    public void Refresh()
    {
        if (costumeType == ChangeCostumeCtrl.CostumeListType.NORMAL)
        {
            isInitialCostume = m_CostumeId == SVO.on_view_chara.costume_id ? true : false;
        }
        else
        {
            isInitialCostume = chara_id == SVO.on_view_chara.chara_id ? true : false;
        }
    }

    /// <summary>
    /// Lets the owner recompute isInitialCostume against a given id instead of the viewed
    /// character's.
    /// </summary>
    public void SetInitialCostume(string id)
    {
        if (costumeType == ChangeCostumeCtrl.CostumeListType.NORMAL)
        {
            isInitialCostume = m_CostumeId == id ? true : false;
        }
        else
        {
            isInitialCostume = chara_id == id ? true : false;
        }
    }

    /// <summary>
    /// SetNativeSize resizes the frame to the new sprite; the selected row's button is given false
    /// for interactive, unselected rows true.
    /// </summary>
    public void ChangeSprite(bool isSelect)
    {
        m_BackgroundFrame.sprite = isSelect ? m_SelectSprite : m_DisSelectSprite;
        m_BackgroundFrame.SetNativeSize();
        m_ButtonCtrl.SetInteractiveNoChangeColor(!isSelect);
    }

    /// <summary>
    /// NORMAL rows report their costume id, SPECIAL rows their character id.
    /// </summary>
    public void OnClick()
    {
        if (costumeType == ChangeCostumeCtrl.CostumeListType.NORMAL)
        {
            //通常衣装の場合
            m_ButtonClickAction(m_Id, m_CostumeId);
        }
        else
        {
            //特殊衣装任意の場合
            m_ButtonClickAction(m_Id, chara_id);
        }
    }

}
