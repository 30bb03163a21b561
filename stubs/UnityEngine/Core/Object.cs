// Stands in for UnityEngine.Object: names, Unity's destroyed-is-null, Instantiate (deep clone) and Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject.name : m_Name; }
            set { var c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return id; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = (object)x == null || x.m_Destroyed, yn = (object)y == null || y.m_Destroyed;
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return o != null; }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static void Destroy(Object obj) { if (obj != null) Player.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.m_DontDestroy = true;
        }

        /// <summary>Every live component of type T on active objects of the scene.</summary>
        internal static List<T> FindAll<T>() where T : class
        {
            var list = new List<T>();
            foreach (var root in Player.roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect<T>(GameObject go, List<T> list) where T : class
        {
            if (!go.activeSelf || go.m_Destroyed) return;
            foreach (var c in go.components) { var t = c as T; if (t != null) list.Add(t); }
            foreach (var child in go.transform.m_Children) Collect(child.gameObject, list);
        }

        static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var copy = (Object)original.MemberwiseClone(); copy.m_Name = original.m_Name; return copy; }
            var map = new Dictionary<Object, Object>();
            var parts = new List<Component>();
            var go = CloneTree(src, map, parts);
            foreach (var c in parts) CopyFields(c, map[c], map, typeof(Component));
            go.name = src.name + "(Clone)";
            go.m_Instantiated = go.m_InScene = true;
            Player.roots.Add(go);
            Player.UpdateActive(go);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> parts)
        {
            var st = src.transform;
            var go = new GameObject(src.name, st.GetType()) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.activeSelf;
            var t = go.transform;
            map[src] = go;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            CopyFields(st, t, map, typeof(Transform));
            foreach (var c in src.components)
            {
                if (c == st) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.components.Add(n);
                map[c] = n;
                parts.Add(c);
            }
            foreach (var child in st.m_Children)
            {
                var ct = CloneTree(child.gameObject, map, parts).transform;
                ct.m_Parent = t;
                t.m_Children.Add(ct);
            }
            return go;
        }

        // Copies what Unity would serialize: values, strings, arrays and events, with references into the
        // cloned tree pointing at their clones. Other reference fields keep the new instance's own value.
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map, Type stop)
        {
            for (var type = src.GetType(); type != stop; type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(src);
                    var arr = v as Array;
                    if (v is Object) f.SetValue(dst, Map(v, map));
                    else if (v is UnityEventBase) f.SetValue(dst, ((UnityEventBase)v).Clone(o => Map(o, map)));
                    else if (arr != null)
                    {
                        arr = (Array)arr.Clone();
                        for (int i = 0; i < arr.Length; i++) if (arr.GetValue(i) is Object) arr.SetValue(Map(arr.GetValue(i), map), i);
                        f.SetValue(dst, arr);
                    }
                    else if (v == null || v is string || f.FieldType.IsValueType) f.SetValue(dst, v);
                }
        }

        static object Map(object o, Dictionary<Object, Object> map)
        {
            Object m;
            return o is Object && map.TryGetValue((Object)o, out m) ? m : o;
        }
    }
}
