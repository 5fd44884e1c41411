// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform) with Unity 3's rules: an object's own `active` flag decides whether it is
// found and updated, Destroy takes effect at the end of the frame, Instantiate copies a whole tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }


    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;
        internal bool isAsset;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Host.Destroy(obj); }
        public static void DontDestroyOnLoad(Object obj) { GameObject go = Host.GameObjectOf(obj); if (go) go.kept = true; }
        public static Object Instantiate(Object original) { return Host.Instantiate(original); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool isActive = true;
        public string tag = "Untagged";

        public GameObject(string name) { this.name = name; Host.Register(this); AddComponent(typeof(Transform)); }

        public Transform transform { get { return (Transform)components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        /// <summary>Active in the hierarchy: its own flag and every parent's.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeSelf { get { return isActive; } }
        public bool activeInHierarchy { get { Transform p = transform.parent; return isActive && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (isActive == value) return;
            isActive = value;
            if (activeInHierarchy) Host.Activated(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform.Children()) child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) { return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }

        void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
        {
            if (!Host.Send(this, methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                GameObject root = Find(parts[0]);
                Transform t = root ? root.transform : null;
                for (int i = 1; t && i < parts.Length; i++) t = t.Find(parts[i]);
                return t ? t.gameObject : null;
            }
            foreach (GameObject go in Host.SceneObjects) if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that no active object carries gives null here, while Unity throws when the tag
            // is not defined in its tag list.
            foreach (GameObject go in Host.SceneObjects) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Host.SceneObjects) if (go.activeInHierarchy && go.tag == tag) found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public NetworkView networkView { get { return gameObject.networkView; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        /// <summary>Copies the state of an engine component into a clone made by Instantiate.</summary>
        internal virtual void CopyTo(Component clone, Func<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.DeclaringType.Assembly == typeof(Component).Assembly || f.IsPublic)
                        f.SetValue(clone, map(f.GetValue(this)));
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls no OnEnable or OnDisable, as setting Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal List<Transform> Children() { return children.FindAll(c => !c.gameObject.destroyed); }

        public Transform parent
        {
            get { return parentTransform; }
            // Only the world position is restored after the change; localRotation and localScale
            // stay as they were, whereas Unity also keeps the world rotation and scale.
            set
            {
                // Unity keeps the world position when the parent changes.
                Vector3 world = position;
                if (parentTransform) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value) { value.children.Add(this); if (value.gameObject.isAsset) Host.MakeAsset(gameObject); }
                position = world;
            }
        }

        public Transform root { get { return parentTransform ? parentTransform.root : this; } }
        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        /// <summary>
        /// Compares the name with direct children only, so a path such as "a/b" finds nothing;
        /// Unity's Transform.Find follows such a path down the tree.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform c in Children()) if (c.gameObject.name == name) return c;
            return null;
        }

        public Quaternion rotation
        {
            get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
            set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform ? parentTransform.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTransform ? parentTransform.InverseTransformPoint(p) : p;
            Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            Transform t = (Transform)clone;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
        }
    }
}
