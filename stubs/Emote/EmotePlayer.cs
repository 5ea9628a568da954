// Stand-in for EmotePlayer (E-mote player plugin): holds the loaded motion data, the timeline playing on each track and the display settings; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmotePlayer : MonoBehaviour
{
    private readonly Dictionary<int, string> m_Timelines = new Dictionary<int, string>();
    private readonly Dictionary<int, float> m_TimelineStarts = new Dictionary<int, float>();
    private readonly Dictionary<string, float> m_Variables = new Dictionary<string, float>();
    private Dictionary<string, object> m_Lengths = new Dictionary<string, object>();

    public Vector2 coord { get; set; }
    public float scale { get; set; } = 1f;
    public Color vertexColor { get; set; } = Color.white;
    public bool stepUpdate { get; set; }
    public float meshDivisionRatio { get; set; } = 1f;
    public int texWidth { get; set; } = 1024;
    public int texHeight { get; set; } = 1024;
    public float bustScale { get; set; } = 1f;
    public float hairScale { get; set; } = 1f;
    public float partsScale { get; set; } = 1f;
    public float windPowMax { get; set; } = 1f;

    // the data's text names each timeline's length in seconds ({"label": seconds}); a timeline it does not name has none
    public void LoadData(TextAsset data)
    {
        m_Lengths = (data == null ? null : MiniJSON.Json.Deserialize(data.text) as Dictionary<string, object>) ?? new Dictionary<string, object>();
        m_Timelines.Clear();
        m_TimelineStarts.Clear();
    }

    public void PlayTimeline(string label, int track = 0, int flags = 0)
    {
        m_Timelines[track] = label;
        m_TimelineStarts[track] = Time.time;
    }

    public bool IsTimelinePlaying(string label)
    {
        foreach (KeyValuePair<int, string> timeline in m_Timelines)
        {
            object length;
            if (timeline.Value == label && m_Lengths.TryGetValue(label, out length) && Time.time - m_TimelineStarts[timeline.Key] < Convert.ToSingle(length))
            {
                return true;
            }
        }
        return false;
    }

    public void SetVariable(string name, float value)
    {
        m_Variables[name] = value;
    }
}
