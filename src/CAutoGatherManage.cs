/*
 * Applies auto-gathering to players on the client: server packets start or stop it for any player
 * ID, and the manager sets the poses of that player's role and following NPC and toggles a
 * gathering effect. A start that arrives while WL.IsInGame is false is queued in mWaittingList,
 * and Update replays one queued ID per frame through OnChnageSceneOverDo once GameManager.InGame
 * is true. mbIsAutoGather tracks only the local player and blocks C_GSSendUseAutoGatherItem, which
 * checks an inventory slot before sending a use request to the server. ResetOnLogout clears both
 * the flag and the queue.
 */
using Game.Type;
using Game.Type.Role;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------
public class CAutoGatherManage : CBaseManage
{
    /// <summary>
    /// Error kind read by RevErrorMsg from a type 4 packet.
    /// </summary>
    private const byte C_ErrorKind_ThingSpaceIsEmpty = 1;   //背包已满无法进行自动采集
    /// <summary>
    /// Set and cleared only when the player ID in a start or close message is the local player's
    /// own.
    /// </summary>
    private bool m_bIsAutoGather;

    //等待显示自动挖掘效果的列表
    private List<int> mWaittingList;


    //---------------------------------------------------------------------------
    public bool mbIsAutoGather
    {
        get { return m_bIsAutoGather; }
        private set { m_bIsAutoGather = value; }
    }


    //---------------------------------------------------------------------------
    void Awake()
    {
        // Created in Awake because OnChnageSceneOverDo and DoStartAutoGather use the list without
        // a null check.
        mWaittingList = new List<int>();
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 销毁时清空等待列表
    /// </summary>
    void OnDestroy()
    {
        mWaittingList.Clear();
        // After this, ClearWaittingShowAutoGatherEffectList still works because it checks for
        // null.
        mWaittingList = null;
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 切换场景后执行等待队列
    /// </summary>
    void Update()
    {
        OnChnageSceneOverDo();
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 切换场景后执行等待队列
    /// </summary>
    public void OnChnageSceneOverDo()
    {
        // With an empty queue Update returns at once and costs nothing.
        if (mWaittingList.Count == 0)
        {
            return;
        }
        // Queued starts wait until the game manager reports being in game.
        if (!WL.GameManager.InGame)
        {
            return;
        }
        // First in, first out, one entry per frame: for a queue of IDs 7 then 12, one frame
        // handles 7 and the next handles 12.
        int iPID = mWaittingList[0];
        DoStartAutoGather(iPID);
        mWaittingList.RemoveAt(0);
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 退出场景清空等待列表
    /// </summary>
    public void ClearWaittingShowAutoGatherEffectList()
    {
        if (mWaittingList != null)
        {
            mWaittingList.Clear();
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 开始自动采集
    /// </summary>
    /// <param name="iPID">开始自动采集的玩家ID</param>
    private void DoStartAutoGather(int iPID)
    {
        Cplayer _Cplayer = WL.InGamePlayer;
        if (_Cplayer == null)
        {
            return;
        }
        // The ID can be any player known to HumManage, not only the local one.
        CBasePlayer _CBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if (_CBasePlayer == null)
        {
            return;
        }
        // Players in another scene than the local player get no pose or effect change.
        if (_Cplayer.SceneNum != _CBasePlayer.SceneNum)
        {
            return;
        }
        // Outside the game the start is queued for replay instead of applied.
        if (WL.IsInGame)
        {
            SetPlayerAndFnpcPose(true, _CBasePlayer);
            ShowAutoGatherEffect(_CBasePlayer, true);
            // Only the local player's own start changes the flag and shows the message.
            if (_Cplayer.IsMe(iPID))
            {
                mbIsAutoGather = true;
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("开始自动采集", 1);
            }
        }
        else
        {
            // The Contains check keeps a player ID from being queued twice.
            if (!mWaittingList.Contains(iPID))
            {
                mWaittingList.Add(iPID);
            }
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 关闭自动采集
    /// </summary>
    /// <param name="iPID">关闭自动采集的玩家ID</param>
    private void DoCloseAutoGather(int iPID)
    {
        Cplayer _Cplayer = WL.InGamePlayer;
        if (_Cplayer == null)
        {
            return;
        }
        CBasePlayer _CBasePlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if (_CBasePlayer == null)
        {
            return;
        }
        // Unlike start, closing has no scene check and is never queued.
        SetPlayerAndFnpcPose(false, _CBasePlayer);
        ShowAutoGatherEffect(_CBasePlayer, false);
        if (_Cplayer.IsMe(iPID))
        {
            mbIsAutoGather = false;
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("解除自动采集", 1);
        }
    }

    //---------------------------------------------------------------------------
    private E_Pose GetPoseForFunc(CBasePlayer cbaseplayer)
    {
        E_Pose Pose = E_Pose.None;

        if (cbaseplayer == null)
        {
            return Pose;
        }

        if (cbaseplayer.isRiding)
        {
            Pose = E_Pose.Riding;
        }
        else if (cbaseplayer.isTrafficTool == E_TrafficUse.Use)
        {
            Pose = E_Pose.Sit;
        }
        else if (cbaseplayer.isAutoGather)
        {
            Pose = E_Pose.Prepare;
        }
        else if (cbaseplayer.isDoFishing)
        {
            Pose = E_Pose.Sit;
        }
        return Pose;
    }

    //---------------------------------------------------------------------------
    public override void ResetOnLogout()
    {
        // Clears both the flag and the queue, so no start queued before logout is replayed
        // afterwards.
        mbIsAutoGather = false;
        ClearWaittingShowAutoGatherEffectList();
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 收到GS消息
    /// </summary>
    /// <param name="strPacket"></param>
    public void RevPacketFromGS(string strPacket, ref int iPos)
    {
        // iPos is reset to 0, so whatever position the caller passed, the type byte is read from
        // the start of the packet.
        iPos = 0;
        byte type = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (type)
        {
            case 1:
                {
                    RevStartAutoGather(strPacket, ref iPos);
                }
                break;
            case 2:
                {
                    RevCloseAutoGather(strPacket, ref iPos);
                }
                break;
            // Types other than 1, 2 and 4 are ignored.
            case 4:
                {
                    RevErrorMsg(strPacket, ref iPos);
                }
                break;
            default:
                break;
        }
    }

    //---------------------------------------------------------------------------
    //收到开始自动采集
    //包格式：开始自动采集的玩家ID
    private void RevStartAutoGather(string strPacket, ref int iPos)
    {
        // After the type byte the body holds the int ID of the player who started gathering.
        int PID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        DoStartAutoGather(PID);
    }

    //---------------------------------------------------------------------------
    //收到关闭自动采集
    //包格式：关闭自动采集的玩家ID
    private void RevCloseAutoGather(string strPacket, ref int iPos)
    {
        int PID = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        // Removing the ID from the queue first stops a pending start from being applied after this
        // close.
        mWaittingList.Remove(PID);
        DoCloseAutoGather(PID);
    }

    //---------------------------------------------------------------------------
    //收到自动采集的错误消息
    //包格式：错误原因
    private void RevErrorMsg(string strPacket, ref int iPos)
    {
        // Only kind C_ErrorKind_ThingSpaceIsEmpty shows a message; other kinds are ignored.
        byte byErrorKind = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (byErrorKind)
        {
            case C_ErrorKind_ThingSpaceIsEmpty:
                {
                    Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上空间不足，无法进行自动采集", 1);
                }
                break;
            default:
                break;
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 切换主人物和跟随npc姿势
    /// </summary>
    /// <param name="bIsStart">是否开始挖掘</param>
    /// <param name="cbaseplayer">玩家</param>
    private void SetPlayerAndFnpcPose(bool bIsStart, CBasePlayer cbaseplayer)
    {
        Cplayer _Cplayer = WL.InGamePlayer;
        if (_Cplayer == null)
        {
            return;
        }

        if (cbaseplayer == null)
        {
            return;
        }
        //设置这个玩家的角色姿势
        E_Pose CheckPose = E_Pose.None;
        // Without a Role only the follow-NPC part below runs.
        if (cbaseplayer.Role != null)
        {
            //更改角色和显示效果
            CheckPose = E_Pose.Sit;
            if (bIsStart)
            {
                // Starting turns the role to direction 3 and sets both the forced pose and the
                // current pose to Sit; stopping hands over to SetPoseForFunc, which picks the pose
                // from the player's riding, transport, gathering or fishing state.
                cbaseplayer.Role.Direction = 3;
                cbaseplayer.Role.NowForcePose = CheckPose;
                cbaseplayer.Role.SetPose(CheckPose);
            }
            else
            {
                SetPoseForFunc(cbaseplayer);
            }

            // Only the local player's pose change goes to the server, encoded from the role's
            // current pose and the local role's direction.
            if (_Cplayer.ID == cbaseplayer.ID)
            {
                cbaseplayer.C_GSSendChangePose(CBaseRoleAction.GetRj(cbaseplayer.Role.CurrPose, _Cplayer.Role.Direction));
            }
        }
        //设置跟随npc
        if (cbaseplayer.GoFightNpc != null
            && cbaseplayer.GoFightNpc.CurrentShowObj != null)
        {
            // Start and stop use two different raw pose values cast to E_Pose.
            CheckPose = (E_Pose)(bIsStart ? 46 : 8);
            // The NPC is only changed if it reports that it can take the pose in direction 3.
            if (cbaseplayer.GoFightNpc.CurrentShowObj.CheckCanChangePose(CheckPose, 3))
            {
                if (bIsStart)
                {
                    cbaseplayer.GoFightNpc.CurrentShowObj.Direction = 3;
                    cbaseplayer.GoFightNpc.CurrentShowObj.NowForcePose = CheckPose;
                }
                else
                {
                    cbaseplayer.GoFightNpc.CurrentShowObj.NowForcePose = E_Pose.None;
                }
                // An NPC that has not arrived is set to Walk for now; the forced pose set above is
                // left in place.
                if (cbaseplayer.GoFightNpc.CurrentShowObj.IsArrive)
                {
                    cbaseplayer.GoFightNpc.CurrentShowObj.SetPose(CheckPose);
                }
                else
                {
                    cbaseplayer.GoFightNpc.CurrentShowObj.SetPose(E_Pose.Walk);
                }
            }
        }
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// 显示自动采集效果
    /// </summary>
    /// <param name="cbaseplayer"></param>
    /// <param name="bActive"></param>
    private void ShowAutoGatherEffect(CBasePlayer cbaseplayer, bool bActive)
    {
        if (cbaseplayer == null)
        {
            return;
        }
        if (cbaseplayer.Role == null)
        {
            return;
        }
        // The same call turns the effect on or off depending on bActive.
        cbaseplayer.Role.CreateAndShowAutoGatherEffect(bActive);
    }

    //---------------------------------------------------------------------------
    private void SetPoseForFunc(CBasePlayer cbaseplayer)
    {
        E_Pose Pose = E_Pose.None;
        if (cbaseplayer == null)
        {
            return;
        }
        if (cbaseplayer.Role == null)
        {
            return;
        }

        // The first matching state wins: riding, then transport, then auto-gathering, then
        // fishing. Only riding and transport keep a forced pose; the others clear it.
        if (cbaseplayer.isRiding)
        {
            Pose = E_Pose.Riding;
            cbaseplayer.Role.NowForcePose = Pose;
        }
        else if (cbaseplayer.isTrafficTool == E_TrafficUse.Use)
        {
            Pose = E_Pose.Sit;
            cbaseplayer.Role.NowForcePose = Pose;
        }
        else if (cbaseplayer.isAutoGather)
        {
            Pose = E_Pose.Prepare;
            cbaseplayer.Role.NowForcePose = E_Pose.None;
        }
        else if (cbaseplayer.isDoFishing)
        {
            Pose = E_Pose.Sit;
            cbaseplayer.Role.NowForcePose = E_Pose.None;
        }
        else
        {
            // With no special state the pose is Stand if the player has arrived, otherwise None.
            Pose = (E_Pose)(cbaseplayer.Arrive ? (byte)E_Pose.Stand : (byte)E_Pose.None);
            cbaseplayer.Role.NowForcePose = E_Pose.None;
        }
        cbaseplayer.Role.SetPose(Pose);
    }


    //---------------------------------------------------------------------------
    public void C_GSSendUseAutoGatherItem(byte byThingGridIdx)
    {
        Cplayer _Cplayer = WL.InGamePlayer;

        // No new use request is sent while the local player is already auto-gathering.
        if (mbIsAutoGather)
        {
            return;
        }

        if (_Cplayer == null)
        {
            return;
        }

        if (_Cplayer.Role == null)
        {
            return;
        }

        // Valid slots are 1 to 50; 0 and anything above 50, for example 51, are rejected before
        // the Thing array is read.
        if (byThingGridIdx == 0)
        {
            return;
        }

        if (byThingGridIdx > 50)
        {
            return;
        }

        // An empty slot (ID 0) or a stack with quantity 0 is rejected.
        if (_Cplayer.Thing[byThingGridIdx].ID == 0)
        {
            return;
        }

        if (_Cplayer.Thing[byThingGridIdx].Quant == 0)
        {
            return;
        }

        if (!Game.Data.DataMgrs.ItemData.IsAutoGatherItem(_Cplayer.Thing[byThingGridIdx].ID))
        {
            return;
        }

        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.ThingManage == null)
        {
            return;
        }

        if (!Game.Logic.UIHandle.UI_ItemForm.CheckCanUse())
        {
            return;
        }

        if (_Cplayer.isRiding)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("骑乘时不可使用!", 1);
            return;
        }
        if (_Cplayer.IsChangeStus == 1)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("变身中不可使用", 1);
            return;
        }
        //判断是否空间足够
        if (WL.GameManager.ThingManage.FindEmpty(10001) == 0)
        {
            // A FindEmpty result of 0 is treated as no free space.
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("身上空间不足，无法进行自动采集", 1);
            return;
        }
        // A nonzero lock result aborts without any message.
        if (WL.GameManager.ThingManage.IsClientLockCheck(byThingGridIdx, true, 0) != 0)
        {
            return;
        }
        if (!WL.GameManager.ThingManage.ThingIsIdle(byThingGridIdx))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1);
            return;
        }

        // Movement is stopped before the request is sent.
        _Cplayer.Role.StopMove();
        // The slot index is encoded as one character and sent with message codes 185 and 1.
        string sendindex = Game.Connect.CBaseConnect.ByteToChar(byThingGridIdx);
        WL.GameManager.FConnect.SedMessage(185, 1, sendindex);

        // The item form is closed once the request has gone out.
        if (Game.Logic.UIHandle.UI_ItemForm != null)
        {
            Game.Logic.UIHandle.UI_ItemForm.Disappear();
        }
    }

}
