/*
 * Finds the world-space bounds of the image rect by transforming all four local corners and taking
 * the component-wise minimum and maximum, so the result holds for rotated or mirrored images. The
 * z value is dropped by the conversion to Vector2.
 */
using UnityEngine;

public partial class EmoteRenderImageCtrl
{
    /// <summary>
    /// 画像の四隅のワールド座標の最小と最大
    /// </summary>
    private void GetMaxMinPosition(out Vector2 min, out Vector2 max)
    {
        Rect rect = m_ImageRectTransform.rect;
        min = m_ImageRectTransform.TransformPoint(rect.xMin, rect.yMin, 0f);
        max = min;
        foreach (Vector2 corner in new Vector2[] { m_ImageRectTransform.TransformPoint(rect.xMax, rect.yMin, 0f), m_ImageRectTransform.TransformPoint(rect.xMin, rect.yMax, 0f), m_ImageRectTransform.TransformPoint(rect.xMax, rect.yMax, 0f) })
        {
            min = Vector2.Min(min, corner);
            max = Vector2.Max(max, corner);
        }
    }
}
