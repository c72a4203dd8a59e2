/*
 * Runs the in-game auto-play mode: while IsWorking is true and no fight is in progress, Update
 * polls each frame to use food when HP or SP falls below a threshold, send a return request after
 * too many deaths or when food runs out, walk a looping path around an anchor point, and drop
 * configured items. Settings live in a flag array plus range, percent, limit, repair-tool,
 * throw-ID and advanced-setting fields, which Save joins into one comma-separated string kept in
 * PlayerPrefs per player ID and which Load parses back in the same order. Per-session guards
 * (IsSendEat, FisSendAutoGoBack, mbIsHandleThrow, the death counters) stop repeated requests and
 * are cleared by DoResetWorking each time IsWorking turns on. Eat thresholds are only derived from
 * the percents when RefreshEatCheckValue runs, so it must be called after the player's maxima are
 * known. Switching auto walk on or off also saves and restores the system PK switch under a
 * separate PlayerPrefs key.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Data;
using Game.Connect;
using Game.Utility;
using Game.Type;
using Game.Logic;
using Object = UnityEngine.Object;

/// <summary>
/// ResetOnLogout from the base class routes into Reset, so logging out clears every setting and
/// stops auto-play.
/// </summary>
public class CAutoPlayManager : CBaseManage
{
	private int m_iAutoPlayThingIndex = 0;
	public int AutoPlayIdx {
		get { return m_iAutoPlayThingIndex; }
		set { m_iAutoPlayThingIndex = value; }
	}

	/// <summary>
	/// One fight action as three comma-separated tokens: hotkey kind, ID and target type, in that
	/// order.
	/// </summary>
	public struct RAutoFightDo
	{
		private Game.Type.E_HotKeyKind Kind;
		private	Int32	ID;
		private	E_TargetType	TarType;
		/// <summary>
		/// Consumes the first three tokens from the front of strSave, so the caller's string is
		/// left at the next unread token; a missing or unparsable token becomes 0.
		/// </summary>
		public RAutoFightDo(ref string strSave) {
			Kind = (Game.Type.E_HotKeyKind)(Byte)GetStrToVal<Byte>(ref strSave);
			ID = (Int32)GetStrToVal<Int32>(ref strSave);
			TarType = (E_TargetType)(Byte)GetStrToVal<Byte>(ref strSave);
		}
		/// <summary>
		/// Writes the same three values in the order the constructor reads them, without a trailing
		/// separator.
		/// </summary>
		public string ToSaveStr() {
			return (((Byte)Kind).ToString() + "," +
					ID.ToString() + "," +
					((Byte)TarType).ToString());
		}
	};
	private enum E_FightFlags : int
	{
		None = 0,
		Skills = 1,
		Rounds = 2,
		HPLess = 3,
		SPLess = 4,
		SideDied = 5,
		Max = 5,
	}
	/// <summary>
	/// Equals 5, the highest flag value, because Max shares its value with SideDied.
	/// </summary>
	private const int C_FightFlagNum = (int)E_FightFlags.Max;
	private const int C_FlagAutoUseSkill = 1;
	private const int C_FlagRoundDo = 2;
	private const int C_FlagHpLess = 3;
	private const int C_FlagSpLess = 4;

	private const int C_FlagSideDied = 5;

	/// <summary>
	/// Index 0 of m_AdvSettingInfoList is never filled, so arrays sized with this constant have
	/// C_AdvSettingInfoNum + 1 slots.
	/// </summary>
	public const byte C_AdvSettingInfoNum = 2; // setting info begin from 1
    public const byte C_MaxTryReloginCount = 10;
    private const int C_AFDoNum_Skills = 2;
    private const int C_AFDoNum_Rounds = 3;
	enum E_TargetType : byte {
		None = 0,
		Side_Enemy,
		Side_Self,
		Player,
		FNpc,
	};
    public enum E_AutoPlayReloginState : int
    {
        None = 0,
        Login = 1,
    };
    private bool m_bIsWorking = false;
    private bool m_bIsSendEat = false;
    private bool m_bBaseAutoLogin = false;
    /// <summary>
    /// Indexed by E_AutoFlags; slot 0 (None) is skipped by Reset and by the save and load loops.
    /// </summary>
    private bool[] m_bBaseAutoFlag = new bool[(int)Game.Type.E_AutoFlags.Max + 1];
    private int m_iEatGridStart = 1;
    private int m_iEatGridEnd = 50;
    /// <summary>
    /// Indexed by E_StateCheckKind; the four non-zero slots hold the HP and SP percents for the
    /// player and the follower.
    /// </summary>
    private byte[] m_byCheckPercentAry = new Byte[] { 0, 50, 50, 50, 50 };
    private int m_iDiedCount_Player = 0;
    private int m_iPlayerDieLimit = 3;
    private int m_iDiedCount_Npc = 0;
    private int m_iFNpcDieLimit = 3;
    private ushort[] m_RepairTools = new ushort[(int)Game.Type.E_Equip.Ring + 1];
    private ushort[] m_ThrowIDList = new ushort[(int)Game.Type.E_AddiKind.Max];
    private bool m_bFisSendAutoGoBack = false;

    private const int C_SaveVer = 2;
    private int FCurrSaveVer = 0;
    private const string C_SaveKeyFmt = "WLF_AutoPlay_{0:G}";
    public const string C_SaveSplit = ",";
    private string FMySaveStr = string.Empty;

    /// <summary>
    /// Absolute HP or SP values derived from m_byCheckPercentAry; they stay 0 until
    /// RefreshEatCheckValue fills them, and a 0 threshold never triggers eating because the current
    /// value is compared with &gt;=.
    /// </summary>
    private int[] m_iPercentToValueAry = new int[(int)Game.Type.E_StateCheckKind.Max + 1];

    private bool m_bIsHandleThrow = false;

    private Vector3 mBeeMapPos = Vector3.zero;
    /// <summary>
    /// Position in gConst.BeePath; UpdateBee cycles it through 1..Length-1 and never uses entry 0.
    /// </summary>
    private int BeeWalkIndex = 0;

    private rAdvSettingInfo[] m_AdvSettingInfoList = new rAdvSettingInfo[C_AdvSettingInfoNum + 1];

    private bool m_bIsRelogin = false;
    private byte m_byReloginCount = 0;
    private E_AutoPlayReloginState m_EAutoPlayReloginState = E_AutoPlayReloginState.None;
    private CUI_Login.E_SelectLR m_ESelectLR;
    private string m_Account = string.Empty;
    private string m_Password = string.Empty;

    public bool IsWorking
    {
        get { return m_bIsWorking; }
        set
        {
            // Side effects run only on a real change, so assigning the same value twice does not
            // reset counters or refresh the UI again.
            if (m_bIsWorking != value)
            {
                m_bIsWorking = value;

                // Turning auto-play off also clears the fight screen's own auto-fight switch.
                if (!m_bIsWorking && CFightUI.Instance != null)
                {
                    CFightUI.Instance.IsAutoFight = false;
                }
                
                if (!WL.IsFighting)
                {
                    if (Game.Logic.UIHandle.MainForm != null)
                        Game.Logic.UIHandle.MainForm.OnAutoSpriteStateChange();
                }

                if (CFightUI.Instance != null && CFightUI.Instance.FightStausUI != null)
                    CFightUI.Instance.FightStausUI.RefreshAutoPlay();

                // Starting a session clears the death counters and the eat, return and throw
                // guards so each check can fire again.
                if (m_bIsWorking)
                    DoResetWorking();
            }
        }
    }
	public bool mbIsHandleThrow
	{
		get { return m_bIsHandleThrow; }
		set { m_bIsHandleThrow = value; }
	}
    public bool IsSendEat
    {
        get { return m_bIsSendEat; }
        set { m_bIsSendEat = value; }
    }
    public int PlayerDieCnt
    {
        get { return m_iDiedCount_Player; }
        set { m_iDiedCount_Player = value; }
    }
    public int FNpcDieCnt
    {
        get { return m_iDiedCount_Npc; }
        set { m_iDiedCount_Npc = value; }
    }
    public bool[] BaseFlags
    {
        get { return m_bBaseAutoFlag; }
    }
    public bool IsAutoFight
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.Fight]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.Fight] = value; }
    }
    public bool IsAutoWalk
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.Walk]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.Walk] = value; }
    }
    public bool IsAutoEat
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.EndFightEat]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.EndFightEat] = value; }
    }
    /// <summary>
    /// The setter clamps to 1..WLConst.cthingMax; for example 0 becomes 1 and any value above
    /// cthingMax becomes cthingMax.
    /// </summary>
    public int EatIdxStart
    {
        get { return m_iEatGridStart; }
        set
        {
            m_iEatGridStart = value;
            if (m_iEatGridStart <= 0)
                m_iEatGridStart = 1;
            if (m_iEatGridStart > WLConst.cthingMax)
                m_iEatGridStart = WLConst.cthingMax;
        }
    }
    /// <summary>
    /// Stored as given; UpdateAutoEat swaps the pair when it is below EatIdxStart, and FindFoodIdx
    /// rejects any range ending above cthingMax.
    /// </summary>
    public int EatIdxEnd
    {
        get { return m_iEatGridEnd; }
        set
        {
            m_iEatGridEnd = value;
        }
    }
    public byte EatPerHp_PPL
    {
        get { return m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerHP]; }
        set
        {
            // The threshold is recomputed only when the percent really changes.
            if (m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerHP] != value)
            {
                m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerHP] = value;
                RefreshEatCheckValue(E_StateCheckKind.PlayerHP);
            }
        }
    }
    public byte EatPerSp_PPL
    {
        get { return m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerSP]; }
        set
        {
            if (m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerSP] != value)
            {
                m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.PlayerSP] = value;
                RefreshEatCheckValue(E_StateCheckKind.PlayerSP);
            }
        }
    }
    public byte EatPerHp_Npc
    {
        get { return m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcHP]; }
        set
        {
            if (m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcHP] != value)
            {
                m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcHP] = value;
                RefreshEatCheckValue(E_StateCheckKind.FNpcHP);
            }
        }
    }
    public byte EatPerSp_Npc
    {
        get { return m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcSP]; }
        set
        {
            if (m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcSP] != value)
            {
                m_byCheckPercentAry[(int)Game.Type.E_StateCheckKind.FNpcSP] = value;
                RefreshEatCheckValue(E_StateCheckKind.FNpcSP);
            }
        }
    }
    public bool IsNoFoodLeave
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.NoneFoodLeave]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.NoneFoodLeave] = value; }
    }

    public bool IsCheckDie_Player
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.PlayerDieLimit]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.PlayerDieLimit] = value; }
    }
    public int MaxPlayerDie
    {
        get { return m_iPlayerDieLimit; }
        set { m_iPlayerDieLimit = value; }
    }
    public bool IsCheckDie_FNpc
    {
        get { return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.FNpcDieLimit]; }
        set { m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.FNpcDieLimit] = value; }
    }

    public int MaxFNpcDie
    {
        get { return m_iFNpcDieLimit; }
        set { m_iFNpcDieLimit = value; }
    }
    public bool IsRemoveBrokenEquip
    {
        get
        {
            return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.RemBrokenEquip];
        }
        set
        {
            m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.RemBrokenEquip] = value;
        }
    }
    public bool FisSendAutoGoBack
    {
        get { return m_bFisSendAutoGoBack; }
        set { m_bFisSendAutoGoBack = value; }
    }

    public bool IsAutoRepair
    {
        get
        {
            return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.AutoRepair];
        }
        set
        {
            m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.AutoRepair] = value;
        }
    }

    public bool IsAutoThrow
    {
        get
        {
            return m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.AutoThrow];
        }
        set
        {
            m_bBaseAutoFlag[(int)Game.Type.E_AutoFlags.AutoThrow] = value;
        }
    }
    public bool mbIsRelogin
    {
        get { return m_bIsRelogin; }
        set { m_bIsRelogin = value; }
    }
    public byte mbyReloginCount
    {
        get { return m_byReloginCount; }
        set { m_byReloginCount = value; }
    }
    public E_AutoPlayReloginState mEAutoPlayReloginState
    {
        get { return m_EAutoPlayReloginState; }
        set { m_EAutoPlayReloginState = value; }
    }
    public string mAccount
    {
        get { return m_Account; }
        set { m_Account = value; }
    }
    public string mPassword
    {
        get { return m_Password; }
        set { m_Password = value; }
    }
    public CUI_Login.E_SelectLR mESelectLR
    {
        get { return m_ESelectLR; }
        set { m_ESelectLR = value; }
    }
	/// <summary>
	/// Pops the next C_SaveSplit-separated token from strSrc and parses it as T (Int32, Byte,
	/// UInt16 or Boolean); an empty token, a failed parse or any other T yields default(T). The
	/// result is boxed, so callers cast it back to exactly T before any further conversion.
	/// </summary>
	public static object GetStrToVal<T> (ref string strSrc) {
		T tVal = default(T);
		string strCur = g_Func.CutStrBeforeKey(ref strSrc, C_SaveSplit);
		if (string.IsNullOrEmpty(strCur)) {
			return tVal;
		}
		if (typeof(T) == typeof(Int32)){
			Int32 iVal = 0;
			if (Int32.TryParse(strCur, out iVal)) {
				return iVal;
			}
		}else if (typeof(T) == typeof(Byte)) {
			Byte byVal = 0;
			if (Byte.TryParse(strCur, out byVal)) {
				return byVal;
			}
		}else if (typeof(T) == typeof(UInt16)) {
			UInt16 uiVal = 0;
			if (UInt16.TryParse(strCur, out uiVal)) {
				return uiVal;
			}
		}else if (typeof(T) == typeof(Boolean)) {
			Boolean	bVal = false;
			if (Boolean.TryParse(strCur, out bVal)) {
				return bVal;
			}
		}

		return tVal;
	}
	private void Awake()
    {
        // Only indices 1..C_AdvSettingInfoNum are created; the save, load and reset loops use the
        // same range.
        for (int i = 1; i <= C_AdvSettingInfoNum; ++i)
        {
            m_AdvSettingInfoList[i] = new rAdvSettingInfo();
            m_AdvSettingInfoList[i].Init();
        }
    }
    private void Update()
    {
        // All automatic actions run only between fights; during a fight nothing here acts.
        if (!IsWorking)
            return;

        if (!WL.IsFighting)
        {
            UpdateAutoEat();

            UpdateAutoReturn_DieCnt();

            UpdateAutoRemoveBrokenEquip();

            UpdateBee();

			UpdateThrow();
        }
    }
    /// <summary>
    /// Returns the first usable slot in iGMin..iGMax holding an item for the given attribute, or 0
    /// when none is found or the input is invalid; slot 0 is never returned, so 0 can mean "not
    /// found".
    /// </summary>
    private byte FindFoodIdx(int iGMin, int iGMax, E_AttrKind eAttr)
    {
        byte byRt = 0;

        // Only HP and SP are supported; any other attribute returns 0 at once.
        if ( eAttr != E_AttrKind.Hp && eAttr != E_AttrKind.Sp)
            return 0;

        if (iGMin <= 0 || iGMax > WLConst.cthingMax )
            return 0;

        Cplayer objPl = WL.InGamePlayer;
        if (objPl == null)
            return 0;

        for (int i = iGMin; i <= iGMax; ++i )
        {
            // A slot is skipped when it is empty, has no quantity, holds a battle item, is
            // client-locked or is not idle.
            if (objPl.Thing[i].ID <= 0)
                continue;
            if (objPl.Thing[i].Quant <= 0)
                continue;

            if (DataMgrs.ItemData.IsBattleItem(objPl.Thing[i].ID))
                continue;

            if (WL.GameManager.ThingManage.IsClientLockCheck(i, false, 0) != 0)
                continue;

            if (!WL.GameManager.ThingManage.ThingIsIdle(i))
                continue;

            // IsMagicBottle's result is compared with 1 for Hp or 2 for Sp; the value 3 or 4
            // qualifies only while EMagicBottleSaveNum at index 1 or 2 is above 0.
            byte byHpInBottle = (byte)((eAttr == E_AttrKind.Hp) ?  1 : 2);
            byte byTempPrecentInBottle  = (byte)((eAttr == E_AttrKind.Hp) ? 3 : 4);
            byte byTempHpBottle = (byte)((eAttr == E_AttrKind.Hp) ? 1 : 2);

            byte byFlag = DataMgrs.ItemData.IsMagicBottle(objPl.Thing[i].ID);
            if ( byFlag == byHpInBottle || (byFlag == byTempPrecentInBottle && objPl.EMagicBottleSaveNum[byTempHpBottle] > 0) || DataMgrs.ItemData.IsAttrAddItem(objPl.Thing[i].ID, eAttr))
            {
                byRt = (byte)i;
                break;
            }
        }

        return byRt;
    }
    private void DoSedReturn(bool bSedGS)
    {
        // Guard so only one return request is sent until OnFightOverDo or DoResetWorking clears
        // FisSendAutoGoBack.
        if (FisSendAutoGoBack)
            return;
        
        Cplayer objPl = WL.InGamePlayer;
        if (objPl == null)
            return;

        // When the player is in a team, a team message carrying the leader ID is sent before the
        // return request.
        if (objPl.TeamStatus != Game.Type.Role.E_TeamStatus.None)
        {// 自动离队
            string strPack = CBaseConnect.IntToChar(objPl.Team.LeaderID);
            WL.GameManager.FConnect.SedMessage((byte)13, (byte)4, strPack);
        }

        WL.GameManager.FConnect.SedMessage((byte)5, (byte)8, string.Empty);


        // Auto walk is turned off so UpdateBee does not start walking away again after the
        // request.
        FisSendAutoGoBack = true;
        IsAutoWalk = false;
    }
    private void UpdateAutoEat()
    {
        if (!IsAutoEat)
            return;

        // After one use-item request, no further eating happens until IsSendEat is cleared, either
        // by DoResetWorking or from outside through the property.
        if (IsSendEat)
            return;

        Cplayer objPl = WL.InGamePlayer;
        if (objPl == null)
            return ;

        if (objPl.Thing == null)
            return ;

        int iCurrVal = 0;
        byte byCurFollowPos = 0;
        byte byFindIdx = 0;


        // fix error when swap idx
        int iGMin = EatIdxStart;
        int iGMax = EatIdxEnd;
        // The range may be stored in reverse; for example start 40 and end 10 are searched as
        // 10..40.
        if (iGMin > iGMax)
        {
            iGMin = EatIdxEnd;
            iGMax = EatIdxStart;
        }

        E_AttrKind eAttr = E_AttrKind.None;
        int iNoFoodCnt = 0;
        // Checks run in order player HP, player SP, follower HP, follower SP, and at most one item
        // is used per call: the first value below its threshold that has food wins.
        for (int i = (int)E_StateCheckKind.PlayerHP; i <= (int)E_StateCheckKind.FNpcSP; ++i)
        {
            if (IsSendEat)
                break;

            byCurFollowPos = 0;
            // The follower checks end the loop when no follower is out; otherwise its PosOrder
            // tells the server who receives the item (0 means the player).
            if (i >= (int)E_StateCheckKind.FNpcHP)
            {
                if (objPl.GoFightNpc == null)
                    break;
                byCurFollowPos = objPl.GoFightNpc.PosOrder;
            }

            switch ((E_StateCheckKind)i)
            {
                case E_StateCheckKind.PlayerHP:
                    iCurrVal = objPl.Hp;
                    break;
                case E_StateCheckKind.PlayerSP:
                    iCurrVal = objPl.Sp;
                    break;
                case E_StateCheckKind.FNpcHP:
                    iCurrVal = objPl.GoFightNpc.HP;
                    break;
                case E_StateCheckKind.FNpcSP:
                    iCurrVal = objPl.GoFightNpc.SP;
                    break;
            }
            // Values at or above the threshold are fine; for example MaxHp 250 at 50 percent gives
            // a threshold of 125, so HP 125 is skipped and HP 124 looks for food.
            if (iCurrVal >= m_iPercentToValueAry[i])
                continue;

            switch ((E_StateCheckKind)i)
            {
                case E_StateCheckKind.PlayerHP:
                case E_StateCheckKind.FNpcHP:
                    eAttr = E_AttrKind.Hp;
                    break;
                case E_StateCheckKind.PlayerSP:
                case E_StateCheckKind.FNpcSP:
                    eAttr = E_AttrKind.Sp;
                    break;
            }
            byFindIdx = FindFoodIdx(iGMin, iGMax, eAttr);
            if (byFindIdx > 0)
            {
                WL.GameManager.ThingManage.SedUseItem(byFindIdx, 1, byCurFollowPos);
                IsSendEat = true;
                return;
            }
            else
            {
                // Counts checks that needed food but found none in the range.
                iNoFoodCnt++;
            }
        }

        // When any check found no food and IsNoFoodLeave is on, a return request is sent, but not
        // during an event or a fight.
        if (WL.GameManager != null && WL.GameManager.EventManage != null &&
            !WL.GameManager.EventManage.DoingEvent &&
            IsNoFoodLeave && iNoFoodCnt > 0 && !WL.IsFighting)
        {
            if (!FisSendAutoGoBack)
                DoSedReturn(true);
        }
    }
    private void UpdateAutoReturn_DieCnt()
    {
        // Death-count returns are held back while an event is running.
        if (WL.GameManager != null && WL.GameManager.EventManage != null &&
            WL.GameManager.EventManage.DoingEvent)
        {
            return;
        }

        if (!IsCheckDie_Player && !IsCheckDie_FNpc)
            return;

        // A limit of 0 disables the check; with MaxPlayerDie 3, the third counted death sends the
        // return and the counter drops back to 0.
        if (IsCheckDie_Player && MaxPlayerDie > 0 &&
            PlayerDieCnt >= MaxPlayerDie)
        {
            DoSedReturn(false);
            PlayerDieCnt = 0;
			return;
        }

		// The follower limit is checked only when the player limit did not fire this frame.
		if (IsCheckDie_FNpc && MaxFNpcDie > 0 &&
            FNpcDieCnt >= MaxFNpcDie)
        {
            DoSedReturn(false);
            FNpcDieCnt = 0;
            return;
		}
	}
    private void UpdateAutoRemoveBrokenEquip()
    {

    }

    private void UpdateBee()
    {
        if (!IsAutoWalk)	// is checked
            return ;

        if (WL.GameManager == null)
            return;
        if (WL.GameManager.MapManage == null)
            return;
        if (WL.GameManager.HumManage == null)
            return;
        // Walking waits until the player's role has loaded, the player has arrived, and the player
        // is not a team member.
        if (WL.InGamePlayer == null || WL.InGamePlayer.Role == null)
            return;		// 还在加载角色动画
        if (!WL.InGamePlayer.Arrive)
            return;		// 正移动中
        if (WL.InGamePlayer.TeamStatus == Game.Type.Role.E_TeamStatus.Member)
            return ;


        // Advances cyclically through 1..Length-1; with Length 5, index 4 becomes 5, which is
        // reset to 1, so the cycle is 1, 2, 3, 4.
        BeeWalkIndex = (BeeWalkIndex % Game.Const.gConst.BeePath.Length) + 1;
        if (BeeWalkIndex == Game.Const.gConst.BeePath.Length)
			BeeWalkIndex = 1;

		// BeePath entries are offsets from the anchor recorded by SetUseAutoWalk, so the walk
		// stays around that point.
		Vector3 tarPos = mBeeMapPos + Game.Const.gConst.BeePath[BeeWalkIndex];
		WL.GameManager.MapManage.FindPathAndWalk(tarPos, true);
    }

	private void UpdateThrow(){
		// Runs one full pass per session; mbIsHandleThrow is set at the end and cleared by
		// DoResetWorking.
		if (mbIsHandleThrow)
			return;

		if (!IsAutoThrow)
			return;

		Cplayer plr = WL.InGamePlayer;
		if (plr == null)
			return;

		ushort idx = 0;
		int iSrhIdx = 0;
		int iMax = 0;
		string strInforWork = string.Empty;
		bool hadDone = false;

		// Each Quest1..Quest5 slot with a non-zero throw ID is handled in turn.
		for (int i = (int)E_AddiKind.Quest1; i <= (int)E_AddiKind.Quest5; ++i) {
			idx = GetThrowID(i);
			if (idx <= 0)
				continue;

			hadDone = false;
			iSrhIdx = 1;
			iMax = 0;
			while (true) {
				// iMax caps the search at WLConst.cthingMax iterations so the loop always ends.
				iMax++;
				if (iMax > WLConst.cthingMax)
					break;
				
				// SearchIDX is given the slot to search from, and iSrhIdx is advanced past each
				// hit so the next search finds the following match.
				iSrhIdx = WL.GameManager.ThingManage.SearchIDX(idx, (byte)iSrhIdx);
				if (iSrhIdx <= 0)
					break;
				
				// One drop message is sent per matching slot, carrying the slot, its whole
				// quantity and the value 2.
				WL.GameManager.FConnect.SedMessage((byte)23, (byte)124, CBaseConnect.ByteToChar((byte)iSrhIdx) + CBaseConnect.ByteToChar(plr.Thing[iSrhIdx].Quant) + CBaseConnect.ByteToChar(2));
				hadDone = true;
				
				iSrhIdx++;
			}
			// The short notice is shown once per item ID, and only if at least one slot was
			// dropped.
			if (hadDone) {
				strInforWork = " 自动丢弃指定物：" + DataMgrs.ItemData.GetName(idx);
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg(strInforWork, 1.5f);
			}
		}
		
		mbIsHandleThrow = true;
	}

    private void DoResetWorking()
    {
        PlayerDieCnt = 0;
        FNpcDieCnt = 0;
        IsSendEat = false;
        FisSendAutoGoBack = false;
        mbIsHandleThrow = false;
    }
    private void RefreshEatCheckValue(Game.Type.E_StateCheckKind eKind)
    {
        Cplayer objPlayer = WL.InGamePlayer;
        if (objPlayer == null)
            return;

        switch (eKind)
        {
            case E_StateCheckKind.PlayerHP:
                // Integer arithmetic: MaxHp 250 with percent 50 gives 12500 / 100 = 125.
                m_iPercentToValueAry[(int)E_StateCheckKind.PlayerHP] = Mathf.CeilToInt(objPlayer.MaxHp * EatPerHp_PPL / 100);
                break;
            case E_StateCheckKind.PlayerSP:
                m_iPercentToValueAry[(int)E_StateCheckKind.PlayerSP] = Mathf.CeilToInt(objPlayer.MaxSp * EatPerSp_PPL / 100);
                break;
            case E_StateCheckKind.FNpcHP:
                // Follower thresholds keep their old values when no follower is out.
                if (objPlayer.GoFightNpc == null)
                    return;
                m_iPercentToValueAry[(int)E_StateCheckKind.FNpcHP] = Mathf.CeilToInt(objPlayer.GoFightNpc.MaxHp * EatPerHp_Npc / 100);
                break;
            case E_StateCheckKind.FNpcSP:
                if (objPlayer.GoFightNpc == null)
                    return;
                m_iPercentToValueAry[(int)E_StateCheckKind.FNpcSP] = Mathf.CeilToInt(objPlayer.GoFightNpc.MaxSp * EatPerSp_Npc / 100);
                break;
        }
    }
    public void RefreshEatCheckValue()
    {
        // Does nothing unless auto-play and auto-eat are both on, so it should be called again
        // after either is enabled.
        if (!IsWorking)
            return;
        if (!IsAutoEat)
            return;

        for (int i = (int)E_StateCheckKind.PlayerHP; i <= (int)E_StateCheckKind.FNpcSP; ++i)
        {
            RefreshEatCheckValue((E_StateCheckKind)i);
        }
    }
    /// <summary>
    /// Layout, each item followed by C_SaveSplit: version, flags None+1..Max, eat start, eat end,
    /// percents Eat..Max, no-food flag, player die limit, follower die limit, advanced settings
    /// 1..C_AdvSettingInfoNum, repair tools 1..C_AdvSettingInfoNum, throw IDs Quest1..Quest5.
    /// ReadFromSave and TransOldSaveToNew must read in this exact order.
    /// </summary>
    private void CombineAllToSaveStr()
    {
        // FMySaveStr is rebuilt from empty each time; every value, including the last one, is
        // followed by C_SaveSplit.
        try
        {
            FMySaveStr = string.Empty;
            FMySaveStr += C_SaveVer.ToString() + C_SaveSplit;

            for (int i = (int)Game.Type.E_AutoFlags.None + 1; i <= (int)Game.Type.E_AutoFlags.Max; ++i)
            {
                FMySaveStr += m_bBaseAutoFlag[i].ToString() + C_SaveSplit;
            }

            FMySaveStr += EatIdxStart.ToString() + C_SaveSplit;
            FMySaveStr += EatIdxEnd.ToString() + C_SaveSplit;

            for (int i = (int)Game.Type.E_StateCheckKind.Eat; i <= (int)Game.Type.E_StateCheckKind.Max; ++i)
            {
                FMySaveStr += m_byCheckPercentAry[i].ToString() + C_SaveSplit;
            }

            FMySaveStr += IsNoFoodLeave.ToString() + C_SaveSplit;
            FMySaveStr += MaxPlayerDie.ToString() + C_SaveSplit;
            FMySaveStr += MaxFNpcDie.ToString() + C_SaveSplit;



            for (int i = 1; i <= C_AdvSettingInfoNum; ++i) {
				// Each advanced setting writes its own segment through ToSaveStyle, which
				// CopyFrom(ref string) reads back.
				FMySaveStr += m_AdvSettingInfoList[i].ToSaveStyle();
            }


            // Only indices 1..C_AdvSettingInfoNum of m_RepairTools are written, and the read side
            // uses the same range.
            for (int i = 1; i <= C_AdvSettingInfoNum; ++i)
            {
                FMySaveStr += m_RepairTools[i].ToString() + C_SaveSplit;
            }

            for (int i = (int)E_AddiKind.Quest1; i <= (int)E_AddiKind.Quest5; ++i)
            {
                FMySaveStr += m_ThrowIDList[i].ToString() + C_SaveSplit;
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }
    private bool ReadFromSave(string strSaveKey)
    {
        try
        {
            // Reset runs first, so a missing key, an empty string or a failed parse leaves the
            // defaults; it also turns IsWorking off.
            Reset();

            if (string.IsNullOrEmpty(strSaveKey))
                return false;
            
            FMySaveStr = PlayerPrefs.GetString(strSaveKey);
            if (string.IsNullOrEmpty(FMySaveStr))
                return false;

            string strWork = FMySaveStr;
            // The first token is the version; strWork is now positioned at the first flag.
            FCurrSaveVer = (Int32)GetStrToVal<Int32>(ref strWork);

			// Any version other than C_SaveVer, including 0 from an unreadable token, goes to
			// TransOldSaveToNew.
			if (FCurrSaveVer != C_SaveVer) {
				// 转新存储格式

				TransOldSaveToNew(strWork);

			}else{
				for (int i=(int)Game.Type.E_AutoFlags.None + 1; i<=(int)Game.Type.E_AutoFlags.Max; ++i)
				{
					m_bBaseAutoFlag[i] = (Boolean)GetStrToVal<Boolean>(ref strWork);
				}

				// Read as Byte and checked against 1..cthingMax; an out-of-range start falls back
				// to 1 and an out-of-range end to cthingMax.
				EatIdxStart = (Byte)GetStrToVal<Byte> (ref strWork);
				EatIdxEnd = (Byte)GetStrToVal<Byte> (ref strWork);
				if(EatIdxStart <= 0 || EatIdxStart > WLConst.cthingMax)
					EatIdxStart = 1;
				if(EatIdxEnd <= 0 || EatIdxEnd > WLConst.cthingMax)
					EatIdxEnd = WLConst.cthingMax;

				for (int i = (int)Game.Type.E_StateCheckKind.Eat; i <= (int)Game.Type.E_StateCheckKind.Max; ++i) {
					m_byCheckPercentAry[i] = (Byte)GetStrToVal<Byte>(ref strWork);
				}

				IsNoFoodLeave = (Boolean)GetStrToVal<Boolean>(ref strWork);
				// The die limits go through Byte, so a stored value above 255 or a non-number
				// becomes 0, which disables that check.
				MaxPlayerDie = (Byte)GetStrToVal<Byte>(ref strWork);
				MaxFNpcDie = (Byte)GetStrToVal<Byte>(ref strWork);
				
				for (int i=1; i<=C_AdvSettingInfoNum; ++i)
				{
					m_AdvSettingInfoList[i].CopyFrom(ref strWork);
				}

				for (int i=1; i<=C_AdvSettingInfoNum; ++i)
				{
					m_RepairTools[i] = (UInt16)GetStrToVal<UInt16>(ref strWork);
				}

				for (int i = (int)E_AddiKind.Quest1; i <= (int)E_AddiKind.Quest5; ++i)
				{
					m_ThrowIDList[i] = (UInt16)GetStrToVal<UInt16>(ref strWork);
				}
			}

            // True means a string was found and parsed, even when it was in the other format.
            return true;
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
            return false;
        }
    }

	private void TransOldSaveToNew(string strWork){
		// The same layout as the current format, except that the flag list stops two entries
		// before E_AutoFlags.Max; those last two flags keep the false set by Reset.
		for (int i = (int)Game.Type.E_AutoFlags.None + 1; i <= (int)Game.Type.E_AutoFlags.Max - 2; ++i) {
			m_bBaseAutoFlag[i] = (Boolean)GetStrToVal<Boolean>(ref strWork);
		}
		
		EatIdxStart = (Byte)GetStrToVal<Byte> (ref strWork);
		EatIdxEnd = (Byte)GetStrToVal<Byte> (ref strWork);
		if(EatIdxStart <= 0 || EatIdxStart > WLConst.cthingMax)
			EatIdxStart = 1;
		if(EatIdxEnd <= 0 || EatIdxEnd > WLConst.cthingMax)
			EatIdxEnd = WLConst.cthingMax;
		
		for (int i = (int)Game.Type.E_StateCheckKind.Eat; i <= (int)Game.Type.E_StateCheckKind.Max; ++i) {
			m_byCheckPercentAry[i] = (Byte)GetStrToVal<Byte>(ref strWork);
		}
		
		IsNoFoodLeave = (Boolean)GetStrToVal<Boolean>(ref strWork);
		MaxPlayerDie = (Byte)GetStrToVal<Byte>(ref strWork);
		MaxFNpcDie = (Byte)GetStrToVal<Byte>(ref strWork);

		for (int i=1; i<=C_AdvSettingInfoNum; ++i)
		{
			m_AdvSettingInfoList[i].CopyFrom(ref strWork);
		}
		
		for (int i=1; i<=C_AdvSettingInfoNum; ++i)
		{
			m_RepairTools[i] = (UInt16)GetStrToVal<UInt16>(ref strWork);
		}

		for (int i = (int)E_AddiKind.Quest1; i <= (int)E_AddiKind.Quest5; ++i)
		{
			m_ThrowIDList[i] = (UInt16)GetStrToVal<UInt16>(ref strWork);
		}
	}

	public void Save()
    {
        Cplayer plr = WL.InGamePlayer;
        // Needs a player with a positive ID, because the key is built from that ID.
        if (plr == null || plr.ID <= 0)
            return;

        string strKey = string.Format(C_SaveKeyFmt, plr.ID);
        CombineAllToSaveStr();
        PlayerPrefs.SetString(strKey, FMySaveStr);
        // PlayerPrefs.Save writes to disk at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
    public void Load(bool bForce)
    {
        Cplayer plr = WL.InGamePlayer;
        if (plr == null || plr.ID <= 0)
            return;

        // Without bForce, a string already loaded or built by Save this session means no reload.
        if (!bForce && !string.IsNullOrEmpty(FMySaveStr))
            return;

        // A forced load also clears the session counters and guards.
        if (bForce)
            DoResetWorking();

        ReadFromSave(string.Format(C_SaveKeyFmt, plr.ID));
    }
    /// <summary>
    /// Walk and Relogin need side effects before the flag is stored. None is not a real setting and
    /// is ignored.
    /// </summary>
    public void ModifyCheckFlag(E_AutoFlags eKind, bool bCheck)
    {
        if (eKind == E_AutoFlags.None)
            return;

        //将自动寻路和自动遇敌跳出指定组件，做特殊处理
        if (eKind == E_AutoFlags.Walk) {
			// Enabling walk records the anchor; either way the PK switch is closed or restored by
			// DoClosePKStatus.
			SetUseAutoWalk(bCheck);
			DoClosePKStatus(bCheck);
        }

        if (eKind == E_AutoFlags.Relogin)
        {
            // Changing the relogin option always restarts the relogin state machine and its retry
            // count.
            mEAutoPlayReloginState = E_AutoPlayReloginState.None;
            mbIsRelogin = bCheck;
            mbyReloginCount = 0;
        }
        m_bBaseAutoFlag[(int)eKind] = bCheck;
    }

    private void SetUseAutoWalk(bool bNewValue) {
        if (bNewValue) {
			// Starting at 2 makes the first UpdateBee step go to BeePath[3] when the path has more
			// than four entries.
			BeeWalkIndex = 2;
			// The current map position becomes the anchor that all BeePath offsets are added to.
			mBeeMapPos = new Vector3(WL.InGamePlayer.MapX, WL.InGamePlayer.MapY, 0f);
        }
    }

	private void DoClosePKStatus(bool bCheck){
        Cplayer plr = WL.InGamePlayer;
        // Relies on Cplayer's conversion to bool.
        if (plr){
            if (bCheck) {
				if (plr.mbUseHangingNet)
					WL.GameManager.HangingNetManager.ReleaseHangingNetPose (plr.ID);
                
               
				// The current PK state (switch 1 reporting 1) is saved before it is closed, so
				// RecoverPKStatus can reopen it later.
				if (Flags.Systems != null && Flags.Systems.GetSwitchFlagStatus((byte)1) == 1) {
					SaveSystemPKStatus((byte)1, plr.ID);
					WL.GameManager.SystemFlagManager.SetSwitchBtnPicAndFlag(1, 1);
					// With the system form visible the form closes the switch so its display stays
					// in step; otherwise the flag is toggled directly.
					if (Game.Logic.UIHandle.UI_SystemForm != null && Game.Logic.UIHandle.UI_SystemForm.GetVisible ()) {
						Game.Logic.UIHandle.UI_SystemForm.ClosePKSwitch (); 
					} else {
						Flags.Systems.SwitchPKFlag ();
					}
				}
            }
            else
                RecoverPKStatus(plr.ID);
        }
    }

    public void RecoverPKStatus(int iPID)
    {
        // The stored value is read and then cleared to 0, so a second call does nothing.
        int iPKStatus = GetSystemPKStatus(iPID);
        SaveSystemPKStatus((byte)0, iPID);

        // The switch is reopened only when enabling walk saved 1 and the switch now reports 2.
        if (iPKStatus == (int)1 && Flags.Systems != null && Flags.Systems.GetSwitchFlagStatus((byte)1) == 2) {
			if (Game.Logic.UIHandle.UI_SystemForm != null && Game.Logic.UIHandle.UI_SystemForm.GetVisible ()) {
				Game.Logic.UIHandle.UI_SystemForm.OpenPKSwitch ();
			} else {
				Flags.Systems.SwitchPKFlag ();
			}
		}
    }
    private void SaveSystemPKStatus(byte byPKSwitchFlag, int iPID)
    {
		Cplayer plr = WL.InGamePlayer;
		if (plr == null) {
			return;
		}
		
		// Reads and writes are limited to the player now in game; any other ID is ignored.
		if (plr.ID != iPID)
			return ;
        string strKey = "AutoPlay_" + iPID + "_PKStatuc";
        // The key is separate from the main settings string, so Reset and ReadFromSave do not
        // touch it.
        PlayerPrefs.SetInt(strKey, byPKSwitchFlag);
        PlayerPrefs.Save();
    }
    private int GetSystemPKStatus(int iPID)
    {
        int iStatus = 0;

		Cplayer plr = WL.InGamePlayer;
		if (plr == null) {
			return iStatus;
		}
		
		if (plr.ID != iPID)
			return iStatus;
        string strKey = "AutoPlay_" + iPID + "_PKStatuc";
        // PlayerPrefs.GetInt returns 0 when the key is missing.
        iStatus = PlayerPrefs.GetInt(strKey);
        return iStatus;
    }

	public rAdvSettingInfo GetAdvSettingInfo(E_AdvSettingKind eAdvSettingKind)
	{
		// Kinds above C_AdvSettingInfoNum get a new default object that is not stored, so changes
		// to it are lost.
		if ((int)eAdvSettingKind > C_AdvSettingInfoNum)
		{
			return new rAdvSettingInfo();
		}
		return m_AdvSettingInfoList[(byte)eAdvSettingKind];
	}
	
	public void SetAdvSettingInfo(E_AdvSettingKind eAdvSettingKind, rAdvSettingInfo advSettingInfo)
	{
		if ((int)eAdvSettingKind > C_AdvSettingInfoNum)
			return;

		// The values are copied into the stored entry instead of replacing it.
		m_AdvSettingInfoList[(byte)eAdvSettingKind].CopyFrom(advSettingInfo);
	}
    public void Reset()
    {
        // Goes through the property, so the UI refresh side effects run if auto-play was on.
        IsWorking = false;
		FCurrSaveVer = 0;

        for (int i = (int)E_AutoFlags.None + 1; i <= (int)E_AutoFlags.Max; ++i)
        {
            m_bBaseAutoFlag[i] = false;
        }

        EatIdxStart = 1;
        EatIdxEnd = WLConst.cthingMax;

        for (int i = (int)E_StateCheckKind.Eat; i <= (int)E_StateCheckKind.Max; ++i)
        {
            m_byCheckPercentAry[i] = 50;
        }

        IsNoFoodLeave = false;
        // A limit of 0 disables the die checks in UpdateAutoReturn_DieCnt.
        MaxPlayerDie = 0;
        MaxFNpcDie = 0;

        for (int i = (int)E_Equip.Weapon; i <= (int)E_Equip.Ring; ++i)
        {
            m_RepairTools[i] = 0;
        }

        // Clears every throw slot below E_AddiKind.Max, which is wider than the Quest1..Quest5
        // range that is saved.
        for (int i = (int)E_AddiKind.Quest1; i < (int)E_AddiKind.Max; ++i)
        {
            m_ThrowIDList[i] = 0;
        }

        for (int i=1; i<=C_AdvSettingInfoNum; ++i)
        {
            m_AdvSettingInfoList[i].Init();
        }
    }
	public override void ResetOnLogout ()
	{
		Reset ();
	}
    public void OnFightOverDo()
    {
        // Allows a new return request after a fight; UpdateAutoEat and UpdateAutoReturn_DieCnt can
        // then send one again.
        FisSendAutoGoBack = false;
    }
    public void ClearReloginSetting() 
    {
        mEAutoPlayReloginState = E_AutoPlayReloginState.None;
        mbIsRelogin = false;
        mbyReloginCount = 0;
    }
    public ushort GetRepairToolID(int iIdx)
    {
        ushort wRt = 0;
        // Valid indices are 1..E_Equip.Ring; anything else reads as 0.
        if (iIdx <= 0 || iIdx > (int)E_Equip.Ring)
            return wRt;

        return m_RepairTools[iIdx];
    }
    public void SetRepairToolID(int iIdx, ushort wID)
    {
        if (iIdx <= 0 || iIdx > (int)E_Equip.Ring)
            return;

        m_RepairTools[iIdx] = wID;
    }
    public ushort GetThrowID(int iIdx)
    {
        ushort wRt = 0;
        // Valid indices are 1..E_AddiKind.Max-1; anything else reads as 0 and writes are ignored.
        if (iIdx <= 0 || iIdx >= (int)E_AddiKind.Max)
            return wRt;

        return m_ThrowIDList[iIdx];
    }
    public void SetThrowID(int iIdx, ushort wID)
    {
        if (iIdx <= 0 || iIdx >= (int)E_AddiKind.Max)
            return;

        m_ThrowIDList[iIdx] = wID;
    }
    public void RevRepairEquip(string strPacket, ref int iPos)
    {
        Cplayer plr = WL.InGamePlayer;
        if (plr == null)
            return;

        try
        {
            // Reads three bytes in order (equipment slot, new damage, follower index) and advances
            // iPos past them.
            byte byIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte byDamage = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte byIdxFNpc = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            // A follower index of 0 targets the player's own equipment; otherwise the follower is
            // looked up, and a missing follower or an empty slot is skipped.
            if (byIdxFNpc == 0)
            {
                if (plr.Equip[byIdx].ID > 0)
                    plr.Equip[byIdx].Damage = byDamage;
            }
            else
            {
                CFollowNpc follow = plr.GetFollowNpc(byIdxFNpc);
                if (follow != null && follow.Equips[byIdx].ID > 0)
                    follow.Equips[byIdx].Damage = byDamage;
            }

            // The notice is shown even when no slot was updated; a read failure is logged instead.
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("装备已自动修复", 1.5f);
        }
        catch(Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }
}
