// Stand-in for UnityEngine's GameObject (the engine is not rebuilt here): components, activation
// (which wakes or sleeps the components), lookup by name, path and tag, and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, asset, blank, keep;
        internal HashSet<Type> blankAdded;
        readonly Transform trans;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.gameObject = this;
            components.Add(trans);
            Engine.Register(this);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && ((object)trans.parentT == null || trans.parentT.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, was);
        }

        public void SetActiveRecursively(bool value)
        {
            foreach (Transform child in trans) child.gameObject.SetActiveRecursively(value);
            SetActive(value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // A blank object (made by the scene binder) carries whatever engine or NGUI part is asked of it.
            if (blank && type.Assembly == typeof(Component).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (blankAdded == null) blankAdded = new HashSet<Type>();
                // Unity's GetComponent never adds a component and returns null when none is found,
                // but on a blank object this stub adds the asked type, and blankAdded limits that
                // to once per type.
                if (blankAdded.Add(type)) return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in go.trans.children) Collect(child.gameObject, type, includeInactive, found);
        }

        public void SendMessage(string method) { Engine.Send(this, method, null, false); }
        public void SendMessage(string method, object value) { Engine.Send(this, method, value, true); }

        // An object name, or a path "a/b/c" of names each the child of the one before it.
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.trans;
                int i = parts.Length - 2;
                while (i >= 0 && (object)t.parentT != null && t.parentT.name == parts[i]) { t = t.parentT; i--; }
                if (i < 0 && (!path.StartsWith("/") || (object)t.parentT == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // No tag is checked against a defined list, so an unknown tag gives an empty array or
            // null here, unlike Unity, which throws for a tag that is not defined.
            return Engine.objects.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }
}
