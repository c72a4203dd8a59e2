// Stand-in of the iOS StoreKit billing plug-in (GStoreKitManager): written for this project's build, not the plug-in
// itself. There is no app store here, so it answers unpaid: Buy only records the request as pending; a purchase
// never completes.
using System.Collections.Generic;
using UnityEngine;

public class GStoreKitManager : MonoBehaviour
{
    List<int> m_listPending = new List<int>();

    /// <summary>
    /// 尚未完成 (也不會完成) 的購買請求 (商品序號)
    /// </summary>
    public int[] PendingPurchases
    {
        get { return m_listPending.ToArray(); }
    }

    /// <summary>
    /// 購買第 iTag 項商品
    /// </summary>
    public void Buy(int iTag)
    {
        m_listPending.Add(iTag);
        Debug.LogWarning("StoreKit: no app store, purchase " + iTag + " stays pending (unpaid)");
    }
}
