/*
 * Runs a nine-card pick panel for the RunForMoney paid mini game. Each time it is shown, it clears
 * the pick and fills the cost and token labels from the sport manager. A card click lights one
 * selection marker. Closing the panel tells the server to end the game if that game kind is still
 * running.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 撿紅心(付費小遊戲): 顯示花費與代幣, 翻牌選擇; 關閉時通知伺服器結束小遊戲
/// </summary>
public class CUI_PokeGame : CBaseForm
{
    private const int C_CardNum = 9;
    private UILabel m_LabCost = null;
    private UILabel m_LabToken = null;
    /// <summary>
    /// Sized C_CardNum + 1 so that card numbers 1..9 index it directly; slot 0 stays unused.
    /// </summary>
    private GameObject[] m_CardSelects = new GameObject[C_CardNum + 1];
    /// <summary>
    /// 0 means no card is picked.
    /// </summary>
    private byte m_byChoose = 0;

    public override string MyObjName { get { return "Form_PokeGame"; } }

    private CSportManage SportMgr
    {
        get { return WL.GameManager != null ? WL.GameManager.SportManage : null; }
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Close", this, "Disappear", true, false);
        m_LabCost = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Cost");
        m_LabToken = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Token");
        for (int ii = 1; ii <= C_CardNum; ii++)
        {
            Transform tfSel = m_oShow.transform.Find("Cards/Card" + ii + "/Select");
            m_CardSelects[ii] = tfSel ? tfSel.gameObject : null;
            UIButton cBtn = g_Func.GetChildComponent<UIButton>(m_oShow, "Cards/Card" + ii);
            if (cBtn == null) continue;
            EventDelegate cDelg = new EventDelegate(this, "DoChooseCard");
            // The delegate carries the card number, so one DoChooseCard handles every card.
            cDelg.parameters[0].value = ii;
            cBtn.onClick.Add(cDelg);
        }
    }

    public override void OnShowStateChange()
    {
        if (!Visible) return;
        DoChooseCard(0);
        CSportManage cSport = SportMgr;
        if (cSport == null) return;
        ushort wCost = cSport.GetCosts((byte)E_PayMiniGameCode.RunForMoney);
        ushort wToken = cSport.GetTokens((byte)E_PayMiniGameCode.RunForMoney);
        // 0xFFFF from the manager is shown as "0".
        if (m_LabCost) m_LabCost.text = wCost == 0xFFFF ? "0" : wCost.ToString();
        if (m_LabToken) m_LabToken.text = wToken == 0xFFFF ? "0" : wToken.ToString();
    }

    /// <summary>
    /// 選擇一張牌(0 取消選擇)
    /// </summary>
    private void DoChooseCard(int iCard)
    {
        // Out-of-range numbers fall back to 0, e.g. 12 hides every marker, just as 0 does.
        m_byChoose = (byte)((iCard < 0 || iCard > C_CardNum) ? 0 : iCard);
        for (int ii = 1; ii <= C_CardNum; ii++)
            g_Func.SetGOActive(m_CardSelects[ii], ii == m_byChoose);
    }

    /// <summary>
    /// 關閉: 遊戲進行中則通知伺服器結束
    /// </summary>
    public override void Disappear()
    {
        CSportManage cSport = SportMgr;
        if (Visible && cSport != null && cSport.Sport_Kind == (byte)E_PayMiniGameCode.RunForMoney)
        {
            cSport.SedCloseSport(0);
            // Resetting the kind keeps a later Disappear from sending the close again.
            cSport.Sport_Kind = (byte)E_PayMiniGameCode.NONE;
        }
        base.Disappear();
    }
}
