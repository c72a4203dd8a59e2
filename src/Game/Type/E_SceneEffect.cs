namespace Game.Type
{
    ///////////////////////////////////////////////////////////////////////////
    //  场景效果
    //  
    //  注意，目前不让玩家中途关掉，又不能中号角，故在SceneEffect中处
    //      理相当于全局参数
    /////////////////////////////////////////////////////////////////////////// 
    public enum E_SceneEffect
    {
        /// <summary>
        /// None is 0 and Leaf is 1. The value 6 is unused, and RED is 7.
        /// </summary>
        None,
        Leaf = 1,         //树叶
        Snow = 2,          //雪
        Rain = 3,          //雨滴
        Dark = 4,          //暗
        Star = 5,          //星星
        RED = 7,        //红
        black = 8,      // 黑
        /// <summary>
        /// Members from here on use explicit values up to 13.
        /// </summary>
        selfcolor = 9,     // 自訂色
        steam = 10,       // 蒸氣
        Leaf2 = 11,
        bubble = 12,      //泡泡
        Ribbon = 13,        //飄帶
    }
}
