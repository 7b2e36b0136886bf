// Stand-in for the Input System package (com.unity.inputsystem, namespace UnityEngine.InputSystem): not the package itself; only the members this game calls, written from its callers.
// There are no devices: the host presses, releases and sets controls by binding path (compared case-insensitively);
// the engine applies the queued changes at the start of each frame and the enabled actions react.

using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    /// <summary>Host side of the stand-in: the state of every control, set by path.</summary>
    public static class InputSystem
    {
        private const float PressPoint = 0.5f;

        private static readonly Dictionary<string, Vector2> s_controls = new Dictionary<string, Vector2>();
        private static readonly List<KeyValuePair<string, Vector2>> s_queue = new List<KeyValuePair<string, Vector2>>();
        internal static readonly List<InputAction> s_actions = new List<InputAction>();
        // Counts engine updates; never rewound, so a stale action can never look triggered.
        internal static int s_updateCount;

        /// <summary>Presses a button control, e.g. "&lt;Keyboard&gt;/space" or "&lt;Mouse&gt;/leftButton".</summary>
        public static void Press(string path) { Queue(path, new Vector2(1f, 0f)); }

        public static void Release(string path) { Queue(path, Vector2.zero); }

        /// <summary>Sets a value control, e.g. "&lt;Mouse&gt;/position"; it keeps the value until set again.</summary>
        public static void SetValue(string path, Vector2 value) { Queue(path, value); }

        private static void Queue(string path, Vector2 value)
        {
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("A control path is needed", nameof(path));
            s_queue.Add(new KeyValuePair<string, Vector2>(Key(path), value));
        }

        private static string Key(string path) { return path.Trim().ToLowerInvariant(); }

        /// <summary>The current value of a control; "path/x" and "path/y" read one axis of a vector control.</summary>
        internal static Vector2 ReadControl(string path)
        {
            if (string.IsNullOrEmpty(path)) return Vector2.zero;
            string key = Key(path);
            Vector2 value;
            if (s_controls.TryGetValue(key, out value)) return value;
            if (key.Length > 2 && (key.EndsWith("/x") || key.EndsWith("/y"))
                && s_controls.TryGetValue(key.Substring(0, key.Length - 2), out value))
                return new Vector2(key.EndsWith("/x") ? value.x : value.y, 0f);
            return Vector2.zero;
        }

        internal static float Magnitude(Vector2 v) { return Mathf.Sqrt(v.x * v.x + v.y * v.y); }

        internal static bool IsActuated(Vector2 v) { return Magnitude(v) >= PressPoint; }

        internal static TValue Convert<TValue>(Vector2 v) where TValue : struct
        {
            if (typeof(TValue) == typeof(Vector2)) return (TValue)(object)v;
            // A button or axis reads its x; a vector read as a float gives its magnitude.
            if (typeof(TValue) == typeof(float)) return (TValue)(object)(v.y == 0f ? v.x : Magnitude(v));
            throw new InvalidOperationException("Cannot read value of type " + typeof(TValue).Name + " from an action");
        }

        /// <summary>Engine, start of every frame: applies queued changes one by one, each followed by the actions' reactions.</summary>
        internal static void Update()
        {
            s_updateCount++;
            var changes = s_queue.ToArray();
            s_queue.Clear();
            foreach (var change in changes)
            {
                s_controls[change.Key] = change.Value;
                ProcessActions();
                // The wheel and the mouse motion are deltas, as in Unity: a value lasts one frame.
                if ((change.Key == "<mouse>/scroll" || change.Key == "<mouse>/delta") && change.Value != Vector2.zero) s_queue.Add(new KeyValuePair<string, Vector2>(change.Key, Vector2.zero));
            }
            // Also catches actions enabled since the last frame while their control was already actuated.
            ProcessActions();
        }

        private static void ProcessActions()
        {
            foreach (InputAction action in s_actions.ToArray()) action.Process();
        }

        /// <summary>Engine, between runs: clears controls, queued changes and the actions.</summary>
        internal static void Reset()
        {
            s_controls.Clear();
            s_queue.Clear();
            s_actions.Clear();
        }
    }

    public class InputAction
    {
        internal sealed class Binding
        {
            internal string path;
            internal string composite;
            internal readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();
        }

        internal readonly List<Binding> bindings = new List<Binding>();
        private Vector2 _value;
        private bool _inProgress;
        private int _performedUpdate = -1;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (!string.IsNullOrEmpty(binding)) bindings.Add(new Binding { path = binding });
            InputSystem.s_actions.Add(this);
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        /// <summary>True during the frame in which the action was performed (a button: pressed).</summary>
        public bool triggered => enabled && _performedUpdate == InputSystem.s_updateCount;

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            _inProgress = false;
            // A held button does not fire on enable; a value action reports its current value next frame.
            _value = type == InputActionType.Button ? Evaluate() : Vector2.zero;
        }

        /// <summary>Disabling an action in progress cancels it.</summary>
        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            _value = Vector2.zero;
            if (_inProgress)
            {
                _inProgress = false;
                canceled?.Invoke(new CallbackContext(Vector2.zero));
            }
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return InputSystem.Convert<TValue>(enabled ? _value : Vector2.zero);
        }

        public bool IsPressed() { return enabled && InputSystem.IsActuated(_value); }

        private Vector2 Evaluate()
        {
            // Of several bindings, the most actuated one wins.
            Vector2 best = Vector2.zero;
            foreach (Binding binding in bindings)
            {
                Vector2 v = binding.composite == null ? InputSystem.ReadControl(binding.path) : EvaluateComposite(binding);
                if (InputSystem.Magnitude(v) > InputSystem.Magnitude(best)) best = v;
            }
            return best;
        }

        private static Vector2 EvaluateComposite(Binding binding)
        {
            float up = 0f, down = 0f, left = 0f, right = 0f;
            foreach (var part in binding.parts)
            {
                if (!InputSystem.IsActuated(InputSystem.ReadControl(part.Value))) continue;
                switch (part.Key.ToLowerInvariant())
                {
                    case "up": up = 1f; break;
                    case "down": down = 1f; break;
                    case "left": left = 1f; break;
                    case "right": right = 1f; break;
                }
            }
            switch (binding.composite.ToLowerInvariant())
            {
                case "2dvector":
                    float x = right - left, y = up - down;
                    // Digital-normalized, as the package's default mode: a diagonal has length 1.
                    if (x != 0f && y != 0f)
                    {
                        x *= 0.70710678f;
                        y *= 0.70710678f;
                    }
                    return new Vector2(x, y);
                default:
                    return Vector2.zero;
            }
        }

        /// <summary>Re-reads the bindings and raises the callbacks for a change of value.</summary>
        internal void Process()
        {
            if (!enabled) return;
            Vector2 old = _value, now = Evaluate();
            if (old.x == now.x && old.y == now.y) return;
            _value = now;
            switch (type)
            {
                case InputActionType.Button:
                    bool wasPressed = InputSystem.IsActuated(old), isPressed = InputSystem.IsActuated(now);
                    if (isPressed && !wasPressed) Perform(now);
                    else if (!isPressed && wasPressed) Cancel(now);
                    break;
                case InputActionType.Value:
                    if (now.x != 0f || now.y != 0f) Perform(now);
                    else Cancel(now);
                    break;
                default:
                    Perform(now);
                    break;
            }
        }

        private void Perform(Vector2 value)
        {
            _inProgress = true;
            _performedUpdate = InputSystem.s_updateCount;
            performed?.Invoke(new CallbackContext(value));
        }

        private void Cancel(Vector2 value)
        {
            if (!_inProgress) return;
            _inProgress = false;
            canceled?.Invoke(new CallbackContext(value));
        }

        public struct CallbackContext
        {
            private readonly Vector2 _value;

            internal CallbackContext(Vector2 value) { _value = value; }

            public TValue ReadValue<TValue>() where TValue : struct { return InputSystem.Convert<TValue>(_value); }
        }
    }

    public static class InputActionSetupExtensions
    {
        /// <summary>A "2DVector" composite, with parts Up, Down, Left and Right.</summary>
        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            var binding = new InputAction.Binding { composite = composite ?? "" };
            action.bindings.Add(binding);
            return new CompositeSyntax(binding);
        }

        public struct CompositeSyntax
        {
            private readonly InputAction.Binding _binding;

            internal CompositeSyntax(InputAction.Binding binding) { _binding = binding; }

            public CompositeSyntax With(string part, string path)
            {
                _binding.parts.Add(new KeyValuePair<string, string>(part ?? "", path));
                return this;
            }
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public string name { get; }

        /// <summary>True while any of its actions is enabled.</summary>
        public bool enabled => _actions.Exists(a => a.enabled);

        public InputAction AddAction(string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(name, type, binding);
            _actions.Add(action);
            return action;
        }

        public void Enable() { foreach (InputAction a in _actions) a.Enable(); }

        public void Disable() { foreach (InputAction a in _actions) a.Disable(); }
    }
}
