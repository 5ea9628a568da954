// Stand-in for UnityEngine animation classes (Animator, AnimatorStateInfo, RuntimeAnimatorController) (Unity engine): an Animator follows its controller file (trigger → state → next state) and sends its states' clip events; other parameters drive nothing, nothing is animated.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, (int state, float start)> m_Layers = new Dictionary<int, (int, float)>();
        // the controller a prefab file names ("assets": {"m_Animator.m_Controller": "X.controller"}), else the one the start gives every Animator
        internal RuntimeAnimatorController m_Controller = Engine.AnimatorController == null ? null
            : AssetFiles.Load(Engine.DataPath, Engine.AnimatorController, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;

        // every Animator made, whose clip events are sent each frame after Update (Engine.RunFrame)
        static readonly List<Animator> s_All = new List<Animator>();
        (int state, float start) m_Evented;
        public Animator() { s_All.Add(this); }

        public float speed { get; set; } = 1f;
        // UnscaledTime plays on the clock the time scale does not slow (a prefab sets it as "m_UpdateMode": 2); a state
        // played keeps the time it has run when the mode changes
        internal AnimatorUpdateMode m_UpdateMode;
        public AnimatorUpdateMode updateMode
        {
            get => m_UpdateMode;
            set
            {
                float before = Now;
                m_UpdateMode = value;
                foreach (int layer in new List<int>(m_Layers.Keys))
                    m_Layers[layer] = (m_Layers[layer].state, m_Layers[layer].start + Now - before);
            }
        }
        float Now => m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.realtimeSinceStartup : Time.time;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; m_Layers.Clear(); }
        }
        // an Animator whose object is switched off starts again from its controller's entry state when switched on
        internal void Rewind() => m_Layers.Clear();

        // a trigger starts the state its controller names for it; without a controller, or one that does not name it, nothing
        public void SetTrigger(string name)
        {
            if (m_Controller != null && m_Controller.m_Triggers.TryGetValue(name, out string state)) Play(state);
        }
        // other parameters drive nothing here
        public void ResetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetInteger(int id, int value) { }
        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        // a state lasts one second of animator time from where it is started; then the state its controller names next follows
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_Layers[layer < 0 ? 0 : layer] = (stateNameHash, Now - normalizedTime / (speed == 0f ? 1f : speed));
        }
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_Layers.TryGetValue(layerIndex, out var s))
            {
                // before any state is played, the first layer is in the controller's entry state
                if (layerIndex != 0 || m_Controller?.m_Entry == null) return new AnimatorStateInfo(0, 0f);
                s = (StringToHash(m_Controller.m_Entry), Now);
            }
            while (m_Controller != null && m_Controller.m_Next.TryGetValue(s.state, out int next) && (Now - s.start) * speed >= 1f)
                s = (next, s.start + 1f / speed);
            m_Layers[layerIndex] = s;
            return new AnimatorStateInfo(s.state, (Now - s.start) * speed);
        }

        // a state's clip event (the controller's "events") calls its method on the scripts of the Animator's own object once
        // each time the state is entered, while the Animator plays
        internal static void SendEvents()
        {
            s_All.RemoveAll(a => !a);
            foreach (Animator a in s_All.ToArray())
            {
                if (!a || a.m_Controller == null || a.m_Controller.m_Events.Count == 0 || !a.isActiveAndEnabled) continue;
                a.GetCurrentAnimatorStateInfo(0);
                if (!a.m_Layers.TryGetValue(0, out var s) || s == a.m_Evented) continue;
                a.m_Evented = s;
                if (a.m_Controller.m_Events.TryGetValue(s.state, out string method)) Messages.Send(a.gameObject, method, null);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int m_Hash;
        readonly float m_Time;
        internal AnimatorStateInfo(int hash, float time) { m_Hash = hash; m_Time = time; }
        // a name may come with its layer ("Base Layer.Idle")
        public bool IsName(string name) => m_Hash != 0 && (Animator.StringToHash(name) == m_Hash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == m_Hash);
        public float normalizedTime => m_Time;
        public int fullPathHash => m_Hash;
    }

    // A controller file is JSON: the state the first layer is in before any is played, the state each trigger starts, and
    // the state that follows each state when it ends: {"entry": "CloseLoop", "triggers": {"Open": "Open"}, "next": {"Open": "OpenLoop"}},
    // and the method a state's clip sends as its event when the state is entered: "events": {"OpenLoop": "ClickLockInactive"}.
    public class RuntimeAnimatorController : Object
    {
        internal string m_Entry;
        internal readonly Dictionary<string, string> m_Triggers = new Dictionary<string, string>();
        internal readonly Dictionary<int, int> m_Next = new Dictionary<int, int>();
        internal readonly Dictionary<int, string> m_Events = new Dictionary<int, string>();

        internal static RuntimeAnimatorController Read(string text)
        {
            var c = new RuntimeAnimatorController();
            using var json = System.Text.Json.JsonDocument.Parse(text);
            if (json.RootElement.TryGetProperty("entry", out var entry)) c.m_Entry = entry.GetString();
            if (json.RootElement.TryGetProperty("triggers", out var triggers))
                foreach (var t in triggers.EnumerateObject()) c.m_Triggers[t.Name] = t.Value.GetString();
            if (json.RootElement.TryGetProperty("next", out var next))
                foreach (var n in next.EnumerateObject()) c.m_Next[Animator.StringToHash(n.Name)] = Animator.StringToHash(n.Value.GetString());
            if (json.RootElement.TryGetProperty("events", out var events))
                foreach (var e in events.EnumerateObject()) c.m_Events[Animator.StringToHash(e.Name)] = e.Value.GetString();
            return c;
        }
    }
}
