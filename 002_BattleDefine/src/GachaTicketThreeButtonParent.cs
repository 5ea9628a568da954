/*
 * Exposes a parent Transform assigned in the Inspector through a read-only property.
 */
using UnityEngine;

public class GachaTicketThreeButtonParent : MonoBehaviour
{
    [SerializeField]
    [Header("ボタンの親オブジェクト")]
    private Transform m_ParentTransform;

    public Transform ParentTransform
    {
        get
        {
            return this.m_ParentTransform;
        }
    }
}
