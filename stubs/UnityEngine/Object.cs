// Stand-in for Unity's UnityEngine.Object: name, Instantiate, Destroy (done at the end of the
// frame), DontDestroyOnLoad, and the overloaded == and != by which a destroyed object equals
// null. Also the SerializeField and AddComponentMenu attributes.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && (object)c._game_object != null ? c._game_object._name : _name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c._game_object != null)
                    c._game_object._name = value;
                else
                    _name = value;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn)
                return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Equals is plain reference equality here, unlike Unity, where a destroyed object's
        /// Equals(null) is true, as with ==.
        /// </summary>
        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// menuName is dropped here; Unity's attribute keeps it as componentMenu.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
