// Stand-in of the Unity engine (the UnityEngine.EventSystems namespace, which src/ only names in a using directive):
// written for this project's headless build, not the engine itself.
namespace UnityEngine.EventSystems
{
    internal static class NamespaceMarker { }
}
