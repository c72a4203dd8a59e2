/*
 * Decodes the dialogue table from a byte buffer into COneTalkData records keyed by ID, so that
 * text can be looked up by number. The first record is read with the default decrypt settings, and
 * its ID field is checked as a file version that must equal 3. After that the file's own decrypt
 * parameters are set, and records are read until BytesSize is reached or 65535 records have been
 * read. GetTalkMemo returns the stored text, or an empty string.
 */
using System;

using UnityEngine;

using Game.Utility;
using Game.Type;
using Game.Download;
using Game.Utility.Data;

namespace Game.Data
{
  public struct COneTalkData :IGameDataStruct
  {// 對話檔
    [SerializeField]
    public UInt16 ID;// id
    public String TalkMemo;// 對話敘述
    public Byte SpareByte1;//預留欄位
    public Byte SpareByte2;//預留欄位
    public Byte SpareByte3;//預留欄位
    public Byte SpareByte4;//預留欄位
    public Byte SpareByte5;//預留欄位
    public UInt16 SpareWord1;//SpareWord1
    public UInt16 SpareWord2;//SpareWord2
    public UInt16 SpareWord3;//SpareWord3
    public UInt16 SpareWord4;//SpareWord4
    public UInt16 SpareWord5;//SpareWord5
    public Int32 SpareInt1;//SpareInt1
    public Int32 SpareInt2;//SpareInt2
    public Int32 SpareInt3;//SpareInt3
    public Int32 SpareInt4;//SpareInt4
    public Int32 SpareInt5;//SpareInt5

    /// <summary>
    /// 從記憶體讀取對話資料
    /// </summary>
    /// <param name="aryBytes"></param>
    /// <param name="iPos"></param>
    public COneTalkData(Byte[] aryBytes, ref int iPos)
    {
      // Fields follow the file layout in order, with a 255-byte text field. Changing any read
      // shifts every later field and record.
      try
      {
        gDataFunc.ReadData(aryBytes, ref iPos, out this.ID);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.TalkMemo, 255);
        GBig5Fun.Instance.TryToSimplified(ref TalkMemo);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte1);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte2);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte3);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte4);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareByte5);
        gDataFunc.ReadData(aryBytes, ref iPos, out this.SpareWord1);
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
      // Releases only TalkMemo.
      TalkMemo = null;
    }
  }

  public class CTalkDataManager : CDataBehaviour_Bytes
  {
    const Byte ByteCRC = 0x63;
    const UInt16 WordCRC = 0xECEA;
    const Int32 IntegerCRC = 0x07E00830;
    const Byte TalkDataBias = 5;

    #region Init
    override public String DataFileName
    { get { return "Talk.dat"; } }

    #region 固定無異動部分
    override protected FuncAfterDownloadDo FKeepDnlRecMethod
    { get { return null; } }

    #endregion
    #endregion
    #region Override

    void Start()
    {
      DataMap = new DataDictionary<UInt16, IGameDataStruct>();

      if (WL.IsDeveUseEditorData)
      {
        LoadLocalData();
      }
    }

    void HandleAddOne(COneTalkData cNew)
    {
      // ID 0 is skipped. For a duplicate ID the first record is kept and the later one is only
      // logged.
      if (cNew.ID == 0) return;

      if (!DataMap.ContainsKey(cNew.ID))
      {
        DataMap.Add(cNew.ID, cNew);

        if (LogAllLoad)
        {
          gDataFunc.Log(cNew.ID.ToString() + " added to map", false);
        }
      }
      else
      {
        gDataFunc.Log("Same ID Exists! ID=" + cNew.ID.ToString(), true);
      }
    }

    override public bool LoadDataFromBytes()
    {
      try
      {
        // The header record must be read with the default decrypt state, so this comes before
        // anything else.
        gDataFunc.InitReadDecrypt();

        int iPos = 0;
        UInt16 wFileVer;

        // The header uses the same record layout as the data records, but only its ID is used, as
        // the version number.
        COneTalkData tTmp = new COneTalkData(sbAry_FCurrDataByte, ref iPos);

        wFileVer = tTmp.ID;
        if (wFileVer != 3)
        {
          gDataFunc.Log("Talk.dat檔頭版本錯誤");
          return false;
        }

        // Switched only after the header, so all later records are decoded with the dialogue
        // file's own parameters.
        gDataFunc.SetReadDecrypt(ByteCRC, WordCRC, IntegerCRC, TalkDataBias);

        int iForMaxInt = 0;
        while (iPos < BytesSize)
        {
          tTmp = new COneTalkData(sbAry_FCurrDataByte, ref iPos);

          HandleAddOne(tTmp);

          // Counts every record read, skipped ones included, and stops at 65535 even if bytes
          // remain.
          if (++iForMaxInt >= 65535) break;
        }

        return true;
      }
      catch(Exception ex)
      {
        // Records added before the error stay in DataMap even though false is returned.
        WL.DebugLog.AddErrLog(this, ex);
        return false;
      }
    }
    #endregion
    #region UserDefine

    /// <summary>
    /// 從內存找出對話內容
    /// </summary>
    /// <param name="wID"></param>
    /// <returns></returns>
    public String GetTalkMemo(UInt16 wID)
    {
      // A missing ID returns an empty string instead of null.
      if (DataMap.ContainsKey(wID))
      {
        return ((COneTalkData)DataMap[wID]).TalkMemo.ToString();
      }
      return string.Empty;
    }

    #endregion
  }
}
