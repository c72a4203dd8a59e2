/*
 * Base component for game data managers: it takes a text asset from local resources or a
 * downloaded asset bundle and hands it to a subclass parser. LoadLocalData and LoadBundleData both
 * put the asset into the shared static sc_CurrDataText and call HandleLoadText. HandleLoadText
 * sends text subclasses to LoadDataFromTextAsset and the others through GetCurrentBytesData to
 * LoadDataFromBytes, then logs through CallOnFinishRead. Because the asset slot and the byte
 * buffer are static, loads must run one after another: each one sets the slot, parses it and
 * clears it. A subclass that supplies FKeepDnlRecMethod becomes a bundle keeper, which keeps its
 * bytes per instance and skips asset unloading.
 */
using UnityEngine;
using Game.Download;
using Game.Type;
using Game.Utility;
using Game.Utility.Data;

public abstract class CDataBehaviour : MonoBehaviour
{
    #region 靜態類別成員區
    /// <summary>
    /// Shared by every subclass; holds the bytes of the current non-bundle-keeper load, so only one
    /// such load can be in progress at a time.
    /// </summary>
    protected static byte[] sbAry_FCurrDataByte;
    /// <summary>
    /// Shared slot for the TextAsset being parsed. Each load path sets it, parses it and then
    /// clears it, and HandleLoadText refuses non-bundle-keepers while it is null.
    /// </summary>
    protected static TextAsset sc_CurrDataText = null;
    #endregion

    #region 物件成員區
    /// <summary>
    /// Per-instance copy of the asset bytes, filled only for bundle keepers so that each keeper
    /// holds its own data instead of the shared static buffer.
    /// </summary>
    protected byte[] FDataBytes;
    DataDictionary<ushort, IGameDataStruct> m_dictCurrData;         // 本次讀取的資料

    /// <summary>
    /// Byte count from the last GetCurrentBytesData call, exposed through BytesSize; a value of
    /// zero makes that call report failure.
    /// </summary>
    int m_iDataSize;
    bool m_bLogAll = false;
    #endregion

    #region 資料存取成員區
    #region 公開屬性區

    public bool IsBundleKeeper
    {
        //有實作Do做法，表示轉由持有物件自己去載入指定Asset
        get { return (FKeepDnlRecMethod != null); }
    }
    /// <summary>
    /// 若為回傳一個本物件讀入Bundel資料並分析的Method
    /// </summary>
    public FuncAfterDownloadDo DoLoadBundleAsset
    {
        get { return FKeepDnlRecMethod; }
    }
    
    #endregion

    /// <summary>得到透過Download取回者的資料Map</summary>
    protected internal DataDictionary<ushort, IGameDataStruct> DataMap
    {
        //後續可能會有特殊性需求，故先宣告為internal，若確定無需求，可修飾為protected
        get { return m_dictCurrData; }
        protected set { m_dictCurrData = value; }
    }

    public int BytesSize
    {
        get { return m_iDataSize; }
    }
    protected bool LogAllLoad
    {
        get { return m_bLogAll; }
    }
    #endregion


    #region 公開函式區

    /// <summary>刪除本物件所持有Map中的所有IGameDataStruct實例物件</summary>
    private void OnDestroy()
    {
        // Each entry gets LargeMemoryClear before the map is emptied and dropped, so destroying
        // the component also releases the parsed records.
        if (m_dictCurrData != null)
        {
            if (m_dictCurrData.Count > 0)
            {
                foreach (IGameDataStruct cStruct in m_dictCurrData.Values)
                    cStruct.LargeMemoryClear();
                m_dictCurrData.Clear();
            }
            m_dictCurrData = null;
        }
    }

    /// <summary>
    /// 輔助方法! 取得並儲存目前Sc_CurrDataText的內含Byte[]
    /// </summary>
    protected bool GetCurrentBytesData()
    {
        if (!sc_CurrDataText)
            return false;

        // Passing false clears only the shared byte buffer and keeps sc_CurrDataText, which is
        // read just below.
        ReleaseCurrentData(false);

        //若物件有實作FDnlReader，則由持有並操作資料的Bundle來解析
        //故這邊所取得的ByteArray會是空值
        if (IsBundleKeeper) FDataBytes = sc_CurrDataText.bytes;
        else sbAry_FCurrDataByte = sc_CurrDataText.bytes;

        // For a byte array, Buffer.ByteLength equals its length: a 2048-byte asset gives 2048, and
        // an empty asset gives 0, so the parse step is skipped.
        if (IsBundleKeeper) m_iDataSize = System.Buffer.ByteLength(FDataBytes);
        else m_iDataSize = sbAry_FCurrDataByte != null ? System.Buffer.ByteLength(sbAry_FCurrDataByte) : 0;

        return m_iDataSize > 0;
    }
    /// <summary>
    /// 輔助方法! 清除目前的Sc_CurrDataText的內含Byte[]
    /// </summary>
    protected void ReleaseCurrentData(bool bReleaseAsset, AssetBundle cBundle = null)
    {
        //先清除Byte[]，這樣記憶體才有機會彙整
        sbAry_FCurrDataByte = null;

        //if it is a download data, the Release call from DnlRecord
        if (!IsBundleKeeper && bReleaseAsset)
        {
            //Unload the Asset which read from AsserBundle
            //疑惑! UnloadAsset並不會刪除記憶體中由解析文字檔轉為String(或類似)的大量資料
            //  然後實際刪除物件的動作卻在初次刪除本類別時才會做(又需要大量記憶體...)
            Resources.UnloadAsset(sc_CurrDataText);

            //將這個Bundle從記憶體中Free掉
            if (cBundle != null)
                cBundle.Unload(true);

            sc_CurrDataText = null;
        }
    }

    /// <summary>
    /// 由不同機制讀入的Text物件，都經由這裡進入基礎分析(透過繼承區分)
    /// </summary>
    protected bool HandleLoadText(string strDataName, E_ReadFrom eFrom)
    {
        try
        {
            // Bundle keepers may continue without the shared asset; every other manager needs it
            // to be set first by LoadLocalData or LoadBundleData.
            if (!IsBundleKeeper && !sc_CurrDataText)
                return false;

            bool bLoadOk = false;

            // The runtime type picks the parser. CDataBehaviour_Text subclasses parse the
            // TextAsset directly, and every other subclass takes the byte path, which stops when
            // the asset holds no bytes.
            if ((this as CDataBehaviour_Text) != null)
                //以TextAsset方式來分析
                bLoadOk = LoadDataFromTextAsset(sc_CurrDataText);

            //轉為Bytes格式處理
            else if (GetCurrentBytesData())
                bLoadOk = LoadDataFromBytes();

            // Logged for both success and failure, but not when an exception is thrown, because
            // the catch returns false without this call.
            CallOnFinishRead(strDataName, eFrom, bLoadOk);
            return bLoadOk;
        }
        catch (System.Exception Err) { WL.DebugLog.AddErrLog(this, Err); }
        return false;
    }
    #region 影響資料讀取成功率因子有以下三種 (只要一次有不通過就會造成整體讀取不完全)
    /// <summary>影響資料讀取成功率因子有以下三種，使用的資料檔案名稱</summary>
    public abstract string DataFileName { get; }
    /// <summary>
    /// 影響資料讀取成功率因子有以下三種，代表以本地端Resource方式讀入成功
    /// </summary>
    protected virtual void LoadLocalData(bool bEditorRead = false)
    {
        if (string.IsNullOrEmpty(DataFileName))
            return;

        // Resources.Load takes a path under a Resources folder without an extension, so
        // DataFileName "Item" loads Resources/Data/Item.
        string strPathName = "Data/" + DataFileName;
        sc_CurrDataText = Resources.Load(strPathName) as TextAsset;
        if (sc_CurrDataText == null && sc_CurrDataText == null)
        {
            gDataFunc.Log("找不到" + strPathName + "!");
            return;
        }

        HandleLoadText(DataFileName, E_ReadFrom.FromResources);

        // Unloaded right after parsing, so the shared slot is empty for the next load and the raw
        // text is not kept.
        Resources.UnloadAsset(sc_CurrDataText);
        sc_CurrDataText = null;

        g_Func.DoOnceTryReleaseMem(false);
    }
    
    abstract public bool LoadDataFromTextAsset(TextAsset cText);
    abstract public bool LoadDataFromBytes();

    /// <summary>
    /// 影響資料讀取成功率因子有以下三種，代表透過持有Unity Bundle物件管理機制讀入，不解析為內容實體，綁定於自身物件
    /// </summary>
    public bool LoadBundleData(string strDataName, AssetBundle cBundle)
    {
        bool bSuccess = false;
        try
        {
            if (cBundle == null)
            {
                gDataFunc.Log("下載檔" + strDataName + "內容資料無效");
                return bSuccess;
            }
            CMW.ListLogMem(true);
            //使用Except寫法，雖然會讓本段程式遇到Bundle無效時的try無法顯示Err，但這種無效情況的Debug顯示其實是比較不重要的。
            //此作法較差的是由於會讓堆疊停在這裡，所以未來有類似但UnLoad row bytes的地方做起來就會很麻煩又繁雜
            sc_CurrDataText = cBundle.Load(strDataName, typeof(TextAsset)) as TextAsset;
            CMW.ListLogMem(false);

            //txtAssert型式轉以Bytes方式分析後，由於原轉存Byte[]已由Asset型式取代，所以理論上只需要記憶體等同原載入文字檔一次(即Bytes數量)
            bSuccess = HandleLoadText(strDataName, E_ReadFrom.FromDownloads);
            CMW.ListLogMem(false);

            // With true, non-bundle-keepers unload the TextAsset and then the whole bundle
            // together with its loaded objects; for bundle keepers only the shared byte buffer is
            // cleared.
            ReleaseCurrentData(true, cBundle);
            CMW.OutLogMem(strDataName + ".LoadBundleData", 2);
        }
        catch (System.Exception Err) { WL.DebugLog.AddErrLog(this, Err); }
        return bSuccess;
    }
    #endregion
    /// <summary>外部呼叫以讀完成事件處理</summary>
    public void CallOnFinishRead(string strDataName, E_ReadFrom eFrom, bool bSuccess)
    {
        if (gDataFunc.CurrLogger != null)
        {
            // DataMap can still be null at this point, so the record count falls back to a
            // placeholder word.
            string strRes = (bSuccess ? "成功! 資料共計 " + (DataMap != null ? DataMap.Count.ToString() : "待續") + "筆!" : "失敗，請確認相關異常訊息!");
            gDataFunc.CurrLogger.AddLog(GetType() + " 讀 " + (eFrom == E_ReadFrom.FromResources ? "本地端檔案" : "下載端檔案") + " " + strDataName + strRes);
        }
    }
    #endregion
    /// <summary>若不為null則向DataMgrs申請註冊此物件，代表由自己處理Asset Bundle資料載入，直接以Bundle來維持其資料參考</summary>
    protected abstract FuncAfterDownloadDo FKeepDnlRecMethod { get; }
}


public abstract class CDataBehaviour_Bytes : CDataBehaviour
{
    /// <summary>
    /// Byte-based managers never parse a TextAsset, and HandleLoadText does not send them here.
    /// </summary>
    public override bool LoadDataFromTextAsset(TextAsset cText)
    {
        return false;
    }
}
public abstract class CDataBehaviour_Text : CDataBehaviour
{
    /// <summary>
    /// Text managers are never bundle keepers, so HandleLoadText always routes them to
    /// LoadDataFromTextAsset and their data stays in the shared slot only while it is parsed.
    /// </summary>
    protected override FuncAfterDownloadDo FKeepDnlRecMethod
    {
        get { return null; }
    }
    public override bool LoadDataFromBytes()
    {
        return false;
    }
}
