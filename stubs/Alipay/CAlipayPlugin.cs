// Stand-in of the Alipay billing plug-in (CAlipayPlugin): written for this project's build, not the plug-in itself.
// There is no payment service here, so it answers unpaid: an order is only recorded as pending and is never paid.
using System.Collections.Generic;
using UnityEngine;

public class CAlipayPlugin : MonoBehaviour
{
    public class COrder
    {
        public string PID;
        public string DBID;
        public string ServerID;
        public string CharacterID;
        public string CNY;
        public string Body;
    }

    List<COrder> m_listPending = new List<COrder>();

    /// <summary>
    /// 尚未付款 (也不會付款) 的訂單
    /// </summary>
    public COrder[] PendingOrders
    {
        get { return m_listPending.ToArray(); }
    }

    /// <summary>
    /// 以支付寶購買金幣
    /// </summary>
    public void doAlipayBuyGold(string sPID, string sDBID, string sServerID, string sCharacter_ID, string CNY, string sBody)
    {
        COrder cOrder = new COrder();
        cOrder.PID = sPID;
        cOrder.DBID = sDBID;
        cOrder.ServerID = sServerID;
        cOrder.CharacterID = sCharacter_ID;
        cOrder.CNY = CNY;
        cOrder.Body = sBody;
        m_listPending.Add(cOrder);
        Debug.LogWarning("Alipay: no payment service, order of " + CNY + " CNY (" + sBody + ") stays unpaid");
    }
}
