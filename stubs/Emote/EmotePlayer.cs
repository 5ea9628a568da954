// Stand-in for EmotePlayer (E-mote player plugin): holds the loaded motion data, the timeline playing on each track and the display settings; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmotePlayer : MonoBehaviour
{
    private readonly Dictionary<int, string> m_Timelines = new Dictionary<int, string>();
    private readonly Dictionary<int, float> m_TimelineStarts = new Dictionary<int, float>();
    private Dictionary<string, object> m_Lengths = new Dictionary<string, object>();

    public string[] mainTimelineLabels { get; private set; } = new string[0];
    public string[] diffTimelineLabels { get; private set; } = new string[0];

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
    public Vector2 outerForce { get; set; }
    public bool visibleSword { get; set; } = true;

    // the data's text names its main and diff timelines with their lengths in seconds ({"main": {"label": seconds}, "diff": {...}});
    // a timeline it does not name has no length
    public void LoadData(TextAsset data)
    {
        Dictionary<string, object> json = (data == null ? null : MiniJSON.Json.Deserialize(data.text) as Dictionary<string, object>) ?? new Dictionary<string, object>();
        Dictionary<string, object> main = (json.TryGetValue("main", out object m) ? m as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
        Dictionary<string, object> diff = (json.TryGetValue("diff", out object d) ? d as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
        mainTimelineLabels = new List<string>(main.Keys).ToArray();
        diffTimelineLabels = new List<string>(diff.Keys).ToArray();
        m_Lengths = new Dictionary<string, object>(main);
        foreach (KeyValuePair<string, object> timeline in diff)
            m_Lengths[timeline.Key] = timeline.Value;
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

    /// <summary>
    /// Does nothing in this stub; the real player sets the named variable of the loaded model to
    /// the value.
    /// </summary>
    public void SetVariable(string name, float value)
    {
    }
}
