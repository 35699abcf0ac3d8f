// Stand-in for the Unity engine's input and its Social API. There is no device: the host sets one frame's input
// (a click, which is also a touch; a key; a button; an accelerometer reading) through the internal Press/Set
// members, and the engine clears it at the end of that frame (EndFrame). The mouse position stays where the last click
// was; acceleration is zero on the other frames, as on a desktop. Social reaches no service: it reports failure.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0
    }

    public struct Touch
    {
        internal Touch(TouchPhase phase, Vector2 position)
        {
            this.phase = phase;
            this.position = position;
        }

        public TouchPhase phase { get; }
        public Vector2 position { get; }
    }

    public static class Input
    {
        static bool mouseDown;
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }
        public static int touchCount => touches.Count;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count)
                throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }

        // A click: mouse button 0 goes down there, and a touch begins there.
        internal static void PressMouse(Vector2 screenPos)
        {
            mouseDown = true;
            mousePosition = screenPos;
            touches.Clear();
            touches.Add(new Touch(TouchPhase.Began, screenPos));
        }

        internal static void PressKey(KeyCode k) => keys.Add(k);

        internal static void PressButton(string name) => buttons.Add(name);

        internal static void SetAcceleration(Vector3 a) => acceleration = a;

        internal static void EndFrame()
        {
            mouseDown = false;
            touches.Clear();
            keys.Clear();
            buttons.Clear();
            acceleration = Vector3.zero;
        }
    }

    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }
    }
}
