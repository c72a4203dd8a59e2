/*
 * Loads a list of special ground pictures that are shown on the map when the player arrives in a
 * scene, then downloads one atlas per listed picture. Awake creates the CPreloadMapData component
 * and hooks its completion callback to OnDataDone. StartAllDownload reads the list either from a
 * local resource or through a download. Setting LoadOK to true then calls OnDataDone, which
 * requests the atlases and counts them. OnReturnOneDownload counts them back down to Done. Only
 * after that does OnPlayerChangeGameScene match entries against the player's scenes and position
 * and place the picture under the map's ground object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Game.Utility;
using Game.Connect;
using Game.Download;
using Game.Type;

public class CSpecPreloadMap : MonoBehaviour
{
    // 場景切換時特殊畫面的圖檔都應該是同大小
    const int C_PicW = 800;
    const int C_PicH = 600;
    /// <summary>
    /// The half sizes must stay exactly half of C_PicW and C_PicH, because FNeedShowRC uses them to
    /// centre the 800x600 area on the picture position.
    /// </summary>
    const int C_HalfPicW = 400;
    const int C_HalfPicH = 300;
    const string C_AtlasNameHead = "Atlas_Preload_MapPreload_"; // 後面放後綴名稱
    const string C_SpriteNameHead = "MapPreload_";

    public CPreloadMapData DataMng { get { return m_cPreloadData; } }
    /// <summary>
    /// Only the Done step counts, so any earlier step makes OnPlayerChangeGameScene do nothing.
    /// </summary>
    public bool IsComplete { get { return m_eWorkingStep == E_HndStep.Done; } }

    CPreloadMapData m_cPreloadData = null;
    E_HndStep m_eWorkingStep = E_HndStep.None;
    /// <summary>
    /// Stays -1 until OnDataDone starts counting the atlas requests. After that it holds how many
    /// accepted downloads have not yet returned.
    /// </summary>
    int m_iTotalAtlasNum = -1;

    void Awake()
    {
        // The callback must be set here, before StartAllDownload is called, because the data
        // component raises it as soon as parsing succeeds.
        m_cPreloadData = gameObject.AddComponent<CPreloadMapData>();
        m_cPreloadData.FCompleteLoadDo = OnDataDone;
    }

    void OnDataDone()
    {
        m_eWorkingStep = E_HndStep.DataGot;

        // With no entries, or when editor prefabs are used, no atlas is requested and the step
        // jumps straight to Done. Scene changes can then run, but an empty list gives them nothing
        // to place.
        if (DataMng.FDataList == null || DataMng.FDataList.Count <= 0
            || WL.IsDeveUseEditorPrefabs)
        {
            m_eWorkingStep = E_HndStep.Done;
            return;
        }

        try
        {
            m_iTotalAtlasNum = 0;
            string strAtlas = string.Empty;
            for (int i = 0; i < DataMng.FDataList.Count; ++i)
            {
                strAtlas = C_AtlasNameHead + DataMng.FDataList[i].strPicNameTail;
                // Only requests that CallDownload accepts are counted. OnReturnOneDownload is
                // expected once for each of them, so a refused request is never waited for.
                if (WL.CallDownload(strAtlas, "Map/PreloadMap/", E_DownloadType.SinglePrefab, true, (int)E_PrefabUseType.Preload_MapAtlas, true))
                {
                    ++m_iTotalAtlasNum;
                }
            }

            if (m_iTotalAtlasNum == 0)
            {
                m_eWorkingStep = E_HndStep.Done;
            }
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    // 只有實際下載且完成後才會呼叫
    public void OnReturnOneDownload()
    {
        // Each returned atlas decrements the counter, and the step becomes Done when it hits
        // exactly zero. For example, with 3 accepted requests the third return finishes the load.
        if (--m_iTotalAtlasNum == 0)
        {
            m_eWorkingStep = E_HndStep.Done;
        }
    }

    public bool StartAllDownload()
    {
        if (WL.IsDeveUseEditorData)
        {
            // In editor data mode the text is parsed at once, so OnDataDone runs inside this call
            // and the parse result is returned. Otherwise the method returns true whether or not
            // the download was started.
            return DataMng.DoLoadRscData();
        }
        else
        if (DataMng.DoCallDownload())
        {
            m_eWorkingStep = E_HndStep.LoadingData;
        }

        return true;
    }

    void DoCreatePreloadGround(ROneSpecMapPicData rData, CMap currMap)
    {
        if (!currMap.GroundObj)
        {
            return;
        }

        // The child name includes the picture tail, so a later scene change finds and reuses the
        // object made before instead of creating another copy.
        string strObjName = "PreloadGround" + rData.strPicNameTail;
        Transform trGround = currMap.GroundObj.transform.FindChild(strObjName);
        if (!trGround)
        {
            GameObject objGround = WL.InstanceGameObject("PreloadGround", currMap.GroundObj);
            if (objGround != null)
            {
                trGround = objGround.transform;
                objGround.name = strObjName;
            }

            if (!trGround)
            {
                return;
            }
        }

        // The picture's own coordinates are used as the local position under the ground object.
        trGround.localPosition = new Vector3(rData.iPicPosX, rData.iPicPosY, 0f);
        UISprite sprGround = trGround.GetComponent<UISprite>();
        if (!sprGround)
        {
            return;
        }

        sprGround.atlas = WL.GameManager.AtlasManager.GetAtlas_PreloadMap(C_AtlasNameHead + rData.strPicNameTail);
        if (!sprGround.atlas)
        {
            return;
        }

        sprGround.spriteName = C_SpriteNameHead + rData.strPicNameTail;
    }

    public void OnPlayerChangeGameScene(CMap currMap)
    {
        if (!IsComplete)
        {
            return;
        }

        if (!DataMng || DataMng.FDataList.Count <= 0)
        {
            return;
        }

        Cplayer cPlayer = WL.InGamePlayer;
        if (!cPlayer)
        {
            return;
        }

        // Y is negated so the position matches FNeedShowRC's coordinates. For example, DestX 700
        // and DestY 300 become (700, -300), which falls inside the area of an entry at (1000,
        // -500).
        Vector2 vPlayerPos = new Vector2(cPlayer.DestX, -cPlayer.DestY);
        for (int i = 0; i < DataMng.FDataList.Count; ++i)
        {
            ROneSpecMapPicData rData = DataMng.FDataList[i];
            // A previous scene number of 0 on the player accepts every entry. Otherwise it must
            // equal the entry's wBeforeSceneNum.
            if (cPlayer.BeforeSceneNum != 0 && cPlayer.BeforeSceneNum != rData.wBeforeSceneNum)
            {
                continue;
            }

            if (cPlayer.SceneNum != rData.wTarSceneNum)
            {
                continue;
            }

            if (!rData.FNeedShowRC.Contains(vPlayerPos))
            {
                continue;
            }

            DoCreatePreloadGround(rData, currMap);
        }
    }


    // 指定場景輪廓自訂資料
    internal struct ROneSpecMapPicData
    {
        internal string strPicNameTail; // 稍後再附加前置字串
        internal ushort wBeforeSceneNum; // 從哪個場景來0開始
        internal ushort wTarSceneNum; // 到哪個場景去
        internal int iPicPosX; // 圖形座標
        internal int iPicPosY; // 圖形座標
    
        /// <summary>
        /// The area is 800x600, centred on the picture position. For example, a position of (1000,
        /// -500) gives Rect(600, -800, 800, 600), which covers x from 600 to 1400 and y from -800
        /// to -200.
        /// </summary>
        internal Rect FNeedShowRC { get { return new Rect(iPicPosX - C_HalfPicW, iPicPosY - C_HalfPicH, C_PicW, C_PicH); } }
    }

    public class CPreloadMapData : CBaseBeforeGameStartDownloadObj
    {
        public override string MyDownloadFileName { get { return "Preload_Map.txt"; } }
        public override E_TextKind DataUseKind { get { return E_TextKind.PreloadMap; } }

        internal List<ROneSpecMapPicData> FDataList;

        bool m_bLoadOK = false;
        internal bool LoadOK
        {
            get { return m_bLoadOK; }
            private set
            {
                m_bLoadOK = value;
                // The callback fires only when the value is set to true, so the reset to false at
                // the start of LoadData stays silent.
                if (m_bLoadOK && FCompleteLoadDo != null)
                {
                    FCompleteLoadDo();
                }
            }
        }
        internal ProcOfVoid FCompleteLoadDo;

        void Awake()
        {
            FDataList = new List<ROneSpecMapPicData>();
        }

        void OnDestroy()
        {
            FDataList.Clear();
            FDataList = null;
        }

        public bool DoLoadRscData()
        {
            TextAsset textAsset;
            textAsset = Resources.LoadAssetAtPath<TextAsset>("Assets/forDownloads/Data/" + MyDownloadFileName);

            if (!textAsset)
            {
                return false;
            }

            return LoadData(textAsset.text);
        }

        internal void DoCallDownloadData()
        {
            WL.CallDownload("Preload_Map", "Data/", E_DownloadType.PureTextFile, false, 6, false);
        }

        public override bool DoLoadFromDownload(COneDownloadRec cDnl)
        {
            if (cDnl == null)
            {
                return false;
            }
            return LoadData(cDnl.PureText);
        }

        void HndOneLine(string strLine)
        {
            try
            {
                // After the "//" cut and the trim, each remaining line gives one entry from five
                // fields taken in turn at commas: name tail, previous scene, target scene, X, Y. A
                // blank line, an empty name or any field that fails to parse drops only that line.
                g_Func.CutStrAfterKey(ref strLine, "//");
                strLine = strLine.Trim();
                if (string.IsNullOrEmpty(strLine))
                {
                    return;
                }

                ROneSpecMapPicData rSpecMapPicData = new ROneSpecMapPicData();

                rSpecMapPicData.strPicNameTail = g_Func.CutStrBeforeKey(ref strLine, ",").Trim(); // 第1個
                if (string.IsNullOrEmpty(rSpecMapPicData.strPicNameTail))
                {
                    return;
                }

                string strValue = g_Func.CutStrBeforeKey(ref strLine, ",").Trim(); // 第2個
                if (!ushort.TryParse(strValue, out rSpecMapPicData.wBeforeSceneNum))
                {
                    return;
                }

                strValue = g_Func.CutStrBeforeKey(ref strLine, ",").Trim(); // 第3個
                if (!ushort.TryParse(strValue, out rSpecMapPicData.wTarSceneNum))
                {
                    return;
                }

                strValue = g_Func.CutStrBeforeKey(ref strLine, ",").Trim(); // 第4個
                if (!int.TryParse(strValue, out rSpecMapPicData.iPicPosX))
                {
                    return;
                }

                strValue = g_Func.CutStrBeforeKey(ref strLine, ",").Trim(); // 第5個
                if (!int.TryParse(strValue, out rSpecMapPicData.iPicPosY))
                {
                    return;
                }

                FDataList.Add(rSpecMapPicData);
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        bool LoadData(string strFullData)
        {
            if (strFullData == null)
            {
                return false;
            }

            StringReader objStrR = new StringReader(strFullData);
            if (objStrR == null)
            {
                WL.DebugLog.AddErrLog("Create StringReader Failed!");
                return false;
            }

            // Reset before parsing, so a failed or throwing parse returns false and never raises
            // the completion callback.
            LoadOK = false;
            try
            {
                while (objStrR.Peek() != -1)
                {
                    string strOneLine = objStrR.ReadLine();
                    HndOneLine(strOneLine);
                }
                LoadOK = true;
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
            return LoadOK;
        }
    }

    /// <summary>
    /// Steps used in this class are None, LoadingData, DataGot and Done.
    /// </summary>
    enum E_HndStep
    {
        None = 0,
        LoadingData,
        DataGot,
        LoadingAtlas,
        Done
    }
}
