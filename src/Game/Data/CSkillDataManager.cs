/*
 * Decodes the skill table from a byte buffer into COneSkillData records, stored in DataMap by ID,
 * and fills Key_To_Id so a skill key from 0 to 500 can be turned into an ID. LoadDataFromBytes
 * sets the decrypt parameters once and then builds records one after another. Each constructor
 * call moves the shared position forward by one record, until the position reaches BytesSize. The
 * lookup methods read DataMap and return zero, false or a default struct when the ID is absent.
 * Fixed tables map an initial-equipment index to a starting skill ID and those IDs to one common
 * ID, and SetSkillPic builds an icon sprite name from the stored GId.
 */
using System;

using UnityEngine;

using Game.Utility;
using Game.Type;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
  public struct COneSkillData : IGameDataStruct
  {
    [SerializeField]
    public String Name;                 // 招式名稱
    public Byte Kind;                   // 招式種類
    public UInt16 ID;                   // 招式編號
    public UInt16 ReduceSP;             // 招式消耗銀兩
    public Byte Element;                // 招式五行
    public UInt16 AtkKind;              // 招式攻擊類型
    public Byte FightWay;               // 戰鬥方式
    public Byte Grade;                  // 共分為內功外功守護神招式
    public Byte FightArea;              // 戰鬥範圍
    public double VariableA;            //  A倍數
    public double VariableB;            //  B倍數
    public Byte VariableC;              //  執行時間
    public UInt16 VariableD;            //  作用值
    public Byte Round;                  //  限制強攻次數
    public Byte HitStatus;              //  攻擊狀態, 0=無異常
    public Byte InitSkillPot;           //  初始潛能需要
    public UInt16 PreSkillId;           //  前項武功
    public UInt16 Spare1;
    public UInt16 Spare2;
    public UInt16 Spare3;
    public UInt16 Spare4;
    public UInt16 Spare5;
    public String Desc;                 //  招式敘述
    public UInt16 Key;                  //  招式Key值
    public Byte TargetKind;             //  對象分類
    public UInt16 GId;                  //  GId
    public UInt16 StatusId;             //  攻擊技能狀態ID
    public Byte Duration;               //  攻擊技能狀態時間
    public Byte LvLimit;                //  技能等級上限
    public Byte Discolor;               //  攻擊技能狀態時色調改變的方式編號
    public UInt16 HitBackId;            //  受招反應動畫編號
    public Byte RangeKind1;             //  1-3層可用格數
    public Byte RangeKind2;             //  4-6層可用格數
    public Byte RangeKind3;             //  7-9層可用格數
    public Byte RangeKind4;             //  10層可用格數
    public Byte SpareByte1;             //  預留欄位
    public Byte SpareByte2;             //  預留欄位
    public Byte SpareByte3;             //  預留欄位
    public Byte SpareByte4;             //  預留欄位
    public Byte SpareByte5;             //  預留欄位
    public UInt16 SoundKey;             //  音效Key
    public UInt16 SpareWord2;           //  SpareWord2
    public UInt16 SpareWord3;           //  SpareWord3
    public UInt16 SpareWord4;           //  SpareWord4
    public UInt16 SpareWord5;           //  SpareWord5
    public Int32 SpareInt1;             //  SpareInt1
    public Int32 SpareInt2;             //  SpareInt2
    public Int32 SpareInt3;             //  SpareInt3
    public Int32 SpareInt4;             //  SpareInt4
    public Int32 SpareInt5;             //  SpareInt5

    /// <summary>
    /// 從記憶體讀取技能資料
    /// </summary>
    /// <param name="aryBytes"></param>
    /// <param name="iPos"></param>
    public COneSkillData(Byte[] aryBytes, ref int iPos)
    {
      // Fields are read in the exact order and string widths (21 for Name, 31 for Desc) of the
      // file record. Moving or resizing any read shifts every later field and all following
      // records. Any exception goes up to LoadDataFromBytes, which logs it and returns false.
      try
      {
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Name, 21);
        GBig5Fun.Instance.TryToSimplified(ref Name);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Kind);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.ID);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.ReduceSP);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Element);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.AtkKind);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.FightWay);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Grade);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.FightArea);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.VariableA);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.VariableB);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.VariableC);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.VariableD);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Round);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.HitStatus);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.InitSkillPot);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.PreSkillId);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Spare1);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Spare2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Spare3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Spare4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Spare5);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Desc, 31);
        GBig5Fun.Instance.TryToSimplified(ref Desc);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Key);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.TargetKind);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.GId);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.StatusId);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Duration);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.LvLimit);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.Discolor);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.HitBackId);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.RangeKind1);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.RangeKind2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.RangeKind3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.RangeKind4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte1);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte5);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SoundKey);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareWord2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareWord3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareWord4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareWord5);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareInt1);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareInt2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareInt3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareInt4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareInt5);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// 記憶體管控
    /// </summary>
    public void LargeMemoryClear()
    {
      // Releases only Name; Desc and all numeric fields stay as they are.
      Name = null;
    }
  }

  public class CSkillDataManager : CDataBehaviour_Bytes
  {
    /// <summary>
    /// These four values are passed to gDataFunc.SetReadDecrypt before any record is read, and they
    /// must match how the skill file was written.
    /// </summary>
    const Byte ByteCRC = 0xFD;
    const UInt16 WordCRC = 0x6EA0;
    const Int32 IntegerCRC = 0x0BDE58BF;
    const Byte SkillBias = 4;
    /// <summary>
    /// Has 501 slots, for keys 0 through 500. A key that no record has registered reads as 0.
    /// </summary>
    UInt16[] Key_To_Id = new UInt16[501];

    #region Init
    override public String DataFileName
    { get { return "Skill.dat"; } }

    #region 固定無異動部分
    override protected FuncAfterDownloadDo FKeepDnlRecMethod
    { get { return null; } }
    #endregion
    #endregion
    
    #region Override

    /// <summary>
    /// DataMap is created here or in ForceLoad. The lookup methods below assume it exists.
    /// </summary>
    void Start()
    {
      DataMap = new DataDictionary<UInt16, IGameDataStruct>();

      if (WL.IsDeveUseEditorData)
      {
        LoadLocalData();
      }
    }

    /// <summary>
    /// 強制重新從資源讀檔
    /// </summary>
    public void ForceLoad()
    {
      if (DataMap == null)
      {
        DataMap = new DataDictionary<UInt16, IGameDataStruct>();
      }
      // Reloads from local resources, passing true to LoadLocalData, after making sure the map
      // exists.
      LoadLocalData(true);
    }

    void HandleAddOne(COneSkillData cNew)
    {
      // Records with ID 0 are skipped entirely and enter neither the map nor the key table.
      if (cNew.ID == 0) return;

      if (!DataMap.ContainsKey(cNew.ID))
      {
        DataMap.Add(cNew.ID, cNew);
        // The key slot is written only when the ID is new. A duplicate ID is logged and its key is
        // not registered, keys above 500 are never stored, and a later record with the same key
        // but a different ID overwrites the slot.
        if (cNew.Key <= 500)
        {
          Key_To_Id[cNew.Key] = cNew.ID;
        }

        if (LogAllLoad)
        {
          gDataFunc.Log(cNew.ID + " Name=" + cNew.Name.ToString());
        }
      }
      else
      {
        gDataFunc.Log(this.DataFileName + "Same ID Exists! ID=" + cNew.ID.ToString(), true);
      }
    }

    override public bool LoadDataFromBytes()
    {
      try
      {
        // Set once before the loop, so every record in the file is decoded with the same keys.
        gDataFunc.SetReadDecrypt(ByteCRC, WordCRC, IntegerCRC, SkillBias);

        int iPos = 0;

        // Reads until the shared position reaches BytesSize. If any record throws, the load stops
        // and returns false, but records already added stay in DataMap.
        while (iPos < BytesSize)
        {
          COneSkillData cDat = new COneSkillData(sbAry_FCurrDataByte, ref iPos);
          HandleAddOne(cDat);
        }
        return true;
      }
      catch(Exception ex)
      {
        WL.DebugLog.AddErrLog(this, ex);
        return false;
      }
    }

    #endregion

    #region UserDefine

    /// <summary>
    /// 是否存在這筆
    /// </summary>
    /// <param name="wID"></param>
    /// <returns></returns>
    public bool Exists(UInt16 wID) { return DataMap.ContainsKey(wID); }

    /// <summary>
    /// 取得施行方式
    /// </summary>
    /// <param name="uID"></param>
    /// <returns></returns>
    public Byte GetFightWay(UInt16 uID)
    {
      if (DataMap.ContainsKey(uID))
      {
        return ((COneSkillData)DataMap[uID]).FightWay;
      }
      return 0;// INVALID 
    }

    /// <summary>
    /// 取得鎖定對象的類型
    /// </summary>
    /// <param name="uID"></param>
    /// <returns></returns>
    public Byte GetTargetKind(UInt16 uID)
    {
      if (DataMap.ContainsKey(uID))
      {
        return ((COneSkillData)DataMap[uID]).TargetKind;
      }
      return 0;// TargetKind_Invalid 
    }

    /// <summary>
    /// 從 技能key 找 tid
    /// </summary>
    /// <param name="aKey"></param>
    /// <returns></returns>
    public ushort FindIdByKey(int aKey)
    {
      // Keys above 500 return 0, as do keys in range that no record registered.
      if (aKey > 500)
      {
        return 0;
      }
      return Key_To_Id[(int)aKey];
    }

    /// <summary>
    /// 依key找
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public COneSkillData FindOne(UInt16 ID)
    {
      if (DataMap.ContainsKey(ID))
      {
        return ((COneSkillData)DataMap[ID]);
      }
      else
      { 
        // A missing ID gives a default struct with ID 0 and null strings, which callers can tell
        // apart by its ID.
        return new COneSkillData();
      }
    }

    /// <summary>
    /// 取得圖檔ID
    /// </summary>
    /// <param name="uID"></param>
    /// <returns></returns>
    public UInt16 GetSkillIcon(UInt16 uID)
    {
      if (DataMap.ContainsKey(uID))
      {
        COneSkillData pTmp = FindOne(uID);
        return pTmp.GId;
      }
      return 0;
    }

    /// <summary>
    /// 是否為指定我方性格的技能
    /// </summary>
    /// <param name="uID"></param>
    /// <returns></returns>
    public bool IsOnlyUseOnMySelf(UInt16 uID)
    {
      if (DataMap.ContainsKey(uID))
      {
        // A TargetKind of 3 is taken to mean the skill can only target the user.
        return ((COneSkillData)(DataMap[uID])).TargetKind == 3;
      }

      return false;
    }

    /// <summary>
    /// 依照技能、等級取得範圍，0無效 1--
    /// </summary>
    /// <param name="uID"></param>
    /// <param name="byLv"></param>
    /// <returns></returns>
    public Byte GetRange(UInt16 uID, Byte byLv)
    {
      // Level 0 always returns 0, before the skill is even looked up.
      if (byLv == 0)
      {
        return 0;
      }

      if (DataMap.ContainsKey(uID))
      {
        COneSkillData pTmp = (COneSkillData)(DataMap[uID]);

        // 依照目前技能的最大等級，平分成四份，看目前技能屬於其中哪一個
        Byte byLvDiv = (Byte)((int)(pTmp.LvLimit / 4));

        // With LvLimit 10 the quarter is 2: levels 1–2 use RangeKind1, 3–4 RangeKind2, 5–6
        // RangeKind3 and 7–10 RangeKind4, while level 11 falls through to 0. With LvLimit below 4
        // the quarter is 0, so every level up to LvLimit uses RangeKind4. The stored kind is
        // reduced by one before it is returned.
        if ((byLv >= 1) && (byLv <= byLvDiv))
        {
          return (Byte)(pTmp.RangeKind1 - 1);
        }
        else if (byLv <= byLvDiv * 2)
        {
          return (Byte)(pTmp.RangeKind2 - 1);
        }
        else if (byLv <= byLvDiv * 3)
        {
          return (Byte)(pTmp.RangeKind3 - 1);
        }
        else if (byLv <= pTmp.LvLimit)
        {
          return (Byte)(pTmp.RangeKind4 - 1);
        }
      }

      return 0;
    }

    /// <summary>
    /// 檢查人物性別並回傳人物初始技能
    /// </summary>
    /// <param name="sexx"></param>
    /// <param name="Headsty"></param>
    /// <returns></returns>
    public int FindRoleFirstSkill(byte sexx, byte Headsty)
    {
      // 方便找到裝備
      int iEquipIdx = gGameRuleFunc.GetInitialEquipIdx(sexx, Headsty);

      // The index comes from gGameRuleFunc.GetInitialEquipIdx. Indices 1 to 15 each map to one
      // fixed skill ID, and 0 or any other value falls through to 99999.
      if (iEquipIdx != 0)
      {
        switch (iEquipIdx)
        {
          case 1:
            {
              return 15041;
            }
          case 2:
            {
              return 12036;
            }
          case 3:
            {
              return 11075;
            }
          case 4:
            {
              return 15040;
            }
          case 5:
            {
              return 12053;
            }
          case 6:
            {
              return 15038;
            }
          case 7:
            {
              return 11076;
            }
          case 8:
            {
              return 12051;
            }
          case 9:
            {
              return 12049;
            }

          case 10:
            {
              return 11078;
            }
          case 11:
            {
              return 11077;
            }
          case 12:
            {
              return 15039;
            }
          case 13:
            {
              return 15060;
            }
          case 14:
            {
              return 11182;
            }
          case 15:
            {
              return 11183;
            }
        }
      }

      return 99999;
    }

    /// <summary>
    /// 將人物技能ID轉成類別
    /// </summary>
    /// <param name="wRoleFirstSkillID"></param>
    /// <returns></returns>
    public UInt16 RoleFirstSkill_To_CommonFirstSkill(UInt16 wRoleFirstSkillID)
    {
      UInt16 rtnCommSkillID = 0;
      // 0 and 15003 are returned unchanged.
      if (wRoleFirstSkillID == 0)
      {
        return wRoleFirstSkillID;
      }
      if (wRoleFirstSkillID == 15003)
      {
        return wRoleFirstSkillID;
      }

      // The fifteen IDs listed are exactly those FindRoleFirstSkill can return, and all of them
      // map to 15003. Any other ID yields 0.
      switch (wRoleFirstSkillID)
      {
        case 15041:
        case 15040:
        case 12053:
        case 15038:
        case 11076:
        case 12051:
        case 12049:
        case 11078:
        case 11077:
        case 15039:
        case 15060:
        case 11182:
        case 11183:
        case 12036:
        case 11075:
          {
            rtnCommSkillID = 15003;
            break;
          }
      }
      return rtnCommSkillID;
    }

    /// <summary>
    /// 取得技能圖片，會依照有無該技能而使用顏色區分
    /// </summary>
    /// <returns></returns>
    public void SetSkillPic(UInt16 wID, UISprite uipic, bool bOwnSkill)
    {
      // Returns without change for a null sprite, ID 0, or a missing game manager or atlas
      // manager. The skills atlas is assigned before its null check, so the sprite may be left
      // with a null atlas.
      if (uipic == null)
      {
        return;
      }

      if (wID == 0)
      {
        return;
      }

      if (WL.GameManager == null)
      {
        return;
      }
      if (WL.GameManager.AtlasManager == null)
      {
        return;
      }
      uipic.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
      if (uipic.atlas == null)
      {
        return;
      }

      String strtmp = "icon_sk";
      String strColor = "s";

      // These three IDs use the capitalised "Icon_sk" prefix, while every other ID uses "icon_sk".
      if (wID == 10001 || wID == 60021 || wID == 60041) // 10001=普通攻擊
      {
        strtmp = "Icon_sk";
      }
      if (!bOwnSkill)
      {
        strColor = "g";
      }

      // For example, an owned skill with GId 12 gives "icon_sk12s" and an unowned one gives
      // "icon_sk12g". An unknown ID has GId 0 and gives "icon_sk0s".
      UInt16 nSkillIcon = GetSkillIcon(wID);
      uipic.spriteName = strtmp + nSkillIcon.ToString() + strColor;
    }

    #endregion
  }
}
