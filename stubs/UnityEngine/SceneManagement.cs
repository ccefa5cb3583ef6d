// Stands in for the Unity engine: UnityEngine.SceneManagement. One scene is loaded at a time; loading
// goes through the builders the start registers with Host.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.s_SceneIndex, name = Host.s_SceneName }; }
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }
        // The only loaded scene cannot be unloaded; LoadScene replaces it.
        public static bool UnloadScene(string sceneName) { return false; }
    }
}
