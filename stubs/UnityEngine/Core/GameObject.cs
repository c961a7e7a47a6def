// Stand-in for UnityEngine.GameObject (Unity engine): active state, layer, tag, components, messages and GameObject.Find.
// GetComponent of an engine or library type that is missing adds a blank one (the editor's scene data is not here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform rectTransform;
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool persistent;
        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws when set to a tag that is
        /// not defined.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept, unlike Unity, which only accepts layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, EngineLoop.buildingAsset) { }
        public GameObject(string name, params Type[] componentTypes) : this(name)
        {
            foreach (var t in componentTypes) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform, unlike Unity, where only UI objects carry one and
            // others have a plain Transform.
            rectTransform = new RectTransform();
            rectTransform.gameObjectRef = this;
            components.Add(rectTransform);
            if (!asset) EngineLoop.Register(this);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !isAsset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            if (isAsset) return;
            if (value)
            {
                foreach (var g in transform.SelfAndDescendants().Select(t => t.gameObject))
                    if (g.activeInHierarchy && !before.Contains(g)) EngineLoop.Activate(g);
            }
            else
            {
                foreach (var g in before) if (!g.activeInHierarchy) EngineLoop.Deactivate(g);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (!isAsset) EngineLoop.RegisterComponent(c);
            if (!isAsset && !EngineLoop.building && activeInHierarchy) EngineLoop.AwakeComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return Placeholder(type);
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && t != transform) continue;
                foreach (var c in t.gameObject.components) if (!c.destroyed && c is T found) return found;
            }
            return (T)(object)Placeholder(typeof(T));
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && t != transform) continue;
                foreach (var c in t.gameObject.components) if (!c.destroyed && c is T found) list.Add(found);
            }
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (!c.destroyed && c is T found) return found;
            return default(T);
        }

        // A blank engine or library component where the scene would have held one; never one of the game's own types.
        Component Placeholder(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(GameObject).Assembly) return null;
            if (type.IsAbstract)
            {
                type = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : null;
                if (type == null) return null;
            }
            return AddComponent(type);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                received |= EngineLoop.Invoke(c, methodName, value, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and each object is sent DontRequireReceiver, so no
            // error is logged when nothing receives the message, unlike Unity with
            // RequireReceiver.
            foreach (var t in transform.SelfAndDescendants()) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        // Finds an active object by name or "a/b" path; a missing one is created blank, as the scene would have held it.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (parts.Length == 1) return go;
                if (go.transform.parent != null) continue;
                var child = go.transform.FindExisting(string.Join("/", parts.Skip(1)));
                if (child != null) return child.gameObject;
            }
            var root = EngineLoop.LiveObjects().FirstOrDefault(g => g.name == parts[0] && g.transform.parent == null && g.activeInHierarchy)
                       ?? new GameObject(parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
    }
}
