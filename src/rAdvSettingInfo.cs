/*
 * Holds one set of advanced auto-battle settings and converts it to and from a save string. Init
 * must run first so the two skill arrays exist. CopyFrom(ref string) calls Init itself, then reads
 * the fields in exactly the order ToSaveStyle writes them, each read consuming from the front of
 * the string. CopyFrom(rAdvSettingInfo) copies a whole struct but gives the copy its own arrays,
 * so editing one copy's lists leaves the other unchanged.
 */
using System;
using Game.Type;

/// <summary>
/// 自動戰鬥進階設定 (一組)。陣列欄位 IDList_Order (指定順序施放, C_OrderNum 項)、
/// IDList_Round (依回合施放, C_RoundNum 項)；使用前須呼叫 Init。
/// </summary>
public struct rAdvSettingInfo
{
    /// <summary>
    /// These counts decide how many entries are written and read, so a string saved under one count
    /// is read out of step under another.
    /// </summary>
    public const int C_OrderNum = 2;
    public const int C_RoundNum = 3;

    public bool UseAssignSkill;                 //依指定順序施放
    public rAutoPlaySkillInfo[] IDList_Order;
    public bool UseOnRound;                     //依回合施放
    public rAutoPlaySkillInfo[] IDList_Round;
    public bool UseOnWhenHPSP;                  //我方 HP/SP 低於時施放
    public E_SideType ESideType_LessThanHP;
    public UInt16 HPValue;
    public rAutoPlaySkillInfo ID_LessThanHP;
    public E_SideType ESideType_LessThanSP;
    public UInt16 SPValue;
    public rAutoPlaySkillInfo ID_LessThanSP;
    public bool UseOnWhenHPSP_Enemy;            //敵方 HP 比較時施放
    public E_CompareKind ECompareKind_HP_Enemy;
    public UInt16 HPValue_Enemy;
    public rAutoPlaySkillInfo ID_LessThanHP_Enemy;
    public bool UseOnDie;                       //有人倒下時施放
    public rAutoPlaySkillInfo ID_OnDie;

    public void Init()
    {
        UseAssignSkill = false;
        IDList_Order = new rAutoPlaySkillInfo[C_OrderNum];
        UseOnRound = false;
        IDList_Round = new rAutoPlaySkillInfo[C_RoundNum];
        UseOnWhenHPSP = false;
        ESideType_LessThanHP = default(E_SideType);
        HPValue = 0;
        // These entries are struct fields, so Init acts on the stored field itself and not on a
        // copy.
        ID_LessThanHP.Init();
        ESideType_LessThanSP = default(E_SideType);
        SPValue = 0;
        ID_LessThanSP.Init();
        UseOnWhenHPSP_Enemy = false;
        ECompareKind_HP_Enemy = default(E_CompareKind);
        HPValue_Enemy = 0;
        ID_LessThanHP_Enemy.Init();
        UseOnDie = false;
        ID_OnDie.Init();
    }

    /// <summary>深層複製 (陣列另建)</summary>
    public void CopyFrom(rAdvSettingInfo rSrc)
    {
        // Struct assignment copies every field but leaves both values sharing the same arrays; the
        // next two lines replace them with clones. A shallow Clone is enough because
        // rAutoPlaySkillInfo holds only value fields.
        this = rSrc;
        // A null source array becomes a fresh default-filled array of the fixed length, so neither
        // list is null afterwards.
        IDList_Order = rSrc.IDList_Order != null ? (rAutoPlaySkillInfo[])rSrc.IDList_Order.Clone() : new rAutoPlaySkillInfo[C_OrderNum];
        IDList_Round = rSrc.IDList_Round != null ? (rAutoPlaySkillInfo[])rSrc.IDList_Round.Clone() : new rAutoPlaySkillInfo[C_RoundNum];
    }

    /// <summary>依 ToSaveStyle 的順序由存檔字串讀回，並由 strSave 移除已讀部分</summary>
    public void CopyFrom(ref string strSave)
    {
        Init();
        // The reads must follow ToSaveStyle's order exactly; swapping any two lines shifts every
        // later field.
        UseAssignSkill = (Boolean)CAutoPlayManager.GetStrToVal<Boolean>(ref strSave);
        for (int i = 0; i < C_OrderNum; i++)
            IDList_Order[i].CopyFrom(ref strSave);
        UseOnRound = (Boolean)CAutoPlayManager.GetStrToVal<Boolean>(ref strSave);
        for (int i = 0; i < C_RoundNum; i++)
            IDList_Round[i].CopyFrom(ref strSave);
        UseOnWhenHPSP = (Boolean)CAutoPlayManager.GetStrToVal<Boolean>(ref strSave);
        // Enums travel as numbers: the side type is written as a Byte and read back as a Byte
        // before the cast.
        ESideType_LessThanHP = (E_SideType)(Byte)CAutoPlayManager.GetStrToVal<Byte>(ref strSave);
        HPValue = (UInt16)CAutoPlayManager.GetStrToVal<UInt16>(ref strSave);
        ID_LessThanHP.CopyFrom(ref strSave);
        ESideType_LessThanSP = (E_SideType)(Byte)CAutoPlayManager.GetStrToVal<Byte>(ref strSave);
        SPValue = (UInt16)CAutoPlayManager.GetStrToVal<UInt16>(ref strSave);
        ID_LessThanSP.CopyFrom(ref strSave);
        UseOnWhenHPSP_Enemy = (Boolean)CAutoPlayManager.GetStrToVal<Boolean>(ref strSave);
        // The enemy compare kind is stored as Int32, unlike the Byte side types, so it must also
        // be read as Int32.
        ECompareKind_HP_Enemy = (E_CompareKind)(Int32)CAutoPlayManager.GetStrToVal<Int32>(ref strSave);
        HPValue_Enemy = (UInt16)CAutoPlayManager.GetStrToVal<UInt16>(ref strSave);
        ID_LessThanHP_Enemy.CopyFrom(ref strSave);
        UseOnDie = (Boolean)CAutoPlayManager.GetStrToVal<Boolean>(ref strSave);
        ID_OnDie.CopyFrom(ref strSave);
    }

    /// <summary>存檔字串，每項後接 CAutoPlayManager.C_SaveSplit</summary>
    public string ToSaveStyle()
    {
        string strSplit = CAutoPlayManager.C_SaveSplit;
        string strSave = UseAssignSkill.ToString() + strSplit;
        for (int i = 0; i < C_OrderNum; i++)
            strSave += (IDList_Order != null ? IDList_Order[i] : new rAutoPlaySkillInfo()).ToSaveStyle();
        strSave += UseOnRound.ToString() + strSplit;
        for (int i = 0; i < C_RoundNum; i++)
            strSave += (IDList_Round != null ? IDList_Round[i] : new rAutoPlaySkillInfo()).ToSaveStyle();
        strSave += UseOnWhenHPSP.ToString() + strSplit;
        // Each threshold group is written as side type, value, then the three fields of its
        // action, the same order in which CopyFrom reads it back.
        strSave += ((Byte)ESideType_LessThanHP).ToString() + strSplit + HPValue.ToString() + strSplit + ID_LessThanHP.ToSaveStyle();
        strSave += ((Byte)ESideType_LessThanSP).ToString() + strSplit + SPValue.ToString() + strSplit + ID_LessThanSP.ToSaveStyle();
        strSave += UseOnWhenHPSP_Enemy.ToString() + strSplit;
        strSave += ((Int32)ECompareKind_HP_Enemy).ToString() + strSplit + HPValue_Enemy.ToString() + strSplit + ID_LessThanHP_Enemy.ToSaveStyle();
        // Every field, including the last, ends with C_SaveSplit, because
        // rAutoPlaySkillInfo.ToSaveStyle already appends one after its target.
        strSave += UseOnDie.ToString() + strSplit + ID_OnDie.ToSaveStyle();
        return strSave;
    }
}
