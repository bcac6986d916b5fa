using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GohanPanHost
{
    /// <summary>
    /// Helpers for the scene table: blank objects, sprites and clips named after the Inspector
    /// fields they fill, a canvas that maps 192 pixels to a world unit, and the main camera.
    /// </summary>
    public static class Kit
    {
        public const float PixelsPerUnit = 192f;

        public static Sprite Sprite(string name, int width = 100, int height = 100)
        {
            Sprite s = UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static GameObject Camera()
        {
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.localPosition = new Vector3(0, 0, -10);
            return cam;
        }

        /// <summary>A screen-space canvas: its children's pixel units become world units.</summary>
        public static Transform Canvas()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.localScale = new Vector3(1 / PixelsPerUnit, 1 / PixelsPerUnit, 1);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return canvas.transform;
        }

        /// <summary>A UI object under the parent, with an Image unless other components are named.</summary>
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, Prepend(typeof(RectTransform), components.Length == 0 ? new[] { typeof(Image) } : components));
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        public static GameObject UiText(string name, Transform parent) => Ui(name, parent, typeof(Text));

        /// <summary>A world object with a SpriteRenderer and any other components named.</summary>
        public static GameObject World(string name, float x, float y, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, Prepend(typeof(SpriteRenderer), components));
            go.GetComponent<SpriteRenderer>().sprite = Sprite(name);
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A plain container at the origin.</summary>
        public static GameObject Group(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        public static T Script<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

        public static T Box<T>(GameObject go, float w, float h, bool trigger = false, float ox = 0, float oy = 0) where T : Collider2D, new()
        {
            var c = go.AddComponent<T>();
            c.isTrigger = trigger;
            c.offset = new Vector2(ox, oy);
            if (c is BoxCollider2D b) b.size = new Vector2(w, h);
            if (c is CircleCollider2D ci) ci.radius = w;
            return c;
        }

        public static Rigidbody2D Body(GameObject go, bool kinematic, RigidbodyConstraints2D constraints = RigidbodyConstraints2D.FreezeRotation)
        {
            var b = go.AddComponent<Rigidbody2D>();
            b.isKinematic = kinematic;
            b.constraints = constraints;
            return b;
        }

        /// <summary>
        /// Fills each empty Inspector field (public, or marked SerializeField) of a script: a blank
        /// object from make, a sprite or clip named after the field, arrays at the given sizes.
        /// </summary>
        public static void Fill(MonoBehaviour script, Func<string, GameObject> make, IDictionary<string, int> sizes = null)
        {
            for (Type t = script.GetType(); t != null && t.Namespace == null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = f.GetValue(script);
                    int n = sizes != null && sizes.TryGetValue(f.Name, out int size) ? size : 20;
                    if (f.FieldType == typeof(GameObject) && v as GameObject == null) f.SetValue(script, make(f.Name));
                    else if (f.FieldType == typeof(Sprite) && v as Sprite == null) f.SetValue(script, Sprite(f.Name));
                    else if (f.FieldType == typeof(AudioClip) && v as AudioClip == null) f.SetValue(script, AudioClip.Create(f.Name, 1, 1, 44100, false));
                    else if (f.FieldType == typeof(Button) && v as Button == null) f.SetValue(script, make(f.Name).AddComponent<Button>());
                    else if (f.FieldType == typeof(Camera) && v as Camera == null) f.SetValue(script, UnityEngine.Camera.main);
                    else if (f.FieldType == typeof(Sprite[]) && (v == null || ((Array)v).Length == 0))
                    {
                        var a = new Sprite[n];
                        for (int i = 0; i < n; i++) a[i] = Sprite(f.Name + "_" + i);
                        f.SetValue(script, a);
                    }
                    else if (f.FieldType == typeof(GameObject[]) && (v == null || ((Array)v).Length == 0))
                    {
                        var a = new GameObject[n];
                        for (int i = 0; i < n; i++) a[i] = make(f.Name + "_" + (i + 1));
                        f.SetValue(script, a);
                    }
                }
            }
        }

        /// <summary>The object in a script's Inspector field of that name; null when there is none.</summary>
        public static GameObject Field(MonoBehaviour script, string name) => script.GetType().GetField(name)?.GetValue(script) as GameObject;

        /// <summary>An EventTrigger entry on the object that calls the scene's handler, as wired in the Inspector.</summary>
        public static void OnPointer(GameObject go, EventTriggerType type, Action call)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(_ => call());
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        /// <summary>Moves the named objects under a parent, keeping their local layout.</summary>
        public static void Under(GameObject parent, params GameObject[] children)
        {
            foreach (GameObject c in children)
            {
                Vector3 p = c.transform.localPosition;
                c.transform.parent = parent.transform;
                c.transform.localScale = Vector3.one;
                c.transform.localPosition = p;
            }
        }

        static Type[] Prepend(Type first, Type[] rest)
        {
            var all = new List<Type> { first };
            all.AddRange(rest);
            return all.ToArray();
        }
    }
}
