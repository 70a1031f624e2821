// Stand-in for the Unity engine's UnityEngine.Object: names, destroyed objects comparing equal to null, Destroy, DontDestroyOnLoad, Instantiate.
namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        internal readonly int mId = ++sNextId;
        internal bool mDestroyed;
        string mName = "";

        public virtual string name { get { return mName; } set { mName = value ?? ""; } }

        static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return mId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
    }
}
