/*
 * Scene record with a ushort number, a byte tag and a name.
 */
using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 场景
    /// </summary>
    public struct SceneInfo
    {
        [UnityEngine.SerializeField]
        public ushort No;
        public byte Tag;
        public string Name;
    }
}
