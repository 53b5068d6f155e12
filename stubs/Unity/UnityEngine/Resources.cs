// Stand-in for Unity's Resources and assets (UnityEngine: Resources, TextAsset, Sprite).
// Resources/ next to the program holds the text assets and the view files (Resources/Views/<Name>.view) that
// stand in for prefabs; a prefab without a view is a blank object carrying the MonoBehaviour of its name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>A text file (.txt, .json, .bytes) as TextAsset; a view or a MonoBehaviour class of the last
        /// path segment as a prefab template; any other asset as a blank placeholder named like it.</summary>
        private static Object Load(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = Prefabs.Load(name);
                if (prefab != null || type != typeof(Object)) return prefab;
            }
            string key = type.FullName + ":" + path;
            if (!s_Assets.TryGetValue(key, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                s_Assets[key] = asset;
            }
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return reader.ReadToEnd();
            }
        }
    }

    /// <summary>Art is a blank placeholder named like the asset.</summary>
    public class Sprite : Object { }

    // Prefab templates: view files, the blank fill of serialized references, type lookup by simple name.
    internal static class Prefabs
    {
        private static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static readonly List<Type> s_Filling = new List<Type>();
        private static readonly HashSet<Component> s_Unbound = new HashSet<Component>();
        private const int MaxDepth = 8;

        /// <summary>The template (not in the scene) for a prefab name: its view, else its MonoBehaviour class; null if neither.</summary>
        internal static GameObject Load(string name)
        {
            if (s_Templates.TryGetValue(name, out GameObject go) && go != null) return go;
            go = BuildView(name);
            if (go == null)
            {
                Type type = FindType(name);
                if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
                go = new GameObject(name, false);
                go.AddComponent(type);
            }
            go.name = name;
            s_Templates[name] = go;
            return go;
        }

        #region Views
        // Builds Resources/Views/<viewName>.view off the scene: one object a line ("Name: CompA field=value, CompB tag=X inactive",
        // 2 spaces of indent a level), then binds each project component's fields to the descendants named like them.
        private static GameObject BuildView(string viewName)
        {
            string file = Path.Combine(Resources.Root, "Views", viewName + ".view");
            if (!File.Exists(file)) return null;
            var stack = new List<GameObject>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int depth = stack.Count == 0 ? 0 : Mathf.Clamp((raw.Length - raw.TrimStart(' ').Length) / 2, 1, stack.Count);
                int colon = line.IndexOf(':');
                var go = new GameObject((colon < 0 ? line : line.Substring(0, colon)).Trim(), false);
                if (depth > 0) go.transform.Attach(stack[depth - 1].transform);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (colon < 0) continue;
                Component last = null;
                foreach (string token in line.Substring(colon + 1).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = token.IndexOf('=');
                    if (token.StartsWith("tag=")) go.tag = token.Substring(4);
                    else if (token == "inactive") go.m_ActiveSelf = false;
                    else if (eq > 0 && last != null && SetValue(last, token.Substring(0, eq), token.Substring(eq + 1))) { }
                    else
                    {
                        Type type = FindType(token);
                        if (type != null && typeof(Component).IsAssignableFrom(type)) s_Unbound.Add(last = go.AddComponent(type, false));
                        else Debug.LogError("View " + viewName + ": no component " + token);
                    }
                }
            }
            if (stack.Count > 0) Bind(stack[0]);
            return stack.Count > 0 ? stack[0] : null;
        }

        // Pre-order over the tree; the view's components and the parts added on the way are bound, then filled.
        private static void Bind(GameObject go)
        {
            for (int i = 0; i < go.m_Components.Count; i++)
            {
                Component c = go.m_Components[i];
                if (!s_Unbound.Remove(c) || !IsProject(c)) continue;
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                {
                    object value = f.GetValue(c);
                    if (value != null && !(value is ICollection list && list.Count == 0)) continue;
                    Transform node = FindDescendant(go.transform, f.Name);
                    if (node == null) continue;
                    Type elem = ElementType(f.FieldType);
                    if (elem == null)
                    {
                        object part = Part(node.gameObject, f.FieldType, true);
                        if (part != null) f.SetValue(c, part);
                        continue;
                    }
                    var items = new List<object>();
                    foreach (Transform child in node)
                    {
                        object part = Part(child.gameObject, elem, false);
                        if (part != null) items.Add(part);
                    }
                    f.SetValue(c, Collection(f.FieldType, elem, items));
                }
                Fill(c);
            }
            foreach (Transform child in go.transform) Bind(child.gameObject);
        }

        // "field=value" after a component on a view line: a plain serialized value of that component, as a prefab keeps it.
        private static bool SetValue(Component c, string name, string text)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.Name != name) continue;
                f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, text) : Convert.ChangeType(text, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        private static object Part(GameObject go, Type type, bool add)
        {
            if (type == typeof(GameObject)) return go;
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            Component c = go.GetComponent(type);
            if (c == null && add && CanCreate(type)) s_Unbound.Add(c = go.AddComponent(type, false));
            return c;
        }

        private static Transform FindDescendant(Transform root, string name)
        {
            var queue = new Queue<Transform>(root.m_Children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.name == name) return t;
                foreach (Transform child in t.m_Children) queue.Enqueue(child);
            }
            return null;
        }

        private static Type ElementType(Type type)
        {
            Type elem = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            return elem != null && (elem == typeof(GameObject) || typeof(Component).IsAssignableFrom(elem)) ? elem : null;
        }

        private static object Collection(Type type, Type elem, List<object> items)
        {
            IList list = type.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                if (type.IsArray) list[i] = items[i];
                else list.Add(items[i]);
            }
            return list;
        }
        #endregion

        #region Blank fill
        /// <summary>Gives each null serialized field of a project MonoBehaviour a blank value: a child named like the field
        /// (built from the view of the field's type if there is one) carrying the component, a blank asset, an empty list.</summary>
        internal static void Fill(Component c)
        {
            Type type = c.GetType();
            if (!IsProject(c) || s_Filling.Count >= MaxDepth || s_Filling.Contains(type)) return;
            s_Filling.Add(type);
            try
            {
                foreach (FieldInfo f in SerializedFields(type))
                {
                    if (f.GetValue(c) != null) continue;
                    object value = Blank(c, f.FieldType, f.Name);
                    if (value != null) f.SetValue(c, value);
                }
            }
            finally
            {
                s_Filling.Remove(type);
            }
        }

        private static object Blank(Component owner, Type type, string name)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (!typeof(Object).IsAssignableFrom(type) || !CanCreate(type)) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            if (typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type))
            {
                // A component of the field's type on the object itself (e.g. a view line's) is the one meant.
                Component same = owner.gameObject.m_Components.Find(x => type.IsInstanceOfType(x) && x != owner);
                if (same != null) return same;
            }
            GameObject child = (typeof(Component).IsAssignableFrom(type) ? BuildView(type.Name) : null) ?? new GameObject(name, false);
            child.name = name;
            Component part = null;
            if (typeof(Component).IsAssignableFrom(type)) part = child.GetComponent(type) ?? child.AddComponent(type, true);
            GameObject parent = owner.gameObject;
            child.transform.Attach(parent.transform);
            if (parent.m_InScene)
            {
                foreach (Transform t in child.GetComponentsInChildren<Transform>(true)) t.gameObject.m_InScene = true;
                Engine.HierarchyActiveChanged(child, false);
            }
            if (type == typeof(GameObject)) return child;
            return typeof(Transform).IsAssignableFrom(type) ? child.transform : part;
        }

        private static bool CanCreate(Type type)
        {
            return !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(Object) && type != typeof(Component)
                && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        private static bool IsProject(Component c) { return c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly; }

        // Fields Unity would serialize on the project's classes: public or [SerializeField], not static or readonly.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly) yield return f;
                }
            }
        }
        #endregion

        /// <summary>A type by its simple (or full) name over all loaded assemblies, components first.</summary>
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || (t.Name != name && t.FullName != name) || t.IsGenericTypeDefinition) continue;
                    if (found == null || (!typeof(Component).IsAssignableFrom(found) && typeof(Component).IsAssignableFrom(t))) found = t;
                }
            }
            s_Types[name] = found;
            return found;
        }
    }
}
