// Stand-in for UnityEngine animation classes (Animator, AnimatorStateInfo, RuntimeAnimatorController) (Unity engine): hold the state and parameters set on them, animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, (string state, float start)> m_Layers = new Dictionary<int, (string, float)>();

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) => m_Params[StringToHash(name)] = true;
        public void ResetTrigger(string name) => m_Params.Remove(StringToHash(name));
        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        public bool GetBool(string name) => m_Params.TryGetValue(StringToHash(name), out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Params[id] = value;
        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }
        public void SetFloat(string name, float value) => m_Params[StringToHash(name)] = value;
        public float GetFloat(string name) => m_Params.TryGetValue(StringToHash(name), out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        // a state lasts one second of animator time from where it is started
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_Layers[layer < 0 ? 0 : layer] = (stateName, Time.time - normalizedTime / (speed == 0f ? 1f : speed));
        }
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_Layers.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo(null, 0f);
            return new AnimatorStateInfo(s.state, (Time.time - s.start) * speed);
        }
        public void Update(float deltaTime) { }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        readonly float m_Time;
        internal AnimatorStateInfo(string name, float time) { m_Name = name; m_Time = time; }
        public bool IsName(string name) => m_Name != null && (m_Name == name || name.EndsWith("." + m_Name) || m_Name.EndsWith("." + name));
        public float normalizedTime => m_Time;
        public float length => 1f;
        public int fullPathHash => m_Name == null ? 0 : Animator.StringToHash(m_Name);
    }

    public class RuntimeAnimatorController : Object { }
}
