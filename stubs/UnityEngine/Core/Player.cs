// Stands in for the Unity player: the frame loop with virtual time, coroutines, scene loading, and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        internal class Call { public MonoBehaviour owner; public string method; public double at; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static int frame;
        static string pendingScene;
        internal static double levelStart;

        /// <summary>Virtual seconds since Setup: each frame moves time on by 1/60 s as it starts.</summary>
        internal static double Now { get { return frame / 60.0; } }

        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Exceptions thrown in messages, coroutines and listeners, and errors in views.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested;
        /// <summary>Image file that WebCamTexture shows; null: no camera frames.</summary>
        public static string WebCamImage;
        /// <summary>Scenes that come in asset bundles (rooms: art, no view), by name: the host's stand-in for the bundle
        /// builds the scene's root objects. A scene with neither a view nor an entry loads nothing, as in Unity.</summary>
        public static readonly Dictionary<string, Action> BundleScenes = new Dictionary<string, Action>();
        public static List<GameObject> Roots { get { return roots; } }

        /// <summary>Sets the folders and resets the engine: no objects, time 0, caches empty, PlayerPrefs read
        /// again, platform WindowsPlayer, no webcam image.</summary>
        public static void Setup(string dataPath, string persistentDataPath, string temporaryCachePath)
        {
            foreach (var r in roots.ToArray()) Kill(r);
            roots.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); pendingOps.Clear();
            frame = 0; levelStart = 0; pendingScene = null;
            OpenedUrls.Clear(); Errors.Clear(); QuitRequested = false; WebCamImage = null; BundleScenes.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(temporaryCachePath);
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.temporaryCachePath = temporaryCachePath;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.loadedLevelName = "";
            Screen.SetResolution(1024, 768, false);
            Resources.cache.Clear(); Input.Reset();
            PlayerPrefs.Load();
        }

        /// <summary>Loads Scenes/NAME.xml at once.</summary>
        public static void LoadScene(string name) { Load(name); }

        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
        public static void RunSeconds(float s) { RunFrames((int)Math.Ceiling(s * 60 - 1e-3)); }

        /// <summary>Runs frames until cond holds (true) or maxSeconds of virtual time have passed (false).</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            for (int i = 0; i < maxSeconds * 60 && !QuitRequested; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        /// <summary>First segment: a root object of the scene or an instantiated prefab (with or without
        /// "(Clone)"), the active and most recent first; the rest as in Transform.Find.</summary>
        public static GameObject Find(string path)
        {
            int cut = path.IndexOf('/');
            string first = cut < 0 ? path : path.Substring(0, cut);
            GameObject best = null;
            foreach (var r in roots.ToArray()) Pick(r, first, ref best);
            if (best == null || cut < 0) return best;
            var t = best.transform.Find(path.Substring(cut + 1));
            return t == null ? null : t.gameObject;
        }

        static void Pick(GameObject go, string name, ref GameObject best)
        {
            if ((go.transform.m_Parent == null || go.m_Instantiated) && (go.name == name || go.name == name + "(Clone)")
                && (best == null || (go.activeInHierarchy != best.activeInHierarchy ? go.activeInHierarchy : go.GetInstanceID() > best.GetInstanceID())))
                best = go;
            foreach (var c in go.transform.m_Children) Pick(c.gameObject, name, ref best);
        }

        /// <summary>Clicks a Button (its onClick) or flips a Toggle, as Unity's click does (a group that allows no switching
        /// off keeps its last toggle on); on an active object with neither, presses and releases the pointer over its pointer
        /// handlers (a draggable button), or else the mouse, a frame each, at the centre of its rectangle (a press on empty
        /// screen); prints why not and returns false if it can't.</summary>
        public static bool Click(string path)
        {
            var go = Find(path);
            var button = go == null ? null : go.GetComponent<Button>();
            var toggle = go == null ? null : go.GetComponent<Toggle>();
            Selectable s = button ?? (Selectable)toggle;
            var up = go == null ? null : go.GetComponent<EventSystems.IPointerUpHandler>();
            if (s == null && go != null && go.activeInHierarchy)
            {
                if (up == null) { PressMouse(go); return true; }
                var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current);
                var down = go.GetComponent<EventSystems.IPointerDownHandler>();
                try { if (down != null) down.OnPointerDown(data); up.OnPointerUp(data); }
                catch (Exception e) { Report(e); }
                return true;
            }
            if (!Usable(path, go, s, "click")) return false;
            if (button != null) button.onClick.Invoke();
            else toggle.isOn = !toggle.isOn;
            return true;
        }

        static void PressMouse(GameObject go)
        {
            var rt = go.transform as RectTransform;
            Input.mousePosition = rt == null ? go.transform.position : rt.TransformPoint(new Vector3(rt.rect.x + rt.rect.width / 2, rt.rect.y + rt.rect.height / 2, 0));
            Input.mouseButtons[0] = Input.mouseButtonsDown[0] = true;
            RunFrames(1);
            Input.mouseButtons[0] = Input.mouseButtonsDown[0] = false;
            Input.mouseButtonsUp[0] = true;
            RunFrames(1);
            Input.mouseButtonsUp[0] = false;
        }

        /// <summary>Types text into an InputField: sets text, then raises onEndEdit.</summary>
        public static bool Type(string path, string text)
        {
            var go = Find(path);
            var field = go == null ? null : go.GetComponent<InputField>();
            if (!Usable(path, go, field, "type")) return false;
            field.text = text;
            field.onEndEdit.Invoke(text);
            return true;
        }

        static bool Usable(string path, GameObject go, Selectable s, string verb)
        {
            string why = go == null ? "no such object" : s == null ? "no " + (verb == "click" ? "Button or Toggle" : "InputField")
                : !s.isActiveAndEnabled ? "not active" : !s.interactable ? "not interactable" : null;
            if (why != null) Console.Error.WriteLine(verb + " " + path + ": " + why);
            return why == null;
        }

        /// <summary>The active objects (all, or the one at path and below), one a line, indented by depth, with
        /// the text of a Text (text="..."), of an InputField (input="...") and a Toggle's isOn.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            var go = path == null ? null : Find(path);
            if (path == null) foreach (var r in roots) Show(r, 0, sb);
            else if (go == null || !go.activeInHierarchy) sb.Append(path).Append(go == null ? ": no such object\n" : ": not active\n");
            else Show(go, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            var field = go.GetComponent<InputField>();
            var toggle = go.GetComponent<Toggle>();
            if (text != null) sb.Append(" text=\"").Append(OneLine(text.text)).Append('"');
            if (field != null) sb.Append(" input=\"").Append(OneLine(field.text)).Append('"');
            if (toggle != null) sb.Append(toggle.isOn ? " isOn=true" : " isOn=false");
            sb.Append('\n');
            foreach (var c in go.transform.m_Children) Show(c.gameObject, depth + 1, sb);
        }

        static string OneLine(string s) { return (s ?? "").Replace("\r", "").Replace("\n", "\\n"); }

        // One frame: a pending scene load, Start, Update, coroutines, Invoke calls, LateUpdate, WaitForEndOfFrame, destroys.
        static void Frame()
        {
            frame++;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                try { Load(name); } catch (Exception e) { Report(e); }
                foreach (var op in pendingOps) op.isDone = true;
                pendingOps.Clear();
            }
            foreach (var b in Object.FindAll<MonoBehaviour>())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Send(b, "Start"); }
            foreach (var b in Object.FindAll<MonoBehaviour>()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");
            StepCoroutines(false);
            foreach (var c in invokes.ToArray())
                if (c.at <= Now + 1e-9)
                {
                    invokes.Remove(c);
                    var m = c.owner == null ? null : FindMethod(c.owner.GetType(), c.method, 0);
                    if (m != null) Invoke(m, c.owner, null);
                }
            foreach (var b in Object.FindAll<MonoBehaviour>()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in destroyQueue.ToArray()) { destroyQueue.Remove(d); Kill(d); }
            System.Threading.Thread.Sleep(1); // a frame takes real time too, so the app's worker threads move on while it plays
        }

        internal static bool SceneExists(string name) { return File.Exists(ScenePath(name)) || BundleScenes.ContainsKey(name); }
        static string ScenePath(string name) { return Path.Combine(Path.Combine(Application.dataPath, "Scenes"), name + ".xml"); }

        internal static void LoadLater(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOps.Add(op);
        }

        static void Load(string name)
        {
            if (!SceneExists(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + ScenePath(name)); return; }
            foreach (var r in roots.ToArray()) if (!r.m_DontDestroy) Kill(r);
            Application.loadedLevelName = name;
            levelStart = Now;
            if (!File.Exists(ScenePath(name))) { BundleScenes[name](); return; }
            var loaded = ViewLoader.Load(ScenePath(name));
            foreach (var go in loaded) { go.m_InScene = true; roots.Add(go); }
            foreach (var go in loaded) UpdateActive(go);
        }

        /// <summary>Runs Awake, OnEnable and OnDisable as the object (and its children) became active or not.</summary>
        internal static void UpdateActive(GameObject go, bool children = true)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (active && !c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
                var b = c as Behaviour;
                bool live = active && (b == null || b.enabled);
                if (live != c.m_Live) { c.m_Live = live; Send(c, live ? "OnEnable" : "OnDisable"); }
            }
            if (children) foreach (var t in go.transform.m_Children.ToArray()) UpdateActive(t.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (o.m_Destroyed) return;
            var go = o as GameObject;
            var c = o as Component;
            if (go != null)
            {
                KillTree(go);
                var p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (c != null) { End(c); c.m_GameObject.components.Remove(c); }
            else o.m_Destroyed = true;
        }

        static void KillTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) End(c);
            foreach (var t in go.transform.m_Children.ToArray()) KillTree(t.gameObject);
            go.m_Destroyed = true;
        }

        static void End(Component c)
        {
            if (c.m_Live) { c.m_Live = false; Send(c, "OnDisable"); }
            if (c.m_Awoken) Send(c, "OnDestroy");
            c.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (c.owner == owner && which(c)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.waitFrame = frame;
            if (y is WaitForSeconds) c.until = Now + ((WaitForSeconds)y).seconds;
            if (y is IEnumerator) y = StartCoroutine(c.owner, (IEnumerator)y, null);
            c.wait = y;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_Destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c, endOfFrame)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || frame <= c.waitFrame) return false;
            if (y is WaitForSeconds) return Now >= c.until - 1e-9;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }

        internal static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour) || c.m_Destroyed) return;
            var m = FindMethod(c.GetType(), message, 0);
            if (m != null) Invoke(m, c, null);
        }

        /// <summary>Calls a method by reflection; an exception it throws is printed and recorded, as Unity does.</summary>
        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
        }

        /// <summary>The instance method NAME with that many parameters, of any access, declared on the type or a base.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = Tuple.Create(type, name, parameters);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
            return methods[key] = found;
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine("Exception: " + e);
            Errors.Add(e.ToString());
        }

        internal static void Fail(string message)
        {
            Console.Error.WriteLine("Error: " + message);
            Errors.Add(message);
        }
    }
}
