namespace Game.Type
{
    /// <summary>
    /// UIToggle 的 group 編號 (自行定義, 與其他面板的 100~220 不同)
    /// </summary>
    public enum E_ToggleGroupKind
    {
        RewardForm = 230,   //獎勵面板
    }
}
