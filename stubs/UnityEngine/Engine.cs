// Stand-in for the Unity engine (UnityEngine): the player loop on a virtual clock (Start,
// FixedUpdate, physics, Update, Invoke, coroutines, destroys, scene loads), and the small
// services the scripts call: Time, Random, Debug, Application, Screen, PlayerPrefs, Input, Camera.
// Engine is the side the host drives; nothing in the game's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FramesPerSecond = 60;
        public const float FixedStep = 0.02f;

        public static int frame { get; private set; }
        public static double time { get; private set; }
        static int fixedSteps;
        internal static bool inFixedStep;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Action<float>> tickers = new List<Action<float>>();
        internal static readonly List<Action> resetters = new List<Action>();

        /// <summary>Where log lines, scene loads, sounds, addresses and ad states are printed.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>The host's scene table: each entry builds its scene's objects in code.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string SceneName { get; private set; } = "";
        /// <summary>How many scene loads have happened since the reset.</summary>
        public static int SceneLoads { get; private set; }
        static string pendingScene;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>Whether pointer input waits for the next frame with a physics step.</summary>
        public static bool InputWaiting => Input.Queued > 0;

        public static void Print(string line) => Output(line);

        /// <summary>Clears the world and the clock, and points the data folder, streaming assets and seed.</summary>
        public static void Reset(string dataPath, string streamingAssetsPath, int seed)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear(); invokes.Clear(); coroutines.Clear(); timedDestroys.Clear(); pendingDestroys.Clear();
            frame = 0; time = 0; fixedSteps = 0; pendingScene = null; SceneName = ""; SceneLoads = 0;
            Application.persistentDataPath = dataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
            Random.rng = new System.Random(seed);
            PlayerPrefs.Load();
            Input.Reset();
            Physics2D.Reset();
            foreach (Action r in resetters) r();
        }

        /// <summary>A prefab: an object that lives outside the scene, only to be instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            MakeAsset(go);
            return go;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform.children) MakeAsset(c.gameObject);
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Runs frames until the given seconds have passed on the virtual clock.</summary>
        public static void Run(double seconds)
        {
            int frames = (int)Math.Round(seconds * FramesPerSecond);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: Start, fixed steps with physics, Update, Invoke, coroutines, tweens, destroys, scene load.</summary>
        public static void Step()
        {
            frame++;
            time = (double)frame / FramesPerSecond;
            Input.BeginFrame(HasFixedStep());
            RunStarts();
            while (HasFixedStep())
            {
                fixedSteps++;
                inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(FixedStep);
                inFixedStep = false;
            }
            EventSystems.EventSystem.Process();
            // Step itself sends only FixedUpdate and Update; Unity also sends LateUpdate after
            // Update and coroutines.
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Action<float> t in tickers.ToArray()) t(1f / FramesPerSecond);
            RunCoroutines(true);
            FinishDestroys();
            if (pendingScene != null) LoadNow();
            Input.EndFrame();
        }

        static bool HasFixedStep() => (fixedSteps + 1) * (double)FixedStep <= time + 1e-9;

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started || mb.createdFrame >= frame || !mb.enabled) continue;
                    mb.started = true;
                    any = true;
                    Call(mb, "Start");
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            }
            return list;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a script's message method; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static void Call(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Output("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + target.GetType().Name + "." + name + ")");
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, time + delay));

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= time + 1e-6).OrderBy(i => i.due).ToList();
            foreach (var i in due)
            {
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co, false)) coroutines.Add(co);
            return co;
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for; false once it ends.</summary>
        static bool Advance(Coroutine co, bool atEndOfFrame)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Output("[exception] " + e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")");
                return false;
            }
            if (!more) return false;
            co.wait = co.routine.Current;
            co.resumeFrame = frame + 1;
            if (co.wait is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (co.wait is WaitForEndOfFrame && !atEndOfFrame) co.resumeFrame = frame;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                bool ready;
                if (endOfFrame) ready = co.wait is WaitForEndOfFrame && frame >= co.resumeFrame;
                else if (co.wait is WaitForEndOfFrame) ready = false;
                else if (co.wait is WaitForSeconds) ready = time >= co.resumeAt - 1e-6;
                else if (co.wait is WaitUntil u) ready = frame >= co.resumeFrame && u.predicate();
                else ready = frame >= co.resumeFrame;
                // Any yield value not handled above, a nested coroutine or IEnumerator among them,
                // resumes on the next frame here, whereas Unity waits until a nested coroutine has
                // finished.
                if (ready && !Advance(co, endOfFrame)) coroutines.Remove(co);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (delay > 0) { timedDestroys.Add((obj, time + delay)); return; }
            MarkPending(obj);
            pendingDestroys.Add(obj);
        }

        static void MarkPending(Object obj)
        {
            obj.pendingDestroy = true;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components) c.pendingDestroy = true;
                foreach (Transform t in go.transform.children) MarkPending(t.gameObject);
            }
        }

        static void FinishDestroys()
        {
            foreach (var d in timedDestroys.Where(d => d.due <= time + 1e-6).ToList())
            {
                timedDestroys.Remove(d);
                Destroy(d.obj, 0);
            }
            foreach (Object obj in pendingDestroys.ToArray())
            {
                if (obj is GameObject go)
                {
                    go.transform.parent?.children.Remove(go.transform);
                    Kill(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
            pendingDestroys.Clear();
        }

        /// <summary>
        /// Kill itself sends no OnDestroy message; Unity sends OnDestroy to the scripts of a
        /// destroyed object that was once active.
        /// </summary>
        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
        }

        internal static void RequestScene(string name)
        {
            if (!Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table");
                return;
            }
            pendingScene = name;
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) Kill(go);
            SceneName = name;
            SceneLoads++;
            Output("[scene] " + name);
            Scenes[name]();
        }

        /// <summary>Instantiate: copies the object, its components' field values and its children.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) Remap(c, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            return original is GameObject ? copy : map[original];
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.localRotation = src.transform.localRotation;
            if (src.transform is RectTransform sr) ((RectTransform)dst.transform).sizeDelta = sr.sizeDelta;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // A shallow copy of every field, private ones included, so plain class objects and
                // dictionaries stay shared with the original; Unity's Instantiate copies only
                // serialized fields and gives the copy its own nested objects.
                var n = (Component)memberwiseClone.Invoke(c, null);
                n.pendingDestroy = false;
                if (n is MonoBehaviour mb) mb.started = false;
                dst.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                Vector3 lp = cc.transform.localPosition, ls = cc.transform.localScale;
                Quaternion lr = cc.transform.localRotation;
                cc.transform.parent = dst.transform;
                cc.transform.localPosition = lp; cc.transform.localScale = ls; cc.transform.localRotation = lr;
            }
            return dst;
        }

        /// <summary>References into the copied hierarchy point at the copies; lists and arrays are copied.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
                    else if (v is Array a && !(v is byte[]))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
                        f.SetValue(c, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                        f.SetValue(c, nl);
                    }
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Outside FixedUpdate this is always 1/60 because the clock is virtual; in Unity it
        /// follows the real frame time.
        /// </summary>
        public static float deltaTime => Engine.inFixedStep ? Engine.FixedStep : 1f / Engine.FramesPerSecond;
    }

    public static class Random
    {
        internal static System.Random rng = new System.Random(0);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// Never returns max, since NextDouble is below 1, whereas Unity's float Range includes
        /// both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("[log] " + message);
        public static void LogError(object message) => Engine.Print("[error] " + message);
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static string streamingAssetsPath { get; internal set; } = ".";

        /// <summary>Opens nothing: prints the address.</summary>
        public static void OpenURL(string url) => Engine.Print("[url] " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size; Unity reports the actual window or display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Saved values, written to prefs.txt in the data folder on every change.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only integer prefs exist here; Unity also stores floats and strings.
        /// </summary>
        static readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>(StringComparer.Ordinal);
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        public static IReadOnlyDictionary<string, int> All => ints;

        internal static void Load()
        {
            ints.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0) ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
            }
        }

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Unity, unlike this, holds changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, ints.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// The host's pointer. A press or release takes effect at the start of the next frame that
    /// runs a physics step, so both Update and FixedUpdate see its down or up frame.
    /// </summary>
    public static class Input
    {
        static Vector3 position;
        static bool held, down, up;
        static readonly Queue<(int kind, Vector3 at)> queued = new Queue<(int, Vector3)>();

        public static Vector3 mousePosition => position;
        /// <summary>
        /// Only button 0 exists here, and any other button reads false, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;

        internal static bool Held => held;
        internal static int Queued => queued.Count;

        public static void Press(float x, float y) => queued.Enqueue((0, new Vector3(x, y, 0)));
        public static void Move(float x, float y) => queued.Enqueue((1, new Vector3(x, y, 0)));
        /// <summary>The finger lifts where it last was, pressed or moved, though that is still queued.</summary>
        public static void Release() => queued.Enqueue((2, queued.Count > 0 ? queued.Last().at : position));

        internal static void Reset()
        {
            queued.Clear();
            held = down = up = false;
            position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        internal static void BeginFrame(bool hasFixedStep)
        {
            // With 60 frames and 50 fixed steps a second, frames 1, 7, 13 and every sixth after
            // run no step, so a press queued before frame 7 is first seen on frame 8; Unity reads
            // input on every frame.
            if (!hasFixedStep) return;
            while (queued.Count > 0)
            {
                var (kind, at) = queued.Dequeue();
                position = at;
                if (kind == 0) { held = true; down = true; EventSystems.EventSystem.PointerDown(at); }
                else if (kind == 2) { held = false; up = true; EventSystems.EventSystem.PointerUp(at); }
                else EventSystems.EventSystem.PointerMove(at);
            }
        }

        internal static void EndFrame() => down = up = false;
    }

    /// <summary>An orthographic camera of size 5 on a 1080×1920 screen.</summary>
    public class Camera : Behaviour
    {
        internal const float Size = 5f;
        static float UnitsPerPixel => 2 * Size / Screen.height;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// The camera's rotation is ignored and the size is fixed, so this agrees with Unity only
        /// for an unrotated orthographic camera of size 5: a unit is 192 pixels, so screen (1080,
        /// 1920, 10) with the camera at (0, 0, −10) gives world (2.8125, 5, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }
}
