/*
 * Turns server packets about scheduled PvP and tower-challenge events into chat lines or short
 * pop-up messages, and holds the current PK sign shared by the whole client. Each Rev method reads
 * from the same packet string, advancing the caller's iPos, so it leaves the cursor just past the
 * bytes it used. The code values are fixed by the server protocol. The sign is static, so it
 * survives scene changes and is read by any caller through CurrPKFlag.
 */
using System;
using UnityEngine;
using Game.Connect;
using Game.Logic;
using Game.Utility;
using Game.Type;

/// <summary>
/// All members are static, so they work without any instance of this MonoBehaviour being placed in
/// a scene.
/// </summary>
public class CActivityManage : MonoBehaviour
{
    #region 控制场景活动

    /// <summary>
    /// Starts at the enum's default value and changes only through OnSetBitMissionSetPKSign.
    /// </summary>
    static E_PKSign m_eSign = default(E_PKSign);
    /// <summary>
    /// Read-only view of the stored sign; there is no setter, so writers must go through
    /// OnSetBitMissionSetPKSign, which also refreshes the role.
    /// </summary>
    public static E_PKSign CurrPKFlag
    {
        get
        {
            return m_eSign;
        }
    }
    /// <summary>
    /// The sign is stored before the role is notified, so anything the role reads through
    /// CurrPKFlag during OnChangeRolePKSign already sees eType.
    /// </summary>
    public static void OnSetBitMissionSetPKSign(E_PKSign eType)
    {
        m_eSign = eType;

        // With no in-game player or role yet, the sign is still stored but nothing is refreshed,
        // and nothing in this class repeats the notification later.
        if (WL.InGamePlayer != null && WL.InGamePlayer.Role != null)
        {
            WL.InGamePlayer.Role.OnChangeRolePKSign();
        }
    }

    /// <summary>
    /// Reads a single byte code and shows the text for it; no case reads further fields, so iPos
    /// moves only past that byte. ChatMsgFormAdd puts a line in chat with sender 0, while
    /// AC_shortMsgForm.showMsg shows a brief pop-up for the given number of seconds. Codes with no
    /// case, such as 24 to 50, are consumed silently.
    /// </summary>
    public static void RevNewVsTeamMsg(string strPacket, ref int iPos)
    {
        byte bMsg = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        switch (bMsg)
        {
            // Codes 1 to 4 announce the weekly team contest's start and end in chat, five minutes
            // ahead and when they happen.
            case 1:
                {
                    UIHandle.ChatMsgFormAdd(0, "每周的团P大赛再过五分钟就要开始了，请十级以上的玩家踊跃前往威灵村国会大楼二楼", 0);
                }
                break;

            case 2:
                {
                    UIHandle.ChatMsgFormAdd(0, "团P活动开始了！请各位十级以上有兴趣的玩家前往威灵村国会大楼二楼，找团P服务员报名，前十名优胜者可以获得各种不同的纪念奖品，前三名还有好用的特殊道具等着你喔！", 0);
                }
                break;

            case 3:
                {
                    UIHandle.ChatMsgFormAdd(0, "每周的团P大赛再过五分钟就要结束了，请参赛的玩家把握机会争取佳绩", 0);
                }
                break;

            case 4:
                {
                    UIHandle.ChatMsgFormAdd(0, "团P活动结束了！敬请各位玩家参与下次的团P活动唷", 0);
                }
                break;

            // Codes 5 to 11 are pop-ups for a single player, such as a refused entry, rather than
            // chat lines.
            case 5:
                {
                    UIHandle.AC_shortMsgForm.showMsg("团p活动时间内，未满10级无法参加", 2.0f);
                }
                break;

            case 6:
                {
                    UIHandle.AC_shortMsgForm.showMsg("你的队员有未满10级的，无法参赛", 2.0f);
                }
                break;

            case 7:
                {
                    UIHandle.AC_shortMsgForm.showMsg("场景拥塞中, 请稍候或至其他分流", 2.0f);
                }
                break;

            case 8:
                {
                    UIHandle.AC_shortMsgForm.showMsg("团P大赛准备中", 2.0f);
                }
                break;

            case 9:
                {
                    UIHandle.AC_shortMsgForm.showMsg("团P场地清洁中，于21:30开放练习使用", 2.0f);
                }
                break;

            case 10:
                {
                    UIHandle.AC_shortMsgForm.showMsg("对方比赛撮合中，不得加入", 2.0f);
                }
                break;

            case 11:
                {
                    UIHandle.AC_shortMsgForm.showMsg("比赛撮合中，不得加入", 2.0f);
                }
                break;

            case 12:
                {
                    UIHandle.ChatMsgFormAdd(0, "本周团P大赛取消进行", 0);
                }
                break;

            case 13:
                {
                    UIHandle.ChatMsgFormAdd(0, "本周团P大赛恢复进行", 0);
                }
                break;

            case 14:
                {
                    UIHandle.AC_shortMsgForm.showMsg("团P活动暂停一次，顺延至下周开放", 2.0f);
                }
                break;

            case 15:
                {
                    UIHandle.ChatMsgFormAdd(0, "您的物品栏已满，\n请于下次维护前空出足够物品空间，维护后将会补发", 0);
                }
                break;
            case 16:
                {
                    UIHandle.AC_shortMsgForm.showMsg("宠物友好度低于40无法出赛", 2.0f);
                }
                break;
            case 17:
                {
                    UIHandle.AC_shortMsgForm.showMsg("飘流幻境4P挑战赛还没开始，请稍后再点选", 2.0f);
                }
                break;
            case 18:
                {
                    UIHandle.AC_shortMsgForm.showMsg("飘流幻境4P挑战赛临时取消，下次比赛时间，请等官网公布", 2.0f);
                }
                break;
            case 19:
                {
                    UIHandle.AC_shortMsgForm.showMsg("请至分流一进行团P擂台赛活动", 2.0f);
                }
                break;
            // Codes 20 and 21 pass 0.0f as the duration, unlike the 2.0f used by the other pop-ups
            // in this switch.
            case 20:
                {
                    UIHandle.AC_shortMsgForm.showMsg("单P自动配对撮合中.....", 0.0f);
                }
                break;
            case 21:
                {
                    UIHandle.AC_shortMsgForm.showMsg("团p自动配对撮合中.....", 0.0f);
                }
                break;

            case 22:
                {
                    UIHandle.ChatMsgFormAdd(0, "亲爱的玩家们，团Ｐ大竞赛活动加码已经开始，请各位玩家千万不要错过了喔！", 0);
                }
                break;

            case 23:
                {
                    UIHandle.ChatMsgFormAdd(0, "团Ｐ大竞赛活动结束了，感谢各位玩家的参与！", 0);
                }
                break;
            // Codes from 51 up belong to the cross-server contest; the gap after 23 leaves no
            // shared values between the two event groups.
            case 51:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛再过五分钟就要开始了，30级以上想参赛的玩家可以开始移动脚步前往", 0);
                }
                break;
            case 52:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛开始了！各位玩家可以找无界报名员进行团P。", 0);
                }
                break;
            case 53:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛再过五分钟就准备结束了，参赛的玩家请把握机会，努力争取佳绩", 0);
                }
                break;
            case 54:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛结束了！谢谢各位玩家参与。", 0);
                }
                break;
            case 55:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无界PK赛时间内，未满30级无法参加", 2.0f);
                }
                break;
            case 56:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无界PK赛场地准备中", 2.0f);
                }
                break;
            case 57:
                {
                    UIHandle.AC_shortMsgForm.showMsg("活动已经结束了，谢谢各位玩家参与。", 2.0f);
                }
                break;
            case 58:
                {
                    UIHandle.AC_shortMsgForm.showMsg("本周无界PK赛取消进行", 2.0f);
                }
                break;

            case 59:
                {
                    UIHandle.AC_shortMsgForm.showMsg("本周无界PK赛恢复进行", 2.0f);
                }
                break;

            case 60:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无界PK赛暂停一次，顺延至下周开放", 2.0f);
                }
                break;
            case 61:
                {
                    UIHandle.ChatMsgFormAdd(0, "各服务器团P活动开始了！请各位有兴趣的玩家前往各服务器第一分流，找团P服务员报名！", 0);
                }
                break;
            case 62:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛开始了！请各位30级以上有兴趣的玩家前往国会大楼二楼，找无界报名员报名！", 0);
                }
                break;
            case 63:
                {
                    UIHandle.AC_shortMsgForm.showMsg("本日无界PK大赛禁止组队参加", 2.0f);
                }
                break;
            case 64:
                {
                    UIHandle.AC_shortMsgForm.showMsg("无界PK赛时间内，未满30级无法参加", 2.0f);
                }
                break;
            case 65:
                {
                    UIHandle.AC_shortMsgForm.showMsg("你的队员有未满30级的，无法参赛", 2.0f);
                }
                break;
            case 66:
                {
                    UIHandle.ChatMsgFormAdd(0, "尚未离开的玩家，系统将于5分钟后自动断线", 0);
                }
                break;
            case 67:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛已经结束了喔，感谢各位玩家的参与。请玩家先行登出返回原服务器等候活动结果。", 0);
                }
                break;
            case 68:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛即将于3:00开始，玩家可前往国会大楼二楼找无界报名员前往活动场景", 0);
                }
                break;
            case 69:
                // 场景人数满
                {
                    // Uses 3.0f, a longer duration than the 2.0f pop-ups above.
                    UIHandle.AC_shortMsgForm.showMsg("场景拥塞中, 请稍候再试", 3.0f);
                }
                break;
            case 70:
                // 传送异常
                {
                    UIHandle.AC_shortMsgForm.showMsg("服务器忙碌中, 请稍候再试", 3.0f);
                }
                break;
            case 71:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK赛活动已经开放进入活动场景了，有兴趣的玩家可前往国会大楼二楼找无界报名员前往活动场景", 0);
                }
                break;
            case 72:
                {
                    UIHandle.ChatMsgFormAdd(0, "请登出返回原服务器领取奖励", 0);
                }
                break;
            case 73:
                {
                    UIHandle.ChatMsgFormAdd(0, "无界PK擂台赛名次已经公布于排行榜，各位玩家可以前往观看。", 0);
                }
                break;
            case 74:
                // "今日禁止组队" 
                {
                    UIHandle.ChatMsgFormAdd(0, "本日团P活动禁止组队参加", 0);
                }
                break;
        }
    }

    /// <summary>
    /// Parses three name groups in a fixed order: first, second, then third place. Each group is an
    /// Int32 count followed by that many entries, each an Int32 byte length and then that many
    /// bytes. The three chat lines are posted only after all groups are read. Because iPos is
    /// shared, reading the groups out of order would misread every later field.
    /// </summary>
    public static void RevNewVsTop3(string strPacket, ref int iPos)
    {
        string strFirstList = "第一名名单为: ";
        string strSecondList = "第二名名单为: ";
        string strThirdList = "第三名名单为: ";
        Int32 nSize = 0;
        byte[] acName = null;
        string strName = string.Empty;

        Int32 iFirstCount = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
        // The loop runs from 1 to the count, so a count of zero or less reads no entries, and the
        // line shows just the prefix and the count.
        for (Int32 i = 1; i <= iFirstCount; i++)
        {
            nSize = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
            acName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, nSize);
            strName = GTransWordsFunc.GetString(acName, false);

            // Every name gets a trailing comma. With two names A and B the first line becomes "
            // 第一名名单为: A,B,共2名", keeping the comma before the total.
            strFirstList = strFirstList + strName + ",";
        }

        Int32 iSecondCount = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
        for (Int32 i = 1; i <= iSecondCount; i++)
        {
            nSize = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
            acName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, nSize);
            strName = GTransWordsFunc.GetString(acName, false);

            strSecondList = strSecondList + strName + ",";
        }

        Int32 iThirdCount = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
        for (Int32 i = 1; i <= iThirdCount; i++)
        {
            nSize = CBaseConnect.PacketReadOne<Int32>(strPacket, ref iPos);
            acName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, nSize);
            strName = GTransWordsFunc.GetString(acName, false);

            strThirdList = strThirdList + strName + ",";
        }

        // The leading space and the count are added here rather than in the loops. The count comes
        // from the packet, not from how many names were read.
        UIHandle.ChatMsgFormAdd(0, " " + strFirstList + "共" + iFirstCount.ToString() + "名", 0);
        UIHandle.ChatMsgFormAdd(0, " " + strSecondList + "共" + iSecondCount.ToString() + "名", 0);
        UIHandle.ChatMsgFormAdd(0, " " + strThirdList + "共" + iThirdCount.ToString() + "名", 0);

    }


    /// <summary>
    /// Reads a byte code for the tower event. Unlike RevNewVsTeamMsg, it posts chat lines under the
    /// local player's ID rather than 0.
    /// </summary>
    public static void RevTowerActiveMsg(string strPacket, ref int iPos)
    {
        byte bMsg = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        Int32 iPlayID = 0;
        // When no player is in game, iPlayID stays 0, the same sender the other methods use.
        if (WL.InGamePlayer != null)
        {
            iPlayID = WL.InGamePlayer.ID;
        }

        switch (bMsg)
        {
            case 1:
                {
                    UIHandle.ChatMsgFormAdd(iPlayID, "勇闯20关活动已经开始罗, 让我们来验收这段时间努力的成果吧, 在威灵村国会大楼四楼, 点选闯关报名员即可进行活动", 0);
                }
                break;

            case 2:
                {
                    UIHandle.ChatMsgFormAdd(iPlayID, "勇闯20关活动已经结束罗, 欢迎下次再来挑战, 感谢各位玩家的热情支持参与", 0);
                }
                break;

            case 3:
                {
                    // Uses a 4.0f duration because the text spans two lines.
                    UIHandle.AC_shortMsgForm.showMsg("勇闯20关活动时间为: \n每周五晚间7:00至10:00", 4.0f);
                }
                break;

            case 4:
                {
                    // Case 4 is the only case that reads past the code byte. Its length prefix is
                    // a UInt16, unlike the Int32 prefixes in RevNewVsTop3, so it takes two bytes
                    // from the packet.
                    UInt16 sLen = CBaseConnect.PacketReadOne<UInt16>(strPacket, ref iPos);
                    byte[] acName = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, sLen);
                    string strName = GTransWordsFunc.GetString(acName, false);
                    // The names arrive as one decoded string, not as separate entries, and are
                    // placed between the fixed prefix and suffix in a single chat line.
                    UIHandle.ChatMsgFormAdd(iPlayID, "恭喜" + strName + "以上几名玩家顺利通过20关的测验", 0);
                }
                break;
        }
    }
    #endregion
}
