// Stand-in for the TnkAd offer-wall plugin: says that the offer wall would open and grants nothing.
namespace TnkAd
{
    public class Plugin
    {
        static readonly Plugin sInstance = new Plugin();
        string mUserName = "";

        public static Plugin Instance { get { return sInstance; } }

        public void setUserName(string userName) { mUserName = userName ?? ""; }

        public void showAdList() { System.Console.Out.WriteLine("[TnkAd] the offer wall would open here (user " + mUserName + "); nothing is granted"); }
    }
}
