namespace Game.Type
{
    /// <summary>
    /// 场景限制旗标 (CSceneDataManager.FindLimitType 的位元), 另见 E_SceneLimit
    /// </summary>
    public enum E_SceneLimitFlag
    {
        EC_LowerBit_Teleport = 0x04,    //限制传送 (同 gGameRuleFunc.IsSpecTransRestrainScene)
    }
}
