// Stand-in for Unity's scene manager, its URP camera data and the namespaces the game only imports
// (a namespace of a referenced assembly exists only through a type, hence the markers).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveSceneName }; }

        /// <summary>As in Unity, the scene replaces the current one at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }
}

namespace UnityEngine.UI { internal static class NamespaceMarker { } }

namespace UnityEngine.Profiling { internal static class NamespaceMarker { } }
