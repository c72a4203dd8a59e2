namespace Game.Type
{
    /// <summary>
    /// 變身道具的操作
    /// </summary>
    public enum E_ToolUse
    {
        Cancel = 1,        // 取消
        GetColor = 2,        // 變身中查詢顏色
        UseState = 3,        // 查詢使用狀態
        UseTool = 4,        // 使用道具
    }
}
