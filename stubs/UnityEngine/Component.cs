// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (Invoke by method name,
// coroutines), Transform and RectTransform. The blank scene's rules: Transform.Find on a name
// not there makes that child blank, GetChild past the last child makes blank children up to it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _game_object;

        public GameObject gameObject { get { return _game_object; } }

        public Transform transform { get { return _game_object._transform; } }

        public T GetComponent<T>()
        {
            return _game_object.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _enabled;
        internal bool _started;

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine._done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        [SerializeField] private Vector3 _local_position;
        [SerializeField] private Vector3 _local_scale = Vector3.one;

        public Vector3 localPosition { get { return _local_position; } set { _local_position = value; } }

        public Vector3 localScale { get { return _local_scale; } set { _local_scale = value; } }

        public Transform parent { get { return _parent; } }

        public int childCount { get { return _children.Count; } }

        public void SetParent(Transform p)
        {
            // Unity's SetParent keeps the world position by rewriting localPosition; this stub
            // leaves localPosition as it was and only moves the object between child lists and the
            // root list.
            Engine.SetParent(this, p);
        }

        public Transform GetChild(int index)
        {
            // Unity throws for an index past the last child, and its Find gives null for a missing
            // name; here both make blank children instead.
            while (index >= _children.Count)
                Engine.NewChild(this, _children.Count.ToString());
            return _children[index];
        }

        /// <summary>Child by name or "a/b" path, inactive ones too; a missing one is made blank.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t._children)
                {
                    if (child._game_object._name == part)
                    {
                        next = child;
                        break;
                    }
                }
                t = next ?? Engine.NewChild(t, part);
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 _size_delta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return _size_delta; } set { _size_delta = value; } }
    }
}
