// Stand-in for the Unity engine's Animator: SetTrigger fires the animation events the layout lists for that trigger, at their times.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // Trigger name -> (method, seconds after the trigger), from the layout's `@Animator` lines.
        internal readonly Dictionary<string, List<(string method, float time)>> mEvents = new Dictionary<string, List<(string, float)>>();
        string mState = "Default";

        public float speed { get; set; } = 1f;

        // The default state's clip plays each time the object becomes active: the layout lists its events under "OnEnable".
        void OnEnable() { SetTrigger("OnEnable"); }

        public void SetTrigger(string name)
        {
            if (!mEvents.TryGetValue(name, out var events)) return;
            // The death state has no way out: its clip plays to its end whatever is triggered after it.
            if (mState == "Die") return;
            // A new clip cuts the previous one short, with the events it had still to fire.
            Engine.CancelInvoke(this, null);
            mState = name;
            foreach (var (method, time) in events)
            {
                string m = method;
                float delay = speed > 0f ? time / speed : time;
                Engine.Schedule(this, "@" + m, delay, () =>
                {
                    if (gameObject.activeInHierarchy) Engine.SendToAll(gameObject, m);
                });
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { nameHash = StringToHash("Base Layer." + mState) };
        }

        // A stable string hash (not Unity's, but consistent with nameHash above).
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public override string DescribeForConsole() { return mState == "Default" ? null : "state=" + mState; }
    }
}
