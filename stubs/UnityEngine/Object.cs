// Stand-in for UnityEngine.Object (Unity engine): base of every engine object, with Unity's null rules, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        /// <summary>
        /// Instance IDs count up from 1 for every object, where Unity gives objects made at run
        /// time negative IDs.
        /// </summary>
        internal int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        internal string RawName { get => m_Name; set => m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; o.m_Destroyed = o.m_DestroyPending = false; return o; }

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, (position, rotation));
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.FindObjects(type)).ToArray();
    }
}
