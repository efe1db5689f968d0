// Stand-in for Unity's UnityEngine.Object, the base of every engine object. As in Unity, an object
// that has been destroyed compares equal to null.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.Destroy(obj, t);
            }
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned here, since a component fails the cast, whereas
            // Unity clones the component's whole object and returns the copy of that component.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Find<T>();
        }
    }
}
