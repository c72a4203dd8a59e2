namespace Game.Type
{
    /// <summary>
    /// 角色的性别枚举
    /// </summary>
    public enum RoleSex 
    {
		/// <summary>
		/// Role_Maid is 250, far from the other values.
		/// </summary>
		Role_Npc    = 0, //NPC
		Role_Boy	= 1, //男孩
		Role_Girl	= 2, //女孩
		Role_Man    = 3, //男人
		Role_Woman	= 4, //女人
		Role_Maid   = 250//女佣
    }
}
