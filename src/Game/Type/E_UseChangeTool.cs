namespace Game.Type
{
    /// <summary>
    /// 變身狀態 (Cplayer.IsChangeStus); 0 未設定
    /// </summary>
    public enum E_UseChangeTool
    {
        Use = 1,        // 變身中
        UnUse = 2,        // 解除變身
    }
}
