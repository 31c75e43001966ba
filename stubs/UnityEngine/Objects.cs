// Stand-in for the game engine: objects, their hierarchy, components and script messages.
// A parent's scale is not applied to its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";

        // A copy of the object with its children and its components and their field values, active,
        // which then gets Awake and OnEnable at once and Start before its first Update.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = source.Copy(null, source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Enable();
            return original is Component component ? (T)(Object)copy.components[source.components.IndexOf(component)] : (T)(Object)copy;
        }

        // Removed at the end of the frame; it takes part in nothing from now on.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                PlayerLoop.StopInactiveCoroutines();
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool gone => destroyed || transform.parent != null && transform.parent.gameObject.gone;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => PlayerLoop.objects.Find(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(o => o.tag == tag && o.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (!value) PlayerLoop.StopInactiveCoroutines();
            else if (activeInHierarchy) Enable();
        }

        // Awake the first time, then OnEnable, for this object and its active children.
        internal void Enable()
        {
            foreach (var component in components.ToArray()) component.OnActive();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Enable();
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, layer = layer, activeSelf = parent == null || activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components)
                if (component is not Transform) copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children)
                child.gameObject.Copy(copy.transform, child.name);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void OnActive() => awake = true;

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awake = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // Keeps the world position and rotation, as the engine does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform to)
        {
            parentTransform?.children.Remove(this);
            parentTransform = to;
            to?.children.Add(this);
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

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation *= turn;
            else rotation = turn * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public Transform Find(string childName) => children.Find(c => c.name == childName);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && awake && gameObject.activeInHierarchy && this is MonoBehaviour script)
                    script.Send("OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal override void OnActive()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled) Send("OnEnable");
        }

        // Calls the script's method of that name, if it has one; an exception is logged and the game goes on.
        internal object Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }

        public void StartCoroutine(string methodName)
        {
            if (Send(methodName) is IEnumerator routine)
                PlayerLoop.Resume(new Coroutine { owner = this, routine = routine });
        }
    }

    class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public double resumeAt;
        public int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }
}
