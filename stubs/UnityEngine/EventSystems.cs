// Stand-in for the Unity engine (UnityEngine.EventSystems, UnityEngine.Events): EventTrigger gets
// PointerDown on a press on its object's rect, then PointerUp on the release, and BeginDrag, Drag
// and EndDrag when the pressed finger moves; all in the frame's Update phase; and
// RectTransformUtility.ScreenPointToLocalPointInRectangle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown, PointerUp, Drag, BeginDrag, EndDrag }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type, Vector2 position)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new PointerEventData { position = position });
        }

        /// <summary>Whether a screen point lies on this object's rect.</summary>
        internal bool Hit(Vector2 screen)
        {
            Camera cam = Camera.main;
            if (cam == null || !(transform is RectTransform rt)) return false;
            Vector2 w = cam.ScreenToWorldPoint(screen), c = transform.position;
            Vector3 s = transform.lossyScale;
            return Math.Abs(w.x - c.x) <= Math.Abs(rt.sizeDelta.x * s.x) / 2 && Math.Abs(w.y - c.y) <= Math.Abs(rt.sizeDelta.y * s.y) / 2;
        }
    }

    /// <summary>The pointer side of Unity's event system, fed by Input.</summary>
    internal static class EventSystem
    {
        static EventTrigger pressed;
        static Vector2 pressPosition;
        static bool dragging, released;
        static readonly List<(EventTriggerType, Vector2)> queued = new List<(EventTriggerType, Vector2)>();

        internal static void PointerDown(Vector2 at)
        {
            dragging = released = false;
            pressPosition = at;
            // Only the hit object's own EventTrigger is checked, and the first match in object
            // order wins, unlike Unity, which takes the topmost raycast hit and also looks up the
            // parent chain for a handler.
            pressed = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<EventTrigger>())
                .FirstOrDefault(t => t != null && t.enabled && t.Hit(at));
            queued.Add((EventTriggerType.PointerDown, at));
        }

        internal static void PointerMove(Vector2 at)
        {
            if (!pressed || !Input.Held) return;
            // The drag starts on the first move while held, with no drag threshold, unlike Unity,
            // whose event system waits until the pointer has moved a set number of pixels (10 by
            // default) before BeginDrag.
            if (!dragging)
            {
                dragging = true;
                queued.Add((EventTriggerType.BeginDrag, pressPosition));
            }
            queued.Add((EventTriggerType.Drag, at));
        }

        internal static void PointerUp(Vector2 at)
        {
            queued.Add((EventTriggerType.PointerUp, at));
            if (pressed && dragging) queued.Add((EventTriggerType.EndDrag, at));
            dragging = false;
            released = true;
        }

        internal static void Process()
        {
            EventTrigger target = pressed;
            var events = queued.ToArray();
            queued.Clear();
            if (released) pressed = null;
            released = false;
            if (!target) return;
            foreach (var (type, at) in events) target.Fire(type, at);
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // A null camera falls back to Camera.main here, unlike Unity, where null means a
            // Screen Space Overlay canvas and the screen point is used directly; this stub also
            // always returns true, while Unity returns false when the ray misses the rect's plane.
            Vector3 world = (cam ?? Camera.main).ScreenToWorldPoint(screenPoint);
            world.z = rect.position.z;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
