// Stand-in for UnityEngine's runtime services the scripts call: Time, Debug, Application, Gizmos
// (editor only, draws nothing), coroutine waits, sprites and materials, the Animator's parameters
// and state time, AudioSource and AudioMixer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled by timeScale; zero while the game is paused.</summary>
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1;

        public static float fixedDeltaTime => Engine.FixedStep;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString());

        public static void LogWarning(object message) => Write("Warning: " + message);

        public static void LogError(object message) => Write("Error: " + message);

        public static void LogException(Exception e) =>
            Write($"Exception: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");

        private static void Write(string line)
        {
            Engine.Log.Add(line);
            Engine.LogOutput?.Invoke(line);
        }
    }

    public static class Application
    {
        /// <summary>Tells the host to stop.</summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal float resumeAt;
        internal int frame;
    }

    /// <summary>Waits scaled time.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new();

        /// <summary>One id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _values = new();

        public Shader shader { get; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            foreach (var pair in source._values) _values[pair.Key] = pair.Value;
        }

        public void SetFloat(int id, float value) => _values[id] = value;

        public float GetFloat(int id) => _values.TryGetValue(id, out var value) ? value : 0;

        public void SetInt(int id, int value) => _values[id] = value;

        public int GetInt(int id) => (int) GetFloat(id);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX, flipY;
        public int sortingOrder;
        public Material sharedMaterial;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (_ownMaterial == null)
                    sharedMaterial = _ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader) null);
                return _ownMaterial;
            }
        }

        private Material _ownMaterial;
    }

    /// <summary>The states an Animator can play, with their lengths in seconds; the first is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<(string name, float length)> states = new();
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<int, float> _floats = new();
        private readonly HashSet<int> _triggers = new();
        private string _state;
        private float _stateTime;

        public static int StringToHash(string name) => Shader.PropertyToID(name);

        public void SetFloat(int id, float value) => _floats[id] = value;

        public void SetTrigger(int id) => _triggers.Add(id);

        public void Play(string stateName)
        {
            _state = stateName;
            _stateTime = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var length = runtimeAnimatorController?.states.FirstOrDefault(s => s.name == _state).length ?? 0;
            return new AnimatorStateInfo
                { normalizedTime = length > 0 ? _stateTime / length : 0 };
        }

        /// <summary>Activation starts the default state again.</summary>
        private void OnEnable() => Play(runtimeAnimatorController?.states.FirstOrDefault().name);

        internal void Advance(float dt) => _stateTime += dt;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played, in order.</summary>
        [NonSerialized] public List<AudioClip> played = new();

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else played.Add(clip);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public List<string> exposedParameters = new();
        private readonly Dictionary<string, float> _values = new();

        /// <summary>Stores the value of an exposed parameter; false for a name the mixer does not expose.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!exposedParameters.Contains(name)) return false;
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
