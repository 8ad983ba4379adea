// Stand-in for the Unity engine, written for this project (not Unity's code): objects, components,
// scripts and the transform hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // as in Unity, == also finds a destroyed object equal to null
    public class Object
    {
        public string name;

        // Destroy was called; at the end of that frame the object is destroyed.
        internal bool _Doomed;
        internal bool _Destroyed;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b._Destroyed : b is null && a._Destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Copies the GameObject of original, or the one that original is a component of, with all its
        /// components and their field values, and returns the copy of original.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in source._Components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy._Components.Add(clone);
            }
            foreach (var component in copy._Components)
            {
                Engine.Wake(component);
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy._Components[source._Components.IndexOf((Component)(Object)original)];
        }

        /// <summary>
        /// Destroys a GameObject and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj._Doomed = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> _Components = new List<Component>();

        // Made in the running scene, not a prefab.
        internal bool _InScene;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _Components.Add(component);
            Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>() => _Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        GameObject _GameObject;

        // As in Unity, a destroyed component no longer reaches its GameObject.
        public GameObject gameObject
        {
            get => _Destroyed ? throw new MissingReferenceException("The " + GetType().Name + " has been destroyed.") : _GameObject;
            internal set => _GameObject = value;
        }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _Started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { Owner = this, Steps = routine });

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);
    }

    /// <summary>
    /// Position and rotation, kept relative to the parent, so that a child moves and turns with it.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Puts this under parent, keeping where it stands in the world.
        /// </summary>
        public void SetParent(Transform parent)
        {
            var (position, rotation) = (this.position, this.rotation);
            this.parent = parent;
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformVector(Vector3 vector) => rotation * vector;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target)
        {
            var heading = (target.position - position).normalized;
            rotation = Quaternion.Euler(-System.MathF.Asin(heading.y) * 180 / System.MathF.PI, System.MathF.Atan2(heading.x, heading.z) * 180 / System.MathF.PI, 0);
        }
    }
}
