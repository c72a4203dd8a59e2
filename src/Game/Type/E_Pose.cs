namespace Game.Type
{
    /// <summary>
    /// 角色姿势
    /// </summary>
    public enum E_Pose
    {
        /// <summary>
        /// None is 99 and not 0, so a zeroed field reads as Walk.
        /// </summary>
        None   =99,   
        /// <summary>
        /// The explicit values are spaced apart and should be kept as written.
        /// </summary>
        Walk   =0,    //走
        NPC_Run=2,    //跑(NPC用，已废弃)
        Stand  =8,    //站
        Prepare=16,   //身体前倾(加强近战攻击力)
        Riding =18,   //乘坐
        Lie    =26,   //躺下
        Defend =28,   //防御
        Hit    =30,   //受击
        Long   =32,   //远程攻击
        Short  =34,   //近战攻击
        Jump   =36,   //跳跃
        ShortSpec=38, //近战特殊攻击
        LongSpec=40,  //远程特殊攻击
        Magic=42,        //施放魔法
        Archery=44,     //准备射箭(弓专用)
        Sit=46,         //坐下
        Wave=54,		//挥手
        shoot=62,       //射击
        Run=64,         //跑(在地图上行动使用)
        Bath=66,         //洗澡
        SI_RunJump=48,  //战斗: 翻滚类 NPC 跳向目标
        C_JumpMove=50,  //战斗: 跳向目标
        M_Attack=52,    //战斗: 翻滚类 NPC 冲向目标
        A_RunAttack=56, //战斗: 跑向目标
    }
}
