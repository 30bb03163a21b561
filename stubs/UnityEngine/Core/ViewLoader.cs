// Stands in for Unity's scene and prefab deserialization: builds objects from the XML views of Scenes/ and Resources/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        class Entry { public Object target; public XAttribute attribute; public GameObject root; }

        /// <summary>Builds the view's root objects outside the scene, inactive in hierarchy, with every member set
        /// and listener wired; a mistake in the view is reported and skipped.</summary>
        internal static List<GameObject> Load(string file) { return Load(XDocument.Load(file), file); }

        internal static List<GameObject> Load(XDocument doc, string file)
        {
            var elements = doc.Root.Name == "Scene" ? doc.Root.Elements("GameObject").ToList() : new List<XElement> { doc.Root };
            var parts = new List<Entry>();
            var roots = elements.Select(e => Build(e, null, null, parts)).ToList();
            foreach (var late in new[] { false, true })
                foreach (var p in parts)
                {
                    var member = Member(p.target.GetType(), p.attribute.Name.LocalName);
                    var type = member is FieldInfo ? ((FieldInfo)member).FieldType : member is PropertyInfo ? ((PropertyInfo)member).PropertyType : null;
                    if (late != (type != null && typeof(UnityEventBase).IsAssignableFrom(type))) continue;
                    try
                    {
                        if (type == null) throw new Exception("no public member " + p.attribute.Name.LocalName + " on " + p.target.GetType().Name);
                        if (late) Wire((UnityEventBase)Get(member, p.target), p.attribute.Value, p.root, roots);
                        else Set(member, p.target, Convert(p.attribute.Value, type, p.root, roots));
                    }
                    catch (Exception e)
                    {
                        Player.Fail(file + ": " + p.target.name + " " + p.target.GetType().Name + "." + p.attribute.Name.LocalName + "=\"" + p.attribute.Value + "\": " + (e.InnerException ?? e).Message);
                    }
                }
            return roots;
        }

        static GameObject Build(XElement e, GameObject parent, GameObject root, List<Entry> parts)
        {
            var go = new GameObject((string)e.Attribute("name") ?? "GameObject", typeof(RectTransform));
            root = root ?? go;
            if (parent != null)
            {
                go.transform.m_Parent = parent.transform;
                parent.transform.m_Children.Add(go.transform);
            }
            go.m_ActiveSelf = (string)e.Attribute("active") != "false";
            go.tag = (string)e.Attribute("tag") ?? go.tag;
            string layer = (string)e.Attribute("layer");
            int n;
            if (layer != null) go.layer = int.TryParse(layer, out n) ? n : LayerMask.NameToLayer(layer);
            foreach (var c in e.Elements())
            {
                if (c.Name == "GameObject") { Build(c, go, root, parts); continue; }
                string name = c.Name.LocalName;
                var type = name == "RectTransform" ? null : FindType(name);
                if (type == null && name != "RectTransform") { Player.Fail("no component type " + name + " (on " + go.name + ")"); continue; }
                var target = type == null ? go.transform : go.AddComponent(type);
                parts.AddRange(c.Attributes().Select(a => new Entry { target = target, attribute = a, root = root }));
            }
            return go;
        }

        static Type FindType(string name)
        {
            Type t;
            if (!types.TryGetValue(name, out t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .FirstOrDefault(x => x.Name == name && (typeof(Component).IsAssignableFrom(x) || x == typeof(GameObject)));
                if (t != null) types[name] = t;
            }
            return t;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static MemberInfo Member(Type t, string name)
        {
            return (MemberInfo)t.GetField(name) ?? t.GetProperties().FirstOrDefault(p => p.Name == name);
        }

        static object Get(MemberInfo m, object target)
        {
            return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target, null);
        }

        static void Set(MemberInfo m, object target, object value)
        {
            if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value);
            else ((PropertyInfo)m).SetValue(target, value, null);
        }

        /// <summary>"." is the root; a path is looked up below the root, then from a root of the view.</summary>
        static GameObject Find(string path, GameObject root, List<GameObject> roots)
        {
            if (path == ".") return root;
            var t = root.transform.Find(path);
            if (t != null) return t.gameObject;
            int cut = path.IndexOf('/');
            var top = roots.FirstOrDefault(r => r.name == (cut < 0 ? path : path.Substring(0, cut)));
            t = top == null ? null : cut < 0 ? top.transform : top.transform.Find(path.Substring(cut + 1));
            if (t == null) throw new Exception("no object " + path);
            return t.gameObject;
        }

        /// <summary>The GameObject itself, or its component of type t.</summary>
        static Object Part(GameObject go, Type t)
        {
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            var c = go.GetComponent(t);
            if (c == null) throw new Exception(go.name + " has no " + t.Name);
            return c;
        }

        /// <summary>Adds the listeners "TargetPath:Component.Method", "...Method(ArgumentPath)" or "...Method('literal')",
        /// joined by ";". Without an argument a one-parameter method gets the event's value.</summary>
        static void Wire(UnityEventBase ev, string spec, GameObject root, List<GameObject> roots)
        {
            foreach (var one in spec.Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                int colon = one.IndexOf(':'), open = one.IndexOf('(');
                int dot = one.LastIndexOf('.', open < 0 ? one.Length - 1 : open);
                var go = Find(one.Substring(0, colon).Trim(), root, roots);
                var type = FindType(one.Substring(colon + 1, dot - colon - 1));
                string name = one.Substring(dot + 1, (open < 0 ? one.Length : open) - dot - 1);
                string arg = open < 0 ? null : one.Substring(open + 1, one.LastIndexOf(')') - open - 1).Trim();
                if (type == null) throw new Exception("no component type in " + one);
                var target = Part(go, type);
                var methods = type.GetMethods().Where(m => m.Name == name).ToList();
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1))
                    ?? (arg == null ? methods.FirstOrDefault(m => m.GetParameters().Length == 1) : null);
                if (method == null) throw new Exception("no method " + name + " on " + type.Name);
                var ps = method.GetParameters();
                object[] args = arg == null ? new object[0] : new[] { arg.StartsWith("'") ? Convert(arg.Trim('\''), ps[0].ParameterType, root, roots)
                    : Part(Find(arg, root, roots), ps[0].ParameterType) };
                ev.AddPersistent(target, method, args, arg == null && ps.Length == 1);
            }
        }

        static object Convert(string s, Type t, GameObject root, List<GameObject> roots)
        {
            var f = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t.IsPrimitive) return System.Convert.ChangeType(s, t, f);
            if (t.IsArray)
            {
                var items = s.Length == 0 ? new string[0] : s.Split(';');
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i].Trim(), t.GetElementType(), root, roots), i);
                return a;
            }
            if (t == typeof(TextAsset)) return new TextAsset { text = File.ReadAllText(Path.Combine(Application.dataPath, s)), name = Path.GetFileNameWithoutExtension(s) };
            if (t == typeof(Texture2D) || t == typeof(Texture))
            {
                var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(s) };
                tex.LoadImage(File.ReadAllBytes(Path.Combine(Application.dataPath, s)));
                return tex;
            }
            if (t == typeof(Material))
            {
                // "Shader/Name" or "Shader/Name:texture path"
                int cut = s.IndexOf(':');
                var m = new Material(Shader.Find(cut < 0 ? s : s.Substring(0, cut)));
                if (cut >= 0) m.mainTexture = (Texture)Convert(s.Substring(cut + 1), typeof(Texture2D), root, roots);
                return m;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Part(Find(s, root, roots), t);
            var v = s.Split(',').Select(x => float.Parse(x, f)).ToArray();
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
            throw new Exception("can't convert to " + t.Name);
        }
    }
}
