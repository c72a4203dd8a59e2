namespace Game.Type
{
    /// <summary>
    /// 手工包栏页种类
    /// </summary>
    public enum E_SewingKitFormType
    {
        /// <summary>
        /// None is 0, so the default means no page.
        /// </summary>
        None,
        Hussif,     //缝纫包
        Weapon,     //缝纫武器
    }
}
