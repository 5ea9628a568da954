// Stand-in for EmotePlayer (E-mote player plugin): holds the loaded motion data, the timeline playing on each track and the display settings; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class EmotePlayer : MonoBehaviour
{
    private readonly Dictionary<int, string> m_Timelines = new Dictionary<int, string>();
    private TextAsset m_Data;

    public Vector2 coord { get; set; }
    public float scale { get; set; } = 1f;
    public float meshDivisionRatio { get; set; } = 1f;
    public int texWidth { get; set; } = 1024;
    public int texHeight { get; set; } = 1024;
    public float bustScale { get; set; } = 1f;
    public float hairScale { get; set; } = 1f;
    public float partsScale { get; set; } = 1f;
    public float windPowMax { get; set; } = 1f;

    public void LoadData(TextAsset data)
    {
        m_Data = data;
        m_Timelines.Clear();
    }

    public void PlayTimeline(string label, int track = 0)
    {
        m_Timelines[track] = label;
    }
}
