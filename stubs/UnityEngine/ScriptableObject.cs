// Stand-in for UnityEngine.ScriptableObject (Unity engine): data asset object; Awake and OnEnable run on creation as in Unity.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serialized.New(type);
            so.name = "";
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                var m = Messages.Find(type, message, 0);
                if (m != null) Messages.Call(so, m, null);
            }
            return so;
        }
    }
}
