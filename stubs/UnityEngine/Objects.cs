// A stand-in for Unity, not the engine: game objects, components, transforms, and behaviours with their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also sends OnEnable or OnDisable.
            activeSelf = value;
        }

        /// <summary>
        /// Unlike Unity, Awake waits for the next PlayerLoop frame instead of running inside
        /// AddComponent on an active object, and RequireComponent adds nothing.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform added)
            {
                components.Remove(transform);
                transform = added;
            }

            components.Add(component);
            PlayerLoop.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Setting parent keeps the local values here, while Unity's parent setter keeps the world
        /// position.
        /// </summary>
        public Transform parent { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // World space through the parents; scale is left out.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse * value;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation *= Quaternion.Euler(eulers);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Component
    {
        private readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = Run(routine);
            if (coroutine.MoveNext())
            {
                coroutines.Add(coroutine);
            }
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        internal void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        // A step a frame: a nested routine runs to its end first, a WaitForSeconds until Time.time has passed it.
        private static IEnumerator Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                var nested = routine.Current is IEnumerator inner ? Run(inner) : Wait(routine.Current as WaitForSeconds);
                while (nested.MoveNext())
                {
                    yield return null;
                }
            }
        }

        private static IEnumerator Wait(WaitForSeconds wait)
        {
            var end = Time.time + (wait?.seconds ?? 0);
            do
            {
                yield return null;
            }
            while (Time.time < end);
        }

        // Awake, Start, Update and OnDestroy are found by name, private or public, as Unity does.
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }
}
