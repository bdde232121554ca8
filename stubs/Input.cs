// Stand-in for Unity's Input System package: actions with bindings by control path (plain paths,
// the 2DVector composite, "<Keyboard>/anyKey"), action maps, and the controls, whose values the
// host sets by path. Changes are processed at the start of the next frame, raising `performed`
// on the enabled actions bound to them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputAction
    {
        private readonly List<Func<Vector2>> _bindings = new();
        private Vector2 _last;

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) AddBinding(binding);
            InputSystem.actions.Add(this);
        }

        public void AddBinding(string path) => _bindings.Add(() => new Vector2(InputSystem.Read(path), 0));

        /// <summary>
        /// The composite argument is ignored here. Every composite reads its Up, Down, Left and
        /// Right parts as a 2D vector, and the result is not normalized. Holding Up and Right gives
        /// (1, 1), where Unity's 2DVector composite by default gives about (0.71, 0.71).
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var syntax = new CompositeSyntax();
            _bindings.Add(() => syntax.Value());
            return syntax;
        }

        public void Enable()
        {
            enabled = true;
            _last = Current();
        }

        public void Disable() => enabled = false;

        public T ReadValue<T>() where T : struct
        {
            var value = enabled ? Current() : Vector2.zero;
            if (typeof(T) == typeof(Vector2)) return (T) (object) value;
            // In this stub, any type other than Vector2 and float gives its default, and a float
            // read takes only the x part. Unity instead throws when the requested type does not
            // match the action's value type.
            return typeof(T) == typeof(float) ? (T) (object) value.x : default;
        }

        /// <summary>The binding actuated the most.</summary>
        private Vector2 Current() =>
            _bindings.Select(binding => binding()).OrderByDescending(v => v.sqrMagnitude).FirstOrDefault();

        /// <summary>A button is performed when pressed, a value whenever it changes to a non-zero value.</summary>
        internal void Update()
        {
            if (!enabled) return;
            var value = Current();
            var last = _last;
            _last = value;
            var fire = type switch
            {
                InputActionType.Button => value.magnitude >= 0.5f && last.magnitude < 0.5f,
                _ => !value.Equals(last) && value != Vector2.zero
            };
            if (fire) Engine.Raise(performed, new CallbackContext(this));
        }

        public class CompositeSyntax
        {
            private readonly Dictionary<string, string> _parts = new();

            public CompositeSyntax With(string part, string path)
            {
                _parts[part] = path;
                return this;
            }

            internal Vector2 Value()
            {
                float Part(string part) => _parts.TryGetValue(part, out var path) ? InputSystem.Read(path) : 0;
                return new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
            }
        }

        public readonly struct CallbackContext
        {
            public InputAction action { get; }

            internal CallbackContext(InputAction action) => this.action = action;

            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions = new();

        public string name { get; }

        public InputActionMap(string name = null) => this.name = name;

        public InputAction this[string actionName] =>
            _actions.FirstOrDefault(a => a.name == actionName) ??
            throw new KeyNotFoundException($"Cannot find action '{actionName}' in '{name}'");

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(name, type, binding);
            _actions.Add(action);
            return action;
        }

        public void Enable() => _actions.ForEach(a => a.Enable());

        public void Disable() => _actions.ForEach(a => a.Disable());
    }

    public static class InputSystem
    {
        internal static readonly List<InputAction> actions = new();
        private static readonly Dictionary<string, float> controls = new();
        private static readonly List<(string path, float value)> events = new();

        internal static float Read(string path)
        {
            if (path == "<Keyboard>/anyKey")
                return controls.Any(c => c.Key.StartsWith("<Keyboard>/") && c.Value >= 0.5f) ? 1 : 0;
            return controls.TryGetValue(path, out var value) ? value : 0;
        }

        internal static void Queue(string path, float value) => events.Add((path, value));

        internal static void Process()
        {
            var pending = events.ToList();
            events.Clear();
            foreach (var (path, value) in pending)
            {
                controls[path] = value;
                foreach (var action in actions.ToList()) action.Update();
            }
        }

        internal static void Reset()
        {
            actions.Clear();
            controls.Clear();
            events.Clear();
        }
    }
}
