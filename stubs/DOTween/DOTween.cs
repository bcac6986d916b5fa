// Stand-in for DOTween (DG.Tweening): DOLocalPath really moves a transform's local position
// through the points over the duration (CatmullRom as a curve through them, at an even speed),
// with SetEase and OnComplete. Tweens advance once a frame, after Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    /// <summary>
    /// Holds only two of DOTween's many eases; Advance applies Linear as is and treats every other
    /// value as OutQuad, 1 − (1 − k)².
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public delegate void TweenCallback();

    /// <summary>
    /// Carries only what DOLocalPath, SetEase and OnComplete need; DOTween's Kill, Pause, loops,
    /// delays and other callbacks are absent here.
    /// </summary>
    public class Tween
    {
        internal Transform target;
        internal Vector3[] waypoints;
        internal PathType pathType;
        internal int resolution;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        List<Vector3> line;
        float[] lengths;

        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.tickers.Add(UpdateAll);
                Engine.resetters.Add(running.Clear);
            }
            running.Add(t);
        }

        static void UpdateAll(float dt)
        {
            foreach (Tween t in running.ToArray())
                if (!t.Advance(dt)) running.Remove(t);
        }

        /// <summary>False once the tween has ended or its target is gone.</summary>
        bool Advance(float dt)
        {
            if (!target) return false;
            if (line == null) Build(target.localPosition);
            elapsed += dt;
            float k = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            target.localPosition = At(ease == Ease.Linear ? k : 1 - (1 - k) * (1 - k));
            if (k < 1) return true;
            onComplete?.Invoke();
            return false;
        }

        /// <summary>The path starts where the target is when the tween starts.</summary>
        void Build(Vector3 start)
        {
            var points = new List<Vector3> { start };
            points.AddRange(waypoints);
            line = new List<Vector3> { start };
            for (int i = 0; i + 1 < points.Count; i++)
            {
                if (pathType == PathType.Linear) { line.Add(points[i + 1]); continue; }
                Vector3 p0 = i > 0 ? points[i - 1] : points[i] - (points[i + 1] - points[i]);
                Vector3 p1 = points[i], p2 = points[i + 1];
                Vector3 p3 = i + 2 < points.Count ? points[i + 2] : p2 + (p2 - p1);
                int steps = Math.Max(1, resolution);
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
                    line.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3));
                }
            }
            lengths = new float[line.Count];
            for (int i = 1; i < line.Count; i++) lengths[i] = lengths[i - 1] + (line[i] - line[i - 1]).magnitude;
        }

        Vector3 At(float k)
        {
            float total = lengths[lengths.Length - 1], d = k * total;
            if (total <= 0 || k >= 1) return line[line.Count - 1];
            for (int i = 1; i < line.Count; i++)
                if (lengths[i] >= d)
                {
                    float seg = lengths[i] - lengths[i - 1];
                    return Vector3.Lerp(line[i - 1], line[i], seg <= 0 ? 1 : (d - lengths[i - 1]) / seg);
                }
            return line[line.Count - 1];
        }
    }

    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// pathMode is ignored here; in DOTween it only guides LookAt orientation, which nothing
        /// here can request.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var t = new Tweener { target = target, waypoints = (Vector3[])path.Clone(), duration = duration, pathType = pathType, resolution = resolution };
            Tween.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
