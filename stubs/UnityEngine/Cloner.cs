// Stand-in for the Unity engine (not the engine itself): Instantiate. As in the engine, a clone copies the
// serialized fields (public or [SerializeField]) and points references inside the cloned tree at the clones;
// other fields keep the values their initializers give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();


        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
                        list.Add(f);
            fieldCache[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            // Jagged arrays such as int[][], and arrays or lists whose elements are lists or
            // arrays, pass this check and are copied here. Unity does not serialize nested
            // container types, so in Unity such fields keep the values their initializers give.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]) || typeof(UnityEventBase).IsAssignableFrom(t);
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine" && t.IsValueType;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            EngineLoop.Building++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                    if (worldPositionStays) { clone.transform.position = srcGo.transform.position; clone.transform.rotation = srcGo.transform.rotation; }
                }
            }
            finally { EngineLoop.Building--; }
            if (clone.activeInHierarchy) EngineLoop.Activate(clone);
            return original is GameObject ? (Object)clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.layer = src.layer;
            go.tag = src.tag;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            foreach (var c in src.ComponentList)
            {
                if (c.destroyed) continue;
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponent(typeof(RectTransform));
                    map[c] = go.transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                if (child.destroyed) continue;
                var cc = CloneTree(child.gameObject, map);
                EngineLoop.RemoveRoot(cc);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var pc in ev.persistentCalls)
                    copy.persistentCalls.Add(new PersistentCall { target = (Object)CloneValue(pc.target, map), methodName = pc.methodName, argument = pc.argument is Object ao ? CloneValue(ao, map) : pc.argument, hasArgument = pc.hasArgument });
                return copy;
            }
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var x in list) copy.Add(CloneValue(x, map));
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            // This stub copies plain objects field by field at any nesting depth. Unity stops
            // serializing nested plain classes after 10 levels. Unity also gives a null field of
            // such a class a new instance, where this stub keeps the null.
            object obj = Activator.CreateInstance(t, true);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
