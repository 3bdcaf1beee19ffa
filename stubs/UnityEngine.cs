// Stand-in for the Unity engine, which cannot run here: only what src/, the example and the tests
// call, under Unity's names. It sends the engine's messages and plays a frame at a time (Frame).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
    }

    public struct Rect
    {
        public float width, height;
    }

    public class SerializeField : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class Object
    {
        /// <summary>
        /// Only a null reference gives false in this stub; Unity's operator also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);

        // Copies the components, not the transform or children.
        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
        {
            var copy = new GameObject { activeSelf = original.activeSelf };
            foreach (var component in original.components.GetRange(1, original.components.Count - 1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.live = false;
                copy.components.Add(clone);
            }

            copy.transform.SetParent(parent, instantiateInWorldSpace);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal readonly RectTransform rectTransform;

        public GameObject()
        {
            rectTransform = new RectTransform { gameObject = this };
            components.Add(rectTransform);
        }

        public Transform transform => rectTransform;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            SendStateMessages();
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.Find(component => component is T);

        public void SetActive(bool value)
        {
            activeSelf = value;
            SendStateMessages();
        }

        internal void SendStateMessages() => ForEachBelow(component =>
        {
            if (component.gameObject.activeInHierarchy && !component.awoken)
            {
                component.awoken = true;
                component.Send("Awake");
            }

            if (component is Behaviour behaviour && behaviour.live != behaviour.isActiveAndEnabled)
            {
                behaviour.live = !behaviour.live;
                behaviour.Send(behaviour.live ? "OnEnable" : "OnDisable");
            }
        });

        internal void ForEachBelow(Action<Component> action)
        {
            Array.ForEach(components.ToArray(), action);
            Array.ForEach(rectTransform.children.ToArray(), child => child.gameObject.ForEachBelow(action));
        }
    }

    public class Component : Object
    {
        internal bool awoken, live;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                gameObject.SendStateMessages();
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Vector3 localScale { get; set; }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored in this stub, while Unity keeps the world position,
        /// rotation and scale when it is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            gameObject.SendStateMessages();
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 size;

        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta
        {
            get => size;
            set
            {
                if (value.x != size.x || value.y != size.y)
                {
                    size = value;
                    Array.ForEach(gameObject.components.ToArray(), component => component.Send("OnRectTransformDimensionsChange"));
                }
            }
        }

        /// <summary>
        /// Here rect is just sizeDelta; in Unity it also depends on the anchors and the parent's
        /// rect.
        /// </summary>
        public Rect rect => new Rect { width = size.x, height = size.y };
    }

    // Not Unity's: plays one frame under root.
    public static class Frame
    {
        public static void Play(GameObject root) => root.ForEachBelow(component =>
        {
            if (component is Behaviour behaviour && behaviour.isActiveAndEnabled)
            {
                behaviour.Send("LateUpdate");
            }
        });
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty here, unlike Unity's Assert, which has assertion methods.
    /// </summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : EventSystems.UIBehaviour
    {
        public RectTransform content, viewport;

        protected virtual void LateUpdate()
        {
        }
    }
}
