// Stand-in for asset namespaces the game imports with `using` but uses nothing of:
// DarkTonic.MasterAudio (Master Audio), GUIAnimator, TrueSync, Spine and Spine.Unity (Spine runtime).
// A namespace only exists in an assembly through a type, so each holds one empty internal placeholder.
namespace DarkTonic.MasterAudio { internal static class NamespacePlaceholder { } }
namespace GUIAnimator { internal static class NamespacePlaceholder { } }
namespace TrueSync { internal static class NamespacePlaceholder { } }
namespace Spine { internal static class NamespacePlaceholder { } }
namespace Spine.Unity { internal static class NamespacePlaceholder { } }
