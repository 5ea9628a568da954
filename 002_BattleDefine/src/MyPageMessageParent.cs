/*
 * Exposes the RectTransform that holds character messages and moves it between two fixed anchored
 * spots: x 20 when isFirst, x -94 otherwise, both at y 143.
 */
using UnityEngine;

public class MyPageMessageParent : MonoBehaviour {

    [SerializeField]
    private RectTransform m_CharacterMessageParent;

    public RectTransform characterMessageParent
    {
        get { return m_CharacterMessageParent; }
    }

    public void ChangePosition(bool isFirst)
    {
        if (isFirst)
        {
            // 右にいく
            m_CharacterMessageParent.anchoredPosition = new Vector2(20, 143);
        }
        else
        {
            // 左にいく
            m_CharacterMessageParent.anchoredPosition = new Vector2(-94, 143);
        }
    }
}
