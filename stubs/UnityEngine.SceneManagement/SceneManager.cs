// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): the host builds the scene at
// the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
