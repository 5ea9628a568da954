/*
 * Extends Unity's UI Image so that each assignment to its color also passes the new color to one
 * registered callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCtrl : UnityEngine.UI.Image
{
    private System.Action<Color> m_OnChangeColor;

    public override Color color
    {
        get
        {
            return base.color;
        }
        set
        {
            base.color = value;

            if (m_OnChangeColor != null)
            {
                m_OnChangeColor(base.color);
            }
        }
    }

    public void SetOnChangeColor(System.Action<Color> _OnChangeColor)
    {
        // Registering a callback replaces any earlier one, and passing null turns the notification
        // off.
        m_OnChangeColor = _OnChangeColor;
    }
}
