// Stand-in for the Unity engine's GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal int scene;
        bool selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.sceneForNewObjects;
            Attach(new Transform());
            Host.gameObjects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws for a tag not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
        }

        void Attach(Component c) { c.owner = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            if (c is RectTransform rt) { transform.BecomeRect(rt); return rt; }
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform)) transform.BecomeRect(new RectTransform());
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return c;
        }

        internal void ReplaceTransform(Transform t) { t.owner = this; components[0] = t; }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) DeactivateTree(false);
        }

        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Wake();
            foreach (Transform child in transform.Children())
                child.gameObject.Activate();
        }

        internal void DeactivateTree(bool destroying)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Deactivate(destroying);
            foreach (Transform child in transform.Children())
                if (child.gameObject.selfActive || destroying) child.gameObject.DeactivateTree(destroying);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // No script gets OnDestroy here, unlike Unity, which sends it to each awoken script.
            if (activeInHierarchy) DeactivateTree(true);
            foreach (Transform child in transform.Children()) child.gameObject.DestroyNow();
            if (!ReferenceEquals(transform.parent, null)) transform.parent.children.Remove(transform);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            Host.gameObjects.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, selfActive = selfActive };
            if (transform is RectTransform) clone.transform.BecomeRect(new RectTransform());
            map[this] = clone;
            map[transform] = clone.transform;
            if (!ReferenceEquals(parent, null)) clone.transform.SetParent(parent, false);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                if (copy is Behaviour b) b.enabled = ((Behaviour)c).enabled;
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform.Children()) child.gameObject.CloneTree(map, clone.transform);
            return clone;
        }

        /// <summary>
        /// Names are matched whole here, unlike Unity, which also accepts a slash-separated path
        /// such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.Objects())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        /// <summary>
        /// A message that no script can take is ignored here, unlike Unity, which by default logs
        /// that it has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = Host.FindMethod(c.GetType(), methodName, value);
                if (m != null) Host.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }
}
