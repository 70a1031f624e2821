// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local platform whose user is not signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI() { }
    }

    internal sealed class LocalUser : ILocalUser
    {
        /// <summary>
        /// Always false here, since this stub has no way to sign in.
        /// </summary>
        public bool authenticated { get { return false; } }
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser mUser = new LocalUser();
        public ILocalUser localUser { get { return mUser; } }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
