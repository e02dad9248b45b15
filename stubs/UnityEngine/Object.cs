// Stand-in for the Unity engine's Object, Component and Behaviour: names, destruction, lookups and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Host.delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
            // Destruction with no delay happens at once here, so the object equals null straight
            // after the call, unlike Unity, which waits until the end of the current frame.
            obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go)) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (Component c in go.components)
                    if (c is T found) return found;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, true, position, rotation); }

        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(source, null))
            {
                // Objects that are neither GameObjects nor components are copied shallowly and
                // keep their name, unlike Unity, which gives the copy its own serialized arrays
                // and lists and adds "(Clone)" to its name.
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map, parent);
            clone.name = source.name + "(Clone)";
            if (placed) { clone.transform.position = position; clone.transform.rotation = rotation; }
            else if (ReferenceEquals(parent, null)) { clone.transform.localPosition = source.transform.position; }
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            clone.Activate();
            return (T)map[original];
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(GameObject) && t != typeof(Transform); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map, f.FieldType));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, Type type)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, null), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map, null));
                return copy;
            }
            // Dictionaries are copied here, unlike Unity, which does not serialize them, so there
            // the clone keeps what its initializer set.
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                return copy;
            }
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }

        internal override void DestroyNow()
        {
            // Destroying a Transform is ignored silently here; Unity also refuses but logs an
            // error.
            if (this is Transform) return;
            // Only OnDisable is sent here, unlike Unity, which also sends OnDestroy to an awoken
            // script.
            if (this is MonoBehaviour mb) mb.Deactivate(true);
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Host.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
