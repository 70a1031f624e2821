// Stand-in for the Unity engine's Transform: parent/children, local and world position (world = parent world + local), rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        Vector3 mLocalPosition;

        internal Transform() { }

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }

        /// <summary>
        /// World position is the parent's position plus the local position; Unity also applies the
        /// parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (mParent == null) return mLocalPosition;
                Vector3 p = mParent.position;
                return new Vector3(p.x + mLocalPosition.x, p.y + mLocalPosition.y, p.z + mLocalPosition.z);
            }
            set
            {
                if (mParent == null) { mLocalPosition = value; return; }
                Vector3 p = mParent.position;
                mLocalPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
            }
        }

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }

        // Setting the parent keeps the world position, as Unity does.
        public Transform parent
        {
            get { return mParent; }
            set { Engine.SetParent(this, value, true); }
        }
    }
}
