/*
 * Keeps the server's activity schedule and turns it into today's display list. RevServerPacket
 * replaces the stored schedule from a packet and calls SetActInfo. SetActInfo keeps only entries
 * whose day flags include today, formats their times, status and location, and redraws the
 * activity form if it is open. The display array keeps an empty slot at index 0, so each entry's
 * byIdx equals its index. CheckCanTransTo takes such an index, finds the schedule entry by its
 * server index, and sends a teleport request once its checks pass.
 */
using System;
using System.Collections.Generic;
using Game.Connect;
using Game.Logic;
using Game.PacketType;
using Game.Type;
using Game.Utility;

/// <summary>
/// 每日活動列表: 由伺服器取得活動排程 (活動名稱、開放星期、起訖時間、地點、等級限制、說明)，
/// SetActInfo 依今天星期與目前時間整理成 ActListShow 給 CUI_ActivityListForm 顯示 (索引 0 不用)，
/// 並可要求一鍵傳送到活動地點。
/// 本專案未含此功能的協定編號: 要求與回覆使用主類型 PacketTypes.C_Type_188 下的
/// C_Kind_AskActList / C_Kind_ActTransTo (本類別自訂)。
/// </summary>
public class CActivityListManage : CBaseManage
{
    public const byte C_Kind_AskActList = 0x02;     //C→S 要求活動排程；S→C 活動排程
    public const byte C_Kind_ActTransTo = 0x03;     //C→S 要求傳送到活動地點 (活動序號)

    /// <summary>
    /// Index 0 is empty so the Today value can index the array directly.
    /// </summary>
    private static readonly string[] C_DayNames = { "", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六", "星期日" };

    /// <summary>一項活動排程</summary>
    struct rOneActInfo
    {
        public byte byDataIdx;      //伺服器端活動序號
        public string Name;
        public byte byDayFlags;     //開放星期 bit1 週一 ... bit7 週日
        public int iStartMin;       //開始(當日分鐘)
        public int iEndMin;         //結束(當日分鐘)
        public ushort wSceneNo;
        public ushort wPosX;
        public ushort wPosY;
        public byte byLimitLv;
        public string Msg;
    }

    private List<rOneActInfo> m_listAct = new List<rOneActInfo>();
    /// <summary>
    /// Starts with one empty slot so index 0 is unused even before any schedule arrives.
    /// </summary>
    private rActListShow[] m_aryShow = new rActListShow[1];

    /// <summary>今天的活動 (索引 0 不用)</summary>
    public rActListShow[] ActListShow
    {
        get { return m_aryShow; }
    }

    /// <summary>今天星期 (E_ActInfoDay: 週一 1 ... 週日 7)</summary>
    private static E_ActInfoDay Today
    {
        get
        {
            DayOfWeek eDay = DateTime.Now.DayOfWeek;
            // DayOfWeek numbers Sunday 0 and Monday to Saturday 1 to 6, so only Sunday needs
            // mapping to the Sun member; the other days cast straight across.
            return eDay == DayOfWeek.Sunday ? E_ActInfoDay.Sun : (E_ActInfoDay)(int)eDay;
        }
    }

    public string FindDay()
    {
        return C_DayNames[(int)Today];
    }

    public void SendUpdateActionListInfo()
    {
        if (WL.GameManager == null || WL.GameManager.FConnect == null)
            return;
        // The request carries no payload; the schedule comes back through RevServerPacket.
        WL.GameManager.FConnect.SedMessage(PacketTypes.C_Type_188, C_Kind_AskActList, string.Empty);
    }

    /// <summary>依今天與目前時間重建 ActListShow，表單開著時重畫</summary>
    public void SetActInfo()
    {
        E_ActInfoDay eToday = Today;
        // Minutes since midnight, on the same scale as iStartMin and iEndMin; 10:05 gives 605.
        int iNowMin = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
        List<rActListShow> listShow = new List<rActListShow>();
        // Placeholder for index 0.
        listShow.Add(new rActListShow());
        for (int i = 0; i < m_listAct.Count; i++)
        {
            rOneActInfo rAct = m_listAct[i];
            // Bit n stands for day n, so Monday (1) tests 0x02. Entries without today's bit are
            // dropped.
            if ((rAct.byDayFlags & (1 << (int)eToday)) == 0)
                continue;
            rActListShow rShow = new rActListShow();
            // Taken before Add, so byIdx equals this entry's index in ActListShow.
            rShow.byIdx = (byte)listShow.Count;
            rShow.byDataIdx = rAct.byDataIdx;
            rShow.Name = rAct.Name;
            // 570 minutes formats as 09:30.
            rShow.strStartTime = string.Format("{0:D2}:{1:D2}", rAct.iStartMin / 60, rAct.iStartMin % 60);
            rShow.strEndTime = string.Format("{0:D2}:{1:D2}", rAct.iEndMin / 60, rAct.iEndMin % 60);
            // Start is inclusive and end exclusive. With start 570 and end 660, minutes 570 to 659
            // show as running and 660 onward as ended.
            if (iNowMin < rAct.iStartMin)
                rShow.strStatus = "未开始";
            else if (iNowMin < rAct.iEndMin)
                rShow.strStatus = "进行中";
            else
                rShow.strStatus = "已结束";
            // Scene 0 means no location. Otherwise the scene name is followed by the coordinates,
            // as in name(120,45); when scene data is missing, only the coordinates are shown.
            rShow.strPos = rAct.wSceneNo == 0 ? string.Empty :
                (Game.Data.DataMgrs.SceneData != null ? Game.Data.DataMgrs.SceneData.GetName(rAct.wSceneNo) : string.Empty)
                + string.Format("({0},{1})", rAct.wPosX, rAct.wPosY);
            rShow.byLimitLv = rAct.byLimitLv;
            rShow.Msg = rAct.Msg;
            listShow.Add(rShow);
        }
        // The array is replaced, not updated, so a reference taken earlier keeps the old list.
        m_aryShow = listShow.ToArray();

        CUI_ActivityListForm cForm = UIHandle.UI_ActivityForm;
        if (cForm != null && cForm.Visible)
        {
            cForm.IsUpdate = true;
            cForm.ShowList();
        }
    }

    /// <summary>檢查選中的活動 (ActListShow 索引) 可否傳送，可以則向伺服器要求傳送</summary>
    public void CheckCanTransTo(byte bySelectIdx)
    {
        Cplayer player = WL.InGamePlayer;
        // Index 0 is the placeholder and is rejected along with indexes past the end of the list.
        if (player == null || bySelectIdx == 0 || bySelectIdx >= m_aryShow.Length)
            return;
        rActListShow rShow = m_aryShow[bySelectIdx];
        rOneActInfo rAct = new rOneActInfo();
        bool bFound = false;
        // The display entry has no scene or level, so the schedule entry is looked up by server
        // index; the first match wins.
        for (int i = 0; i < m_listAct.Count && !bFound; i++)
        {
            if (m_listAct[i].byDataIdx == rShow.byDataIdx)
            {
                rAct = m_listAct[i];
                bFound = true;
            }
        }
        // Checks run in order: no location, level below the limit, already in the target scene.
        // Each one shows a message and sends nothing.
        if (!bFound || rAct.wSceneNo == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("此活动无法传送", 1.5f);
            return;
        }
        if (player.Lv < rAct.byLimitLv)
        {
            UIHandle.AC_shortMsgForm.showMsg("等级不足，无法传送", 1.5f);
            return;
        }
        if (player.SceneNum == rAct.wSceneNo)
        {
            UIHandle.AC_shortMsgForm.showMsg("同场景不可使用", 1.5f);
            return;
        }
        // Only the server index is sent; the server's reply decides the move.
        WL.GameManager.FConnect.SedMessage(PacketTypes.C_Type_188, C_Kind_ActTransTo, CBaseConnect.ByteToChar(rAct.byDataIdx));
    }

    /// <summary>
    /// 收活動排程 (iPos 指向 kind): 筆數(byte)，每筆 序號(byte) 名稱長度(byte)+名稱 開放星期(byte)
    /// 開始時 分 結束時 分(byte) 場景 X Y(word) 等級限制(byte) 說明長度(byte)+說明
    /// </summary>
    public void RevServerPacket(string strPacket, ref int iPos)
    {
        byte byKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // Other kinds are ignored, with iPos left just past the kind byte.
        if (byKind != C_Kind_AskActList)
            return;
        // The schedule is replaced as a whole, so entries missing from this packet disappear.
        m_listAct.Clear();
        byte byCount = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        for (int i = 0; i < byCount; i++)
        {
            rOneActInfo rAct = new rOneActInfo();
            rAct.byDataIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            rAct.Name = ReadStr(strPacket, ref iPos);
            rAct.byDayFlags = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            // Hour and minute bytes combine into minutes; 20 and 30 give 1230.
            rAct.iStartMin = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0) * 60;
            rAct.iStartMin += CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            rAct.iEndMin = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0) * 60;
            rAct.iEndMin += CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            rAct.wSceneNo = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            rAct.wPosX = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            rAct.wPosY = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            rAct.byLimitLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
            rAct.Msg = ReadStr(strPacket, ref iPos);
            m_listAct.Add(rAct);
        }
        // Rebuilding here keeps the display in step with the new schedule.
        SetActInfo();
    }

    private static string ReadStr(string strPacket, ref int iPos)
    {
        byte byLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        // A zero length returns an empty string without reading further.
        if (byLen == 0)
            return string.Empty;
        return GTransWordsFunc.GetString(CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, byLen), true);
    }

    public override void ResetOnLogout()
    {
        m_listAct.Clear();
        // Back to one empty slot so index 0 stays a placeholder.
        m_aryShow = new rActListShow[1];
    }
}
