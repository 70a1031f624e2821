// Stand-in for the Valvivel XmlUnity kit: the game only imports the namespace (it reads XML with System.Xml).
namespace Valvivel.XmlUnity { internal static class NamespaceMarker { } }
