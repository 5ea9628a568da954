// Stand-in support for Unity's serialization (Unity engine): which fields Unity serializes, blank placeholders for null references, deep copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Serialized
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Own = typeof(Object).Assembly;

        // Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], declared in the game's types.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != s_Own; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            fs = list.ToArray();
            s_Fields[type] = fs;
            return fs;
        }

        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return IsPlainSerializable(t);
        }

        static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(IDictionary).IsAssignableFrom(t) && t != typeof(object);

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- placeholders ----

        // Placeholders are made as deep as the references reach: each one's own fields are filled in turn. A chain ends
        // where a field's game component is carried by an object above, which the field then points at (see Placeholder),
        // so no type is made twice along one chain and a cycle of references closes on the objects already made.
        internal static void FillPlaceholders(Component c)
        {
            if (c == null || c.m_Destroyed) return;
            try { Fill(c, c, 0); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Fill(object target, Component host, int nest)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                else if (ft.IsArray) { if (v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0)); }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(target, Activator.CreateInstance(ft)); }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((!(v is Object o) || !o) && !(target == host && host.m_Empty != null && host.m_Empty.Contains(f.Name)))
                    {
                        Object p = Placeholder(ft, f.Name, host);
                        if (p != null) f.SetValue(target, p);
                    }
                }
                else if (!ft.IsValueType && IsPlainSerializable(ft) && nest < 4)
                {
                    if (v == null) { v = New(ft); f.SetValue(target, v); }
                    Fill(v, host, nest + 1);
                }
                else if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft.IsSerializable && ft.Assembly != s_Own && nest < 4)
                {
                    // a [Serializable] struct of the game's: its references are filled in a boxed copy written back
                    Fill(v, host, nest + 1);
                    f.SetValue(target, v);
                }
            }
        }

        // A blank object standing where Unity's scene or prefab would have put one, named after the field.
        internal static Object Placeholder(Type type, string name, Component host)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            // a reference back to a game component carried by an object above (a scene object's controller) points at it
            if (typeof(Component).IsAssignableFrom(type) && type.Assembly != s_Own)
                for (Transform up = host.transform.m_Parent; up != null; up = up.m_Parent)
                    if (up.gameObject.GetComponent(type) is Component above) return above;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                bool rect = host.transform is RectTransform || type == typeof(RectTransform);
                var child = new GameObject(name, rect, host.gameObject.m_Scene);
                child.m_Transform.m_Parent = host.transform;
                host.transform.m_Children.Add(child.m_Transform);
                if (type == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                return Lifecycle.AddComponent(child, type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            var o = (Object)New(type);
            o.name = name;
            return o;
        }

        // A field typed as an abstract component (Collider), which no placeholder can stand for, gets a blank of the first
        // concrete component that the scene or prefab names for it; null if none fits.
        internal static Object Concrete(FieldInfo field, object holder, Component host, IEnumerable<Type> named)
        {
            foreach (Type t in named)
                if (field.FieldType.IsAbstract && t != null && !t.IsAbstract && field.FieldType.IsAssignableFrom(t))
                {
                    Object p = Placeholder(t, field.Name, host);
                    field.SetValue(holder, p);
                    return p;
                }
            return null;
        }

        // ---- copies for Instantiate ----

        // Copies the serialized state of one component onto its clone; references into the copied tree are remapped.
        internal static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type t = from.GetType();
            if (t.Assembly == s_Own || t.BaseType == null) CopyAll(from, to, t, map);
            else
            {
                for (Type b = t; b != null; b = b.BaseType) if (b.Assembly == s_Own) { CopyAll(from, to, b, map); break; }
                foreach (FieldInfo f in Fields(t)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        // A stand-in's own state (e.g. a text's string and colour) is copied field by field, the object bookkeeping left out;
        // an event or other object it holds is made afresh (runtime listeners are not copied, as in Unity).
        static void CopyAll(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    object v = f.GetValue(from);
                    if (v == null || v is string || v is Delegate || v.GetType().IsValueType) { if (!(v is Delegate)) f.SetValue(to, v); continue; }
                    if (v is Object || v is Array || (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)))
                    { f.SetValue(to, CopyValue(v, f.FieldType, map, 0)); continue; }
                    if (v.GetType().IsSerializable) f.SetValue(to, v.GetType().Assembly == s_Own ? New(v.GetType()) : CopyValue(v, f.FieldType, map, 0));
                }
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int nest)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (nest > 8) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, nest + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(CopyValue(e, t.GetGenericArguments()[0], map, nest + 1));
                return r;
            }
            if (!IsPlainSerializable(t)) return v;
            object copy = New(t);
            foreach (FieldInfo f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, nest + 1));
            return copy;
        }
    }
}
