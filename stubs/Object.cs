// Stand-in for UnityEngine's object model: Object (with Unity's null for destroyed objects),
// GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject and the
// serialization attributes. Lifecycle work is done by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set
            {
                if (this is Component c) c.gameObject._name = value;
                else _name = value;
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroys at the end of the frame; null does nothing.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static GameObject Instantiate(GameObject original) =>
            Engine.Instantiate(original, null, null, null);

        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Engine.Instantiate(original, parent, null, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate(original, null, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Engine.SceneData scene;
        internal bool isAsset;
        internal bool activeSelfValue = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.Created(this);
        }

        public Transform transform => (Transform) components[0];

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy =>
            activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>() => (T) (object) components.FirstOrDefault(c => c is T);

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            foreach (var g in child.gameObject.SelfAndDescendants(includeInactive))
                yield return g;
        }

        /// <summary>Active objects only, as in Unity.</summary>
        public static GameObject Find(string name) =>
            Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindWithTag(string tag) =>
            Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started, enabledCalled;

        public Transform transform => gameObject.transform;

        public bool CompareTag(string value) => gameObject.CompareTag(value);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName)
        {
            var method = Engine.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator) method.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        /// <summary>World position: the parent's position plus the local position.</summary>
        public Vector3 position
        {
            // World position here only adds the parent's position, so a parent's rotation never
            // turns or moves its children. Unity also applies the parent's rotation and scale, in
            // both the getter and the setter.
            get => _parent == null ? m_LocalPosition : _parent.position + m_LocalPosition;
            set => m_LocalPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform parent => _parent;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the local position, as SetParent(parent, false) does.</summary>
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position instead. With a parent at
            // (2, 0, 0) and a local (1, 0, 0), this stub ends the child at world (3, 0, 0). Unity
            // would keep it at (1, 0, 0) and set the local position to (-1, 0, 0).
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (newParent != null) Engine.MoveToScene(gameObject, newParent.gameObject.scene);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the parameterless constructor runs here. Unity's CreateInstance also calls the new
        /// instance's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity keeps it in the attribute's header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(Type type) => types = new[] { type };

        public RequireComponent(Type type, Type type2) => types = new[] { type, type2 };

        public RequireComponent(Type type, Type type2, Type type3) => types = new[] { type, type2, type3 };
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
