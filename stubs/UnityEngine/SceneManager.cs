// Stand-ins for Unity's scene loading. A switch happens at the end of the frame; an async load
// reports 0.9 once loaded and waits there until allowSceneActivation is set.
namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string sceneName;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.loading = new AsyncOperation { sceneName = sceneName };
            return Engine.loading;
        }
    }
}
