// Stand-in for the engine's serializer: the defaults a scene gives a component's fields, and the
// copy Instantiate makes of a hierarchy, with references inside it pointing to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Fields the engine keeps: public or [SerializeField] ones of the scripts, every field of its own types.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        yield return f;
        }

        static bool IsDataClass(Type t) =>
            t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !typeof(UnityEventBase).IsAssignableFrom(t);

        /// <summary>"" in strings, empty lists and arrays, an instance in each [Serializable] class field.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Data classes nest at most eight levels deep here (depth 0 to 7), while Unity's
            // serializer allows ten.
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsDataClass(t))
                {
                    var value = RuntimeHelpers.GetUninitializedObject(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e: return e.CopyWith(x => (Object)Copy(x, map), x => Copy(x, map));
                case string _: return value;
                case IDictionary dictionary: // an Animator's parameters: each copy has its own
                    var table = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) table[Copy(entry.Key, map)] = Copy(entry.Value, map);
                    return table;
                case IList list when value.GetType().IsGenericType || value.GetType().IsArray:
                    var type = value.GetType();
                    IList copy = type.IsArray ? Array.CreateInstance(type.GetElementType(), list.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < list.Count; i++)
                        if (type.IsArray) copy[i] = Copy(list[i], map); else copy.Add(Copy(list[i], map));
                    return copy;
            }
            if (IsDataClass(value.GetType()))
            {
                var data = RuntimeHelpers.GetUninitializedObject(value.GetType());
                // Every instance field is copied here, [NonSerialized] and private ones included.
                // Unity's Instantiate carries only serialized fields, so those others would keep
                // their initial values.
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(data, Copy(f.GetValue(value), map));
                return data;
            }
            return value;
        }
    }

    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy;
            try
            {
                copy = Shell(source, map);
                foreach (var pair in map.ToList())
                {
                    if (!(pair.Key is Component from) || from is Transform) continue;
                    foreach (var f in Serialization.Fields(from.GetType()))
                        f.SetValue(pair.Value, Serialization.Copy(f.GetValue(from), map));
                }
                copy.transform.SetParent(parent);
            }
            finally { Engine.building = wasBuilding; }
            if (!Engine.building && copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        static GameObject Shell(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(map.Count == 0 ? source.name + "(Clone)" : source.name) { tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                Shell(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }
    }
}
