// Stand-in for the game engine's scene management (UnityEngine.SceneManagement). Not the engine itself: a load
// runs, at the end of the frame, the builder the host registered under that name.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal World.SceneData data;

        public string name => data?.name;
    }

    public static class SceneManager
    {
        /// <summary>Loaded scenes (not counting the DontDestroyOnLoad one).</summary>
        public static int sceneCount => World.loaded.Count;

        public static Scene GetSceneAt(int index) => new Scene { data = World.loaded[index] };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => World.QueueLoad(sceneName, mode);
    }
}
