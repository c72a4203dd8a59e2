/*
 * Plays one battle light effect (a flipbook sprite, optionally with a 3D particle prefab) and
 * manages shared downloads of its assets. SetLight clears the previous state, builds a screen path
 * from the motion data and loads the playback settings. It then creates or reuses the sprite
 * object and either finds the atlas already loaded or queues the object on a static per-file
 * waiting list. DoUpdate drives a small state machine: while MotionStart it waits for a
 * motion-frame count or elapsed motion time, and once LightStart it advances frames on a
 * millisecond timer, moves along the path with iTween and writes the position back to the sprite.
 * Setting Playing to LightStop hides the sprite and releases its atlas.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Download;
using Game.Type;
using Game.Utility;
using UnityEngine;

/// <summary>
/// [C][NGUI][AGP](戰鬥控制表現-光影)(類別)
/// </summary>
public class CFightLight : CBaseClientObj {
    #region Static 相關

    /// <summary>
    /// Object name built from the owner prefix and the two-digit array index, so head "P" with
    /// index 3 gives "PLight_03".
    /// </summary>
    private const string C_LightShowObjNameFmt = "{0:G}Light_{1:D2}";
    /// <summary>
    /// Sprite name inside the atlas is the file name plus a two-digit frame number, e.g. file
    /// "S12L" at frame 5 gives "S12L-05".
    /// </summary>
    private const string C_SpriteNameFmt = "{0:G}-{1:D2}";

    /// <summary>
    /// Looked up once when the class is first used; OnSuccDownloadDo puts it on downloaded atlas
    /// materials in place of the two additive shaders it checks for.
    /// </summary>
    private static Shader FAdditiveShader = Shader.Find("Mobile/Particles/Additive_Black");
    
    /// <summary>
    /// Every bundle name that has been requested, kept so ClearFightLightStream can free them
    /// together later; a name is added only once.
    /// </summary>
    private static List<string> DownloadLightName = new List<string>();

    /// <summary>
    /// Bundle name to the lights waiting for that bundle. A key exists only between the first
    /// request and the success or fail callback, which is what keeps duplicate downloads from being
    /// started.
    /// </summary>
    private static Dictionary<string, List<CFightLight>> FDownloadDoMap = new Dictionary<string, List<CFightLight>>();

    /// <summary>
    /// [S]依據光影ID與方位種類取得光影Bundle檔名
    /// </summary>
    /// <param name="iID">光影編號</param>
    /// <param name="eKind">方位</param>
    /// <returns></returns>
    public static string GetLightName(int iID, E_LightPicDirKind eKind) {
        // The direction letter stays empty for any kind other than the four listed, so ID 12 with
        // None gives "S12", and ID 12 with Left gives "S12L".
        string szReturn = string.Empty;
        switch(eKind) {
            case E_LightPicDirKind.Left: szReturn = "L"; break;
            case E_LightPicDirKind.Right: szReturn = "R"; break;
            case E_LightPicDirKind.Front: szReturn = "F"; break;
            case E_LightPicDirKind.Behind: szReturn = "B"; break;
        }
        szReturn = "S" + iID.ToString() + szReturn;
        return szReturn;
    }
    /// <summary>
    /// [S]註冊一次動作表現資料(依照光影檔)的下載後的委託
    /// </summary>
    /// <param name="strLightName">光影Streaming檔名</param>
    /// <param name="cLight">呼叫的對焦物件</param>
    public static void RegisterOneDownload(string strLightName, CFightLight cLight, bool bUse3D = false) {
        // 2D atlases are keyed with the "Atlas_Light_" prefix and 3D prefabs by their plain name,
        // so the same light name gives two separate keys; the download callbacks must receive the
        // same key back as DownloadFileName.
        if(!bUse3D)
            strLightName = "Atlas_Light_" + strLightName;
        List<CFightLight> xList = null;
        // Only the first request for a name starts a download; later requests while it is still
        // pending just join the waiting list. After the callback removes the key, a new request
        // downloads again.
        if (!FDownloadDoMap.ContainsKey(strLightName)) {
            xList = new List<CFightLight>();
            FDownloadDoMap.Add(strLightName, xList);
            if(bUse3D)
                WL.CallDownload(strLightName, "FightLight3D/", E_DownloadType.SinglePrefab, true, 22, true);
            else
                WL.CallDownload(strLightName, "Lights/", E_DownloadType.SinglePrefab, true, 9, true);
            if (!DownloadLightName.Contains(strLightName))
                DownloadLightName.Add(strLightName);
        } else {
            xList = FDownloadDoMap[strLightName];
        }
        // The Contains check keeps one light from being notified twice for the same bundle.
        if (xList != null && !xList.Contains(cLight)) {
            xList.Add(cLight);
        }
    }

    public static bool OnSuccDownloadDo(COneDownloadRec cDown) {
        string strFileName = cDown.DownloadFileName;
        // The map lookup doubles as a filter: a finished download that nobody registered for is
        // logged and ignored.
        if (!FDownloadDoMap.ContainsKey(strFileName)) {
            if (WL.IsDeveLogDownDetail)
                WL.DebugLog.AddWarningLog(strFileName + " (光影下載檔)沒有註冊任何解檔方法!");
            return false;
        }
        // The shader swap is done once on the shared atlas material before any waiting light uses
        // it, so every sprite drawing from this atlas gets the replaced shader.
        if (cDown.CompleteWWW.assetBundle.mainAsset is GameObject) {
            UIAtlas atlas = (cDown.CompleteWWW.assetBundle.mainAsset as GameObject).GetComponent<UIAtlas>();
            if (atlas != null && atlas.spriteMaterial != null) {
                // 將 "Particles/Additive"或"Unlit/Additive Colored" 改成 "Mobile/Particles/Additive_Black"為了修正圖檔下方會有黑線的問題
                if ((atlas.spriteMaterial.shader.name == "Particles/Additive") || (atlas.spriteMaterial.shader.name == "Unlit/Additive Colored"))
                    atlas.spriteMaterial.shader = FAdditiveShader;
            }
        }
        List<CFightLight> xList = FDownloadDoMap[strFileName];
        // An existing but empty list returns false and leaves its key in the map.
        if (xList == null || xList.Count <= 0)
            return false;
        CFightLight cLight = null;
        // Walks backwards so RemoveAt does not shift entries still to be visited; null entries are
        // removed without a callback, so the list is always empty when the loop ends and the key
        // is then removed.
        for (int i = xList.Count - 1; i >= 0; i--) {
            cLight = xList[i];
            if (cLight != null) {
                cLight.DoGetLightAtlas(cDown);
            }
            xList.RemoveAt(i);
        }

        if (xList.Count <= 0)
            FDownloadDoMap.Remove(strFileName);
        return true;
    }

    /// <summary>
    /// Same dispatch as OnSuccDownloadDo but for 3D prefab bundles, with no shader change on an
    /// atlas.
    /// </summary>
    public static bool OnSuccDownload3DDo(COneDownloadRec cDown) {
        string strFileName = cDown.DownloadFileName;
        if (!FDownloadDoMap.ContainsKey(strFileName)) {
            if (WL.IsDeveLogDownDetail)
                WL.DebugLog.AddWarningLog(strFileName + " (光影下載檔)沒有註冊任何解檔方法!");
            return false;
        }
        List<CFightLight> xList = FDownloadDoMap[strFileName];
        if (xList == null || xList.Count <= 0)
            return false;
        CFightLight cLight = null;
        for (int i = xList.Count - 1; i >= 0; i--) {
            cLight = xList[i];
            if (cLight != null) {
                cLight.DoGetLightAtlas(cDown);
            }
            xList.RemoveAt(i);
        }

        if (xList.Count <= 0)
            FDownloadDoMap.Remove(strFileName);
        return true;
    }

    /// <summary>
    /// [S]光影Streaming下載失敗時的處理
    /// </summary>
    /// <param name="cDown"></param>
    /// <returns></returns>
    public static bool OnFailDownloadDo(COneDownloadRec cDown) {
        if (WL.IsDeveLogDownload)
            WL.DebugLog.AddWarningLog(cDown.DownloadFileName + " 光影檔下載失敗!");
        // The waiting lights are dropped without being notified, so their sprites keep whatever
        // atlas they had, and the next RegisterOneDownload for this name starts a new download.
        FDownloadDoMap.Remove(cDown.DownloadFileName);
        return true;
    }

    public static void ClearFightLightStream() {
        // Does nothing during a fight or without a stream manager, and the name list is kept until
        // a call gets past these checks.
        if (WL.IsFighting)
            return;
        if (WL.GameManager.StreamManager == null)
            return;
        if (DownloadLightName.Count == 0)
            return;
        for (int i = 0; i < DownloadLightName.Count; i++) {
            WL.GameManager.StreamManager.FreeDownloadedStream(DownloadLightName[i]);
        }
        DownloadLightName.Clear();
    }

    #endregion // Static 相關

    #region member file

    /// <summary>
    /// Prefix joined with m_iAryIndex in MyObjName to find or name this light's scene object.
    /// </summary>
    string m_strObjNameHead = string.Empty;             // 物件名稱:我的玩家所屬物件名稱前贅字 EX: P/E + Light_01...20
    UnityEngine.GameObject m_oParent = null;            // 戰鬥光影的父層(戰鬥管理傳進來的)
    COnceAttackMng m_cMgr = null;                       // 戰鬥光影的管理者(由戰鬥管理呼叫)
    int m_iAryIndex = 0;                                // 目前在父層陣列的陣列位置

    /// <summary>
    /// Nonzero while a light is configured; ON_AIR reads it and DoClear resets it to 0.
    /// </summary>
    int LightID;                        // 光影ID
    /// <summary>
    /// Indexed from 1 to LightPointCount; slot 0 is never filled by SetLightMovePath.
    /// </summary>
    TPoint[] LightPath;                 // 路徑陣列
    byte LightPointCount;               // 點的總數
    double LightSpeed;                  // 移動速度
    /// <summary>
    /// Milliseconds per flipbook frame, compared against elapsed real time in isOverTime.
    /// </summary>
    int LightInterval;                  // 間隔時間
    /// <summary>
    /// Highest frame number in the atlas; frame counters are clamped against it.
    /// </summary>
    byte LightTotal;                    // 照顧範圍
    /// <summary>
    /// LightStart and LightEnded are frame numbers; their order decides LightPlayKind in
    /// SetLightBase.
    /// </summary>
    byte LightStart;                    // 起始畫面照位序號
    byte LightEnded;                    // 終止畫面照位序號
    E_LightPlayKind LightPlayKind;      // 播放順序
    /// <summary>
    /// Values 1 to 100 are a motion-frame count and any other value is compared with the manager's
    /// motion time; see IsMotionStepStart.
    /// </summary>
    int LightWaite;                     // 開始時間
    E_LightShowKind LightShowKind;      // 呈現種類
    E_LightMoveKind LightMoveKind;      // 移動種類
    /// <summary>
    /// Number of loops for Repeat mode; 0 means loop forever.
    /// </summary>
    byte LightPlayOlder;                // 播放次數
    E_LightPicDirKind LightPositionKind; // 方位
    /// <summary>
    /// 0 bends the curve up from the current y and 1 bends it down; see MoveCurve.
    /// </summary>
    byte LightCurveWay;                 // 彎曲方向
    float LightCurveHeight;             // 彎曲高度

    UISprite m_cMainSprite;             // 光影圖片

    string m_strFileName = string.Empty; // 光影檔名(EX S0001)
    protected string FileName {
        get { return m_strFileName; }
        private set { m_strFileName = value; }
    }

    protected UISprite ShowSpr {
        private set {
            m_cMainSprite = value;
        }
        get {
            return m_cMainSprite;
        }
    }

    /// <summary>
    /// Starts at MotionStart, meaning waiting for the start condition; LightStart means playing;
    /// LightStop means finished and hidden.
    /// </summary>
    E_LightPlayStatus m_ePlayStatus = E_LightPlayStatus.MotionStart;
    public E_LightPlayStatus Playing {
        get { return m_ePlayStatus; }
        private set {
            m_ePlayStatus = value;
            // Only the transition to LightStop has side effects: the sprite is hidden, its atlas
            // released, and if a 3D prefab was created the whole sprite object is destroyed and
            // the 3D flag cleared.
            if (this.m_ePlayStatus == E_LightPlayStatus.LightStop && ShowSpr != null) {
                g_Func.SetGOActive(ShowSpr.gameObject, false);
                if (ShowSpr.atlas != null) ShowSpr.atlas = null;
                if (m_3DPrefab != null)
                    g_Func.DestroyAndGC(ShowSpr.gameObject, false, false, false);
                Use3DLight = false;
            }
        }
    }

    /// <summary>
    /// Set to NotStart by SetLight for counter-attack lights; while it stays NotStart, DoUpdate
    /// does nothing for this light.
    /// </summary>
    public E_BeHitLightStatus FBeHitLightState;

    /// <summary>
    /// True when a right-facing light reuses the left-facing art, so the sprite gets a different
    /// rotation when it starts playing.
    /// </summary>
    bool FLRNeedRotate = false; // 是否需要旋轉了
    /// <summary>
    /// Makes MakePixelPerfect run once per atlas; DoGetLightAtlas clears it whenever the atlas
    /// changes.
    /// </summary>
    bool FPixelPerfected = false; // 是否已經完整化

    /// <summary>
    /// Real-time mark of the last frame change; isOverTime measures from it and resets it.
    /// </summary>
    DateTime ChangeOldTime; // 換圖的計時器

    int currPicCount = 0; // 現在的播放圖片序號
    /// <summary>
    /// Set once the current segment's target is stored; cleared on arrival so GetDistance reads the
    /// next segment.
    /// </summary>
    bool isGetDist = false; // 判斷路徑是否已經獲得
    int currPlayCount = 0; // 現在的播放次數
    int currPointCount = 0; // 現在的播放點數
    /// <summary>
    /// Absolute distances of the current segment, used only to pick the dominant axis for the
    /// arrival test.
    /// </summary>
    int currDiffRngX = 0; // 現在的差距X
    int currDiffRngY = 0; // 現在的差距Y
    int currMapX = 0; // 現在的X位置
    int currMapY = 0; // 現在的Y位置
    int currTarX = 0; // 現在的目標X
    int currTarY = 0; // 現在的目標Y
    /// <summary>
    /// Guards against starting a second tween for the same segment, since UpdateMove runs every
    /// update.
    /// </summary>
    bool isUsingiTween = false; // 是否正在使用iTween(一次移動一個點用的布林)

    
    private GameObject m_3DPrefab = null;
    public bool Use3DLight = false;

    #endregion // member file

    #region public property

    /// <summary>
    /// True from SetLightBase until DoClear, even after the light has stopped playing.
    /// </summary>
    public bool ON_AIR { get { return this.LightID != 0;} }

    /// <summary>
    /// Status lights loop even after their play count runs out and, in OneTime mode, are never
    /// stopped by the frame logic.
    /// </summary>
    public bool IsStatusLight = false; //判斷是否為狀態型光影(EX 攻擊達人鏡頭)[要不斷循環播的光影(狀態光影.解決繼續戰鬥生出時沒結束的問題)]
    #endregion // public property

    #region private property

    /// <summary>
    /// [S]取得自己的物件名稱
    /// </summary>
    private string MyObjName {
        get {
            return string.Format(C_LightShowObjNameFmt, m_strObjNameHead, m_iAryIndex);
        }
    }

    #endregion // private property

    #region public function

    /// <summary>
    /// [S]做一次的初始化
    /// </summary>
    /// <param name="strObjNameHead">我的玩家所屬物件名稱前贅字</param>
    /// <param name="oMgrParent">父層</param>
    /// <param name="iAryIdx">在父層陣列的陣列位置</param>
    public void DoInit(string strObjNameHead, UnityEngine.GameObject oMgrParent, int iAryIdx) {
        // With no parent nothing is stored; a parent without COnceAttackMng only logs a warning
        // and is still used, and InitShowSprite later relies on that manager for its layers.
        if (oMgrParent == null)
            return;
        m_cMgr = oMgrParent.GetComponent<COnceAttackMng>();
        if (!this.m_cMgr)
            if (WL.IsDeveLogFight)
                WL.DebugLog.AddWarningLog("警告：建立戰鬥光影物件但沒設定呼叫的管理者");
        m_strObjNameHead = strObjNameHead;
        m_oParent = oMgrParent;
        this.m_iAryIndex = iAryIdx;
    }

    /// <summary>
    /// [S](多載)解構子
    /// </summary>
    protected override void OnDestroy() {
        // Drops references first; DoClear then releases the atlas while ShowSpr is still set, and
        // it may destroy the sprite object if a 3D prefab exists.
        this.m_oParent = null;
        this.m_cMgr = null;
        this.DoClear();
        if (this.ShowSpr != null) this.ShowSpr = null;
        this.LightPath = null;
        base.OnDestroy();
    }

    /// <summary>
    /// [S]設定自己是否要播出光影
    /// </summary>
    /// <param name="eParty">戰鬥方</param>
    /// <param name="bIsBeHitLight">此光影是否為被反擊時出現(True:是, False:否)</param>
    /// <param name="v3HumOrigPos">以此位置為基準去移動</param>
    /// <param name="iAdjX">如果沒有戰鬥姿態X軸的佈局調整值(以人物的X為基準)</param>
    /// <param name="iAdjY">如果沒有戰鬥姿態Y軸的佈局調整值(以人物的Y為基準)</param>
    /// <param name="bAdjust">是否要調整 (true:是, false:否)</param>
    /// <param name="rData">資料原型參考</param>
    /// <param name="iDataLightIdx">在資料的第幾組動作</param>
    public bool SetLight(E_FightPartyKind eParty, bool bIsBeHitLight, UnityEngine.Vector3 v3HumOrigPos, int iAdjX, int iAdjY, bool bAdjust, CH_TMotionInfo_RunTime rData, int iDataLightIdx) {
        try {
            // Clearing first resets every counter and the status to MotionStart, so calling
            // SetLight again restarts the light cleanly.
            this.DoClear();
            // Paths are 1-based, so a data path of length 1 holds only the unused slot 0 and no
            // points; such a light is rejected.
            if (rData.LightPath[iDataLightIdx].Length == 1)
                return false;
            if (bIsBeHitLight)
                this.FBeHitLightState = E_BeHitLightStatus.NotStart;
            SetLightMovePath(rData.LightPointCount[iDataLightIdx], rData.LightPath[iDataLightIdx],
                eParty, (int)v3HumOrigPos.x, (int)v3HumOrigPos.y, iAdjX, iAdjY, bAdjust);
            SetLightBase(rData.LightIDList[iDataLightIdx], rData.LightTotal[iDataLightIdx],
                rData.LightStart[iDataLightIdx], rData.LightEnded[iDataLightIdx], rData.LightAlpha[iDataLightIdx],
                rData.LightSpeed[iDataLightIdx], rData.LightInterval[iDataLightIdx], rData.LightWaite[iDataLightIdx],
                rData.LightMoveKind[iDataLightIdx], rData.LightShowKind[iDataLightIdx], rData.LightPlayOlder[iDataLightIdx],
                rData.LightCurveWay[iDataLightIdx], rData.LightCurveHeight[iDataLightIdx], eParty, rData.LightPositionKind[iDataLightIdx]);
            // Sprite set-up needs FileName and LightPositionKind from SetLightBase to pick the
            // layer and atlas, so it must come after it.
            this.InitShowSprite();
            // Time-based waits measure from now; frame-based waits use the motion count instead.
            if (!this.IsMotionStepStart()) {
                ChangeOldTime = WL.RealTimeNow;
            }
            return true;
        } catch (Exception e) {
            // Any exception in building the light, such as a bad index into rData, is logged and
            // reported as false.
            WL.DebugLog.AddErrLog(this, e);
        }
        return false;
    }

    /// <summary>
    /// [S]清空資料狀態
    /// </summary>
    public void DoClear() {
        // 01.先清物件數值
        LightID = 0;
        LightPath = null;
        LightPointCount = 0;
        LightSpeed = 0.0;
        LightInterval = 0;
        LightTotal = 0;
        LightStart = 0;
        LightEnded = 0;
        LightWaite = 0;
        LightShowKind = E_LightShowKind.None;
        LightMoveKind = E_LightMoveKind.None;
        LightPlayOlder = 0;
        LightPositionKind = E_LightPicDirKind.None;
        LightCurveWay = 0;
        LightCurveHeight = 0.0f;
        FileName = string.Empty;
        FLRNeedRotate = false;
        // Releasing the atlas here means a reused sprite never shows the previous light's art.
        if (ShowSpr != null) ShowSpr.atlas = null;

        // 02.在清表演數值
        this.Playing = E_LightPlayStatus.MotionStart;
        FLRNeedRotate = false;
        FPixelPerfected = false;
        FBeHitLightState = E_BeHitLightStatus.NotBeHit;
        ChangeOldTime = WL.RealTimeNow;
        this.currPicCount = 0;
        isGetDist = false;
        currPlayCount = 0;
        currPointCount = 0;
        currDiffRngX = 0;
        currDiffRngY = 0;
        currMapX = 0;
        currMapY = 0;
        currTarX = 0;
        currTarY = 0;
        isUsingiTween = false;
        // The sprite object carries the 3D prefab as a child, so it is destroyed with it;
        // InitShowSprite builds a new one when ShowSpr no longer refers to a live object.
        if (ShowSpr != null && m_3DPrefab != null)
            g_Func.DestroyAndGC(ShowSpr.gameObject, false, false, false);
        if (Use3DLight) Use3DLight = false;
    }

    /// <summary>
    /// [S]每偵的走動(非畫面偵數)
    /// </summary>
    public void DoUpdate(byte byMotionCount) {
        // Counter-attack lights stay frozen until FBeHitLightState is changed from NotStart.
        if (this.FBeHitLightState == E_BeHitLightStatus.NotStart)
            return;

        // Order matters: the frame is chosen first, then the tween target is updated, then the
        // position written by the tween callback is applied to the transform.
        if (Playing == E_LightPlayStatus.LightStart) {         
            this.UpdateNext();
            this.UpdateMove();
            this.UpdateShowPos();
        } else if (Playing == E_LightPlayStatus.MotionStart) {
            this.UpdateCheckLightStart(byMotionCount);
        }
    }

    #endregion // public function

    #region private function (Process)

    /// <summary>
    /// [S]設定光影移動路徑
    /// </summary>
    /// <param name="byTotalPoint">點的總數</param>
    /// <param name="AryPt">路徑陣列位置</param>
    /// <param name="Party_Kind">戰鬥方</param>
    /// <param name="iHumX">人物的X軸移動位置</param>
    /// <param name="iHumY">人物的Y軸移動位置</param>
    /// <param name="iAdjX">如果沒有戰鬥姿態X軸的佈局調整值(以人物的X為基準)</param>
    /// <param name="iAdjY">如果沒有戰鬥姿態Y軸的佈局調整值(以人物的Y為基準)</param>
    /// <param name="bAdjust">是否要調整 (true:是, false:否)</param>
    private void SetLightMovePath(byte byTotalPoint, TPoint[] AryPt
        , E_FightPartyKind Party_Kind, int iHumX, int iHumY, int iAdjX, int iAdjY, bool bAdjust) {
        // The array has LightPointCount + 1 slots so points can be stored at 1..count.
        this.LightPointCount = byTotalPoint;
        LightPath = new TPoint[LightPointCount + 1];     
        for (int i = 1; i < AryPt.Length; i++) {
            if (bAdjust) {
                // When adjusting a multi-point path, the first point is placed from the base
                // position alone and only later points get the layout offset; single-point paths
                // and unadjusted paths offset every point.
                if (this.LightPointCount > 1) {
                    if (i == 1)
                        this.LightPath[i] = this.OneMovePt(Party_Kind, iHumX, iHumY, AryPt[i], 0, 0, 0, 0);
                    else
                        this.LightPath[i] = this.OneMovePt(Party_Kind, iHumX, iHumY, AryPt[i], iAdjX, iAdjY, 0, 0);
                }
                else 
                    this.LightPath[i] = this.OneMovePt(Party_Kind, iHumX, iHumY, AryPt[i], iAdjX, iAdjY, 0, 0);
            }
            else {
                this.LightPath[i] = this.OneMovePt(Party_Kind, iHumX, iHumY, AryPt[i], iAdjX, iAdjY, 0, 0);
            }
        }
    }

    /// <summary>
    /// [S]一偵的計算位置
    /// </summary>
    /// <param name="Party_Kind">戰鬥方</param>
    /// <param name="iBaseX">戰鬥時人物的X位置</param>
    /// <param name="iBaseY">戰鬥時人物的Y位置</param>
    /// <param name="DataPos">資料</param>
    /// <param name="iAdjX">如果沒有戰鬥姿態X軸的佈局調整值(以人物的X為基準)</param>
    /// <param name="iAdjY">如果沒有戰鬥姿態Y軸的佈局調整值(以人物的Y為基準)</param>
    /// <param name="iGroundX">人物現在所在Ground的X位置</param>
    /// <param name="iGroundY">人物現在所在Ground的Y位置</param>
    /// <returns></returns>
    private TPoint OneMovePt(E_FightPartyKind Party_Kind, int iBaseX, int iBaseY, TPoint DataPos,
        int iAdjX, int iAdjY, int iGroundX, int iGroundY) {
        // Right-side parties mirror the data x and offset (base - x - adj), left-side parties add
        // them, and y subtracts both in either case: base (100,50), data (20,10), adj (5,0) gives
        // Right (75,40) and Left (125,40). Any other party returns (0,0). The ground arguments are
        // always 0 in this class.
        TPoint Ret = new TPoint(0,0);
        switch (Party_Kind) {
            case E_FightPartyKind.Right:
                Ret.x = iBaseX - DataPos.x - iAdjX + iGroundX;
                Ret.y = iBaseY - DataPos.y - iAdjY - iGroundY;
                break;
            case E_FightPartyKind.Left:
                Ret.x = iBaseX + DataPos.x + iAdjX + iGroundX;
                Ret.y = iBaseY - DataPos.y - iAdjY - iGroundY;
                break;
        }
        return Ret;
    }

    /// <summary>
    /// [S]設定自己(光影)的播放資料
    /// </summary>
    /// <param name="iLightID">光影ID</param>
    /// <param name="byTotal">照顧範圍</param>
    /// <param name="byStart">起始畫面照位序號</param>
    /// <param name="byEnded">終止畫面照位序號</param>
    /// <param name="byAlpha">開始時GUI透明度</param>
    /// <param name="dSpeed">移動速度</param>
    /// <param name="iInterval">間隔時間</param>
    /// <param name="iWait">開始時間</param>
    /// <param name="byMoveKind">移動種類</param>
    /// <param name="byShowKind">呈現種類</param>
    /// <param name="byPlayOrder">播放次數</param>
    /// <param name="byCurveWay">彎曲方向</param>
    /// <param name="fCurveHeight">彎曲高度</param>
    /// <param name="Party_Kind">戰鬥方</param>
    /// <param name="byPosKind">方位</param>
    private void SetLightBase(int iLightID, byte byTotal, byte byStart, byte byEnded, byte byAlpha,
        double dSpeed, int iInterval, int iWait, byte byMoveKind, byte byShowKind, byte byPlayOrder,
        byte byCurveWay, float fCurveHeight, E_FightPartyKind Party_Kind, byte byPosKind) {
        this.LightID = iLightID;
        this.LightTotal = byTotal;
        this.LightStart = byStart;
        this.LightEnded = byEnded;
        // Ending after the start plays forward; an equal or smaller end plays backward, so start 3
        // with end 3 counts as Against.
        this.LightPlayKind = (byEnded > byStart ? E_LightPlayKind.InOrder : E_LightPlayKind.Against);
        this.LightSpeed = dSpeed;
        this.LightInterval = iInterval;
        this.LightWaite = iWait;
        this.LightMoveKind = (E_LightMoveKind)byMoveKind;
        this.LightShowKind = (E_LightShowKind)byShowKind;
        this.LightPlayOlder = byPlayOrder;
        this.LightCurveWay = byCurveWay;
        this.LightCurveHeight = fCurveHeight;
        byte posKind = 0;
        // For the right-side party, direction values 1 and 2 are swapped so the light faces the
        // mirrored way; other values pass through.
        if (Party_Kind == E_FightPartyKind.Right) {
            if (byPosKind == 1)
                posKind = 2;
            else if (byPosKind == 2)
                posKind = 1;
            else 
                posKind = byPosKind;
        } else {
            posKind = byPosKind;
        }
        this.LightPositionKind = (E_LightPicDirKind)posKind;
        // A right-facing light uses the left file name and sets FLRNeedRotate, so only one 2D
        // atlas per direction pair has to be downloaded.
        if (LightPositionKind != E_LightPicDirKind.Right) {
            FileName = GetLightName(this.LightID, this.LightPositionKind);
        } else {
            FileName = GetLightName(this.LightID, E_LightPicDirKind.Left);
            FLRNeedRotate = true;
        }
    }

    /// <summary>
    /// [S]光影表現方式
    /// </summary>
    private void InitShowSprite() {
        // The object is only looked up or created when ShowSpr is unset, so repeated SetLight
        // calls on this light reuse the same sprite.
        if (!this.ShowSpr) {
            // 設定物件的父層
            if (m_oParent == null) return;
            string strMyObjName = this.MyObjName;
            Transform xTrans = m_oParent.transform.FindChild(strMyObjName);
            GameObject xParent;
            // Front and Behind lights go onto the manager's front and back layers; every other
            // direction goes onto the default layer.
            switch (LightPositionKind) {
                case E_LightPicDirKind.Front:
                    xParent = m_cMgr.FrontLayer.gameObject;
                    break;
                case E_LightPicDirKind.Behind:
                    xParent = m_cMgr.BackLayer.gameObject;
                    break;
                default:
                    xParent = m_cMgr.DefaultLayer.gameObject;
                    break;
            }
            if (xParent == null) return;
            
            GameObject nG = null;
            // An existing child with the computed name is reused and moved under the chosen layer;
            // otherwise a "BaseLight" instance is created there and renamed.
            if (!xTrans) {
                nG = WL.InstanceGameObject("BaseLight", xParent);
                nG.name = strMyObjName;
                xTrans = nG.transform;
            } else {
                // 把物件放到正確的父層
                nG = xTrans.gameObject;
                nG.transform.parent = xParent.transform;
            }
            // Sprite 相關設定
            ShowSpr = xTrans.GetComponent<UISprite>();
            if (!ShowSpr) {
                ShowSpr = nG.AddComponent<UISprite>();
            }
            // The receiver forwards iTween value updates into OniTweenUpdate, which is how
            // MoveStraight's tween reaches currMapX and currMapY.
            CFightLightiTweenReceiver cReceiver = ShowSpr.GetComponent<CFightLightiTweenReceiver>();
            if (cReceiver == null) {
                // 加入 iTween 收受器
                cReceiver = nG.AddComponent<CFightLightiTweenReceiver>();
            }
            // 設定委托方法
            cReceiver.UpdateValue = this.OniTweenUpdate;
            // The object stays hidden until StartPlayLightDefault shows it.
            g_Func.SetGOActive(ShowSpr.gameObject, false);
            g_Func.SetGOActive(m_3DPrefab, false);
        }
        if (!this.ShowSpr) return;

        // If the atlas or 3D prefab is already available nothing is downloaded; otherwise the
        // light waits in FDownloadDoMap and is finished by the download callback.
        if (this.DoGetLightAtlas() == false) {
            string strName = FileName;
            if (Use3DLight) {
                strName = DataMgrs.FightLightData.Get3DPrefabName(FileName);
                // For a mirrored light the 3D prefab registered for the right-facing name is
                // preferred when one exists, since a 3D effect can have its own right-facing
                // version.
                if (FLRNeedRotate) {
                    string strName3DR = GetLightName(LightID, E_LightPicDirKind.Right);
                    string strName3D = DataMgrs.FightLightData.Get3DPrefabName(strName3DR);
                    if (!string.IsNullOrEmpty(strName3D))
                        strName = strName3D;
                }
            }
            RegisterOneDownload(strName, this, Use3DLight);
        }
    }

    /// <summary>
    /// [S]取得光影Atlas檔
    /// </summary>
    /// <param name="cDown">根據下載結果開的檔</param>
    public bool DoGetLightAtlas(COneDownloadRec cDown = null) {
        if (!this.ShowSpr)
            return false;
        if (!Use3DLight) { 
            UIAtlas oldAtlas = ShowSpr.atlas;
            // Without a download record the lookup result is assigned even if null; after a
            // download the current atlas is kept if the lookup still fails.
            if (cDown == null)
                ShowSpr.atlas = WL.GameManager.AtlasManager.GetAtlas_FightLight(FileName);
            else {
                var needAtlas = WL.GameManager.AtlasManager.GetAtlas_FightLight(FileName);
                if (needAtlas != null)
                    ShowSpr.atlas = needAtlas;
            }
            // A new atlas resets the pixel-perfect flag and redraws the current frame at the
            // current position.
            if (oldAtlas != ShowSpr.atlas) {
                FPixelPerfected = false;
                DoChangeSprite();
                UpdateShowPos();
            }
        }
        string strPrefabName = FileName;
        string str3DName = DataMgrs.FightLightData.Get3DPrefabName(FileName);
        // The right-facing name is kept only if it has a 3D prefab entry; otherwise names fall
        // back to the file name, and the fallback 3D name is the one looked up from the file name.
        if (FLRNeedRotate) {
            strPrefabName = GetLightName(LightID, E_LightPicDirKind.Right);
            string strTempName3D = DataMgrs.FightLightData.Get3DPrefabName(strPrefabName);
            if (!string.IsNullOrEmpty(strTempName3D))
                str3DName = strTempName3D;
            else
                strPrefabName = FileName;
        }
        // The 3D branch runs only with the developer flag on and a configured 3D name; Use3DLight
        // is set before the prefab is created and stays true even when this method returns false
        // because no prefab was made.
        if (WL.IsDeveUse3DFightLight && !string.IsNullOrEmpty(str3DName)) {
            Use3DLight = true;
            // The name "Empty" gives a bare child object instead of a prefab instance.
            if (str3DName != "Empty") {
                if (!WL.IsDeveUseEditorPrefabs)
                    m_3DPrefab = WL.InstanceGameObject(str3DName, ShowSpr.gameObject);
            }
            else
                m_3DPrefab = NGUITools.AddChild(ShowSpr.gameObject);

            if (m_3DPrefab == null) return false;
            m_3DPrefab.transform.localPosition = DataMgrs.FightLightData.GetShift(strPrefabName);

            // The modifier targets the sprite with FRONT so the particles are ordered relative to
            // the NGUI sprite's draw order.
            RenderQueueModifier mod = m_3DPrefab.GetComponent<RenderQueueModifier>();
            if (mod == null)
                mod = m_3DPrefab.AddComponent<RenderQueueModifier>();
            if (mod != null) {
                mod.m_target = ShowSpr;
                mod.m_type = RenderQueueModifier.RenderType.FRONT;
            }

            // 為了支線任務的衝出畫面效果加速, 不是預設數值的粒子速度就不改
            float fSpeedOverTime = DataMgrs.FightLightData.GetSpeed(strPrefabName);
            // A speed of 1 leaves the particle systems as they are; any other value is applied to
            // the root and its direct children, not to deeper descendants.
            if (fSpeedOverTime != 1) {
                ParticleSystem xTempParticle = m_3DPrefab.GetComponent<ParticleSystem>();
                if (xTempParticle != null)
                    xTempParticle.playbackSpeed = fSpeedOverTime;

                if (m_3DPrefab.transform.childCount > 0) {
                    for (int i = 0; i < m_3DPrefab.transform.childCount; i++) {
                        xTempParticle = m_3DPrefab.transform.GetChild(i).GetComponent<ParticleSystem>();
                        if (xTempParticle != null) {
                            xTempParticle.playbackSpeed = fSpeedOverTime;
                        }
                    }
                }
            }

            // The sprite switches to the empty atlas at alpha 0.1 so the 3D prefab carries the
            // visual while the sprite object still hosts it and keeps its position updates.
            GameObject Emptytmp = (GameObject)Resources.Load("Atlas/Atlas_Empty");

            ShowSpr.atlas = Emptytmp.GetComponent<UIAtlas>();
            ShowSpr.alpha = 0.1f;
                

            return true;
        }
        // In the 2D case success simply means an atlas is now assigned.
        return ShowSpr.atlas != null;
    }

    /// <summary>
    /// [S]由準備到開始光影演出
    /// </summary>
    private void StartPlayLightDefault() {
        isGetDist = false;
        // Playback starts at path point 1 and frame LightStart, and the play count starts at 1 for
        // the loop limit in UpdateNext_Repeat.
        currPointCount = 1;
        currPicCount = LightStart;
        currPlayCount = 1;
        this.ChangeOldTime = WL.RealTimeNow;
        if (LightPointCount >= 1 && LightPath != null) {
            this.currMapX = LightPath[1].x;
            this.currMapY = LightPath[1].y;
        }
        if (!this.ShowSpr) {
            // 設定物件的父層
            this.InitShowSprite();
        }
        if (this.ShowSpr != null) {
            // "0" is only a placeholder; the real frame name is set by DoChangeSprite on the first
            // timer tick.
            ShowSpr.spriteName = "0";
            g_Func.SetGOActive(ShowSpr.gameObject, true);
            g_Func.SetGOActive(m_3DPrefab, true);
            // The mirrored case sets a different local rotation so the reused left-facing art
            // faces the other way.
            if (FLRNeedRotate)
            {
                ShowSpr.transform.localRotation = new Quaternion(0f, 180.0f, 0f, 0f);
            }
            else
            {
                ShowSpr.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            }
            // If the sprite still cannot be made, the status stays MotionStart and the start check
            // runs again next update.
            Playing = E_LightPlayStatus.LightStart;
        }
    }

    /// <summary>
    /// [S]是否為動作等待偵格式
    /// </summary>
    /// <returns></returns>
    private bool IsMotionStepStart() {
        // Waits of 1 to 100 count motion frames; 0, negatives and values above 100 fall through to
        // the time-based check.
        return LightWaite > 0 && LightWaite < 101;
    }

    /// <summary>
    /// [S]動作結束後的開始檢查
    /// </summary>
    /// <param name="byMotionCount"></param>
    private void UpdateCheckLightStart(byte byMotionCount) {
        if (this.IsMotionStepStart()) {
            // 兼容設定直接為 1 的, 但要檢查
            int Idx = this.LightWaite;
            // A wait of 1 behaves like 2, so such a light starts on the same motion count as one
            // set to 2.
            if (Idx == 1) Idx++;

            if (byMotionCount >= Idx) {
                this.StartPlayLightDefault();
            }
        } else {
            // The time wait is scaled by the manager's ratio: LightWaite 300 with DecreaseRatio
            // 0.5 starts once MotionTime reaches 150.
            if (m_cMgr.MotionTime >= (this.LightWaite * m_cMgr.DecreaseRatio)) {
                this.StartPlayLightDefault();
            }
        } 
    }

    /// <summary>
    /// [S]更新位置(NGUI表現)
    /// </summary>
    private void UpdateShowPos() {
        if (ShowSpr != null) {
            ShowSpr.transform.localPosition = new Vector3 ((float)currMapX, (float)currMapY, 0.0f);
        }
    }

    /// <summary>
    /// [S]播放下一張光影動畫
    /// </summary>
    private void UpdateNext() {
        
        // ShowKind values not listed here, such as None, leave the frame unchanged.
        switch(LightShowKind){
            case E_LightShowKind.Repeat:
                this.UpdateNext_Repeat();
                break;
            case E_LightShowKind.ToEnd:
                this.UpdateNext_ToEnd();
                break;
            case E_LightShowKind.OneTime:
                this.UpdateNext_OnTime();
                break;
            case E_LightShowKind.Stop:
                this.UpdateNext_Stop();
                break;
        }
    }

    private void DoChangeSprite() {
        if (ShowSpr != null) {
            ShowSpr.spriteName = string.Format(C_SpriteNameFmt, FileName, currPicCount);
            // MakePixelPerfect is skipped while the object is inactive or has no atlas, and runs
            // again on a later frame once both hold.
            if (!FPixelPerfected && ShowSpr != null && ShowSpr.gameObject.activeSelf && ShowSpr.atlas != null) {
                FPixelPerfected = true;
                ShowSpr.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// [S]判斷是否計時已超時(ms)
    /// </summary>
    /// <param name="iDelayPicCount">經過的時間計算是否要跳幾張圖</param>
    /// <returns></returns>
    private bool isOverTime(ref int iDelayPicCount) {
        bool bIsOverTime = false;
        // Elapsed real time in ms; when it passes one interval the timer restarts and the number
        // of whole intervals is reported, so interval 50 with 130 ms elapsed skips 2 frames.
        float fount = (float)(WL.RealTimeNow - ChangeOldTime).TotalMilliseconds;
        iDelayPicCount = 0;
        if (fount > LightInterval) {
            bIsOverTime = true;
            iDelayPicCount = Mathf.FloorToInt(fount / (float)LightInterval);
            ChangeOldTime = WL.RealTimeNow;
        }
        return bIsOverTime;
    }
    /// <summary>
    /// Same check without the skip count, used by Stop mode, which only redraws.
    /// </summary>
    private bool isOverTime() {
        if ((WL.RealTimeNow - ChangeOldTime).TotalMilliseconds > LightInterval) {
            ChangeOldTime = WL.RealTimeNow;
            return true;
        }

        return false;
    }
    private void Sub_UpdateNext_TimerCheck() {
        int iJumpPic = 0;
        switch (LightPlayKind) {
            case E_LightPlayKind.InOrder:
                if (!this.isOverTime(ref iJumpPic)) return;
                // Forward play shows the current frame, clamped to LightTotal, then moves ahead by
                // the number of elapsed intervals; going past the end sets LightTotal + 1 so the
                // mode handlers see the end. With total 8, frame 7 and 3 intervals, frame 7 is
                // shown and the counter becomes 9.
                if (currPicCount > LightTotal)
                    currPicCount = LightTotal;
                DoChangeSprite();
                if (currPicCount + iJumpPic > LightTotal)
                    currPicCount = LightTotal + 1;
                else
                    currPicCount = currPicCount + iJumpPic;
                break;
            case E_LightPlayKind.Against:
                if (!this.isOverTime(ref iJumpPic)) return;
                // Backward play mirrors this: the frame is clamped up to 1 before drawing and the
                // counter drops to 0 once it would pass frame 1.
                if (currPicCount < 1)
                    currPicCount = 1;
                DoChangeSprite();
                if (currPicCount - iJumpPic < 1)
                    currPicCount = 0;
                else
                    currPicCount = currPicCount - iJumpPic;
                break;
        }
    }

    private void UpdateNext_Repeat() {
        if (LightPlayKind == E_LightPlayKind.InOrder) {
            // Reaching past LightEnded or LightTotal rewinds to LightStart; only a nonzero play
            // count limits the loops, and status lights keep looping.
            if ( (currPicCount > LightEnded) || (currPicCount > LightTotal) ) {
                currPicCount = LightStart;
                // 播放次數=0 表示 無限循環
                if (LightPlayOlder != 0) {
                    currPlayCount++;
                    if (currPlayCount > this.LightPlayOlder && !IsStatusLight) {
                        Playing = E_LightPlayStatus.LightStop;
                        return;
                    }
                }
            }
            this.Sub_UpdateNext_TimerCheck();
            return;
        }
        if (LightPlayKind == E_LightPlayKind.Against) {
            // Backward loops restart once the counter drops below the end frame.
            if (currPicCount < LightEnded) {
                currPicCount = LightStart;
                // 播放次數=0 表示 無限循環
                if (LightPlayOlder != 0) {
                    currPlayCount++;
                    if (currPlayCount > this.LightPlayOlder && !IsStatusLight) {
                        Playing = E_LightPlayStatus.LightStop;
                        return;
                    }
                }
            }
            this.Sub_UpdateNext_TimerCheck();
        }        
    }

    private void UpdateNext_ToEnd() {
        if (LightPlayKind == E_LightPlayKind.InOrder) {
            // ToEnd holds the last frame: counters past LightEnded are clamped back, so the end
            // frame is redrawn on every tick.
            if (currPicCount > LightEnded)
                currPicCount = LightEnded;
            this.Sub_UpdateNext_TimerCheck();
            return;
        }
        if (LightPlayKind == E_LightPlayKind.Against) {
            if (currPicCount < LightEnded) {
                currPicCount = LightEnded;
            }
            this.Sub_UpdateNext_TimerCheck();
        }        
    }

    private void UpdateNext_OnTime() {
        if (LightPlayKind == E_LightPlayKind.InOrder) {
            // OneTime stops at the end (status lights are rewound instead) and draws nothing on
            // that update.
            if ( (currPicCount > LightEnded) || (currPicCount > LightTotal) ) {
                if (!IsStatusLight)
                    Playing = E_LightPlayStatus.LightStop;
                currPicCount = LightStart;
            }
            else {
                this.Sub_UpdateNext_TimerCheck();
            }
            return;
        }
        if (LightPlayKind == E_LightPlayKind.Against) {
            if (currPicCount < LightEnded) {
                if (!IsStatusLight)
                    Playing = E_LightPlayStatus.LightStop;
                currPicCount = LightStart;
            }
            else {
                this.Sub_UpdateNext_TimerCheck();
            }
        }
    }

    private void UpdateNext_Stop() {
        // 程式上避免掉
        if (isOverTime()) {
            // Stop mode only redraws the current frame on each tick and never advances it.
            if (currPicCount > LightTotal)
                currPicCount = LightTotal;
            DoChangeSprite();
        }
    }

    private void GetDistance(int iSrcX, int iSrcY, int iTarX, int iTarY) {
        // The segment is measured once per segment; isGetDist is cleared on arrival so the next
        // call reads the next pair of points.
        if (isGetDist) return;

        currDiffRngX = Mathf.Abs(iSrcX - iTarX);
        currDiffRngY = Mathf.Abs(iSrcY - iTarY);
        currTarX = iTarX;
        currTarY = iTarY;
        isGetDist = true;
    }

    private bool isArrivedObj() {
        if (LightMoveKind == E_LightMoveKind.Curve) {
            // Arrival is tested only on the dominant axis, the one with the larger distance: a
            // segment 100 wide and 30 high is finished when x matches, whatever y is.
            if (currDiffRngX >= currDiffRngY) {
                if (currMapX == currTarX)
                    return true;
            }
            else {
                if (currMapY == currTarY)
                    return true;
            }
        }
        else {
            if (currDiffRngX >= currDiffRngY) {
                if (Mathf.Abs(currMapX - currTarX) <= 0)
                    return true;
            }
            else {
                if (Mathf.Abs(currMapY - currTarY) <= 0)
                    return true;
            }
        }
    
        return false;
    }

    private void MoveStraight() {
        if (isUsingiTween)
            return;
        // Speed is scaled by 4.375 and divided by the root object's x scale so it stays in the
        // same on-screen units whatever that scale is.
        float fScaleConvert = 1.0f / WL.GameRootObj.transform.localScale.x;
        gGameRuleFunc.ValueToWithItween<Vector2>(new Vector2(currMapX, currMapY), new Vector2(currTarX, currTarY), (float)(LightSpeed) * 4.375f * fScaleConvert, ShowSpr.gameObject);
        isUsingiTween = true;
    }

    private void MoveCurve() {
        if (isUsingiTween)
            return;
        // The bend height is Round(180 - 0.003 * 180^2) = 83 times LightCurveHeight, added to or
        // subtracted from the current y by LightCurveWay; any other way value leaves 83 * height
        // as the absolute y of the middle point.
        float h = Mathf.Round(180.0f - 0.003f * Mathf.Pow(180.0f, 2.0f)) * LightCurveHeight;
        if (LightCurveWay == 0)        
            h = currMapY + h;       
        if (LightCurveWay == 1)        
            h = currMapY - h;       

        // A three-point path through the midpoint in x is handed to iTween, with speed corrected
        // by the path's length ratio.
        Vector3 harfBetween = new Vector3((currMapX + currTarX) / 2.0f, h, 0.0f);
        Vector3[] path = {
                new Vector3(currMapX, currMapY, 0.0f),
                harfBetween,
                new Vector3(currTarX, currTarY, 0.0f)
            };
        float fSpeedRation = gGameRuleFunc.GetiTweenCurveSpeedRationV3(path);
        float fScaleConvert = 1.0f / WL.GameRootObj.transform.localScale.x;
        gGameRuleFunc.MovePathWithItween(path, ((float)LightSpeed * 4.375f * fScaleConvert) * fSpeedRation, string.Empty, string.Empty, "OniTweenComplete", ShowSpr.gameObject);

        isUsingiTween = true;
    }

    private void UpdateMove() {
        // Only Line and Curve lights move, only with more than one point and while a next point
        // remains at currPointCount + 1.
        if (LightMoveKind != E_LightMoveKind.Line && LightMoveKind != E_LightMoveKind.Curve)
            return;
        if (LightPointCount <= 1) return;
        if (this.currPointCount >= this.LightPointCount) return;

        if (this.LightPath == null) return;

        GetDistance(LightPath[currPointCount].x, LightPath[currPointCount].y, LightPath[currPointCount + 1].x, LightPath[currPointCount + 1].y);

        if (LightMoveKind == E_LightMoveKind.Line)
            MoveStraight();
        else if (LightMoveKind == E_LightMoveKind.Curve)
            MoveCurve();

        // On arrival a Line light switches to None and stops moving after this segment, while a
        // Curve light stops the whole light through the Playing setter.
        if (this.isArrivedObj()) {
            isUsingiTween = false;
            currPointCount++;
            isGetDist = false;

            if (currPointCount > LightPointCount)
                currPointCount = LightPointCount;
            if (LightMoveKind == E_LightMoveKind.Line)
                LightMoveKind = E_LightMoveKind.None;
            else if (LightMoveKind == E_LightMoveKind.Curve)
                this.Playing = E_LightPlayStatus.LightStop;
        }
    }

    /// <summary>
    /// Called by CFightLightiTweenReceiver; positions are rounded to whole pixels, and
    /// UpdateShowPos applies them on the next update.
    /// </summary>
    public void OniTweenUpdate(Vector2 v2Parameter) {
        currMapX = System.Convert.ToInt32(v2Parameter.x);
        currMapY = System.Convert.ToInt32(v2Parameter.y);
    }
    #endregion // private function (Process)

    /// <summary>
    /// Restarts the frames of a looping status light without resetting its timer, play count or
    /// position.
    /// </summary>
    public void StatusLightReset() {
        this.currPicCount = LightStart;
        this.Playing = E_LightPlayStatus.LightStart;
    }
}
