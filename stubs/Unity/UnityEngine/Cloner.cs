// Stand-in for Unity's Object.Instantiate: a deep copy of the hierarchy with its components; references into the
// copied hierarchy point at the copies; UnityEvents are fresh (listeners are not copied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            bool inScene = parent == null || parent.gameObject.m_InScene;
            foreach (Transform t in copy.GetComponentsInChildren<Transform>(true)) t.gameObject.m_InScene = inScene;
            copy.transform.Attach(parent);
            if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            Engine.HierarchyActiveChanged(copy, false);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            ((RectTransform)to).offsetMax = ((RectTransform)from).offsetMax;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
            }
            foreach (Transform child in from) CopyTree(child.gameObject, map).transform.Attach(to);
            return go;
        }

        // The fields Unity would copy: the project's serialized fields, and every field of the stand-in's own components.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A public field marked [NonSerialized] is copied here too; Unity's
                    // Instantiate does not copy it.
                    if (f.IsInitOnly || !(standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (Copy(f.GetValue(from), map, out object value)) f.SetValue(to, value);
                }
            }
        }

        // False for values Unity would not copy, e.g. dictionaries and delegates (the copy keeps what its constructor gave).
        private static bool Copy(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (value is UnityEventBase)
            {
                copy = Activator.CreateInstance(type, true);
                return true;
            }
            if (value is Array array)
            {
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (Copy(array.GetValue(i), map, out object item)) a.SetValue(item, i);
                }
                copy = a;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    list.Add(Copy(element, map, out object item) ? item : null);
                }
                copy = list;
                return true;
            }
            // Instances of other classes land here, so the copy keeps its own; Unity deep-copies
            // fields that hold [Serializable] class instances.
            return false;
        }
    }
}
