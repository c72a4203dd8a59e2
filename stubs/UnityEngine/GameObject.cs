// Stand-in of the Unity engine (UnityEngine.GameObject): written for this project's headless build, not the engine itself.
namespace UnityEngine
{
    public partial class GameObject : Object
    {
    }
}
