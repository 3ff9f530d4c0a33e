// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: a load asked for is recorded in
// Engine.SceneRequests and done at the end of the frame (Engine builds the scene registered under
// that name); the AsyncOperation is done once the scene has loaded.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestScene(sceneName);
        }
    }
}
