// Stand-in for UnityEngine.SceneManagement: scenes registered with Engine.AddScene, loaded and
// unloaded on the next frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public string name => data?.name;
        /// <summary>
        /// A Scene without data gives an empty array in this stub, unlike Unity, which throws an
        /// ArgumentException for a scene that is not valid.
        /// </summary>
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.ToArray();

        public static bool operator ==(Scene a, Scene b) => ReferenceEquals(a.data, b.data);
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object other) => other is Scene s && this == s;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.LoadedScenes.Count;
        public static int sceneCountInBuildSettings => Engine.RegisteredScenes;
        public static Scene GetSceneAt(int index) => new Scene(Engine.LoadedScenes[index]);
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (Engine.SceneData scene in Engine.LoadedScenes)
                if (scene.buildIndex == buildIndex) return new Scene(scene);
            return default;
        }

        private static Engine.SceneData ByName(string name)
        {
            foreach (Engine.SceneData scene in Engine.LoadedScenes)
                if (scene.name == name) return scene;
            return null;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(sceneBuildIndex, null, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueLoad(-1, sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueUnload(ByName(sceneName));
    }
}
