/*
 * Holds the game's on/off switches in one byte array indexed by EFlags, where each switch normally
 * holds 1 or 2 and a toggle swaps the two. Awake fills the audio, camp, name and player-visibility
 * switches from PlayerPrefs or defaults. OnLoginLoadCampActiveStatus then replaces the camp switch
 * with the value saved for the logged-in character. The PK, join-fight, trade and team switches
 * come from the server through RevServerFlag and are sent back when toggled. Other toggles save to
 * PlayerPrefs and refresh audio, UI or other players.
 */
using UnityEngine;
using System;
using Game.Connect;
using Game.Logic;

public class CSystemFlagManager : MonoBehaviour
{
    /// <summary>
    /// Public, unlike the other keys, so code outside this class can read the same saved
    /// player-visibility value.
    /// </summary>
    public const string C_OthersPlayerFlagSaveKey = "WLOthersPlayerFlag";

    private const string C_AudioSEBFlagSaveKey = "WLAudioSEBFlag";
    private const string C_AudioBGMFlagSavekey = "WLAudioBGMFlag";
    private const string C_AudioVoiceFlagSavekey = "WLAudioVoiceFlag";
    /// <summary>
    /// Formatted with the in-game player's ID, so each character on this device keeps its own camp
    /// switch.
    /// </summary>
    private const string C_Key_CampActiveStatus = "SaveCampActiveStatus{0:D}";        //主角营地状态保存（用来在退出游戏再进之后如果启用保存的话依然保持启用状态）
    private const string C_OthersNameFlagSaveKey = "WLOthersNameFlag";

    //1:功能屏蔽 2:功能开启
    public byte[] SwitchFlagAry = new byte[15];

    /// <summary>
    /// Only the BGM, UI sound and voice defaults need nothing but PlayerPrefs, so they can load
    /// before any player exists; the camp value set here is a placeholder until login.
    /// </summary>
    void Awake()
    {
        InitBGMFlagStatus();
        InitSEBFlagStatus();
        InitVoiceFlagStatus();
        InitCampActiveFlagStatus();
        InitOthersNameFlagStatus();
        InitOthersPlayerFlagStatus();
    }


    //账户登录之后加载记录的营地状态
    public void OnLoginLoadCampActiveStatus()
    {
        Cplayer inGamePlayer = WL.InGamePlayer;
        if (null == inGamePlayer)
        {
            return;
        }
        // Key written by SwitchCampActiveStatus; with no in-game player nothing is loaded and the
        // Awake default stays.
        string campActiveStatusSaveKey = string.Format(C_Key_CampActiveStatus, inGamePlayer.ID);

        if (PlayerPrefs.HasKey(campActiveStatusSaveKey))
        {
            SwitchFlagAry[(int)EFlags.CampActive] = (byte)PlayerPrefs.GetInt(campActiveStatusSaveKey);
        }
        else//default: true;
        {
            SwitchFlagAry[(int)EFlags.CampActive] = 1;
        }
    }


    //点击对应按钮(比如设置面板点击pk/joinFight/trade)
    public void SetSwitchBtnPicAndFlag(int idx, byte bFlag)
    {
        // Valid indexes are 1 to 14 (EFlags.None up to OthersPlayer); index 0 and anything above
        // are ignored, which also keeps writes inside the 15-byte array.
        if (idx <= 0 || idx > ((int)EFlags.OthersPlayer))
            return;

        SwitchFlagAry[idx] = bFlag;
    }

    public byte GetSwitchFlagStatus(int idx)
    {
        byte flag = 0;

        // Indexes outside 1 to 14 return 0, a value no switch uses, so callers can tell it from a
        // real 1 or 2.
        if (idx <= 0 || idx > ((int)EFlags.OthersPlayer))
            return flag;

        return SwitchFlagAry[idx];
    }

    //pk/joinfight/trade/team
    public void RevServerFlag(string strPacket, ref int iPos)
    {
        // The server sends five bytes in a fixed order: PK, join fight, trade, team, then one more
        // byte.
        byte flag = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SwitchFlagAry[(int)EFlags.PKFlag] = flag;
		
		flag = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SwitchFlagAry[(int)EFlags.JoinFightFlag] = flag;
		
		flag = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SwitchFlagAry[(int)EFlags.TradeFlag] = flag;
        
        flag = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        SwitchFlagAry[(int)EFlags.TeamFlag] = flag;

        // This fifth byte is read only to move iPos past it; its value is not stored.
        flag = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);//预留 后续处理

        Cplayer inGamePlayer = WL.InGamePlayer;
        if (null != inGamePlayer)
        {
            // Runs after all four server switches are stored, so the PK state it restores sees the
            // new PK value.
            Flags.AutoPlay.RecoverPKStatus(inGamePlayer.ID);
        }
    }

    public byte SwitchPKFlag()
    {
        SwitchFlag((int)EFlags.PKFlag);

        // Sub-code 1 in the UPDATE_PK message marks the PK switch; the new byte goes as a
        // one-character string.
        WL.GameManager.FConnect.SedMessage((byte)(E_GameMessage.UPDATE_PK ), (byte)1, (char)SwitchFlagAry[(int)EFlags.PKFlag] + "");

        return SwitchFlagAry[(int)EFlags.PKFlag];
    }

    public void SwitchJoinFightFlag()
    {
        SwitchFlag((int)EFlags.JoinFightFlag);

        // Sub-code 2 marks join fight.
        WL.GameManager.FConnect.SedMessage((byte)(E_GameMessage.UPDATE_PK), (byte)2, (char)SwitchFlagAry[(int)EFlags.JoinFightFlag] + "");
    }

	public void SwitchTradeFlag()
    {
        SwitchFlag((int)EFlags.TradeFlag);

        // Sub-code 4 marks trade.
        WL.GameManager.FConnect.SedMessage((byte)(E_GameMessage.UPDATE_PK), (byte)4, (char)SwitchFlagAry[(int)EFlags.TradeFlag] + "");
    }

    //程序启动加载BGM状态
    private void InitBGMFlagStatus()
    {
        //BGM off/on
        if (PlayerPrefs.HasKey(C_AudioBGMFlagSavekey))
        {
            SwitchFlagAry[(int)EFlags.BGMFlag] = (byte)PlayerPrefs.GetInt(C_AudioBGMFlagSavekey);
        }
        else
        {
            SwitchFlagAry[(int)EFlags.BGMFlag] = 1;
        }
    }

    public void SwitchBGMFlag()
    {
        SwitchFlag((int)EFlags.BGMFlag);


        // The audio manager may not exist yet, so the toggle and save still happen without it.
        if (null != WL.GameManager.AudioManage)
        {
            WL.GameManager.AudioManage.RefreshBGMSwitch();
        }

        // Saved right after the toggle, so the choice survives even if OnDestroy never runs.
        PlayerPrefs.SetInt(C_AudioBGMFlagSavekey, SwitchFlagAry[(int)EFlags.BGMFlag]);
    }

    //程序启动加载音效UI状态
    private void InitSEBFlagStatus()
    {
        if (PlayerPrefs.HasKey(C_AudioSEBFlagSaveKey))
        {
            byte flag = (byte)PlayerPrefs.GetInt(C_AudioSEBFlagSaveKey);
            SwitchFlagAry[(int)EFlags.UISound] = flag;
        }
        else
        {
            SwitchFlagAry[(int)EFlags.UISound] = 1;
        }
        // UI sounds can play only when this switch is 1.
        NGUITools.gCanPlayUISoundsFlag = SwitchFlagAry[(int)EFlags.UISound] == 1;
    }

    public void SwitchSEBFlag()
    {
        SwitchFlag((int)EFlags.UISound);

        if (null != WL.GameManager.AudioManage)
        {
            WL.GameManager.AudioManage.RefreshSEBSwitch();
        }

        PlayerPrefs.SetInt(C_AudioSEBFlagSaveKey, SwitchFlagAry[(int)EFlags.UISound]);
    }


    //程序启动加载语音状态
    private void InitVoiceFlagStatus()
    {
        //语音 off/on
        if (PlayerPrefs.HasKey(C_AudioVoiceFlagSavekey))
        {

            SwitchFlagAry[(int)EFlags.VoiceSound] = (byte)PlayerPrefs.GetInt(C_AudioVoiceFlagSavekey);

        }
        else
        {
            // Voice defaults to 2, unlike BGM and UI sound, which default to 1.
            SwitchFlagAry[(int)EFlags.VoiceSound] = 2;
        }
    }

    //营地状态与使用量UI默认值
    private void InitCampActiveFlagStatus()
    {
        // Neither value is read from PlayerPrefs here; the camp value is replaced at login, and
        // the quantity-UI value starts at 1 on each launch.
        SwitchFlagAry[(int)EFlags.CampActive] = 1;
        SwitchFlagAry[(int)EFlags.UseQuantnUI] = 1;
    }


    //是否显示其它玩家名字
    private void InitOthersNameFlagStatus()
    {
        if (PlayerPrefs.HasKey(C_OthersNameFlagSaveKey))
        {
            SwitchFlagAry[(int)EFlags.OthersName] = (byte)PlayerPrefs.GetInt(C_OthersNameFlagSaveKey);
        }
        else
        {
            SwitchFlagAry[(int)EFlags.OthersName] = 2;
        }
    }

    //加载所有玩家 or 屏蔽部分玩家
    private void InitOthersPlayerFlagStatus()
    {
        if (PlayerPrefs.HasKey(C_OthersPlayerFlagSaveKey))
        {
            SwitchFlagAry[(int)EFlags.OthersPlayer] = (byte)PlayerPrefs.GetInt(C_OthersPlayerFlagSaveKey);
        }
        else
        {//default: 加载所有玩家
            SwitchFlagAry[(int)EFlags.OthersPlayer] = 1;
        }
    }


    public void SwitchUseQuantUIFlag()
    {
        SwitchFlag((int)EFlags.UseQuantnUI);
        if (Game.Logic.UIHandle.UI_ThrowOrDropNumForm != null)
        {
            Game.Logic.UIHandle.UI_ThrowOrDropNumForm.TriggerAllCheckedBox();
        }
    }

    /// <summary>
    /// 切换是否显示其它玩家名字
    /// </summary>
    public void SwitchOthersNameFlag()
    {
        SwitchFlag((int)EFlags.OthersName);

        // Saved before refreshing other players, so the value on disk matches the one
        // ShowOthersName reads.
        PlayerPrefs.SetInt(C_OthersNameFlagSaveKey, SwitchFlagAry[(int)EFlags.OthersName]);

        foreach (COtherPlayer cOther in WL.GameManager.HumManage.OtherPlayers.Values)
        {
            // Skips entries whose player or role object is missing or destroyed.
            if (cOther && cOther.Role) cOther.Role.SetNameShow(ShowOthersName);
        }
    }

    /// <summary>
    /// 其它玩家名字是否显示 (2: 屏蔽, 同 COtherPlayer 的浮动名字)
    /// </summary>
    public static bool ShowOthersName
    {
        // With no manager available names are shown; otherwise they are hidden only when the
        // switch is 2.
        get { return Flags.Systems == null || Flags.Systems.SwitchFlagAry[(int)EFlags.OthersName] != 2; }
    }

    public void SwitchOthersPlayerFlag()
    {
        SwitchFlag((int)EFlags.OthersPlayer);

        PlayerPrefs.SetInt(C_OthersPlayerFlagSaveKey, SwitchFlagAry[(int)EFlags.OthersPlayer]);

        // Reads back the value just saved: 1 adds all other players to the scene, and any other
        // value removes those no longer needed.
        if (1 == PlayerPrefs.GetInt(C_OthersPlayerFlagSaveKey))
        {
            WL.GameManager.deveShowAllOtherPlayers = true;
            WL.GameManager.HumManage.AddOtherPlayersAllToScene();
        }
        else
        {
            WL.GameManager.deveShowAllOtherPlayers = false;
            WL.GameManager.HumManage.DestroyNoNeedOtherPlayer();
        }
    }

	public byte SwitchTeamFlag()
    {
        SwitchFlag((int)EFlags.TeamFlag);

        // Sub-code 5 marks team; the new value is also returned to the caller.
        WL.GameManager.FConnect.SedMessage((byte)(E_GameMessage.UPDATE_PK), (byte)5, (char)SwitchFlagAry[(int)EFlags.TeamFlag] + "");

        return SwitchFlagAry[(int)EFlags.TeamFlag];
    }

    //本地营地状态保存
    public void SwitchCampActiveStatus()
    {
        SwitchFlag((int)EFlags.CampActive);

        //Local
        Cplayer inGamePlayer = WL.InGamePlayer;
        // Without an in-game player the toggle changes memory only and is not saved.
        if (null != inGamePlayer)
        {
            string campActiveStatusSaveKey = string.Format(C_Key_CampActiveStatus, inGamePlayer.ID);
            PlayerPrefs.SetInt(campActiveStatusSaveKey, SwitchFlagAry[(int)EFlags.CampActive]);
        }
    }

    /// <summary>
    /// Swaps 1 and 2, and leaves any other value (such as an unset 0) unchanged; for example 1
    /// becomes 2 and 2 becomes 1.
    /// </summary>
    private void SwitchFlag(int iFlagIdx)
    {
        byte flag = SwitchFlagAry[iFlagIdx];
        if (flag == 1)
            flag = 2;
        else if (flag == 2)
            flag = 1;

        SwitchFlagAry[iFlagIdx] = flag;
    }

    void OnDestroy()
    {

        PlayerPrefs.SetInt(C_AudioSEBFlagSaveKey, SwitchFlagAry[(int)EFlags.UISound]);
        PlayerPrefs.SetInt(C_AudioBGMFlagSavekey, SwitchFlagAry[(int)EFlags.BGMFlag]);
        // Voice is saved only here, since no method in this class toggles it.
        PlayerPrefs.SetInt(C_AudioVoiceFlagSavekey, SwitchFlagAry[(int)EFlags.VoiceSound]);
    }
}
