/// <summary>
/// 不用特技资料选择的一般战斗指令所送出的特技 ID
/// </summary>
public enum ENormalAttackID : ushort
{
    /// <summary>
    /// Skill IDs 1 to 6 follow declaration order; reordering changes the ID sent.
    /// </summary>
    GeneralAttack = 1,      //普通攻击
    Protect,                //保护
    Switch,                 //换位
    Grab,                   //捕捉
    UsePlayerItem,          //人物使用道具
    UseNpcItem,             //宠物使用道具
}
