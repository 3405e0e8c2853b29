// Stand-in for UnityEngine.Input (Unity engine): keys, mouse, axes and touches as fed by the host (StandIn.InputState).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Input
    {
        private sealed class Axis
        {
            public readonly KeyCode[] Negative;
            public readonly KeyCode[] Positive;

            public Axis(KeyCode[] negative, KeyCode[] positive)
            {
                Negative = negative;
                Positive = positive;
            }
        }

        private sealed class Pending
        {
            public bool IsTouch;
            public KeyCode Key;
            public bool Down;
            public int FingerId;
            public TouchPhase Phase;
            public Vector2 Position;
        }

        private sealed class TouchRecord
        {
            public int FingerId;
            public Vector2 Position;
            public Vector2 PositionLastFrame;
            public Vector2 Delta;
            public float DeltaTime;
            public TouchPhase Phase;
        }

        private const float MouseAxisSensitivity = 0.1f;

        // The input manager's axes (Unity's defaults, plus the project's "HorizontalZ"); buttons use the positive keys.
        private static readonly Dictionary<string, Axis> s_Axes = new Dictionary<string, Axis>
        {
            { "Horizontal", new Axis(new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D }) },
            { "Vertical", new Axis(new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W }) },
            { "HorizontalZ", new Axis(new[] { KeyCode.Q }, new[] { KeyCode.E }) },
            { "Fire1", new Axis(new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.Mouse0 }) },
            { "Fire2", new Axis(new KeyCode[0], new[] { KeyCode.LeftAlt, KeyCode.Mouse1 }) },
            { "Fire3", new Axis(new KeyCode[0], new[] { KeyCode.LeftShift, KeyCode.Mouse2 }) },
            { "Jump", new Axis(new KeyCode[0], new[] { KeyCode.Space }) },
            { "Submit", new Axis(new KeyCode[0], new[] { KeyCode.Return, KeyCode.KeypadEnter }) },
            { "Cancel", new Axis(new KeyCode[0], new[] { KeyCode.Escape }) }
        };

        private static readonly object s_Lock = new object();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysChanged = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_TouchesChanged = new HashSet<int>();
        private static readonly List<Pending> s_Queue = new List<Pending>();
        private static readonly List<TouchRecord> s_Touches = new List<TouchRecord>();
        private static Vector2 s_MousePosition;
        private static Vector2 s_MousePositionLastFrame;
        private static float s_Scroll;
        private static bool s_SimulateMouseWithTouches = true;
        private static bool s_MultiTouchEnabled = true;

        public static bool GetKey(KeyCode key) { lock (s_Lock) return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { lock (s_Lock) return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (s_Lock) return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }

        public static bool GetButton(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Held); }
        public static bool GetButtonDown(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Down); }
        public static bool GetButtonUp(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Up); }

        public static bool anyKey { get { lock (s_Lock) return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { lock (s_Lock) return s_Down.Count > 0; } }

        public static Vector3 mousePosition
        {
            get { lock (s_Lock) return new Vector3(s_MousePosition.x, s_MousePosition.y, 0f); }
        }

        public static Vector2 mouseScrollDelta
        {
            // The x part is always 0 here, since only vertical scroll is fed; Unity also reports
            // horizontal scrolling in x.
            get { lock (s_Lock) return new Vector2(0f, s_Scroll); }
        }

        /// <summary>
        /// Fixed at true here; Unity reports whether the device actually has a mouse or touch
        /// screen.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return true; } }
        /// <summary>
        /// The value is only stored and never read by the touch handling, so every finger is still
        /// tracked; with it false, Unity reports a single touch.
        /// </summary>
        public static bool multiTouchEnabled { get { return s_MultiTouchEnabled; } set { s_MultiTouchEnabled = value; } }
        public static bool simulateMouseWithTouches { get { return s_SimulateMouseWithTouches; } set { s_SimulateMouseWithTouches = value; } }

        // Keyboard axes are not smoothed: GetAxis gives the same -1/0/1 as GetAxisRaw.
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            lock (s_Lock)
            {
                switch (axisName)
                {
                    case "Mouse X": return (s_MousePosition.x - s_MousePositionLastFrame.x) * MouseAxisSensitivity;
                    case "Mouse Y": return (s_MousePosition.y - s_MousePositionLastFrame.y) * MouseAxisSensitivity;
                    case "Mouse ScrollWheel": return s_Scroll;
                }
                Axis axis;
                if (axisName == null || !s_Axes.TryGetValue(axisName, out axis))
                {
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
                }
                float value = 0f;
                foreach (KeyCode key in axis.Negative)
                {
                    if (s_Held.Contains(key)) { value -= 1f; break; }
                }
                foreach (KeyCode key in axis.Positive)
                {
                    if (s_Held.Contains(key)) { value += 1f; break; }
                }
                return value;
            }
        }

        public static int touchCount
        {
            get { lock (s_Lock) return s_Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            lock (s_Lock)
            {
                if (index < 0 || index >= s_Touches.Count)
                {
                    throw new ArgumentException("Index out of bounds.");
                }
                return ToTouch(s_Touches[index]);
            }
        }

        public static Touch[] touches
        {
            get
            {
                lock (s_Lock)
                {
                    var result = new Touch[s_Touches.Count];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = ToTouch(s_Touches[i]);
                    }
                    return result;
                }
            }
        }

        // ---- feeding (StandIn.InputState) and the frame step (EngineHost) ----

        // A change is seen at once unless the same key/finger already changed since the last frame: then it waits for the
        // next frame, so a press and a release fed between two frames show as Down in one frame and Up in the next.
        internal static void FeedKey(KeyCode key, bool down)
        {
            lock (s_Lock)
            {
                ApplyKey(new Pending { Key = key, Down = down });
            }
        }

        internal static void FeedMouseButton(int button, bool down)
        {
            FeedKey(MouseKey(button), down);
        }

        internal static void FeedMousePosition(Vector2 position)
        {
            lock (s_Lock)
            {
                s_MousePosition = position;
            }
        }

        internal static void FeedScroll(float delta)
        {
            lock (s_Lock)
            {
                s_Scroll += delta;
            }
        }

        internal static void FeedTouch(int fingerId, TouchPhase phase, Vector2 position)
        {
            lock (s_Lock)
            {
                ApplyTouch(new Pending { IsTouch = true, FingerId = fingerId, Phase = phase, Position = position });
            }
        }

        internal static void NextFrame()
        {
            lock (s_Lock)
            {
                s_Down.Clear();
                s_Up.Clear();
                s_KeysChanged.Clear();
                s_TouchesChanged.Clear();
                s_Scroll = 0f;
                s_MousePositionLastFrame = s_MousePosition;
                s_Touches.RemoveAll(t => t.Phase == TouchPhase.Ended || t.Phase == TouchPhase.Canceled);
                foreach (TouchRecord touch in s_Touches)
                {
                    touch.Phase = TouchPhase.Stationary;
                    touch.Delta = Vector2.zero;
                    touch.DeltaTime = 0f;
                    touch.PositionLastFrame = touch.Position;
                }
                var queued = s_Queue.ToArray();
                s_Queue.Clear();
                foreach (Pending pending in queued)
                {
                    if (pending.IsTouch)
                    {
                        ApplyTouch(pending);
                    }
                    else
                    {
                        ApplyKey(pending);
                    }
                }
            }
        }

        internal static void ResetStatic()
        {
            lock (s_Lock)
            {
                s_Held.Clear();
                s_Down.Clear();
                s_Up.Clear();
                s_KeysChanged.Clear();
                s_TouchesChanged.Clear();
                s_Queue.Clear();
                s_Touches.Clear();
                s_MousePosition = Vector2.zero;
                s_MousePositionLastFrame = Vector2.zero;
                s_Scroll = 0f;
                s_SimulateMouseWithTouches = true;
                s_MultiTouchEnabled = true;
            }
        }

        private static void ApplyKey(Pending pending)
        {
            if (s_KeysChanged.Contains(pending.Key) || s_Queue.Exists(p => !p.IsTouch && p.Key == pending.Key))
            {
                s_Queue.Add(pending);
                return;
            }
            if (pending.Down == s_Held.Contains(pending.Key))
            {
                return;
            }
            if (pending.Down)
            {
                s_Held.Add(pending.Key);
                s_Down.Add(pending.Key);
            }
            else
            {
                s_Held.Remove(pending.Key);
                s_Up.Add(pending.Key);
            }
            s_KeysChanged.Add(pending.Key);
        }

        private static void ApplyTouch(Pending pending)
        {
            TouchRecord record = s_Touches.Find(t => t.FingerId == pending.FingerId);
            bool merge = record != null && record.Phase == TouchPhase.Moved
                && (pending.Phase == TouchPhase.Moved || pending.Phase == TouchPhase.Stationary);
            if ((s_TouchesChanged.Contains(pending.FingerId) && !merge) || s_Queue.Exists(p => p.IsTouch && p.FingerId == pending.FingerId))
            {
                s_Queue.Add(pending);
                return;
            }
            if (record != null && (record.Phase == TouchPhase.Ended || record.Phase == TouchPhase.Canceled))
            {
                s_Queue.Add(pending);
                return;
            }
            float deltaTime = Time.deltaTime;
            switch (pending.Phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    if (record == null)
                    {
                        record = new TouchRecord { FingerId = pending.FingerId, Position = pending.Position, PositionLastFrame = pending.Position, Phase = TouchPhase.Began };
                        s_Touches.Add(record);
                    }
                    else
                    {
                        record.Position = pending.Position;
                        record.Delta = pending.Position - record.PositionLastFrame;
                        record.DeltaTime = deltaTime;
                        record.Phase = pending.Phase == TouchPhase.Stationary && record.Delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (record == null)
                    {
                        return;
                    }
                    record.Position = pending.Position;
                    record.Delta = pending.Position - record.PositionLastFrame;
                    record.DeltaTime = deltaTime;
                    record.Phase = pending.Phase;
                    break;
            }
            s_TouchesChanged.Add(pending.FingerId);
            if (s_SimulateMouseWithTouches && s_Touches.Count > 0 && s_Touches[0] == record)
            {
                s_MousePosition = record.Position;
                if (record.Phase == TouchPhase.Began)
                {
                    ApplyKey(new Pending { Key = KeyCode.Mouse0, Down = true });
                }
                else if (record.Phase == TouchPhase.Ended || record.Phase == TouchPhase.Canceled)
                {
                    ApplyKey(new Pending { Key = KeyCode.Mouse0, Down = false });
                }
            }
        }

        private static Touch ToTouch(TouchRecord record)
        {
            // The fields not set here, such as pressure, radius and type, keep their defaults, and
            // tapCount is fixed at 1; Unity counts quick successive taps.
            return new Touch
            {
                fingerId = record.FingerId,
                position = record.Position,
                rawPosition = record.Position,
                deltaPosition = record.Delta,
                deltaTime = record.DeltaTime,
                tapCount = 1,
                phase = record.Phase
            };
        }

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6)
            {
                throw new ArgumentException("Invalid mouse button index.");
            }
            return KeyCode.Mouse0 + button;
        }

        private static KeyCode[] ButtonKeys(string buttonName)
        {
            Axis axis;
            if (buttonName == null || !s_Axes.TryGetValue(buttonName, out axis))
            {
                throw new ArgumentException("Input Button " + buttonName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            }
            var keys = new KeyCode[axis.Negative.Length + axis.Positive.Length];
            axis.Negative.CopyTo(keys, 0);
            axis.Positive.CopyTo(keys, axis.Negative.Length);
            return keys;
        }

        private static bool AnyOf(KeyCode[] keys, HashSet<KeyCode> set)
        {
            lock (s_Lock)
            {
                foreach (KeyCode key in keys)
                {
                    if (set.Contains(key))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Unity's key names: "a", "1", "space", "left shift", "up", "[1]", "f1", "mouse 0", ...
        private static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1)
            {
                char c = n[0];
                if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
                if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
                if (c >= ' ' && c < 'a') return (KeyCode)c;
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
            if (n.Length >= 2 && n.Length <= 3 && n[0] == 'f')
            {
                int f;
                if (int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            }
            if (n.StartsWith("mouse ", StringComparison.Ordinal))
            {
                int b;
                if (int.TryParse(n.Substring(6), out b) && b >= 0 && b <= 6) return KeyCode.Mouse0 + b;
            }
            switch (n)
            {
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "clear": return KeyCode.Clear;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "pause": return KeyCode.Pause;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "insert": return KeyCode.Insert;
                case "home": return KeyCode.Home;
                case "end": return KeyCode.End;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
                case "numlock": return KeyCode.Numlock;
                case "caps lock": return KeyCode.CapsLock;
                case "scroll lock": return KeyCode.ScrollLock;
                case "right shift": return KeyCode.RightShift;
                case "left shift": return KeyCode.LeftShift;
                case "right ctrl": return KeyCode.RightControl;
                case "left ctrl": return KeyCode.LeftControl;
                case "right alt": return KeyCode.RightAlt;
                case "left alt": return KeyCode.LeftAlt;
                case "right cmd": return KeyCode.RightCommand;
                case "left cmd": return KeyCode.LeftCommand;
                case "alt gr": return KeyCode.AltGr;
                case "help": return KeyCode.Help;
                case "print screen": return KeyCode.Print;
                case "sys req": return KeyCode.SysReq;
                case "break": return KeyCode.Break;
                case "menu": return KeyCode.Menu;
                case "[.]": return KeyCode.KeypadPeriod;
                case "[/]": return KeyCode.KeypadDivide;
                case "[*]": return KeyCode.KeypadMultiply;
                case "[-]": return KeyCode.KeypadMinus;
                case "[+]": return KeyCode.KeypadPlus;
                case "equals": return KeyCode.KeypadEquals;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
