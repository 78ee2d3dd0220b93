// Stand-in for Unity's engine: Instantiate's deep copy. Every field is copied; references to objects inside the copied
// hierarchy point at their copies; lists, arrays and serializable classes are copied; other objects are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                CopyFields(copy, copy.GetType(), typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Vector3 worldPos = srcGo.transform.position;
            Quaternion worldRot = srcGo.transform.rotation;
            Vector3 worldScale = srcGo.transform.lossyScale;
            GameObject root = CloneTree(srcGo, map);
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
            {
                if (kv.Value is Component c && !(c is Transform)) CopyFields(c, c.GetType(), typeof(Component), map);
            }
            root.name = srcGo.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentRef = parent;
                parent.children.Add(root.transform);
            }
            else
            {
                root.transform.localScale = worldScale;
            }
            if (hasPose)
            {
                root.transform.position = pos;
                root.transform.rotation = rot;
            }
            else if (parent == null)
            {
                root.transform.position = worldPos;
                root.transform.rotation = worldRot;
            }
            Engine.Instantiated(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            map[src] = dst;
            dst.tag = src.tag;
            dst.activeSelfFlag = src.activeSelfFlag;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component copy = (Component)c.ShallowCopy();
                copy.gameObjectRef = dst;
                copy.destroyed = false;
                if (copy is Behaviour b)
                {
                    b.awoken = b.started = b.onEnableCalled = false;
                }
                if (copy is MonoBehaviour mb) mb.coroutines = new List<Coroutine>();
                if (copy is Transform t)
                {
                    t.parentRef = null;
                    t.children = new List<Transform>();
                    dst.SetTransform(t);
                }
                dst.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform ch in src.transform.children)
            {
                GameObject chCopy = CloneTree(ch.gameObject, map);
                chCopy.transform.parentRef = dst.transform;
                dst.transform.children.Add(chCopy.transform);
            }
            return dst;
        }

        static void CopyFields(object target, Type type, Type stop, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
                    f.SetValue(target, Remap(f.GetValue(target), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            // Delegates are shared with the original, while Unity, which does not serialize plain
            // delegate fields, does not copy them in Instantiate.
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Object) return v;
            Type type = v.GetType();
            if (v is Array arr)
            {
                Array copy = (Array)arr.Clone();
                map[v] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (object o in (IList)v) list.Add(Remap(o, map));
                return list;
            }
            // Dictionaries are copied with shared keys and remapped values, though Unity does not
            // serialize Dictionary fields, so its Instantiate does not copy them.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                map[v] = dict;
                foreach (DictionaryEntry e in (IDictionary)v) dict[e.Key] = Remap(e.Value, map);
                return dict;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                map[v] = copy;
                CopyFields(copy, type, typeof(object), map);
                return copy;
            }
            return v;
        }
    }
}
