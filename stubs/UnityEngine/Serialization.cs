// Stand-in for Unity's serializer: serialized fields are never null after AddComponent or
// CreateInstance, and Instantiate copies them with references inside the original remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Fields that Instantiate copies: the serialized ones of game types, all of a stand-in's own.</summary>
        static IEnumerable<FieldInfo> CopiedFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (t.Assembly == StubAssembly ? !f.IsStatic && !f.IsLiteral : IsSerialized(f)) yield return f;
        }

        internal static void InitFields(object obj, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = obj.GetType(); t != null && t.Assembly != StubAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || f.GetValue(obj) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft)) { v = Activator.CreateInstance(ft); InitFields(v, depth + 1); }
                    if (v != null) f.SetValue(obj, v);
                }
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            Type t = value.GetType();
            // Structs are returned as they are, so any array, list or object reference inside one
            // stays shared with the original and is not remapped; Unity's serializer copies
            // serializable structs field by field. A class without [Serializable] or a
            // parameterless constructor is shared by reference with the clone here, while Unity
            // does not serialize such a field and leaves the clone with its field initializer
            // value.
            if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null)
                return value;
            var copy = Activator.CreateInstance(t);
            CopyFields(value, copy, map, null);
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stopAt)
        {
            foreach (var f in CopiedFields(from.GetType(), stopAt))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }
    }

    public static partial class Engine
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var go = (GameObject)Clone(comp.gameObject, parent);
                return go.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject src))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, null, typeof(Object));
                copy.name = original.name + "(Clone)";
                assets.Add(copy);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject Build(GameObject o, Transform p)
            {
                var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
                g.activeSelfFlag = o.activeSelfFlag;
                if (o.transform is RectTransform) g.AddComponent<RectTransform>();
                map[o] = g; map[o.transform] = g.transform;
                foreach (var c in o.components.Skip(1))
                {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.gameObject = g; g.components.Add(nc); map[c] = nc;
                }
                if (p != null) { g.transform.parent_Raw = p; p.children.Add(g.transform); }
                foreach (var ch in o.transform.children.ToList()) Build(ch.gameObject, g.transform);
                return g;
            }
            bool wasActive = src.activeSelfFlag;
            var root = Build(src, null);
            root.activeSelfFlag = false;
            foreach (var pair in map)
            {
                if (pair.Key is Transform ot)
                {
                    var nt = (Transform)pair.Value;
                    nt.localPosition = ot.localPosition; nt.localRotation = ot.localRotation; nt.localScale = ot.localScale;
                    if (ot is RectTransform) Serialization.CopyFields(ot, nt, map, typeof(Transform));
                }
                else if (pair.Key is Component oc)
                {
                    Serialization.CopyFields(oc, pair.Value, map, typeof(Component));
                }
            }
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            root.SetActive(wasActive);
            return root;
        }
    }

    public partial class Transform { internal Transform parent_Raw { set => parentT = value; } }
}
