/*
 * Extends ButtonCtrl with setters for its inherited normal, pressed and current image colours, and
 * holds two public debug fields for an achievement id and value. The click override only forwards
 * to the base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class cDailyMissionContentButtonCtrl : ButtonCtrl
{
    // 実績のid.
    public string m_DebugAchievement_id = string.Empty ;
    // 値.
    public int m_DebugAchievement_value = - 1 ;

    // ----------------------------------.
    /// <summary>
    /// テクスチャボタンのプレハブの色を設定
    /// </summary>
    public void SetOriginColor( Color color )
    {
        m_OrgColor = color ;
    }

    /// <summary>
    /// テクスチャボタンのプレハブの色を設定
    /// </summary>
    public void SetDownColor( Color color )
    {
        m_DownColor = color ;
    }

    /// <summary>
    /// テクスチャボタンの今の色を設定
    /// </summary>
    public void SetColor( Color color )
    {
        m_Image.color = color ;
    }
    // ----------------------------------.

    public override void OnPointerClick( PointerEventData eventData )
    {
        base.OnPointerClick( eventData ) ;
    }
}
