// Stand-in for the Unity engine: GameObject and Component (components, activation, scene membership).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        internal bool activeSelfField = true;
        private readonly Transform _transform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform, whereas in Unity a plain GameObject has a
            // Transform and only UI objects carry a RectTransform.
            _transform = new RectTransform();
            Attach(_transform);
            scene = Engine.CreationScene;
            if (scene != null) Engine.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
            Engine.Wake(this);
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            // Reactivation wakes only behaviours never awoken, so OnEnable isn't sent again, and
            // deactivation only stops coroutines with no OnDisable; Unity sends both each time.
            if (!was && activeInHierarchy) Engine.Wake(this);
            else if (was && !activeInHierarchy) Engine.Deactivated(this);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's Find also reads a name containing '/' as a
            // path.
            return Engine.objects.FirstOrDefault(go => go && go.name == name && go.activeInHierarchy);
        }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        /// <summary>Moves this object and its children into a scene (null: a prefab, outside every scene).</summary>
        internal void SetScene(SceneData target)
        {
            if (scene == null && target != null) Engine.objects.Add(this);
            if (scene != null && target == null) Engine.objects.Remove(this);
            scene = target;
            foreach (Transform child in _transform.children) child.gameObject.SetScene(target);
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => c && c is T).Cast<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.children) Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
    }
}
