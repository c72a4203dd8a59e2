/*
 * Tracks which players are in the auto-training state and keeps the local player's training
 * summary sent by the game server. Incoming packets enter through RevPacketFromGS, which reads a
 * kind byte and hands the same read position to one Rev* handler. The handlers update the summary
 * fields, add or remove entries in the PID dictionary, and show messages or confirmation dialogs.
 * Update runs every frame: it opens the pending summary form once the game scene has loaded, and
 * about once a second it reapplies the training pose to every tracked player found in the scene.
 * Starting training stores the local player's PK switch in PlayerPrefs, and releasing training
 * reads it back to restore the switch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Type;
using Game.Connect;
using Game.Logic;
using Game.Type.Role;
using Game.Utility;

public class CHangingNetManager : CBaseManage
{
    // ---------- Declaration ---------- //

    // 挂机玩家资料
    private const string C_HangingPKStatus = "Hanging_{0:D}_PKStatuc";
    /// <summary>
    /// Kinds 1 and 2 serve two roles: they are packet kinds in RevPacketFromGS and also values of
    /// mbyFormKind. In mode 2, RevAddExpMsg stops adding up minutes and experience.
    /// </summary>
    public const byte C_GetInfoKind1 = 1;
    public const byte C_GetInfoKind2 = 2;
    /// <summary>
    /// Error kinds read by RevErrorMsg. A kind outside 1 to 7 shows no message, but server event
    /// asking is still switched back on.
    /// </summary>
    public const byte C_ErrorMsgKind_War = 1;
    public const byte C_ErrorMsgKind_Team = 2;
    public const byte C_ErrorMsgKind_Sport = 3;
    public const byte C_ErrorMsgKind_UseTraffic = 4;
    public const byte C_ErrorMsgKind_RidePet = 5;
    public const byte C_ErrorMsgKind_StandBlock = 6;
    public const byte C_ErrorMsgKind_OverMaxDistance = 7;

    /// <summary>
    /// Keyed by player ID. StartHangingNetPose adds an entry only when the key is missing, so the
    /// first Atk/MAtk stored for a PID stay until the entry is removed. For example, if
    /// CheckAndStartHangingNetPose registers a player first, its 0/0 values are kept.
    /// ChangeToHangPose then picks Short, because 0 &gt; 0 is false.
    /// </summary>
    private Dictionary<int, rHangingNetPlayerInfo> m_UseHangingNetPIDList2 = new Dictionary<int, rHangingNetPlayerInfo>();
    /// <summary>
    /// Returns the same dictionary instance that the field initialiser creates.
    /// </summary>
    private Dictionary<int, rHangingNetPlayerInfo> mUseHangingNetPIDList2
    {
        get 
        {
            return m_UseHangingNetPIDList2;
        }
    }

    // 取得主資料
    private byte m_byFormKind = C_GetInfoKind1;
    /// <summary>
    /// Overwritten by the first byte after the kind in RevGetInfo, and set back to kind 1 by
    /// ResetOnLogout.
    /// </summary>
    public byte mbyFormKind
    {
        get { return m_byFormKind; }
        set { m_byFormKind = value; }
    }

    /// <summary>
    /// Defaults to 20, RevGetInfo overwrites it from the server, and ResetOnLogout sets it back to
    /// 20.
    /// </summary>
    private byte m_byMaxDiffLV = 20;
    public byte mbyMaxDiffLV
    {
        get { return m_byMaxDiffLV; }
        set { m_byMaxDiffLV = value; }
    }

    // 累積小時
    private int m_iDecDoolNum = 0;
    public int miDecDoolNum
    {
        get { return m_iDecDoolNum; }
        set { m_iDecDoolNum = value; }
    }

    // 已經練功的分鐘
    private ushort m_wMins = 0;
    /// <summary>
    /// RevAddExpMsg adds one for each experience packet received outside mode 2. As a ushort it
    /// wraps to 0 after 65535.
    /// </summary>
    public ushort mwMins
    {
        get { return m_wMins; }
        set { m_wMins = value; }
    }

    // 系統最大練功分鐘
    private ushort m_wMins2 = 0;
    public ushort mwMins2
    {
        get { return m_wMins2; }
        set { m_wMins2 = value; }
    }

    // 玩家最大練功分鐘
    private ushort m_wMins3 = 0;
    public ushort mwMins3
    {
        get { return m_wMins3; }
        set { m_wMins3 = value; }
    }

    // 已經練功的經驗值
    private int m_iExp = 0;
    /// <summary>
    /// Running total built by plain int addition in RevAddExpMsg; RevGetInfo replaces it with the
    /// server's value.
    /// </summary>
    public int miExp
    {
        get { return m_iExp; }
        set { m_iExp = value; }
    }

    // 已經練功的對象經驗值
    private int m_iNpcExp = 0;
    public int miNpcExp
    {
        get { return m_iNpcExp; }
        set { m_iNpcExp = value; }
    }

    // 準備開啟彈跳窗
    private bool m_bOpenForm = false;
    /// <summary>
    /// Set by RevGetInfo and cleared by OpenForm once the scene is ready, so each info packet opens
    /// the form at most once.
    /// </summary>
    public bool mbOpenForm
    {
        get { return m_bOpenForm; }
        set { m_bOpenForm = value; }
    }

    // 選擇練功的木人層級
    private byte m_byTargetNpcLV = 0;
    public byte mbyTargetNpcLV
    {
        get { return m_byTargetNpcLV; }
        set { m_byTargetNpcLV = value; }
    }

    // 玩家獲得的練功經驗值(稱號,觀星......等等加成經驗值)
    private bool m_bPlayerCanAddHangNetExp = false;
    public bool mbPlayerCanAddHangNetExp
    {
        get { return m_bPlayerCanAddHangNetExp; }
        set { m_bPlayerCanAddHangNetExp = value; }
    }

    // NPC獲得的練功經驗值(稱號,觀星......等等加成經驗值)
    private bool m_bNpcCanAddHangNetExp = false;
    public bool mbNpcCanAddHangNetExp
    {
        get { return m_bNpcCanAddHangNetExp; }
        set { m_bNpcCanAddHangNetExp = value; }
    }

    /// <summary>
    /// Only the Second component is compared, so the pose pass runs whenever the clock's seconds
    /// value changes, roughly once a second while frames keep arriving.
    /// </summary>
    private DateTime m_CheckTime = DateTime.Now;

    // ---------- Function ---------- //

    void Update() 
    {
        // The form check runs first; both steps are cheap no-ops when there is nothing to do.
        OpenForm();

        ModifyPlayerHangPose();
    }

    /// <summary>
    /// 接收各式練功資料
    /// </summary>
    /// <param name="strPacket"></param>
    public void RevPacketFromGS(string strPacket)
    {
        // Every PacketReadOne call advances this position. The handler gets it by ref and
        // continues reading right after the kind byte.
        int iPos = 0;

        // Kinds with no case below, such as 8, are read and ignored.
        byte byKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        switch (byKind)
        {
            case C_GetInfoKind1:
                // 取得練功資料
                RevGetInfo(strPacket, ref iPos);
                break;
            case C_GetInfoKind2:
                // 遠端呼叫練功
                RevStartHangingNet(strPacket, ref iPos);
                break;
            case 3:
                // 遠端呼叫解除練功狀態
                RevReleaseHangingNet(strPacket, ref iPos);
                break;
            case 4:
                // 開啟挂機計時小UI
                RevEventOpenFormMsg(strPacket, ref iPos);
                break;
            case 5:
                // 設定練功狀態
                RevStatus(strPacket, ref iPos);
                break;
            case 6:
                // 異常訊息
                RevErrorMsg(strPacket, ref iPos);
                break;
            case 7:
                // 增加練功經驗
                RevAddExpMsg(strPacket, ref iPos);
                break;
            case 9:
                RevUseTransfer(strPacket, ref iPos);
                break;
        }
    }

    /// <summary>
    /// 改變練功玩家與關聯的NPC姿勢
    /// </summary>
    private void ModifyPlayerHangPose()
    {
        // Throttles the pose pass. The timestamp is refreshed before the early returns, so an
        // empty list or an out-of-game state also waits for the next second.
        if(m_CheckTime.Second != DateTime.Now.Second)
        {
            m_CheckTime = DateTime.Now;
            if(this.mUseHangingNetPIDList2.Count == 0)
            {
                return;
            }

            if (!WL.GameManager.InGame)
            {
                return;
            }

            CBasePlayer cplayer;
            rHangingNetPlayerInfo player;
            // ChangeToHangPose and DelOneObjOnHead leave the dictionary alone, so iterating it
            // directly is fine. PIDs with no player in the scene are skipped, not removed.
            foreach (var pair in mUseHangingNetPIDList2)
            {
                player = pair.Value;
                cplayer = WL.GameManager.HumManage.FindPlayer(player.iPID);

                if (cplayer != null)
                {
                    // Passing false reapplies the player's own pose and head label on every pass,
                    // not only the companion NPC and mount.
                    ChangeToHangPose(cplayer, player.Atk, player.MAtk, false);
                }
            }
        }
    }

    public void OpenForm()
    {

        // Update calls this every frame, so it must tolerate the game manager not existing yet.
        if (WL.GameManager == null)
        {
            return;
        }
        if (WL.GameManager.CurrGameStatus.SceneStatus == E_GameScene.GameScene)
        {
            // The flag is consumed only when the game scene has finished loading. Until then it
            // stays set and Update retries each frame. It is cleared even when the form object is
            // missing.
            if (WL.GameManager.CurrGameStatus.LoadingStatus == E_LoadingStatus.Complete && mbOpenForm)
            {
                mbOpenForm = false;
                if (UIHandle.OutLineExerciseForm != null)
                {
                    UIHandle.OutLineExerciseForm.Appear();
                }
            }
        }
    }

    /// <summary>
    /// 清除可練功清單
    /// </summary>
    public void ClearUseHangingNetPIDList()
    {
        if (mUseHangingNetPIDList2 != null)
        {
            mUseHangingNetPIDList2.Clear();
        }
    }

    /// <summary>
    /// 切換場景上來時，檢查是否需要改變練功姿勢
    /// </summary>
    /// <param name="cShowPosePlayer"></param>
    /// <param name="bOnlySetFNpcPose">是否只要為目標設定軌位</param>
    public void CheckAndStartHangingNetPose(CBasePlayer cShowPosePlayer, bool bOnlySetFNpcPose = true)
    {
        // Registers the player only. The visible pose arrives on the next once-a-second pass,
        // using Atk/MAtk 0 unless the player was already in the dictionary.
        if (cShowPosePlayer == null) 
        {
            return;
        }

        if (!cShowPosePlayer.mbUseHangingNet)
        {
            return;
        }

        StartHangingNetPose(cShowPosePlayer.ID, 0, 0, bOnlySetFNpcPose);
    }

    /// <summary>
    /// 改變為練功姿勢
    /// </summary>
    /// <param name="cplayer"></param>
    /// <param name="wAtk"></param>
    /// <param name="wMAtk"></param>
    /// <param name="bOnlySetFNpcPose"></param>
    private void ChangeToHangPose(CBasePlayer cplayer, ushort wAtk, ushort wMAtk, bool bOnlySetFNpcPose)
    {
        if (cplayer == null)
        {
            return;
        }
        
        // Pose choice is Magic when MAtk > Atk, otherwise Short. For example, Atk 120 with MAtk 80
        // gives Short, and equal values also give Short.
        E_Pose nPose = E_Pose.Short;
        // When true, the player's own role is left alone and only the companion NPC and mount are
        // adjusted.
        if (!bOnlySetFNpcPose)
        {
            if (cplayer.Role != null)
            {
                nPose = E_Pose.Short;
                if (wMAtk > wAtk)
                {
                    nPose = E_Pose.Magic;
                }
                // A riding player's pose is not forced, but the training label is still added.
                if (cplayer.Role.CurrPose != nPose && !cplayer.isRiding)
                {
                    cplayer.Role.NowForcePose = nPose;
                    cplayer.Role.SetPose(nPose);
                }

                // Removing before adding keeps the label and icon from piling up, since this runs
                // every second.
                DelOneObjOnHead(cplayer.Role);
                cplayer.Role.AddOneTextOnHead("Lab_HangingNet", cplayer.Role.gameObject, false);
                // The extra icon appears only over the local player while riding.
                if (cplayer.isRiding && cplayer.ID == WL.InGamePlayer.ID)
                {
                    cplayer.Role.AddOnePicOnHead("Pic_HangingNet", cplayer.Role.gameObject, false);
                }
                cplayer.Role.ModifyLabelPosOnHead();
            }
        }

        // The companion NPC's pose comes from its own stats. Its label is added only when the pose
        // actually changes, so it is not re-added every second.
        if (cplayer.GoFightNpc != null && cplayer.GoFightNpc.CurrentShowObj != null)
        {
            nPose = E_Pose.Short;
            if (cplayer.GoFightNpc.MAtk > cplayer.GoFightNpc.Atk)
            {
                nPose = E_Pose.Magic;
            }

            if (cplayer.GoFightNpc.CurrentShowObj.CurrPose != nPose)
            {
                cplayer.GoFightNpc.CurrentShowObj.NowForcePose = nPose;
                cplayer.GoFightNpc.CurrentShowObj.SetPose(nPose);
                cplayer.GoFightNpc.CurrentShowObj.AddOneTextOnHead("Lab_HangingNet", cplayer.GoFightNpc.CurrentShowObj.gameObject, false);
                cplayer.GoFightNpc.CurrentShowObj.ModifyLabelPosOnHead();
            }
        }

        // The mount loses its head label, turns to face the player's direction, and is forced to
        // Walk.
        if (cplayer.FHorse != null && cplayer.FHorse.CurrentShowObj != null)
        {
            DelOneObjOnHead(cplayer.FHorse.CurrentShowObj);
            if (cplayer.FHorse.CurrentShowObj.Direction != cplayer.Direction)
            {
                cplayer.FHorse.CurrentShowObj.Direction = cplayer.Direction;
            }

            nPose = E_Pose.Walk;
            cplayer.FHorse.CurrentShowObj.NowForcePose = nPose;
            cplayer.FHorse.CurrentShowObj.SetPose(nPose);
        }
        
    }

    /// <summary>
    /// 登出、選角時呼叫.初始
    /// </summary>
    public override void ResetOnLogout()
    {
        // Restores the same defaults as the field initialisers. m_CheckTime and the saved PK
        // status in PlayerPrefs are not touched.
        ClearUseHangingNetPIDList();

        mbyFormKind = CHangingNetManager.C_GetInfoKind1;
        mbyMaxDiffLV = 20;
        miDecDoolNum = 0;
        mwMins = 0;
        mwMins2 = 0;
        mwMins3 = 0;
        miExp = 0;
        miNpcExp = 0;
        mbOpenForm = false;
        mbyTargetNpcLV = 0;
        mbPlayerCanAddHangNetExp = false;
        mbNpcCanAddHangNetExp = false;
    }

    #region Receive Funcition
    /// <summary>
    /// 取得練功資料
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevGetInfo(string strPacket, ref int iPos) 
    {
        // Read order must match the server's field order, because each read moves iPos forward. A
        // mismatch shifts every later value.
        mbyFormKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        mbyMaxDiffLV = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        mwMins = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        mbPlayerCanAddHangNetExp = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        miExp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        mbNpcCanAddHangNetExp = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        miNpcExp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        miDecDoolNum = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        mwMins2 = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        mwMins3 = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        // The flag is set before calling OpenForm. If the scene is still loading, Update opens the
        // form later.
        mbOpenForm = true;

        // 練功狀態下，看完訊息案關閉
        WL.GameManager.EventManage.IsCanAskServerEvent = true;
        // Opens the form now when the scene is already ready.
        OpenForm();
    }

    /// <summary>
    /// 收到通知，開始練功
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevStartHangingNet(string strPacket, ref int iPos) 
    {
        // Carries the same PID/Atk/MAtk layout as the status packet.
        int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        ushort wAtk = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        ushort wMAtk = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);

        bool bShowMsg = true;
        // The trailing flag is optional and is read only if characters remain. An older, shorter
        // packet behaves as if the flag were true.
        if (iPos < strPacket.Length)
        {
            bShowMsg = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);
        }

        // Registration only succeeds when the player is found and in the local player's scene.
        // Otherwise nothing changes, but the message check below still runs.
        StartHangingNetPose(iPID, wAtk, wMAtk, false);

        // The start message is shown only to the player who started training.
        if (bShowMsg && 
            WL.InGamePlayer != null &&
            WL.InGamePlayer.ID == iPID)
        {
            WL.GameManager.FlyMsgManager.AddMsg("自动练功开始");
        }
    }

    /// <summary>
    /// 目前狀態
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevStatus(string strPacket, ref int iPos) 
    {
        // Same layout as the start packet plus a state flag. It turns training on or off without
        // showing any message.
        int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        ushort wAtk = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        ushort wMAtk = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos, 0);
        bool bUseHangingNet = CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos, 0);

        if (bUseHangingNet)
        {
            StartHangingNetPose(iPID, wAtk, wMAtk, false);    
        }
        else 
        {
            ReleaseHangingNetPose(iPID);
        }
    }

    /// <summary>
    /// 接收錯誤訊息
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevErrorMsg(string strPacket, ref int iPos)
    {
        // Each known kind shows one short message through the same form.
        byte byKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        switch (byKind)
        {
            case C_ErrorMsgKind_War:
                // 戰鬥中
                UIHandle.AC_shortMsgForm.showMsg("战斗中，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_Team:
                // 組隊
                UIHandle.AC_shortMsgForm.showMsg("组队中，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_Sport:
                // 小遊戲中
                UIHandle.AC_shortMsgForm.showMsg("小游戏中，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_UseTraffic:
                // 使用交通工具中
                UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_RidePet:
                // 騎乘寵物中
                UIHandle.AC_shortMsgForm.showMsg("骑乘宠物中，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_StandBlock:
                // 站位阻擋
                UIHandle.AC_shortMsgForm.showMsg("目前位置，不可自动练功", 1);
                break;
            case C_ErrorMsgKind_OverMaxDistance:
                // 超過距離
                UIHandle.AC_shortMsgForm.showMsg("距离木人桩太远，不能使用", 1);
                break;
        }

        // 錯誤訊息案確認完畢，不需長連此封包
        WL.GameManager.EventManage.IsCanAskServerEvent = true;
    }

    /// <summary>
    /// 打開挂機計時小UI
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevEventOpenFormMsg(string strPacket, ref int iPos)
    {
        // With no local player or role, the handler returns before reading the level byte. Nothing
        // else follows in the packet handling, so iPos does not matter afterwards.
        Cplayer Myplayer = WL.InGamePlayer;
        if (Myplayer == null)
            return;

        if (Myplayer.Role == null)
            return;

        // Movement stops before the confirmation appears. The dialog's confirm callback is
        // DoStartHangingNet, and cancel has no callback.
        Myplayer.Role.StopMove();

        mbyTargetNpcLV = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

        // The chosen level is kept in mbyTargetNpcLV and shown in the dialog text.
        UIHandle.WarningMsgForm.showMsg(DoStartHangingNet, null, String.Format("将使用[FF0000]LV{0:D}木人桩[FFFFFF]进行自动练功\n期间将无法进行其他操作\n离线后需有[F9F900]木人玩偶[FFFFFF]才可继续累积经验值\n(最高累积8小时)", mbyTargetNpcLV));
    }

    /// <summary>
    /// 打開自動練功計時UI
    /// </summary>
    private void DoStartHangingNet()
    {
        // Runs only when the dialog started by RevEventOpenFormMsg is confirmed. The start request
        // is sent even when the PK switch is already off.
        Cplayer Myplayer = WL.InGamePlayer;
        if (Myplayer == null)
            return;

        // 關闭系统工具蓝PK开关
        if(Flags.Systems != null && 
            Flags.Systems.GetSwitchFlagStatus(1) == 1)//1为PK
        {
            // 这么做的目的是关闭木人桩后，还原为进入时状态
            SaveSystemPKStatus((byte)Flags.Systems.GetSwitchFlagStatus(1), Myplayer.ID);// 1为PK

            // When the system form is visible, the switch is closed through it; otherwise the flag
            // is toggled directly.
            if (UIHandle.UI_SystemForm != null && UIHandle.UI_SystemForm.GetVisible())
            {
                UIHandle.UI_SystemForm.ClosePKSwitch();
            }
            else
            {
                Flags.Systems.SwitchPKFlag();
            }    
        }

        // 發送練功真正的歷程: 通知server，我要開始進行練功
        WL.GameManager.FConnect.SedMessage(105, 2, string.Empty);

        // 練功狀態下，看完訊息案關閉
        WL.GameManager.EventManage.IsCanAskServerEvent = true;
    }

    /// <summary>
    /// 回收解除練功狀態
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevReleaseHangingNet(string strPacket, ref int iPos) 
    {
        // An unknown PID ends the handler before any dictionary or pose change.
        int iPID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        CBasePlayer cplayer = WL.GameManager.HumManage.FindPlayer(iPID);

        if (cplayer == null)
        {
            return;
        }

        // Only the local player gets the release message and has the timer form closed.
        if (WL.InGamePlayer != null && WL.InGamePlayer.ID == iPID)
        {
            UIHandle.AC_shortMsgForm.showMsg("解除自动练功", 1);

            // 加入關閉計時視窗
            if (UIHandle.OutLineExerciseForm != null)
            {
                UIHandle.OutLineExerciseForm.DoDisappear();
            }
        }

        // ReleaseHangingNetPose removes the same key again. Removing a missing key just returns
        // false.
        mUseHangingNetPIDList2.Remove(iPID);
        ReleaseHangingNetPose(iPID);

        // 練功狀態下，看完訊息案關閉
        if (WL.InGamePlayer != null && 
            WL.InGamePlayer.mbyFightCount == 0 &&
            WL.InGamePlayer.ID == iPID)
        {
            // 戰鬥中就不可以開自動練功的視窗
            WL.GameManager.EventManage.IsCanAskServerEvent = true;
        }
    }

    /// <summary>
    /// 增加練功經驗值與次數
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevAddExpMsg(string strPacket, ref int iPos)
    {
        // 目標玩家自己獲得經驗值
        int iExp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // 目標玩家的木人樁獲得經驗值
        int iNpcExp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);

        // Both values are read before this check, so the packet is fully consumed even when the
        // handler stops early.
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null)
        {
            return;
        }

        // Normal training mode keeps no running totals, so the counters stay as RevGetInfo left
        // them.
        if (mbyFormKind == C_GetInfoKind2)
        {
            // 開普通練功模式: 不需特別記錄這兩個資料
            return;
        }

        // Each packet counts as one minute. For example, with mwMins 10, miExp 500 and miNpcExp
        // 200, a packet of 30 and 20 gives 11, 530 and 220.
        mwMins++;
        miExp += iExp;
        miNpcExp += iNpcExp;

        // The form refreshes only while it is active; otherwise the new totals show the next time
        // it opens.
        if (UIHandle.OutLineExerciseForm != null && UIHandle.OutLineExerciseForm.gameObject.activeSelf)
        {
            UIHandle.OutLineExerciseForm.SetShowInfo();
        }

        // Zero or negative gains show no message.
        if (iExp > 0)
        {
            UIHandle.AC_shortMsgForm.showMsg(String.Format("{0:S}获得{1:D} EXP", myPlayer.Name, iExp), 1);
        }
        // The NPC message needs both a companion NPC and a positive NPC gain.
        if (myPlayer.GoFightNpc != null)
        {
            if (iNpcExp > 0)
            {
                UIHandle.AC_shortMsgForm.showMsg(String.Format("{0:S}获得{1:D} EXP", myPlayer.GoFightNpc.Name, iNpcExp), 1);   
            }
        }
    }

    /// <summary>
    /// 是否可以傳送
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    private void RevUseTransfer(string strPacket, ref int iPos)
    {
        // Zero means no training scene has been visited, and only a message is shown.
        byte byTarPointNum = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        if (byTarPointNum == 0)
        {
            // 表示沒有造訪過
            UIHandle.AC_shortMsgForm.showMsg("您尚未造访任何木人桩所在场景，无法进行传送", 1);
        }
        else 
        {
            // The destination record supplies the map name and target level shown in the confirm
            // dialog. Confirming calls DoTransfer; refusing calls DoNoTransfer, which does
            // nothing.
            rOneTransferPointData rTarData = DataMgrs.TransferPointData.GetData(byTarPointNum);

            UIHandle.WarningMsgForm.showMsg(DoTransfer, DoNoTransfer, String.Format(String.Format("[F9F900]将传送到[FF0000]{0:G}LV{1:D}木人桩[F9F900]旁并进行自动练功\n是否确定？[FFFFFF]", rTarData.MapName, rTarData.TargetObjLv)));
        }
    }
    #endregion

    /// <summary>
    /// 使用道長器，自動練功木人樁傳送
    /// </summary>
    private void DoTransfer()
    {
        // Checks run in this order: training, battle, traffic tool, large transport. The first
        // failing check shows its message and stops the send.
        Cplayer Myplayer = WL.InGamePlayer;
        if (Myplayer == null) 
        {
            return;
        }

        if (Myplayer.mbUseHangingNet)
        {
            UIHandle.AC_shortMsgForm.showMsg("挂机中不可使用", 1);
            return;
        }

        if (Myplayer.War_Style != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 1);
            return;
        }

        if (Myplayer.isTrafficTool != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("使用交通工具中,不可使用", 1);
            return;
        }

        if (Myplayer.byTraOrgIdx != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 1);
            return;
        }

        // 開始進行傳送
        WL.GameManager.FConnect.SedMessage(105, 9, string.Empty);

        // The item form closes right after the request is sent, without waiting for a reply.
        if (UIHandle.UI_ItemForm != null)
        {
            UIHandle.UI_ItemForm.Disappear();
        }

        
    }

    /// <summary>
    /// 不使用道具
    /// </summary>
    private void DoNoTransfer()
    {

    }

    /// <summary>
    /// 刪除頭頂上的練功文字與圖示
    /// </summary>
    /// <param name="cBaseRoleAction"></param>
    private void DelOneObjOnHead(CBaseRoleAction cBaseRoleAction) 
    {
        // Both the label and the icon are looked up by fixed keys, their GameObjects destroyed,
        // and their entries removed.
        if (cBaseRoleAction == null) 
        {
            return;
        }

        bool bModify = false;

        UILabel testlabel = cBaseRoleAction.GetLabelOnHead("Lab_HangingNet");
        if (testlabel != null) 
        {
            g_Func.DestroyAndGC(testlabel.gameObject, false, false);
            cBaseRoleAction.DelOneTextOnHead("Lab_HangingNet");
            bModify = true;
        }

        UISprite testpic = cBaseRoleAction.GetPicOnHead("Pic_HangingNet");
        if (testpic != null)
        {
            g_Func.DestroyAndGC(testpic.gameObject, false, false);
            cBaseRoleAction.DelOnePicOnHead("Pic_HangingNet");
            bModify = true;
        }

        // Head positions are laid out again only when something was actually removed.
        if (bModify) 
        {
            cBaseRoleAction.ModifyLabelPosOnHead();
        }
    }

    /// <summary>
    /// 通知需要看到挂机玩家在練功姿勢
    /// </summary>
    private void StartHangingNetPose(int iPID, ushort wAtk, ushort wMAtk, bool bOnlySetFNpcPose = false) 
    {
        // A player is registered only when both players exist and share a scene.
        Cplayer myPlayer = WL.InGamePlayer;
        CBasePlayer cInfrontPlayer = WL.GameManager.HumManage.FindPlayer(iPID);

        if (cInfrontPlayer == null)
        {
            return;
        }
        
        if (myPlayer == null)
        {
            return;
        }

        // Players in another scene are skipped. CheckAndStartHangingNetPose can register them
        // again after a scene change.
        if (myPlayer.SceneNum != cInfrontPlayer.SceneNum)
        {
            return;
        }

        // The flag is set even if the PID is already registered, but the stored Atk/MAtk are not
        // updated then.
        cInfrontPlayer.mbUseHangingNet = true;

        rHangingNetPlayerInfo myPlayerInfo;
        if (!mUseHangingNetPIDList2.ContainsKey(iPID))
        {
            myPlayerInfo = new rHangingNetPlayerInfo();
            myPlayerInfo.iPID = iPID;
            myPlayerInfo.Atk = wAtk;
            myPlayerInfo.MAtk = wMAtk;
            mUseHangingNetPIDList2.Add(iPID, myPlayerInfo);
        }
    }

    /// <summary>
    /// 解除練功狀態
    /// </summary>
    /// <param name="iPID"></param>
    public void ReleaseHangingNetPose(int iPID)
    {
        // The entry is dropped first so the once-per-second pass cannot put the training pose back.
        mUseHangingNetPIDList2.Remove(iPID);
        // Stays 0 unless the released player is the local one.
        int iOldPKStatus = 0;
        CBasePlayer cplayer;
        Cplayer myPlayer = WL.InGamePlayer;
        cplayer = WL.GameManager.HumManage.FindPlayer(iPID);
        if (cplayer == null)
        {
            return;
        }

        if (myPlayer == null)
        {
            return;
        }

        if (cplayer != null)
        {
            cplayer.mbUseHangingNet = false;
            E_Pose nPose = E_Pose.Stand;
            // Returns to Stand when the player has arrived, or Walk while still moving.
            if (!cplayer.Arrive)
            {
                nPose = E_Pose.Walk;
            }

            // The forced pose is cleared only when no riding, traffic tool, gathering or fishing
            // state needs it. SetPose is called in every case.
            if (cplayer.Role != null)
            {
                // 將強制姿勢置換
                if (!cplayer.isRiding    &&
                    cplayer.isTrafficTool == 0 &&
                    !cplayer.isAutoGather  && 
                    !cplayer.isDoFishing)
                {
                    cplayer.Role.NowForcePose = E_Pose.None;
                }

                cplayer.Role.SetPose(nPose);

                DelOneObjOnHead(cplayer.Role);
            }

            // The companion NPC's forced pose is cleared and it returns to Stand or Walk based on
            // its own arrival.
            if (cplayer.GoFightNpc != null &&
                cplayer.GoFightNpc.CurrentShowObj != null)
            {
                // 將強制姿勢置換
                cplayer.GoFightNpc.CurrentShowObj.NowForcePose = E_Pose.None;
                nPose = E_Pose.Stand;
                if (!cplayer.GoFightNpc.CurrentShowObj.IsArrive)
                {
                    nPose = E_Pose.Walk;
                }
                // 解除時，播放戰鬥待機姿勢
                cplayer.GoFightNpc.CurrentShowObj.SetPose(nPose);
                DelOneObjOnHead(cplayer.GoFightNpc.CurrentShowObj);
            }

            // The mount only loses its forced pose; no new pose is set here.
            if (cplayer.FHorse != null &&
                cplayer.FHorse.CurrentShowObj != null)
            {
                cplayer.FHorse.CurrentShowObj.NowForcePose = E_Pose.None;
            }

            // Restoring follows this pattern: 1 saved at start with the flag now at 2 reads back
            // 1, saves 0, then toggles the switch back. Saving 0 first means a second release
            // reads 0 and does not toggle again.
            if (myPlayer.ID == cplayer.ID)
            {
                // 恢復:戰鬥開關鈕
                // 恢復成主程式登入時的狀態
                iOldPKStatus = GetSystemPKStatus(cplayer.ID);

                // 儲存PK模式
                SaveSystemPKStatus(0, cplayer.ID);

                // 這段要放在SaveSystemPKStatus後面，
                // SwitchPKFlag裡面會呼叫CHangingNetManager.SaveSystemPKStatus()，
                // 而此時的PK模式必須相反
                if (iOldPKStatus == 1 &&
                    Flags.Systems != null &&
                    Flags.Systems.GetSwitchFlagStatus(1) == 2)//1为PK
                {
                    if (UIHandle.UI_SystemForm != null && UIHandle.UI_SystemForm.GetVisible())
                    {
                        UIHandle.UI_SystemForm.OpenPKSwitch();
                    }
                    else
                    {
                        Flags.Systems.SwitchPKFlag();
                    }    
                }
            }

        }
    }

    /// <summary>
    /// 儲存練功額外離線後的系統PK開關
    /// </summary>
    /// <param name="byPKSwitchFlag"></param>
    private void SaveSystemPKStatus(byte byPKSwitchFlag, int iPID) 
    {
        // Writes only for the local player. For PID 1234 the key is "Hanging_1234_PKStatuc".
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null)
        {
            return;
        }

        if (myPlayer.ID != iPID) 
        {
            return;
        }

        PlayerPrefs.SetInt(String.Format(C_HangingPKStatus, iPID), byPKSwitchFlag);
        // Save flushes PlayerPrefs so the value survives a restart.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 取得練功額外離線後的系統PK開關
    /// </summary>
    /// <param name="iPID"></param>
    /// <returns></returns>
    public int GetSystemPKStatus(int iPID) 
    {
        // Returns 0 for other players, a missing local player, or a missing key, which means no
        // restore.
        int iResult = 0;
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null)
        {
            return iResult;
        }

        if (myPlayer.ID != iPID)
        {
            return iResult;
        }

        iResult = PlayerPrefs.GetInt(String.Format(C_HangingPKStatus, iPID), 0);

        return iResult;
    }

    #region 向GS發送散包: 起始 

    /// <summary>
    /// 使用木人桩玩偶，開始自動練功
    /// </summary>
    /// <param name="byThingIdx"></param>
    public void C_GSSendUseWoodManItem(byte byThingIdx)
    {
        // Each failing check shows a message and returns. The slot and item checks after that
        // return silently.
        Cplayer myPlayer = WL.InGamePlayer;
        if (myPlayer == null)
        {
            return;
        }

        if (myPlayer.mbUseHangingNet)
        {
            UIHandle.AC_shortMsgForm.showMsg("挂机中不可使用", 1);
            return;
        }

        if (myPlayer.War_Style != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 1);
            return;
        }

        if (myPlayer.isTrafficTool != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("使用交通工具中,不可使用", 1);
            return;
        }

        if (myPlayer.byTraOrgIdx != 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("请先离开大型交通工具", 1);
            return;
        }

        // Slot 0 and slots above 50 are rejected before Thing is indexed.
        if (byThingIdx == 0 || byThingIdx > 50)
        {
            return;
        }

        if (myPlayer.Thing[byThingIdx].ID == 0)
        {
            return;
        }

        if (myPlayer.Thing[byThingIdx].Quant == 0)
        {
            return;
        }

        // The item must be a kung doll according to ItemData.
        if (!DataMgrs.ItemData.IsKungDoll(myPlayer.Thing[byThingIdx].ID))
        {
            return;
        }

        // The slot index is encoded with ByteToChar as the request body.
        string strPacket = CBaseConnect.ByteToChar(byThingIdx);
        WL.GameManager.FConnect.SedMessage(105, 10, strPacket);
    }

    /// <summary>
    /// 送出解除練功狀態
    /// </summary>
    public void C_GSSendReleaseHangingNet()
    {
        // Local state is unchanged until the server answers with a release packet of kind 3.
        WL.GameManager.FConnect.SedMessage(105, 3, string.Empty);
    }

    #endregion

    #region 向GS發送散包: 結束
    #endregion

}
