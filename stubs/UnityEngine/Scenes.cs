// Stand-in for Unity's SceneManager: a scene is a builder the host registered; loading happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every root object not kept by DontDestroyOnLoad, then runs the scene's builder.
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }
    }
}
