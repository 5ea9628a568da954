/*
 * One request-type entry in a list. Make stores the type id, wires the button to OnClick, and
 * finds the matching entry in SVO.request_types to fill the name and description. When a texture
 * is given, Make also builds a sprite from it. OnClick passes the stored id to the callback set
 * through SetOnTypeClickCallback, and OnDestroy drops the sprite reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RequestTypeCtrl : MonoBehaviour
{
    [SerializeField]
    public SlideContentCtrl m_SlideCtrl;
    [SerializeField]
    private ButtonCtrl m_TypeButton = null;
    [SerializeField]
    private Image m_TypeImage = null;
    [SerializeField]
    private Text m_NameText = null;
    [SerializeField]
    private Text m_DescText = null;
    public string m_TypeId { get; private set; }

    private Action<string> m_OnTypeClickCallback = null;

    // 画像の参照を解放する。
    private void AllDestroyGameObjectAndCtrl()
    {
        // Only the sprite reference is cleared; no GameObject is destroyed here.
        m_TypeImage.sprite = null;
    }

    private void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }

    public void Make(int a_Index, string request_type_id, Texture2D typeImage =null)
    {
        m_TypeId = request_type_id;
        m_TypeButton.SetOnPointerClickCallback(OnClick, null);
        RequestTypeVO l_Vo = null;
        // Linear search that stops at the first match. If no entry matches, the name and
        // description keep their current text.
        for(int i = 0; i < SVO.request_types.Count; i++)
        {
            if(SVO.request_types[i].request_type_id == request_type_id)
            {
                l_Vo = SVO.request_types[i];
                break;
            }
        }
        if (l_Vo != null)
        {
            m_NameText.text = l_Vo.m_request_type_mast_VO.request_type_name;
            m_DescText.text = l_Vo.m_request_type_mast_VO.request_type_desc;
        }
        if (typeImage != null)
        {
            // Uses the whole texture, with the pivot at its bottom-left corner.
            Sprite sprite = Sprite.Create(
                typeImage,
                new Rect(0, 0, typeImage.width, typeImage.height),
                new Vector2(0, 0)
            );
            m_TypeImage.sprite = sprite;
            // Resizes the image to the texture's pixel size.
            m_TypeImage.SetNativeSize();
            m_TypeImage.enabled = true;
        }
    }

    // Typeのクリックコールバックの設定
    public void SetOnTypeClickCallback(Action<string> a_OnTypeClickCallback)
    {
        m_OnTypeClickCallback = a_OnTypeClickCallback;
    }

    public void OnClick()
    {
        // Needs SetOnTypeClickCallback to have been called before the button is clicked.
        m_OnTypeClickCallback(m_TypeId);
    }
}
