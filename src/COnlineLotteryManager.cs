/*
 * Tracks online lottery state: remaining draws, accumulated versus required online time, a
 * countdown derived from them, the last reward won and the list of possible rewards.
 * RevPacketFromGS reads a kind byte and dispatches to RevInfo (1), RevUseResult (2) or
 * RevAllItemInfo (3). Each frame, Update ticks the countdown when the wall-clock second changes,
 * and only while fewer than C_MaxRemainNum draws remain. When seconds run out, mwAccTime is
 * incremented and its setter recomputes hours, minutes and seconds. Button visibility depends on
 * the mission bit found through MarkData for C_FirstMissionID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Type;

/// <summary>挂在PlayerEntry上，专门用来处理在线抽奖相关数据</summary>
public class COnlineLotteryManager : CBaseManage
{
    public struct rRewardInfo
    {
        public ushort wItemID;
        public byte byQuant;
    }

    /// <summary>
    /// The countdown in UpdateTime runs only while mbyRemainNum is below this value.
    /// </summary>
    public const byte C_MaxRemainNum = 3;//最大剩余次数

    /// <summary>
    /// 180, used as the default mwCheckTime in Awake and whenever the setter finds mwCheckTime at
    /// 0.
    /// </summary>
    private const ushort C_MinsPerUnit = 3 * 60;//计数单元
    /// <summary>
    /// Looked up in MarkData to get the bit index that decides whether the lottery button is shown.
    /// </summary>
    private const ushort C_FirstMissionID = 12051;//第一个计数格

    private ushort m_wItemID;
    public ushort mwItemID
    {
        get { return m_wItemID; }
        private set { m_wItemID = value; }
    }

    private byte m_byQuant;
    public byte mbyQuant
    {
        get { return m_byQuant; }
        private set { m_byQuant = value; }
    }

    private byte m_byRemainNum;
    public byte mbyRemainNum
    {
        get { return m_byRemainNum; }
        private set { m_byRemainNum = value; }
    }

    private ushort m_wAccTime;
    public ushort mwAccTime
    {
        get { return m_wAccTime; }
        // Clamps the value to mwCheckTime and, while time remains, derives the countdown. E.g.
        // check 180 and acc 0 give 179, which is 2 hours and 59 minutes with seconds set to 59.
        // When acc equals check, the remaining fields keep their last values.
        private set
        {
            m_wAccTime = value;

            if (mwCheckTime == 0)
            {
                mwCheckTime = C_MinsPerUnit;
            }

            if (m_wAccTime > mwCheckTime)
            {
                m_wAccTime = mwCheckTime;
            }


            int tRemainSecConvert = (int)mwCheckTime - (int)m_wAccTime;
            if (tRemainSecConvert > 0)
            {
                // One unit is moved into the seconds field, which restarts at 59; e.g. acc 179 of
                // 180 gives 0 hours, 0 minutes, 59 seconds.
                tRemainSecConvert -= 1;

                mbyRemainHours = (byte)Mathf.Floor(tRemainSecConvert / 60);
                mbyRemainMins = (byte)(tRemainSecConvert % 60);

                mbyRemainSecs = (byte)(60 - 1);
            }
        }
    }

    private ushort m_wCheckTime;
    public ushort mwCheckTime
    {
        get { return m_wCheckTime; }
        private set { m_wCheckTime = value; }
    }

    private byte m_byRemainHours;
    public byte mbyRemainHours
    {
        get { return m_byRemainHours; }
        private set { m_byRemainHours = value; }
    }

    private byte m_byRemainMins;
    public byte mbyRemainMins
    {
        get { return m_byRemainMins; }
        private set { m_byRemainMins = value; }
    }

    private byte m_byRemainSecs;
    public byte mbyRemainSecs
    {
        get { return m_byRemainSecs; }
        private set { m_byRemainSecs = value; }
    }

    /// <summary>
    /// Only its Second component is compared, so UpdateTime advances at most one tick per frame
    /// however long the frame took.
    /// </summary>
    private System.DateTime m_CheckTime = System.DateTime.Now;
    private List<rRewardInfo> m_RewardInfoList = new List<rRewardInfo>();

    private void Awake()
    {
        mwCheckTime = C_MinsPerUnit;//提前设置好
    }

    private void Update()
    {
        UpdateTime();
    }

    private void UpdateTime()
    {
        if (m_CheckTime.Second != System.DateTime.Now.Second)
        {
            if (mbyRemainNum < C_MaxRemainNum)
            {
                // Seconds count 59 down to 0. On the following tick mwAccTime gains one and the
                // setter refills the seconds, so one unit accumulates every 60 ticks.
                if (mbyRemainSecs > 0)
                {
                    mbyRemainSecs -= 1;
                }
                else
                {
                    mwAccTime += 1;
                }

                if (Game.Logic.UIHandle.LotteryForm != null && Game.Logic.UIHandle.LotteryForm.GetVisible())
                {
                    Game.Logic.UIHandle.LotteryForm.SetRemainTime();
                }

                // The main form text is shown only when no draws remain and uses the largest
                // nonzero unit, e.g. 2 h 5 m shows hours and minutes, and 0 h 0 m shows seconds.
                if (mbyRemainNum == 0 && Game.Logic.UIHandle.MainForm != null)//进度还会变，但时间会倒数。
                {
                    if (mbyRemainHours > 0)
                    {
                        Game.Logic.UIHandle.MainForm.SetLotteryRemainInfo("" + mbyRemainHours.ToString("D") + "时" + mbyRemainMins.ToString("D") + "分");
                    }
                    else
                    {
                        if (mbyRemainMins > 0)
                        {
                            Game.Logic.UIHandle.MainForm.SetLotteryRemainInfo("剩馀" + mbyRemainMins.ToString("D") + "分");
                        }
                        else
                        {
                            Game.Logic.UIHandle.MainForm.SetLotteryRemainInfo("" + mbyRemainSecs.ToString("D") + "秒");
                        }
                    }
                }
            }

            // This is refreshed even when the countdown is not running, so a later tick compares
            // against the latest second.
            m_CheckTime = System.DateTime.Now;
        }
    }

    public void RevPacketFromGS(string strPacket)
    {
        int iPos = 0;
        byte tByte = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        
        switch (tByte)
        {
            case 2:
                RevUseResult(strPacket, ref iPos);
                break;
            case 1:
                RevInfo(strPacket, ref iPos);
                break;
            case 3:
                RevAllItemInfo(strPacket, ref iPos);
                break;
        }
    }

    private void RevUseResult(string strPacket, ref int iPos)
    {
        mwItemID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        mbyQuant = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        if (Game.Logic.UIHandle.LotteryForm != null && Game.Logic.UIHandle.LotteryForm.GetVisible())
        {
            Game.Logic.UIHandle.LotteryForm.ImmediateRewardEffect();
        }
    }

    private void RevInfo(string strPacket, ref int iPos)
    {
        // A read error is swallowed, leaving any fields already assigned in place; the button
        // check below still runs.
        try
        {
            mbyRemainNum = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);//0，代表无可摸奖次数
            // mwCheckTime is assigned before mwAccTime so the setter clamps and derives against
            // the new required time.
            mwCheckTime = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            mwAccTime = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

            if (Game.Logic.UIHandle.LotteryForm != null && Game.Logic.UIHandle.LotteryForm.GetVisible())
            {
                Game.Logic.UIHandle.LotteryForm.SetRemainPic(mbyRemainNum);
            }
        }
        catch
        {
        }

        CheckAndSetLotteryBtnActive();
    }

    private void RevAllItemInfo(string strPacket, ref int iPos)
    {
        m_RewardInfoList.Clear();

        // Reads item and quantity pairs until the end of the packet; each packet replaces the
        // whole list.
        while (iPos < strPacket.Length)
        {
            rRewardInfo tRewardInfo = new rRewardInfo();
            tRewardInfo.wItemID = Game.Connect.CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
            tRewardInfo.byQuant = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            m_RewardInfoList.Add(tRewardInfo);
        }
    }

    /// <summary>
    /// Only the last reward is reset; draw counts, times and the reward list remain.
    /// </summary>
    public override void ResetOnLogout()
    {
        mwItemID = 0;
        mbyQuant = 0;
    }

    /// <summary>
    /// An out-of-range index is reset to 0 and written back, e.g. 5 with five rewards becomes 0; an
    /// empty list returns 0 without touching the index.
    /// </summary>
    public ushort GetRewardID(ref int iAryIdx)
    {
        if (m_RewardInfoList.Count == 0)
        {
            return 0;
        }
        if (iAryIdx < 0)
        {
            iAryIdx = 0;
        }
        if (iAryIdx >= m_RewardInfoList.Count)
        {
            iAryIdx = 0;
        }
        return m_RewardInfoList[iAryIdx].wItemID;
    }

    public void FreshLotteryBtnPicStatus()
    {
        if (Game.Logic.UIHandle.MainForm != null)
        {
            if (mbyRemainNum == 0)
            {
                Game.Logic.UIHandle.MainForm.SetDarkLotteryBtnPic();
            }
            else
            {
                Game.Logic.UIHandle.MainForm.SetLightLotteryBtnPic();
            }

            Game.Logic.UIHandle.MainForm.SetLotteryBtnRedHint((mbyRemainNum > 0), mbyRemainNum);
            Game.Logic.UIHandle.MainForm.SetLotteryRemainInfo(string.Empty);
        }
    }

    public bool CheckRemainNum()
    {
        return (mbyRemainNum > 0 ? true : false);
    }

    /// <summary>
    /// Reads the lottery mission bit from HumManage and passes it to the overload, which then
    /// passes its own checks.
    /// </summary>
    public void CheckAndSetLotteryBtnActive()
    {
        ushort wMissionIdx = DataMgrs.MarkData.FindOne(C_FirstMissionID).BitID;

        byte byVal = (byte)WL.GameManager.HumManage.DetectBitMission(wMissionIdx);

        CheckAndSetLotteryBtnActive(wMissionIdx, byVal);
    }

    /// <summary>
    /// Acts only when the given index is the lottery mission's bit and byVal is 1. It then re-reads
    /// the bit, so the active state comes from HumManage rather than from byVal.
    /// </summary>
    public void CheckAndSetLotteryBtnActive(ushort wMissionIdx, byte byVal)
    {
        ushort wMissionIdx2 = DataMgrs.MarkData.FindOne(C_FirstMissionID).BitID;

        if (wMissionIdx2 != wMissionIdx)
        {
            return;
        }

        if (byVal != 1)
        {
            return;
        }

        byte tResult = (byte)WL.GameManager.HumManage.DetectBitMission(wMissionIdx2);

        bool bActive = (tResult > 0);

        if (Game.Logic.UIHandle.MainForm != null)
        {
            Game.Logic.UIHandle.MainForm.SetLotteryBtnActive(bActive);

            if (mbyRemainNum > 0)
            {
                // The button animation plays twice whenever draws are available.
                Game.Logic.UIHandle.MainForm.SetLotteryBtnAnimPlayTimes(2);
            }
        }

        // Also refreshes the button picture and red hint and clears the remaining-time text.
        FreshLotteryBtnPicStatus();
    }
}
