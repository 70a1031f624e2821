// Stand-in for the Unity engine's Component and Behaviour: the owning GameObject, its transform, tag, GetComponent, enabled.
namespace UnityEngine
{
    public class Component : Object
    {
        GameObject mGameObject;
        internal bool mAwoken, mStarted, mEnabledCalled;

        internal void Attach(GameObject go) { mGameObject = go; }

        // A component's name is its GameObject's name.
        public override string name { get { return mGameObject == null ? "" : mGameObject.name; } set { mGameObject.name = value; } }

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        public T GetComponent<T>() where T : class { return mGameObject.GetComponent<T>(); }

        internal virtual bool IsEnabled { get { return true; } }

        // What the console's `show` prints for this component (null: nothing).
        public virtual string DescribeForConsole() { return null; }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        internal override bool IsEnabled { get { return mEnabled; } }

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }
}
