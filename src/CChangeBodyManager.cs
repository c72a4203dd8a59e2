/*
 * Handles the client side of the body-change item. Before each request to the server it checks the
 * player's state locally, and it decodes the server's replies about that change. Every outgoing
 * request uses the eNowChangeTool packet with eToolType, and the E_ToolUse byte tells them apart:
 * Cancel, GetColor, UseState, or UseTool followed by an item slot. UseChangeTool stores the chosen
 * slot in m_byUseNo and then sends at once or waits for the confirmation dialog's Acquire_Yes2
 * callback, so the field must be set before Acquire_Yes2 runs. Incoming data enters at
 * RevServerMsg, which reads a sub-type byte and passes the shared read position on to SetStatus,
 * RevResult or ShowMsg.
 */
using UnityEngine;






using Game.Type;

using Game.Connect;

using Game.Logic;



public class CChangeBodyManager : MonoBehaviour

{

    /// <summary>
    /// Item slot kept between UseChangeTool and Acquire_Yes2 while the confirmation dialog is open;
    /// it is reset to 0 after the request is sent.
    /// </summary>
    private byte m_byUseNo;

    /// <summary>
    /// Asks the server to cancel the current change. It runs the same local checks as UseChangeTool
    /// except the stall check, and each failed check shows a short message and returns without
    /// sending anything.
    /// </summary>
    public void UnChangeBody()

    {

        if (WL.InGamePlayer == null)

            return;



        if (WL.IsFighting)

        {

            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 2);

            return;

        }



        if(WL.InGamePlayer.isDoBathinHome)

        {

            UIHandle.AC_shortMsgForm.showMsg("洗澡中，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isDoBathSpring)

        {

            UIHandle.AC_shortMsgForm.showMsg("洗澡中，不可使用", 2);

            return;

        }



        // The map coordinates are cast to int before the tile lookup, so the tile under the
        // truncated position decides the water check.
        if( CMap.GetBlock( (int)WL.InGamePlayer.MapX , (int)WL.InGamePlayer.MapY) == E_Block.Water)

        {

            UIHandle.AC_shortMsgForm.showMsg("泡水中，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use )

        {

            UIHandle.AC_shortMsgForm.showMsg("搭乘交通工具，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isRiding)

        {

            UIHandle.AC_shortMsgForm.showMsg("骑乘宠物，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.SitHomeIdx != 0)

        {

            UIHandle.AC_shortMsgForm.showMsg("不可使用变身", 2);

            return;

        }

        

        // The same scene numbers and floor index are refused here, in Acquire_Yes and in
        // UseChangeTool, so a change to this list must be made in all three places.
        if (WL.InGamePlayer.SceneNum == 10085 || WL.InGamePlayer.SceneNum == 10079 || WL.InGamePlayer.NowFloorIdx == 4)

        {

            UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2);

            return;

        }



        // The payload is the single Cancel byte, converted to a packet character by ByteToChar.
        WL.GameManager.FConnect.SedMessage((byte)E_MessagePacket.eNowChangeTool , (byte)E_MessagePacketType.eToolType , CBaseConnect.ByteToChar( (byte)E_ToolUse.Cancel ));

    }



    public void RevResult(string strPacket  , ref int iPos)

    {

        if (WL.InGamePlayer == null)

            return;



        // Reads a word of remaining minutes and moves iPos past it.
        ushort time = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

        // A value of zero means there is nothing to report, so no message is shown.
        if(time == 0)

        {

            return;

        }



        // Example: time 135 gives hour 2 and min 15, so both parts are shown; time 45 gives hour
        // 0, so only the minutes branch is used.
        int hour = time / 60;

        int min = time % 60;

        string msg = string.Empty;



        if(hour > 0)

        {

            msg = "变身时间剩馀: " + hour + "小时" + min + "分钟";

        }

        else

        {

            msg = "变身时间剩馀: " + min + "分钟" ;

        }



        // When the main form is showing its power list, the text goes into that list as a BodyOff
        // entry instead of a popup.
        if (UIHandle.MainForm != null && UIHandle.MainForm.IsShowPowerList == true)

        {

            UIHandle.MainForm.AddPowerUpList(E_PowerType.BodyOff, msg);

        }

        else

        {

            UIHandle.AC_shortMsgForm.showMsg(msg, 2);

        }

    }



    /// <summary>
    /// If the change is active (Use) it requests GetColor; otherwise it requests UseState. The
    /// scene and stall checks run only when the status equals UnUse, so any other status value
    /// skips them and still sends UseState.
    /// </summary>
    public void Acquire_Yes()

    {

        if (WL.InGamePlayer == null)

            return;



        if (WL.InGamePlayer.IsChangeStus == (int)E_UseChangeTool.UnUse)

        {

            if (WL.InGamePlayer.SceneNum == 10085 || WL.InGamePlayer.SceneNum == 10079|| WL.InGamePlayer.NowFloorIdx == 4)

            {

                UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2);

                return;

            }

        }



        if (WL.InGamePlayer.IsChangeStus == (int)E_UseChangeTool.UnUse)

        {

            if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)

            {

                UIHandle.AC_shortMsgForm.showMsg(" 摆摊中，无法执行动作", 2);

                return;

            }

        }



        if (WL.InGamePlayer.IsChangeStus == (int)E_UseChangeTool.Use)

        {

            WL.GameManager.FConnect.SedMessage((byte)E_MessagePacket.eNowChangeTool, (byte)E_MessagePacketType.eToolType, CBaseConnect.ByteToChar((byte)E_ToolUse.GetColor));

        }

        else

        {

            WL.GameManager.FConnect.SedMessage((byte)E_MessagePacket.eNowChangeTool, (byte)E_MessagePacketType.eToolType, CBaseConnect.ByteToChar((byte)E_ToolUse.UseState));

        }

    }



    public void Acquire_No()

    {



    }



    /// <summary>
    /// Reads one result byte and shows the matching refusal text. Values that match none of the
    /// four E_ChangeResult cases show nothing.
    /// </summary>
    public void ShowMsg( string strPacket  , ref int iPos )

    {

        byte result = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        switch (result)

        {

            case (byte)E_ChangeResult.IsChange:

                {

                    UIHandle.AC_shortMsgForm.showMsg("已变身不能使用", 2);

                }

                break;

            case (byte)E_ChangeResult.IsOn:

                {

                    UIHandle.AC_shortMsgForm.showMsg("不可重复使用" , 2);

                }

                break;

            case (byte)E_ChangeResult.IsTask:

                {

                    UIHandle.AC_shortMsgForm.showMsg("执行变身任务，不可变身", 2);

                }

                break;

            case (byte)E_ChangeResult.IsTaking:

                {

                    UIHandle.AC_shortMsgForm.showMsg("变身中不可使用", 2);

                }

                break;

        }

    }



    /// <summary>
    /// Reads one status byte. Value 0 stores a literal 0 and shows the expiry text; value 1 stores
    /// Use, shows success and refreshes the item form's state display; values 2 and 3 both store
    /// UnUse, but only 2 shows a message. Other values leave the status unchanged.
    /// </summary>
    public void SetStatus( string strPacket  , ref int iPos)

    {

        if (WL.InGamePlayer == null)

            return;



        byte parm = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        switch (parm)

        {

            case 0:

                {

                    WL.InGamePlayer.IsChangeStus = 0;

                    UIHandle.AC_shortMsgForm.showMsg("有效时间已到，解除变身" , 2);

                }

                break;

            case 1:

                {

                    WL.InGamePlayer.IsChangeStus = (int)E_UseChangeTool.Use;

                    UIHandle.AC_shortMsgForm.showMsg("变身成功" , 2);

                    UIHandle.UI_ItemForm.OnShowStateChange();

                }

                break;

            case 2:

                {

                    WL.InGamePlayer.IsChangeStus = (int)E_UseChangeTool.UnUse;

                    UIHandle.AC_shortMsgForm.showMsg("解除变身" , 2);

                }

                break;

            case 3:

                {

                    WL.InGamePlayer.IsChangeStus = (int)E_UseChangeTool.UnUse;

                }

                break;

        }

        // Runs for every status byte, even one that matched no case, so the power list button is
        // redrawn after each status packet.
        if (UIHandle.MainForm != null)

            UIHandle.MainForm.RefreshPowerUpListBtn();

    }



    /// <summary>
    /// Starts using the change item in slot byIdx. It runs the same player-state checks as
    /// UnChangeBody, adds a stall check, and then runs item-level checks before sending.
    /// </summary>
    public void UseChangeTool(byte byIdx)

    {

        if (WL.InGamePlayer == null)

            return;



        if (WL.IsFighting)

        {

            UIHandle.AC_shortMsgForm.showMsg("战斗中无法使用", 2);

            return;

        }



        if (WL.InGamePlayer.isDoBathinHome)

        {

            UIHandle.AC_shortMsgForm.showMsg("洗澡中，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isDoBathSpring)

        {

            UIHandle.AC_shortMsgForm.showMsg("洗澡中，不可使用", 2);

            return;

        }



        if (CMap.GetBlock((int)WL.InGamePlayer.MapX, (int)WL.InGamePlayer.MapY) == E_Block.Water)

        {

            UIHandle.AC_shortMsgForm.showMsg("泡水中，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isTrafficTool == E_TrafficUse.Use)

        {

            UIHandle.AC_shortMsgForm.showMsg("搭乘交通工具，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isRiding)

        {

            UIHandle.AC_shortMsgForm.showMsg("骑乘宠物，不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.SitHomeIdx != 0)

        {

            UIHandle.AC_shortMsgForm.showMsg("不可使用变身", 2);

            return;

        }



        if (WL.InGamePlayer.SceneNum == 10085 || WL.InGamePlayer.SceneNum == 10079 || WL.InGamePlayer.NowFloorIdx == 4)

        {

            UIHandle.AC_shortMsgForm.showMsg("此场景不可使用", 2);

            return;

        }



        if (WL.InGamePlayer.isVender || WL.InGamePlayer.isStallPet || WL.InGamePlayer.isStallUtensil)

        {

            UIHandle.AC_shortMsgForm.showMsg(" 摆摊中，无法执行动作", 2);

            return;

        }



        // A nonzero lock result or an item that is not idle stops the request here without a
        // message from this method.
        if (WL.GameManager.ThingManage.IsClientLockCheck(byIdx, false, 0) != 0)

            return;



        if (!WL.GameManager.ThingManage.ThingIsIdle(byIdx))

            return;

            

        m_byUseNo = byIdx;



        // Any nonzero status means a change is already active, and using the item restarts its
        // timer, so the player must confirm first. Acquire_No2 does nothing, so on cancel
        // m_byUseNo keeps the slot until the next call overwrites it.
        if (WL.InGamePlayer.IsChangeStus != 0)

        {

            UIHandle.WarningMsgForm.showMsg(Acquire_Yes2, Acquire_No2 , "变身时间将重新计算，确定使用吗？");

        }

        else

        {

            Acquire_Yes2();

        }



    }



    public void Acquire_Yes2()

    {

        // The payload is two characters: the UseTool byte followed by the stored slot index.
        WL.GameManager.FConnect.SedMessage((byte)E_MessagePacket.eNowChangeTool, (byte)E_MessagePacketType.eToolType, CBaseConnect.ByteToChar((byte)E_ToolUse.UseTool) + CBaseConnect.ByteToChar(m_byUseNo));

        m_byUseNo = 0;



    }



    public void Acquire_No2()

    {



    }



    /// <summary>
    /// Sub-type 1 carries a status, 2 the remaining time and 3 a result message. iPos is passed by
    /// ref, so each handler reads from just after the sub-type byte. Other sub-types consume only
    /// that byte and leave the rest of the packet unread.
    /// </summary>
    public void RevServerMsg( string strPacket , ref int iPos )

    {

        byte parm = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

        switch (parm)

        {

            case 1:

                {

                    SetStatus(strPacket, ref iPos);

                }

                break;

            case 2:

                {

                    RevResult(strPacket, ref iPos);

                }

                break;

            case 3:

                {

                    ShowMsg(strPacket, ref iPos);

                }

                break;

        }

    }

}
