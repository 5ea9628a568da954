/*
 * Exposes an Image assigned in the Inspector through a read-only property.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaScrollImage : MonoBehaviour
{
    [SerializeField]
    [Header("スクロール画像を格納するImage")]
    private Image m_Image;

    public Image Image
    {
        get
        {
            return this.m_Image;
        }
    }
}
