// Stand-in of the Unity engine (UnityEngine.MonoBehaviour): written for this project's headless build, not the engine itself.
namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
    }
}
