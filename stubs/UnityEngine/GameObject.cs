// Stand-in for the Unity engine's GameObject: components, active state, tag, Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsPrefab;          // a loaded prefab asset: never in the scene, never updated
        internal bool mKeepOnLoad;        // DontDestroyOnLoad
        internal Layout mLayout;          // the layout this object was built from (prefab roots), for Instantiate
        readonly Transform mTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.Attach(this);
            mComponents.Add(mTransform);
            Engine.AddRoot(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, where setting a tag that is not defined
        /// in the project's tag list raises an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || mIsPrefab || !mActiveSelf) return false;
                Transform p = mTransform.mParent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool before = activeInHierarchy;
            mActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in mComponents)
                if (!c.mDestroyed && c is T t) return t;
            return null;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy && !mIsPrefab) return null;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in mTransform.mChildren)
            {
                if (!child.gameObject.mActiveSelf) continue;
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return mTransform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            mComponents.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
    }
}
