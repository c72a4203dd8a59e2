namespace Game.Type
{
    /// <summary>
    /// 變身道具無法使用的原因 (伺服器回應)
    /// </summary>
    public enum E_ChangeResult
    {
        IsChange = 1,        // 已變身
        IsOn = 2,        // 重複使用
        IsTask = 3,        // 執行變身任務中
        IsTaking = 4,        // 變身中
    }
}
