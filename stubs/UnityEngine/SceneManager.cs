// Stand-in for the Unity engine's UnityEngine.SceneManagement.SceneManager: loads a scene registered by the host at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
