using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GohanPanHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GohanPan.Tests
{
    /// <summary>One run of the game through the host, in a fresh data folder, with its printed lines.</summary>
    public sealed class Play : IDisposable
    {
        public readonly List<string> Lines = new List<string>();
        public readonly string Data = Path.Combine(Path.GetTempPath(), "gohanpan-" + Guid.NewGuid().ToString("N"));
        readonly int seed;

        public Play(int seed = 1)
        {
            this.seed = seed;
            Engine.Output = Lines.Add;
            Game.Boot(Data, seed);
        }

        /// <summary>A new start of the program on the same data folder.</summary>
        public void Restart()
        {
            Lines.Clear();
            Game.Boot(Data, seed);
        }

        public void Do(params string[] commands)
        {
            foreach (string c in commands) Game.Execute(c);
        }

        /// <summary>Saves values as earlier play would have, then opens a scene.</summary>
        public void With(string scene, params (string key, int value)[] prefs)
        {
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            Do("load " + scene);
        }

        /// <summary>Lets the game run in short steps until the condition holds; false if it never does.</summary>
        public bool Until(Func<bool> condition, double seconds = 10)
        {
            for (double t = 0; t < seconds; t += 0.05)
            {
                if (condition()) return true;
                Engine.Run(0.05);
            }
            return condition();
        }

        /// <summary>Opens a stage from the debug stage select, as a tester would.</summary>
        public void Stage(bool gohan, int stage, bool challenge = false)
        {
            MainController.isChallengeMode = challenge;
            Do("load TestGameSelectScene", (gohan ? "tap GohanStageSelectButton " : "tap PanStageSelectButton ") + stage);
        }

        /// <summary>The rule screen's start button, then the countdown until play begins.</summary>
        public void StartPlay()
        {
            Do("tap GameStart", "wait 3.1");
        }

        /// <summary>Runs a left-right player to x with its own buttons, and stops it there.</summary>
        public void RunTo(GameObject player, float x, double seconds)
        {
            Do(player.transform.position.x < x ? "tap PushRightButton" : "tap PushLeftButton");
            Until(() => Math.Abs(player.transform.position.x - x) < 0.1f, seconds);
            Do("tap ReleaseMoveButton");
        }

        /// <summary>Drags the item in a transform strip slot (A to E) onto a world point.</summary>
        public void PlaceItem(string slot, float x, float y)
        {
            Vector3 from = Obj("Item" + slot).transform.position;
            Do("press " + At(from.x, from.y), "move " + At(x, y), "release");
        }

        /// <summary>The screen point of a world point, for press and move.</summary>
        public string At(float x, float y)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
            return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public string Scene => Engine.SceneName;
        public GameObject Obj(string name) => Game.Find(name);
        public T Get<T>(string name) where T : class => Obj(name).GetComponent<T>();
        public T Script<T>() where T : MonoBehaviour => Engine.Objects.Select(o => o.GetComponent<T>()).First(s => s != null);
        public string SpriteOf(string name) => (Get<Image>(name)?.sprite ?? Get<SpriteRenderer>(name)?.sprite)?.name;
        public string TextOf(string name) => Get<Text>(name).text;
        public bool Dimmed(string name) => Get<Image>(name).color.r < 1;
        public bool Active(string name) => Obj(name).activeInHierarchy;
        public int Pref(string key) => PlayerPrefs.GetInt(key, 0);
        public bool Saw(string text) => Lines.Any(l => l.Contains(text));

        /// <summary>A value the game's code keeps in a private field, such as its score.</summary>
        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);

        public int Score<T>() where T : MonoBehaviour => Field<int>(Script<T>(), "Score");

        public void Dispose()
        {
            Engine.Output = Console.WriteLine;
            string dump = Environment.GetEnvironmentVariable("GOHANPAN_DUMP");
            if (dump != null) File.WriteAllLines(dump, Lines);
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
            // An exception in the game's code is a fault even where the play went on, as it does in Unity.
            string thrown = Lines.FirstOrDefault(l => l.StartsWith("[exception]"));
            if (thrown != null) throw new Exception(thrown);
        }
    }
}
