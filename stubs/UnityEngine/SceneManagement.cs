// Stand-in for the Unity engine (UnityEngine.SceneManagement): a load happens at frame end;
// the host's scene table builds the new scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
