// Stand-in of the Unity engine (Collider, BoxCollider, RaycastHit): written for this project's headless build, not the engine itself.
// No physics world: colliders keep their shape and switches, and nothing is ever hit.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }
}
