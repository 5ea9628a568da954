// Stand-in for UnityEngine animation classes (Animator, AnimatorStateInfo, RuntimeAnimatorController) (Unity engine): hold the state played on them; parameters drive nothing, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, (int state, float start)> m_Layers = new Dictionary<int, (int, float)>();

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetInteger(int id, int value) { }
        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        // a state lasts one second of animator time from where it is started
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_Layers[layer < 0 ? 0 : layer] = (stateNameHash, Time.time - normalizedTime / (speed == 0f ? 1f : speed));
        }
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!m_Layers.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo(0, 0f);
            return new AnimatorStateInfo(s.state, (Time.time - s.start) * speed);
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

    public class RuntimeAnimatorController : Object { }
}
