// Stand-in for Unity's UnityEvent, its uGUI components (Image, Outline, Slider, Button) and
// TextMeshPro's TextMeshProUGUI: they hold their values and raise their events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<in T0>(T0 arg0);

    public delegate void UnityAction<in T0, in T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke() => _listeners.ToArray().ForEach(call => call());
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0) => _listeners.ToArray().ForEach(call => call(arg0));
    }

    internal static class ArrayExtensions
    {
        internal static void ForEach<T>(this T[] items, System.Action<T> action) => System.Array.ForEach(items, action);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool preserveAspect;
    }

    public class Outline : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    public class Slider : Behaviour
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        public UnityEvent<float> onValueChanged = new();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                this.value = m_Value;
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        /// <summary>Kept within minValue and maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                var clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
