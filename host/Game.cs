/*
 * Drives the game from text commands. Boot clears the process-wide statics, creates the long-lived
 * manager objects and loads OpeningScene; Execute then maps each command word to a handler.
 * Handlers that act on the scene end in Settle, which steps the engine clock until a scene load
 * begun in that frame has run its first frame. Tap, Click, Show and PrintScene look objects up
 * through Engine.Objects. Tap and Show use reflection on the game's own scripts, recognised as
 * types with no namespace, so Unity's base classes are passed over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GohanPanHost
{
    /// <summary>
    /// Unity's part: boots the objects that live for the whole game, opens the first scene, and
    /// carries out the typed commands on the virtual clock.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Resolved against the executable's base directory, not the working directory, so the
        /// assets are found wherever the host is started from.
        /// </summary>
        public static readonly string StreamingAssets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>A fresh start: clean statics, the data folder's saved values, the boot objects, OpeningScene.</summary>
        public static void Boot(string dataPath, int seed = 0)
        {
            // Creates the data folder when it is absent and does nothing when it exists, so
            // Engine.Reset is handed an existing folder.
            Directory.CreateDirectory(dataPath);
            Engine.Reset(Path.GetFullPath(dataPath), StreamingAssets, seed);
            // Lets a second Boot in the same process start from the static values a fresh process
            // has.
            ResetStatics();
            // The scene table is registered before LoadScene below asks for OpeningScene.
            SceneTable.Register();

            var sound = new GameObject("SoundManager", typeof(AudioSource)) { tag = "Sound" };
            // Fills the sound manager's empty Inspector fields before any scene loads; no object
            // maker is passed.
            Kit.Fill(sound.AddComponent<SoundManager>(), null);
            new GameObject("AdMobManager") { tag = "AdMob" }.AddComponent<AdMobManager>();
            new GameObject("MainController").AddComponent<MainController>();
            SceneManager.LoadScene("OpeningScene");
            // Lets OpeningScene's load take effect and its first frame run before the first
            // command is read.
            Settle();
        }

        /// <summary>The game's static state, as a new process has it.</summary>
        static void ResetStatics()
        {
            MainController.isModeGohan = false;
            MainController.isChallengeMode = false;
            MainController.PanClearStory = false;
            MainController.GohanClearStory = false;
            MainController.isInit = false;
            MainController.isContinue = false;
            MainController.isLaunch = false;
            // A new list rather than Clear, so a list still referenced from an earlier run is left
            // as it was.
            MainController.getcards = new List<int>();
            MainController.collection_back_type = 0;
            MainController.selectStage = 0;
            MainController.resultScore = 0;
            MainController.ending_type = 0;
            SoundManager.isInit = false;
            AdMobManager.isInit = false;
            CopyObj.isInit = false;
            GameManager_G01.objNum = 0;
            CameraController.isCollision = false;
        }

        /// <summary>One frame, and one more when a scene loaded in it, so the new scene has started.</summary>
        public static void Settle()
        {
            // Remembers the load count so that a scene load started during a step is noticed. One
            // step always runs, a second follows when input is waiting, and then up to three more
            // run while loads keep changing the count, so Settle takes one to five steps.
            int loads = Engine.SceneLoads;
            Engine.Step();
            if (Engine.InputWaiting) Engine.Step();
            for (int i = 0; i < 3 && Engine.SceneLoads != loads; i++)
            {
                loads = Engine.SceneLoads;
                Engine.Step();
            }
        }

        /// <summary>Carries out one command line; false on quit.</summary>
        public static bool Execute(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries makes runs
            // of spaces or tabs count as one, so "tap  Foo" gives two words.
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped and keep the
            // command loop running.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            switch (w[0])
            {
                case "quit": return false;
                case "scene": PrintScene(); break;
                case "show": Show(string.Join(" ", w.Skip(1))); break;
                // Words after the method name are rejoined with single spaces into one argument,
                // so "tap SetName Big Pan" passes "Big Pan". With no further words, the method is
                // looked up with no parameters.
                case "tap": Tap(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); break;
                case "wait": Wait(Num(w[1])); break;
                case "press": Input.Press(Num(w[1]), Num(w[2])); Settle(); break;
                case "move": Input.Move(Num(w[1]), Num(w[2])); Settle(); Engine.Print("[pointer] at " + Input.mousePosition); break;
                case "release": Input.Release(); Settle(); break;
                case "click": Click(string.Join(" ", w.Skip(1))); break;
                case "load": SceneManager.LoadScene(w[1]); Settle(); break;
                case "ad": SetAd(w[1]); break;
                case "prefs": foreach (var p in PlayerPrefs.All) Engine.Print(p.Key + " = " + p.Value); break;
                default: Engine.Print("unknown command: " + w[0] + " (scene, show, tap, wait, press, move, release, click, load, ad, prefs, quit)"); break;
            }
            return true;
        }

        /// <summary>Runs that long; its last frame settles, so a scene loaded in it has started.</summary>
        static void Wait(float seconds)
        {
            // Rounds to whole frames. With FramesPerSecond at 60, 0.5 s gives 30 frames:
            // Engine.Run gets 29/60 s and Settle steps the last frame. A wait of 0.005 s is 0.3 of
            // a frame, rounds to 0, and nothing runs.
            int frames = (int)Math.Round(seconds * Engine.FramesPerSecond);
            if (frames == 0) return;
            Engine.Run((frames - 1) / (double)Engine.FramesPerSecond);
            Settle();
        }

        /// <summary>
        /// Uses the invariant culture, so "0.5" parses as one half whatever the machine's locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static void SetAd(string how)
        {
            // Any word other than the three outcomes clears NextResult, which is then reported as
            // no video ready.
            Advertisement.NextResult = how switch
            {
                "finished" => ShowResult.Finished,
                "skipped" => ShowResult.Skipped,
                "failed" => ShowResult.Failed,
                _ => (ShowResult?)null,
            };
            Engine.Print("[ad] video " + (Advertisement.NextResult.HasValue ? "ready, next ends " + how : "not ready"));
        }

        /// <summary>A button press: the public method on the scene's script that has it.</summary>
        public static void Tap(string method, string arg)
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                // Matches by name and by arity: one parameter when an argument was given, none
                // otherwise. Only methods declared on a type with no namespace count, so Unity's
                // inherited public methods are not taken. The first script in Scripts order that
                // has the method wins.
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.DeclaringType.Namespace == null && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) continue;
                object[] args = null;
                if (arg != null)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    // Non-string parameters are converted with the invariant culture, so "3"
                    // becomes 3 for an int and "true" becomes true for a bool.
                    args = new[] { pt == typeof(string) ? arg : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture) };
                }
                Engine.Print("[tap] " + mb.GetType().Name + "." + method + (arg == null ? "" : " " + arg));
                // An exception thrown inside the handler is printed as its inner exception's type
                // and message, and Settle still runs afterwards.
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException e) { Engine.Print("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
                Settle();
                // Stops after the first match, so only one script's method runs even when several
                // scripts have it.
                return;
            }
            Engine.Print("no script in this scene has " + method);
        }

        /// <summary>The scene's scripts, those on active objects first.</summary>
        static IEnumerable<MonoBehaviour> Scripts()
        {
            // The list is built once, so both filters see the same snapshot and each script
            // appears exactly once.
            var all = Engine.Objects.SelectMany(All).ToList();
            return all.Where(m => m.gameObject.activeInHierarchy).Concat(all.Where(m => !m.gameObject.activeInHierarchy));
        }

        static IEnumerable<MonoBehaviour> All(GameObject o) => o.GetComponents<MonoBehaviour>();

        /// <summary>
        /// OrderByDescending on a bool puts active objects first. The sort is stable, so among
        /// objects with the same state, Engine.Objects order decides.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Objects.Where(o => o.name == name).OrderByDescending(o => o.activeInHierarchy).FirstOrDefault();

        static void Click(string name)
        {
            GameObject go = Find(name);
            Camera cam = Camera.main;
            if (go == null || cam == null)
            {
                Engine.Print("nothing named " + name + " to click");
                return;
            }
            // Projects the object's world position through the main camera to get the screen pixel
            // to press.
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            Engine.Print($"[click] {name} at {p.x:0} {p.y:0}");
            Input.Press(p.x, p.y);
            // One frame passes between press and release, so the press is seen in a frame of its
            // own before the release.
            Engine.Step();
            Input.Release();
            Settle();
        }

        public static void PrintScene()
        {
            Engine.Print("scene " + Engine.SceneName + " at " + Engine.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy)) Engine.Print("  " + Describe(go));
            foreach (BannerView b in BannerView.All) Engine.Print("  ad " + b);
        }

        public static string Describe(GameObject go)
        {
            Vector3 p = go.transform.position;
            // Untagged objects get no tag part. Coordinates keep at most two decimals, so the
            // output reads (1.5, -2) rather than (1.50, -2.00).
            string s = go.name + (go.tag != "Untagged" ? " [" + go.tag + "]" : "") + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y);
            Image img = go.GetComponent<Image>();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Text text = go.GetComponent<Text>();
            // The Image's sprite is preferred; a SpriteRenderer's sprite is used only when there
            // is no Image or the Image's sprite is null.
            Sprite sprite = img?.sprite ?? sr?.sprite;
            // An unnamed sprite with a texture is described by its size, for example picture
            // 100x100.
            if (sprite != null) s += " sprite=" + (sprite.name != "" || sprite.texture == null ? sprite.name : "picture " + sprite.texture.width + "x" + sprite.texture.height);
            if (text != null) s += " text=\"" + text.text + "\"";
            Color? c = img?.color ?? sr?.color;
            // The colour is printed only when it differs from opaque white (1, 1, 1, 1).
            if (c.HasValue && (c.Value.r != 1 || c.Value.g != 1 || c.Value.b != 1 || c.Value.a != 1)) s += " colour=" + c.Value;
            return s;
        }

        static void Show(string name)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                Engine.Print("nothing named " + name);
                return;
            }
            Engine.Print(Describe(go) + (go.activeInHierarchy ? "" : " (inactive)"));
            foreach (MonoBehaviour mb in All(go))
            {
                Engine.Print("  " + mb.GetType().Name);
                // Walks up the script's type chain while types have no namespace and stops at the
                // first Unity type. DeclaredOnly makes each level print only its own public
                // fields, so no field is listed twice.
                for (Type t = mb.GetType(); t != null && t.Namespace == null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        Engine.Print("    " + f.Name + " = " + Value(f.GetValue(mb)));
            }
        }

        static string Value(object v)
        {
            // Checked first: Unity's bool conversion treats a destroyed object as false, so such
            // an object prints null instead of a name.
            if (v is UnityEngine.Object o) return o ? o.name : "null";
            if (v == null) return "null";
            // Strings are caught before IEnumerable, which they also implement, so they print
            // quoted rather than as a list of characters.
            if (v is string) return "\"" + v + "\"";
            // Arrays and lists print each element through Value, nesting brackets for nested
            // collections.
            if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
