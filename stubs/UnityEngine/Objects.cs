// Stand-in for Unity's object model (Object, Component, MonoBehaviour, GameObject, Transform):
// only the members that the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // A destroyed component is gone from its GameObject.
        public static void Destroy(Object obj)
        {
            // Only components are handled, and they are removed at once; Unity also destroys a
            // GameObject passed in, and only after the current Update loop.
            if (obj is Component component)
                component.gameObject.Remove(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => PlayerLoop.Schedule(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.Schedule(this, methodName, time, repeatRate);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)PlayerLoop.Call(this, methodName));
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Run(routine);
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.Stop(routine);
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        // Active only while it and its parents are.
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Here Awake comes only from PlayerLoop.Start, unlike Unity, which calls it at once
            // when the object is active.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal void Remove(Component component) => components.Remove(component);
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        float angle; // the turn about z, in degrees

        public Transform parent { get; private set; }
        /// <summary>
        /// A plain stored value: unlike Unity, it does not move when the parent moves.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation => new Quaternion(0, 0, MathF.Sin(angle * MathF.PI / 360), MathF.Cos(angle * MathF.PI / 360));
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            float cos = MathF.Cos(angle * MathF.PI / 180), sin = MathF.Sin(angle * MathF.PI / 180);
            return new Vector3(direction.x * cos - direction.y * sin, direction.x * sin + direction.y * cos, direction.z);
        }

        internal void Turn(float degrees) => angle = (angle + degrees) % 360;
    }
}
