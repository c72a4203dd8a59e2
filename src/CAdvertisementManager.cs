/*
 * Decides when to show the advertisement form and remembers, per account and per day, whether the
 * player chose to hide it. Update polls OpenForm every frame, and OpenForm shows the form once
 * loading is complete and mbOpenForm has been set. LoadSetting and SaveSetting store the chosen
 * day and a hide status in PlayerPrefs under keys built from the player ID, so the choice only
 * counts on the day it was saved. IsPayedMoney reads a payment mark through HumManage.
 * RevPacketFromGS handles server messages, and type 1 shows a purchase message whose close
 * callback hides the form.
 */
using Game.Type;
using UnityEngine;


public class CAdvertisementManager : MonoBehaviour
{
    //玩家广告显示信息
    const string C_SaveString1 = "ADs_Days_ACCID_{0:D}";
    const string C_SaveString2 = "ADs_ShowStatus_ACCID_{0:D}";
    /// <summary>
    /// Key looked up in MarkData to find which mission bit records the payment.
    /// </summary>
    const ushort C_PayedMoneyMarkID = 0;

    private bool m_bTodayNoShow = false;
    private bool m_bOpenForm = false;


    public bool mbTodayNoShow
    {
        get { return m_bTodayNoShow; }
        set { m_bTodayNoShow = value; }
    }
    public bool mbOpenForm
    {
        get { return m_bOpenForm; }
        set { m_bOpenForm = value; }
    }


    //---------------------------------------------------------------------------
    void Update()
    {
        OpenForm();
    }

    //---------------------------------------------------------------------------
    public void OpenForm()
    {
        if (WL.GameManager == null) return;
        if (WL.GameManager.CurrGameStatus.LoadingStatus == Game.Type.E_LoadingStatus.Complete && mbOpenForm)
        {          
            // The flag is cleared before Appear so the next Update does not open the form again;
            // each request opens it once.
            mbOpenForm = false;
            Game.Logic.UIHandle.AdvertisementForm.Appear();
        }
    }

    //---------------------------------------------------------------------------
    public void LoadSetting()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) return;

        int year=0, month=0, day=0;
        System.DateTime now = System.DateTime.Now;
        // When nothing is stored the string is empty and Split returns one element, so year, month
        // and day stay 0 and can never match today.
        string strDate = PlayerPrefs.GetString(string.Format(C_SaveString1, player.ID));
        string[] strs = strDate.Split(',');
        if (strs.Length >= 3)
        {
            int.TryParse(strs[0], out year);
            int.TryParse(strs[1], out month);
            int.TryParse(strs[2], out day);
        }

        int status = PlayerPrefs.GetInt(string.Format(C_SaveString2, player.ID));
        // A saved day that differs from today in any of year, month or day drops the stored
        // status, so hiding lasts only for the day it was saved.
        if (now.Day != day || now.Month != month || now.Year != year)
        {
            mbTodayNoShow = false;
        }
        else
        {
            mbTodayNoShow = (status == 0) ? false : true;
        }
    }

    //---------------------------------------------------------------------------
    public void SaveSetting()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null) return;

        System.DateTime now = System.DateTime.Now;
        // Zero-padded as year,month,day, for example 4 digits then 2 and 2; LoadSetting reads the
        // parts back with int.TryParse, so the padding is not needed for parsing.
        string strDate = string.Format("{0:D4},{1:D2},{2:D2}", now.Year, now.Month, now.Day);
        int status = (mbTodayNoShow) ? 1 : 0;

        PlayerPrefs.SetString(string.Format(C_SaveString1, player.ID), strDate);
        PlayerPrefs.SetInt(string.Format(C_SaveString2, player.ID), status);
        PlayerPrefs.Save();
    }

    //---------------------------------------------------------------------------
    public bool IsPayedMoney()
    {
        bool bIsPayed = false;
        if (WL.GameManager == null) return bIsPayed;
        if (WL.GameManager.HumManage == null) return bIsPayed;

        ushort MarkLogic = Game.Data.DataMgrs.MarkData.FindOne(C_PayedMoneyMarkID).BitID;
        // A BitID of 0 is treated as no configured mark, and the player counts as not paid.
        if (MarkLogic == 0) return bIsPayed;

        byte byMissVar = (byte)WL.GameManager.HumManage.DetectBitMission(MarkLogic);
        bIsPayed = (byMissVar > 0);
        return bIsPayed;
    }

    //---------------------------------------------------------------------------
    public void RevPacketFromGS(string strPacket)
    {
        int iPos = 0;
        // The first byte selects the message; reading starts at position 0 of this packet.
        byte byType = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byType)
        {
            //付款购买离线挂机成功，刷新权限
            case 1:
                {
                    RevPayMoneySuccess();
                }
                break;
            default:
                break;
        }
    }

    //---------------------------------------------------------------------------
    void RevPayMoneySuccess()
    {
        //提示
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(new System.Action(DoCloseMsg), "您已成功购买离线挂机\n，离线后自动累计经验值(最多累计8小时)", true);     
    }

    //---------------------------------------------------------------------------
    void DoCloseMsg()
    {
        // Runs when the purchase message closes, so the advertisement form disappears together
        // with the message.
        Game.Logic.UIHandle.AdvertisementForm.DoDisappear();
    }

}
