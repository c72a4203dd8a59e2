namespace Game.Data
{
    /// <summary>
    /// These plain structs are value types, so copying one copies its fields, but the byte[] fields
    /// still share the same array.
    /// </summary>
    public struct CFT_Movie_ObjectInfo
    {
        public int Total_step;          // 背景的總共的 step 數
        public int Now_alpha;           // 增加或減少中間的 alpha 值
        public bool IsUseMap;
        public bool isShowBath;
        /// <summary>
        /// 播放GRAPH/VIDEO/LOGING  JIEKOUPING.assetbundle
        /// </summary>
        public bool IsShowJRPMovie;
        public int Total_Role;          // 全部有幾個角色
    }

    // 地板移動的 step 值
    public struct RGround_Tcoordinates
    {
        public int x;                   // 一開始進來的 x 軸坐標
        public int y;                   // 一開始進來的 y 軸坐標
        public bool arrive;
        public int Move_speed;          // 移動的速度
        public int RI;
        public int MusicNo;
        public bool MusicLoop;
        public int JkChidx;
        /// <summary>
        /// The terrain table is an array reference; copying the struct shares it and does not
        /// duplicate it.
        /// </summary>
        public byte[] Yube;                  //地形表
    }

    // 角色移動的 step 值
    public struct RRole_Tcoordinates
    {
        public int direction;           // 角色面對的方向
        public int x;                   // 一開始進來的 x 軸坐標
        public int y;                   // 一開始進來的 y 軸坐標
        public bool arrive;
        public int Move_speed;          // 移動的速度
        public int Move_state;          // 使用哪種交通工具
        public int ride;
        public int RI;
        public int Residual;            // 碰撞時需要走的檸檬片
        public int MusicNo;
        public bool MusicLoop;
        public int JkChidx;
        public byte[] Yube;                  //地形表

        /// <summary>未定义的 step: 方向与交通状态为 255 (Direction2 在原地时传回的值).</summary>
        public static readonly RRole_Tcoordinates sNoDefined = new RRole_Tcoordinates() { direction = 255, Move_state = 255 };
    }

    public struct RTRole_Sort
    {
        public int kind;                    // sort 物件類別
        public int index;                   // sort 物件在原本陣別的 index
    }
    /// <summary>
    /// 道具属性
    /// </summary>
    public struct rItemAttr
    {
        public ushort Attr_Kind;			//0 无效果1 种族2 能力3 状态
        public byte Attr_Item;			    //属性
        public int Value;			    //数值
    }
    public struct rUpStatsArray
    {
        public ushort ItemIdx;				//素材物品索引值
        public byte Lv;					    //素材物品等级
    }
    //---------------------------垂钓
    public struct rdFishgetItem
    {
        public ushort ItemIdx;
    }

    public struct rdFishgetItemKindAry
    {
        public rdFishgetItem[] ItemAry;		//道具陣列
        /// <summary>
        /// ItemNum gives the count of valid entries in ItemAry, so it may be smaller than the array
        /// length.
        /// </summary>
        public ushort ItemNum;				//派出道具的數量
    }

    public struct rdFishgetItemLevelAry
    {
        public rdFishgetItemKindAry[] LevelAry;	//等級陣列
    }

    public struct rdSkillToItem
    {
        public ushort SkillId;
        public ushort ItemId;
    }

}
