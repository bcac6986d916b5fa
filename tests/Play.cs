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

        public T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);

        public void Dispose()
        {
            Engine.Output = Console.WriteLine;
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
