/*
 * Drives the bank form, which shows the player's carried gold and bank gold and asks the server to
 * deposit or withdraw the amount typed into each input. OnCreateDo caches the labels and inputs
 * and binds the close, deposit and withdraw buttons through SubAddClick. OnShowStateChange
 * refreshes both balances each time the form becomes visible, and Appear resets both inputs to 0.
 * Each click handler checks the typed amount against the player's balances locally before sending
 * a Mo_Bank message, and any failed check returns without sending.
 */
using System;
using UnityEngine;
using Game.Logic;

/// <summary>
/// 銀行分行的UI邏輯
/// </summary>
public class CUI_MoneyBankForm : CBaseForm
{
    #region 主UI物件
    private UILabel mLab_BodyMoney = null;
    private UILabel mLab_BankMoney = null;

    private UIInput mInp_Deposit = null;
    private UIButton mBtn_Deposit = null;

    private UIInput mInp_Withdraw = null;
    private UIButton mBtn_Withdraw = null;

    #endregion
    public override string MyObjName
    {
        get { return @"Form_MoneyBank"; }
    }

    /// <summary>
    /// 起始檢查UI物件
    /// </summary>
    public override void OnCreateDo()
    {
        // An exception stops the remaining lookups and is logged instead of thrown. The handlers
        // null-check the fields they use.
        try
        {
            if (null == m_oShow)
                return;

            UIButton subButton;

            //右下角 關閉
            subButton = Game.Utility.g_Func.GetChildComponent<UIButton>(m_oShow, @"Btn_Close");
            SubAddClick(subButton, @"Disappear");

            subButton = Game.Utility.g_Func.GetChildComponent<UIButton>(m_oShow, @"Btn_Close_s");
            SubAddClick(subButton, @"Disappear");

            mLab_BodyMoney = Game.Utility.g_Func.GetChildComponent<UILabel>(m_oShow, @"Lab_R_BodyMoney");
            mLab_BankMoney = Game.Utility.g_Func.GetChildComponent<UILabel>(m_oShow, @"Lab_L_BankMoney");
            mInp_Deposit = Game.Utility.g_Func.GetChildComponent<UIInput>(m_oShow, @"Inp_R_Deposit");
            mBtn_Deposit = Game.Utility.g_Func.GetChildComponent<UIButton>(m_oShow, @"Btn_ToL_Deposit");
            SubAddClick(mBtn_Deposit, @"OnClickDespsit");
            mInp_Withdraw = Game.Utility.g_Func.GetChildComponent<UIInput>(m_oShow, @"Inp_L_Widhdraw");
            mBtn_Withdraw = Game.Utility.g_Func.GetChildComponent<UIButton>(m_oShow, @"Btn_ToR_Withdraw");
            SubAddClick(mBtn_Withdraw, @"OnClickWithdraw");
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    public override void OnShowStateChange()
    {
        try
        {
            if (false == Visible)
                return;



            Cplayer player = WL.InGamePlayer;

            if (mLab_BodyMoney)
            {
                // With no player, both labels show 0.
                mLab_BodyMoney.text = (null != player ? player.Gold : 0).ToString();
            }
            if (mLab_BankMoney)
            {
                mLab_BankMoney.text = (null != player ? player.BankGold : 0).ToString();
            }
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    public override void Appear()
    {
        if (mInp_Deposit)
        {
            // The inputs are reset before base.Appear so each opening starts from 0 instead of the
            // last typed amount.
            mInp_Deposit.value = @"0";
        }
        if (mInp_Withdraw)
        {
            mInp_Withdraw.value = @"0";
        }

        base.Appear();
    }
    public override void Disappear()
    {
        // Only when a visible form closes, this turns CEventManage's server event requests back on
        // if they are off.
        if (Visible)
        {
            if (Game.Logic.CEventManage.Instanc
                && !Game.Logic.CEventManage.Instanc.IsCanAskServerEvent)
            {
                Game.Logic.CEventManage.Instanc.IsCanAskServerEvent = true;
            }
        }

        base.Disappear();
    }

    #region UI事件處理
    /// <summary>
    /// Clearing first leaves exactly one handler per button if this runs again. A null button is
    /// skipped.
    /// </summary>
    private void SubAddClick(UIButton cBtn, string strFuncName)
    {
        if (null == cBtn)
            return;

        cBtn.onClick.Clear();
        cBtn.onClick.Add(new EventDelegate(this, strFuncName));
    }

    private void OnClickDespsit()
    {
        if (null == mInp_Deposit)
            return;

        Cplayer player = WL.InGamePlayer;
        if (null == player)
            return;

        // Once the bank balance is at or above 9999999, no deposit is sent and no message is
        // shown.
        if (player.BankGold >= 9999999)
            return;

        int iInputValue = 0;
        // Text that is not a valid int fails TryParse and the click is ignored. Zero and negative
        // amounts are ignored as well.
        if (false == int.TryParse(mInp_Deposit.value, out iInputValue))
            return;

        if (iInputValue <= 0)
            return;

        // Example: typing 500 while carrying 300 gold shows this message and sends nothing.
        if (iInputValue > player.Gold)
        {
            UIHandle.AC_shortMsgForm.showMsg(@"你(妳)没有这么多的现金在身上，无法存放", 2f);
            return;
        }


        //非主鍵所以不可有0
        WL.GameManager.FConnect.SedMessage(
            (byte)G_SmallType.Mo_Bank,
            //1:提领 2:存钱
            (byte)Game.Connect.E_BankMoneyType.Deposit,
            Game.Connect.CBaseConnect.IntToChar(iInputValue));
    }
    /// <summary>
    /// Mirrors OnClickDespsit with the balances swapped. The cap is checked on carried gold, and
    /// the amount may not exceed the bank balance.
    /// </summary>
    private void OnClickWithdraw()
    {
        if (null == mInp_Withdraw)
            return;

        Cplayer player = WL.InGamePlayer;
        if (null == player)
            return;

        if (player.Gold >= 9999999)
            return;

        int iInputValue = 0;
        if (false == int.TryParse(mInp_Withdraw.value, out iInputValue))
            return;

        if (iInputValue <= 0)
            return;

        if (iInputValue > player.BankGold)
        {
            UIHandle.AC_shortMsgForm.showMsg(@"你(妳)户头里没有这么多的钱，无法提领", 2f);
            return;
        }

        //非主鍵所以不可有0
        WL.GameManager.FConnect.SedMessage(
            (byte)G_SmallType.Mo_Bank,
            //1:提领 2:存钱
            (byte)Game.Connect.E_BankMoneyType.Withdraw,
            Game.Connect.CBaseConnect.IntToChar(iInputValue));
    }

    #endregion
}
