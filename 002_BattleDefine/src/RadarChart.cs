/*
 * Draws a UI radar chart as a fan of m_AngleNum triangles around the rect's center, one triangle
 * per pair of neighboring axes. OnPopulateMesh records the VertexHelper and takes half the rect
 * height as the radius. UpdateDisp then clears the mesh and adds two fans: one in the frame color
 * at the given rates, then one in the graph color with each rate reduced by m_ParamRateFrame. The
 * graph fan is drawn after the frame fan and slightly inside it, so a band of frame color remains
 * along the outline. SetParamRate replaces the per-axis rates and clamps them to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarChart : Graphic
{
    [SerializeField]
    int m_AngleNum = 6; 
    [SerializeField]
    Color m_GraphColor;
    [SerializeField]
    Color m_FrameColor;

    float m_RadiusMax;
    [SerializeField]
    float[] m_ParamRate;
    [SerializeField]
    float m_ParamRateFrame;

    VertexHelper m_VertexHelper = null;
    int m_VertexIdxBase = 0;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        m_VertexHelper = vh;
        m_RadiusMax = rectTransform.sizeDelta.y / 2;
        UpdateDisp();
    }

    // 三角ポリゴンを追加して頂点をセットする
    void AddTriangle(int idx, float paramRate1, float paramRate2, Color color)
    {
        // Example with 6 axes: each wedge spans 60 degrees. Vertex 1 lies straight up at radius
        // times the first rate, and vertex 2 sits 60 degrees clockwise from it, at 30 degrees
        // above the x-axis, at radius times the second rate.
        float angle = 360.0f / m_AngleNum;
        UIVertex[] vertex = new UIVertex[3];
        for (int i = 0; i < vertex.Length; i++)
        {
            vertex[i] = UIVertex.simpleVert;
        }
        vertex[0].position = new Vector3(0f, 0f, 0f);
        vertex[0].color = color;
        vertex[1].position = new Vector3(0, m_RadiusMax * paramRate1, 0f);
        vertex[1].color = color;
        // Degree角からRad角に変換
        float angleRad = (90f - angle) * Mathf.Deg2Rad;
        float x = m_RadiusMax * paramRate2 * Mathf.Cos(angleRad);
        float y = m_RadiusMax * paramRate2 * Mathf.Sin(angleRad);
        vertex[2].position = new Vector3(x, y, 0f);
        vertex[2].color = color;

        for(int idx_vert = 0; idx_vert < vertex.Length; idx_vert++)
        {
            // Rotating by -angle*idx turns wedge idx clockwise so its upward vertex lands on axis
            // idx; axis 0 points straight up.
            vertex[idx_vert].position = Quaternion.Euler(0f, 0f, -angle * idx) * vertex[idx_vert].position;    // 頂点を現在の角度分回転させる
            // 頂点情報を渡す.
            m_VertexHelper.AddVert(vertex[idx_vert]);
        }
        // m_VertexIdxBase counts the vertices added so far, so each triangle indexes its own
        // three; UpdateDisp resets it to 0 after clearing.
        m_VertexHelper.AddTriangle(m_VertexIdxBase, m_VertexIdxBase + 1, m_VertexIdxBase + 2);
        m_VertexIdxBase += vertex.Length;
    }

    public void SetParamRate(float[] paramRate)
    {
        // An array of another length is ignored. A matching one is stored as given and clamped in
        // place, so the caller's array changes too.
        if(m_AngleNum == paramRate.Length)
        {
            m_ParamRate = paramRate;
            for(int i = 0; i < m_ParamRate.Length; i++)
            {
                m_ParamRate[i] = Mathf.Clamp(m_ParamRate[i], 0f, 1f);
            }
        }
    }

    // グラフの描画を更新
    public void UpdateDisp()
    {
        // Nothing is drawn before the first OnPopulateMesh supplies a VertexHelper.
        if(m_VertexHelper == null)
        {
            return;
        }
        // 頂点情報をクリア
        m_VertexHelper.Clear();
        m_VertexIdxBase = 0;
        float paramRate1 = 0f;
        float paramRate2 = 0f;
        // フレーム描画
        for (int i = 0; i < m_AngleNum; i++)
        {
            GetParamRate(i, out paramRate1, out paramRate2);
            AddTriangle(i, paramRate1, paramRate2, m_FrameColor);
        }

        // グラフ描画
        for(int i = 0; i < m_AngleNum; i++)
        {
            GetParamRate(i, out paramRate1, out paramRate2);
            paramRate1 -= m_ParamRateFrame;
            // Rates smaller than the frame width collapse to the center.
            if(paramRate1 < 0)
            {
                paramRate1 = 0f;
            }
            paramRate2 -= m_ParamRateFrame;
            if (paramRate2 < 0)
            {
                paramRate2 = 0f;
            }
            AddTriangle(i, paramRate1, paramRate2, m_GraphColor);
        }
    }

    void GetParamRate(int idx, out float paramRate1, out float paramRate2)
    {
        paramRate1 = m_ParamRate[idx];
        paramRate2 = 1f;
        // The last axis pairs with axis 0, which closes the polygon.
        if(idx < m_AngleNum - 1)
        {
            paramRate2 = m_ParamRate[idx + 1];
        }
        else
        {
            paramRate2 = m_ParamRate[0];
        }
    }
}
