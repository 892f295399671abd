// Stand-ins for Spine's SkeletonAnimation, the Poco SDK's PocoManager, and the namespaces of
// DOTween and MasterAudio, which the game only imports (a namespace of a referenced assembly
// exists only through a type, hence the markers).
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        /// <summary>The skeleton's alpha.</summary>
        public float A = 1f;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.Skeleton skeleton = new Spine.Skeleton();
    }
}

/// <summary>The Poco test driver's component; the stand-in only records whether it listens.</summary>
public class PocoManager : MonoBehaviour
{
    public bool listening = true;

    public void stopListening() { listening = false; }
}

namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
