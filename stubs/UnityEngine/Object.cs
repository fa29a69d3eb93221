// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and ScriptableObject, headless. Lifecycle calls are made by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        internal bool destroyed;

        [NonSerialized] private string objectName;

        public virtual string name
        {
            get { return objectName ?? GetType().Name; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.Clone(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)EngineHost.Clone(original, null, false, (position, rotation));
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component component in EngineHost.LiveComponents())
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isPrefab;
        private bool active = true;

        public int layer { get; set; }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            isPrefab = EngineHost.buildingPrefabs > 0;
            bool rect = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.owner = this;
            components.Add(transformComponent);
            EngineHost.roots.Add(this);
            foreach (Type type in componentTypes)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }

                Transform parent = transformComponent.parent;
                return parent is null ? !isPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }

            active = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            EngineHost.Refresh(this);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (activeInHierarchy || includeInactive || isPrefab)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }

            foreach (Transform child in transformComponent.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }

            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectComponents(found, includeInactive);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !active)
            {
                return;
            }

            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }

            foreach (Transform child in transformComponent.children)
            {
                child.gameObject.CollectComponents(found, includeInactive);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject => owner;

        public Transform transform => owner.transformComponent;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool enableCalled;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }

                m_Enabled = value;
                EngineHost.Refresh(owner, false);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only runs the constructor, so Awake and OnEnable are not called here, unlike Unity's
            // CreateInstance, which calls both.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal YieldInstruction waiting;
    }

    public class YieldInstruction
    {
        internal virtual void Begin()
        {
        }

        internal virtual bool Done => true;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float seconds;
        private float end;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }

        internal override void Begin()
        {
            end = Time.time + seconds;
        }

        internal override bool Done => Time.time >= end;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        private readonly float seconds;
        private float end;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }

        internal override void Begin()
        {
            end = Time.unscaledTime + seconds;
        }

        internal override bool Done => Time.unscaledTime >= end;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;

        public virtual bool isDone { get; internal set; }

        internal override bool Done => isDone;
    }
}
