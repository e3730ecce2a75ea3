// Stand-in for the Unity engine (objects, components and transforms): only what the game's
// scripts and the player stand-in call, each doing its work plainly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        internal virtual bool IsAlive => !destroyed;

        /// <summary>Copies the original with its components and children into the scene.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = Copy(original, parent);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components)
            {
                copy.components.Add(component.CloneFor(copy));
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Unity defers the destruction to the end of the frame, but this stub marks the object and
        /// all its children destroyed at once and detaches it from its parent right away.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                foreach (GameObject g in gameObject.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
                {
                    g.destroyed = true;
                    PlayerLoop.objects.Remove(g);
                }
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.IsAlive;
            bool bNull = b is null || !b.IsAlive;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public int layer;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            PlayerLoop.objects.Add(this);
        }

        /// <summary>
        /// Unity calls Awake and OnEnable inside AddComponent on an active object, but this stub
        /// only adds the component, and PlayerLoop.Frame wakes it on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return transform is T t ? t : components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (transform is T t)
            {
                found.Add(t);
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool IsAlive => !destroyed && !gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    /// <summary>
    /// Position and rotation relative to the parent; enumerating gives a snapshot of the children,
    /// so they may be destroyed while the loop runs. Setting parent keeps the local values.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Unity's parent setter keeps the world position and changes the local values instead.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
