// Stand-in for the Tapjoy SDK: the game only imports its namespaces (a namespace needs a type to exist in a library).
namespace Tapjoy { internal static class NamespaceMarker { } }
namespace TapjoyUnity { internal static class NamespaceMarker { } }
