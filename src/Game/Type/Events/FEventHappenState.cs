/*
 * Four flags that record which player action set off an event.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 事件触发状态
    /// </summary>
    public struct FEventHappenState
    {
        /// <summary>
        /// The attribute covers only OnClickObject, the one field declared right after it.
        /// </summary>
        [UnityEngine.SerializeField]
        public bool OnClickObject;			//玩家点击到了Text物件
        public bool OnStrokeObject;			//玩家触碰到了Actor物件
        public bool OnIntoObjectArea;		//玩家进入了Actor三角范围		
        public bool OnSerStrokeObject;		//聊天室触碰到了Actor物件
    }

}
