/// <summary>
/// 拆除(拆卸裝備)的選擇狀態: 要拆的物品格、使用的拆卸工具格與工具種類。
/// 由 CUI_DismantleForm 與 CThingManage 設定，送出拆除後清除。
/// </summary>
public class CDismantleManager : CBaseManage
{
    public enum E_ToolKind : byte
    {
        None = 0,
        Plier,          //拆卸鉗
        SmallPlier,     //小拆卸鉗
    }

    /// <summary>要拆除的物品所在背包格 (1 起算，0 未選)</summary>
    public byte mbyDismantleIdx = 0;
    /// <summary>拆卸工具所在背包格 (1 起算，0 未選)</summary>
    public byte mbyToolGridIdx = 0;
    public E_ToolKind mEToolKind = E_ToolKind.None;

    public void Clear()
    {
        mbyDismantleIdx = 0;
        mbyToolGridIdx = 0;
        mEToolKind = E_ToolKind.None;
    }

    public override void ResetOnLogout()
    {
        Clear();
    }
}
