/// <summary>
/// 福袋管理 (CGame 建立並公開 LuckyBagManager)。福袋道具的判斷在 CItemDataManager.IsLuckyBag，
/// 開啟結果由伺服器直接放入背包，本管理不持有資料，登出時無須清除。
/// </summary>
public class CLuckyBagManager : CBaseManage
{
    public override void ResetOnLogout()
    {
    }
}
