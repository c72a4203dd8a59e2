// Stand-in of the Unity engine (UnityEngine.Object): written for this project's headless build, not the engine itself.
namespace UnityEngine
{
    public partial class Object
    {
    }
}
