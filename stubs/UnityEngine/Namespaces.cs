// Stand-in for the Unity engine's UnityEngine.UI and UnityEngine.Events namespaces: the game only imports them (a namespace needs a type to exist in a library).
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
