namespace Game.Type
{
    /// <summary>
    /// 场景限制旗标 (位元): 第 1 位元禁止 PK.
    /// </summary>
    public enum E_SceneLimit
    {
        CANNT_PK = 1,
    }
}
