namespace Game.Type.Role
{
    /// <summary>
    /// 角色圖的部位 (RoleSprite 索引, 同 CBaseRoleAction.E_PlayerShowPart): BODY 2; CLOTHES + FitType(1..6) gives the equipment slots 4..9; ELE is the last
    /// </summary>
    public enum E_HumPartKind
    {
        BODY = 2,       //身體
        CLOTHES = 3,    //裝備部位的基準
        ELE = 9,        //最後一個部位
    }
}
