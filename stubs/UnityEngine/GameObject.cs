// Stand-in for Unity's UnityEngine.GameObject, with the blank scene's rule that GetComponent<T>()
// on an object without a T adds a blank T (as the scene or a prefab would carry it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;
        internal bool _active_self = true;
        internal bool _dont_destroy;

        public GameObject(string name)
        {
            _name = name;
            // Every object here is a UI object, so its transform is a RectTransform.
            _transform = new RectTransform();
            _transform._game_object = this;
            _components.Add(_transform);
            Engine.AddRoot(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _active_self; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                    if (!t._game_object._active_self)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_active_self == value)
                return;
            _active_self = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c))
                    return c;
            // Unity's GetComponent returns null when the object has no component of that type;
            // this stub instead adds a new one and returns it, giving null only for types that are
            // not concrete Component subclasses.
            if (!type.IsSubclassOf(typeof(Component)) || type.IsAbstract)
                return null;
            return Engine.Add(this, type);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.Add(this, componentType);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            foreach (Component c in go._components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in go._transform._children)
                if (includeInactive || child._game_object._active_self)
                    Collect(child._game_object, includeInactive, list);
        }

        /// <summary>The first active object of that name in the scene, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots)
            {
                GameObject found = FindActive(root, name);
                if ((object)found != null)
                    return found;
            }
            return null;
        }

        private static GameObject FindActive(GameObject go, string name)
        {
            if (!go._active_self)
                return null;
            // Only an exact object name matches here; Unity's GameObject.Find also accepts a
            // hierarchy path such as "Parent/Child".
            if (go._name == name)
                return go;
            foreach (Transform child in go._transform._children)
            {
                GameObject found = FindActive(child._game_object, name);
                if ((object)found != null)
                    return found;
            }
            return null;
        }
    }
}
