// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement): a scene is built by the code the host registered under its name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();

        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public GameObject[] GetRootGameObjects() { return roots.ToArray(); }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static Scene active;

        public static int sceneCount { get { return loaded.Count; } }

        public static Scene GetSceneAt(int index) { return loaded[index]; }

        public static Scene GetActiveScene() { return active; }

        /// <summary>Unloads every loaded scene, then builds the named one and makes it active.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var scene in loaded.ToList())
                foreach (var root in scene.roots.ToList())
                    Host.DestroyNow(root);
            loaded.Clear();
            active = Build(sceneName);
        }

        /// <summary>Builds the named scene beside the loaded ones; it counts in sceneCount at once.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Build(sceneName);
            return new AsyncOperation { isDone = true };
        }

        static Scene Build(string sceneName)
        {
            var scene = new Scene(sceneName);
            loaded.Add(scene);
            var outer = Host.building;
            Host.building = scene;
            try
            {
                Host.sceneBuilders[sceneName]();
            }
            finally
            {
                Host.building = outer;
            }
            return scene;
        }
    }
}
