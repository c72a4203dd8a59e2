/*
 * Builds an NGUI tile map from the COneGroundData on the same GameObject, cloning template panels
 * found under Maze/MazeGround and Maze/MazeElm into positioned, sized sprites. For a platform map
 * (byMazeKind 1), SetMazeElm walks every cell and keeps only those whose computed rectangle
 * overlaps the given screen rect. For each kept cell it either draws at once through ShowMaze,
 * when the atlas is already available, or requests the atlas and registers this instance in the
 * static FDownloadMap. CompleteDownloadDo later routes each finished file to AfterAtlasDownloadDo
 * on every registered instance, which draws all still-unplaced cells using that atlas; IsSet and
 * IsSetGround record placed cells so repeated calls place nothing twice. A world map (byMazeKind
 * 2) goes through SetWorld, which pre-creates one panel per non-empty cell and lets ShowWorld
 * restyle them once the world atlas is present, while a black mask panel is kept under the ground
 * and moved with the camera each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Utility;

namespace Game.Logic
{
    ///地圖建構的管理類、、、
    [RequireComponent(typeof(Game.Data.COneGroundData))]
    public class CGroundManager : MonoBehaviour
    {

        /// <summary>
        /// Mask instance created once in Start from the Prefabs/BlackMask resource and parented to
        /// this object; UpdateToCameraPos does nothing while it is null.
        /// </summary>
        private GameObject BlackMask;

        /// <summary>
        /// Also acts as the second gate in UpdateToCameraPos, so the mask only follows the camera
        /// after Start has assigned its depth.
        /// </summary>
        private UIPanel uiPanelBlackMask; // 黑幕的 UIPanel，負責 depth 調整

        /// <summary>
        /// 地圖資料參考
        /// </summary>
        protected Game.Data.COneGroundData RefGround
        {
            // Filled in Awake from the required COneGroundData component; every placement method
            // reads aryMazeElmInfo through it, indexed from 1 on both axes.
            get
            {
                return m_cReferencesGround;
            }
            private set
            {
                m_cReferencesGround =  value;
            }
        }
        private COneGroundData m_cReferencesGround;



        /// <summary>
        /// Holds this component's own GameObject, set in Awake; the child paths Maze/MazeGround,
        /// Maze/MazeElm and Ground are all looked up beneath it.
        /// </summary>
        protected GameObject ObjParent
        {
            get
            {
                return m_ObjParent;
            }
            private set
            {
                m_ObjParent = value;
            }
        }
        private GameObject m_ObjParent;

        /// <summary>
        /// Atlas most recently fetched for ground tiles and for the world atlas; ShowMaze reads
        /// this field instead of taking the atlas as an argument, so every caller assigns it just
        /// before calling ShowMaze.
        /// </summary>
        private UIAtlas LowMazeElmAtlas;

        /// <summary>
        /// Same role for block tiles: SetMazeElm or AfterAtlasDownloadDo sets it immediately before
        /// calling ShowMaze with MazeBlockAtlas.
        /// </summary>
        private UIAtlas LowMazeGroundAtlas;


        /// <summary>
        /// 地圖單格格寬
        /// </summary>
        public byte MazeColm
        {
            get
            {
                // Falls back to 0 without map data, which makes the cell loops run zero times and
                // the placement arrays 1 by 1.
                return RefGround!= null ? RefGround.byMazeColmCount : (byte)0;
            }
        }

        /// <summary>
        /// 地圖單格格高
        /// </summary>
        public byte MazeRow
        {
            get
            {
                return RefGround != null ? RefGround.byMazeRowCount : (byte)0;
            }
        }

        /// <summary>
        /// Ground IDs checked by CheckMazeGroundSize; a match gives Show's sprite the Surface
        /// height of 333 instead of the Half height of 184.
        /// </summary>
        private readonly int[] C_BigGroundID = { 140, 141, 142, 143, 300, 301, 302, 303 };

        /// <summary>
        /// UISprite 的父，主底板
        /// </summary>
        public GameObject MazeObj_Ground
        {
            get
            {
                if (m_MazeObj_Ground== null)
                {
                    // Looked up lazily on first read and cached; if the child path is absent it
                    // stays null, and then Show returns false and SetWorld and ShowWorld stop
                    // without drawing.
                    m_MazeObj_Ground = g_Func.FindObjChild(ObjParent, "Maze/MazeGround");
                }
                return m_MazeObj_Ground;
            }

            private set
            {
                if (m_MazeObj_Ground == null)
                {
                    m_MazeObj_Ground = g_Func.FindObjChild(ObjParent, "Maze/MazeGround");
                }
                m_MazeObj_Ground = value ;
            }
        }
        private GameObject m_MazeObj_Ground;




        /// <summary>
        /// 平台元素
        /// </summary>
        public GameObject MazeObj_Elm
        {
            get
            {
                if (m_MazeObj_Elm== null)
                {
                    // Template for block tiles; ShowBlock returns false without it.
                    m_MazeObj_Elm = g_Func.FindObjChild(ObjParent, "Maze/MazeElm");
                }
                return m_MazeObj_Elm;
            }

            private set
            {
                if (m_MazeObj_Elm == null)
                {
                    m_MazeObj_Elm = g_Func.FindObjChild(ObjParent, "Maze/MazeElm");
                }
                m_MazeObj_Elm = value;
            }
        }
        private GameObject m_MazeObj_Elm;




        //記錄此地圖格子已放過地圖物件
        /// <summary>
        /// 記錄此地圖格子已放過地圖物件
        /// </summary>
        public bool[,] IsSet
        {
            get
            {
                if (m_IsSet == null)
                {
                    // Sized one larger than the counts so cells are addressed 1..MazeColm and
                    // 1..MazeRow directly, matching aryMazeElmInfo; index 0 is unused. The size is
                    // fixed by the counts at the first read after the field is null.
                    m_IsSet = new bool[this.MazeColm + 1, this.MazeRow + 1];
                }
                return m_IsSet;
            }

            private set
            {
                if (m_IsSet == null)
                {
                    m_IsSet = new bool[this.MazeColm + 1, this.MazeRow + 1];
                }
                // Assigning null, as ClearSet does, leaves the field null after the branch above,
                // so the next read allocates a fresh all-false array.
                m_IsSet = value;
            }
        }
        private bool[,] m_IsSet;


        /// <summary>
        /// 記錄此地圖格子已放過地圖物件
        /// </summary>
        public bool[,] IsSetGround
        {
            get
            {
                if (m_IsSetGround == null)
                {
                    // Same layout as IsSet but for block tiles; ShowMaze sets an entry only after
                    // ShowBlock returns true.
                    m_IsSetGround = new bool[this.MazeColm + 1, this.MazeRow + 1];
                }
                return m_IsSetGround;
            }

            private set
            {
                if (m_IsSetGround == null)
                {
                    m_IsSetGround = new bool[this.MazeColm + 1, this.MazeRow + 1];
                }
                m_IsSetGround = value;
            }
        }
        private bool[,] m_IsSetGround;


        /// <summary>
        /// 世界物件要顯示時用的，取消顯示時按順序去 list 裡面把少掉的補回去，並且消滅。
        /// </summary>
        private List<UIPanel> uiPanel_WordList;



        private void Awake()
        {
            // Both references are filled here in Awake, so they exist before Start, Update or any
            // external SetMaze call reads them.
            this.ObjParent = this.gameObject;

            this.RefGround =this.gameObject.GetComponent<Game.Data.COneGroundData>();
        }

        // Use this for initialization
        private void Start()
        {
            // Spawn BlackMask 只在第一次啟動時生成一次
            if (this.BlackMask == null)
            {
                // The null test keeps a mask that is already set from being instantiated again.
                // The new mask becomes a child of this object at local origin with unit scale.
                this.BlackMask = Instantiate(Resources.Load("Prefabs/BlackMask")) as GameObject;
                this.BlackMask.transform.parent = this.transform; // optional
                this.BlackMask.transform.localPosition = Vector3.zero;
                this.BlackMask.transform.localScale = Vector3.one;

                // 關掉 BoxCollider（如果有點擊用途的話就不用關）
                BoxCollider collider = this.BlackMask.GetComponentInChildren<BoxCollider>();
                if (collider != null)
                {
                    // With the collider off, the mask does not catch clicks meant for the tiles
                    // beneath it.
                    collider.enabled = false;
                }
            }

            // 把 BlackMask 的 depth 設為比 Ground 低一層
            if (this.BlackMask != null && this.uiPanelBlackMask == null)
            {
                this.uiPanelBlackMask = this.BlackMask.GetComponent<UIPanel>();

                // The depth is derived from a child panel named Ground under this object; one
                // below it places the mask behind that panel.
                GameObject groundObj = g_Func.FindObjChild(this.ObjParent, "Ground");
                UIPanel groundPanel = null;

                if (groundObj != null)
                {
                    groundPanel = groundObj.GetComponent<UIPanel>();
                }

                // Without a Ground panel the depth falls back to -100*MazeColm*MazeRow - 1. For a
                // 4 by 5 map that is -2001, below the lowest depth Show gives a ground tile there
                // (-2000 + 1 + 1 = -1998 for cell 1,1).
                if (groundPanel != null)
                {
                    this.uiPanelBlackMask.depth = groundPanel.depth - 1;
                }
                else
                {
                    // 如果 Ground 找不到，就 fallback 到原來算法
                    this.uiPanelBlackMask.depth = (-1 * 100 * MazeColm * MazeRow - 1);
                }
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Runs every frame so the mask keeps following the camera; the work inside is skipped
            // when nothing moved.
            UpdateToCameraPos();
        }


        /// <summary>
        /// 設置地圖
        /// </summary>
        public void SetMaze(Rect rScreenAvailable)
        {
            // The screen rectangle is passed through unchanged; SetMazeElm returns at once unless
            // the map is of kind 1, and world maps use SetWorld instead.
            this.SetMazeElm(rScreenAvailable);
        }


        /// <summary>
        /// 設置平台元素
        /// </summary>
        public void SetMazeElm(Rect rScreenAvailable)
        {
            //如果此地圖類型不是平台且資料為空時就中斷
            if (this.RefGround == null || this.RefGround.byMazeKind != 1)
                return;
            // Cells are 1-based on both axes, with the column loop outer and the row loop inner,
            // matching aryMazeElmInfo and the placement arrays.
            for (int i = 1; i <= this.MazeColm; i++)
            {
                for (int j = 1; j <= this.MazeRow; j++)
                {
                    int _tempColm;
                    int _tempColmA;
                    // Both branches give i - 1, since for i == 1 that is 0; the same holds for the
                    // row offsets below.
                    if (i != 1)
                    {
                        _tempColm = (i - 1);
                        _tempColmA = (i - 1);
                    }
                    else
                    {
                        _tempColm = 0;
                        _tempColmA = 0;
                    }
                    int _tempRow;
                    int _tempRowA;
                    if (j != 1)
                    {
                        _tempRow = (j - 1);
                        _tempRowA = (j - 1);
                    }
                    else
                    {
                        _tempRow = 0;
                        _tempRowA = 0;
                    }

                    string strGroundFileName;
                    string strGroundDlFileName;
                    Rect rectElm;

                    // This screen-test position simplifies to X = rowCount*181 - 181 + (i - j)*180
                    // and Y = -((i + j - 2)*90 + 97). For 3 rows and cell i=2, j=1: X = 543 - 181
                    // + 180 = 542 and Y = -(90 + 97) = -187. These rectangles only decide
                    // visibility; Show and ShowBlock compute their own placement.
                    int _PosXMazeElm = (int)((this.RefGround.byMazeRowCount * 181 + (i - 1) * 181 - (j - 1) * 181) - 181 - _tempColm + _tempRow);
                    int _PosYMazeElm = -(int)(((i - 1) * 91 + (j - 1) * 91) - _tempColmA - _tempRowA + 3 + 4 + 90);

                    //組底板
                    if (this.RefGround.aryMazeElmInfo[i, j].GroundKind != 0)
                    {
                        //取得要下載的圖資路徑
                        rectElm = new Rect(_PosXMazeElm, _PosYMazeElm, 362, 182);

                        //截斷下載物件
                        if (rScreenAvailable.Overlaps(rectElm))
                        {
                            //底板
                            strGroundFileName = this.RefGround.aryMazeElmInfo[i, j].GroundID.ToString();
                            // The ground atlas is named by GroundID alone, for example "140",
                            // while the sprite picked from it later gets a letter suffix from
                            // GroundKind in Show.
                            this.LowMazeElmAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(strGroundFileName); //如果已載入成功則直接使用
                            strGroundDlFileName = "Atlas_Maze_" + strGroundFileName;
                            if (this.LowMazeElmAtlas != null)
                            {
                                // ShowMaze places every not-yet-set cell that uses this GroundID,
                                // not only the visible one, so one loaded atlas fills all its
                                // cells in one pass; if they are all placed already, nothing new
                                // is drawn.
                                this.ShowMaze(strGroundFileName, E_PrefabUseType.MazeAtlas);
                            }
                            else
                            {
                                string aa = strGroundDlFileName;
                                // The file name carries the Atlas_Maze_ prefix, which
                                // AfterAtlasDownloadDo strips again. This instance is registered
                                // under that name only when WL.CallDownload returns an object.
                                var download = WL.CallDownload(aa, "Maze/", 10);
                                if (download != null)
                                {
                                    RegisterDownload(aa, this);
                                }
                                // The name is recorded once per distinct file, whether or not the
                                // request returned an object.
                                if (!this.strDownloadMazeElmPath.Contains(strGroundDlFileName))
                                {
                                    this.strDownloadMazeElmPath.Add(strGroundDlFileName);
                                }
                            }
                        }//如果底板可見
                    }//底板

                    //組陸地
                    if (this.RefGround.aryMazeElmInfo[i, j].BlockID != 0)
                    {
                        {
                            //取得要下載的圖資路徑
                            rectElm = new Rect(_PosXMazeElm, _PosYMazeElm, 362, 330);

                            //截斷下載物件
                            if (!rScreenAvailable.Overlaps(rectElm))
                            {
                                // Outside the screen rect the cell's block is skipped; because
                                // this is the last step of the inner loop, continue just moves to
                                // the next row.
                                continue;
                            }


                            //陸地
                            strGroundFileName = (this.RefGround.aryMazeElmInfo[i, j].BlockID + this.RefGround.aryMazeElmInfo[i, j].BlockIndex).ToString();
                            // Block atlases are named by the numeric sum BlockID + BlockIndex; for
                            // example, BlockID 10000 and BlockIndex 13 give "10013".
                            // GetNotSetMazeGroundIdx and ShowBlock build the same sum, so the
                            // names agree.
                            this.LowMazeGroundAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(strGroundFileName); //如果已載入成功則直接使用
                            strGroundDlFileName = "Atlas_Maze_" + strGroundFileName;
                            if (this.LowMazeGroundAtlas != null)
                            {
                                this.ShowMaze(strGroundFileName, E_PrefabUseType.MazeBlockAtlas);
                            }
                            else
                            {
                                string aa = strGroundDlFileName;
                                // Registration and the name list work as for ground tiles, but
                                // names go into strDownloadMazeGroundPath.
                                var download = WL.CallDownload(aa, "Maze/", 11);
                                if (download != null)
                                {
                                    RegisterDownload(aa, this);
                                }
                                if (!this.strDownloadMazeGroundPath.Contains(strGroundDlFileName))
                                {
                                    this.strDownloadMazeGroundPath.Add(strGroundDlFileName);
                                }

                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// 下載完成檢查相對應型態地圖物件是否有相同名稱，是則顯示具體圖片，否則中斷繼續。
        /// </summary>
        /// <param name="strDownloadMazeElmName">來源檔名</param>
        /// <param name="UseKind">類型</param>
        public void AfterAtlasDownloadDo(string strDownloadMazeElmName,E_PrefabUseType UseKind)
        {
            //檔名切割
            var aaa = strDownloadMazeElmName.Replace("Atlas_Maze_", string.Empty);

            // Replace removes the Atlas_Maze_ prefix wherever it occurs, so Atlas_Maze_140 becomes
            // 140, the key used by the atlas lookup and the cell scan. The atlas is looked up
            // again; if it is still unavailable nothing is drawn, and because CompleteDownloadDo
            // drops the registration afterwards, only a later SetMazeElm or SetWorld call can
            // request it again.
            switch (UseKind)
            {
                case E_PrefabUseType.MazeAtlas:
                    this.LowMazeElmAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(aaa); //如果已載入成功則直接使用
                    if (this.LowMazeElmAtlas!=null)
                    {
                        this.ShowMaze(aaa, UseKind);
                    }
                    break;
                case E_PrefabUseType.MazeBlockAtlas:

                    this.LowMazeGroundAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(aaa); //如果已載入成功則直接使用
                    if (this.LowMazeGroundAtlas != null)
                    {
                        this.ShowMaze(aaa, UseKind);
                    }
                    break;
                // World maps reuse the ground atlas field, and GetNotSet scans GroundID for them
                // just as it does for MazeAtlas.
                case E_PrefabUseType.MazeWorld:
                    this.LowMazeElmAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(aaa); //如果已載入成功則直接使用
                    if (this.LowMazeElmAtlas != null)
                    {
                        this.ShowMaze(aaa, UseKind);
                    }
                    break;
                default:
                    break;
            }

        }



        /// <summary>
        /// 取得的來源檔在地圖中沒有被放置時需要被較先放置（因為下載不同步問題）
        /// </summary>
        /// <param name="strMazeElmName">來源檔名</param>
        /// <param name="Colm">地圖放置列</param>
        /// <param name="Row">地圖放置行</param>
        /// <param name="UseKind">地圖型態</param>
        /// <returns>此來源檔名是否已在地圖形態中存在</returns>
        private bool GetNotSet(string strMazeElmName,ref byte Colm, ref byte Row, E_PrefabUseType UseKind)
        {
            // An empty name matches no cell and returns false at once; a null name is not equal to
            // the empty string, so it goes on to the scan, where it matches nothing.
            if (string.Equals(string.Empty, strMazeElmName))
            {
                return false;
            }

            bool blnRslt = false;
            // UseKind decides which ID the scan compares and which placement array it checks; any
            // other kind leaves the result false, so ShowMaze stops after one pass.
            switch (UseKind)
            {
                case E_PrefabUseType.MazeAtlas:
                        blnRslt = this.GetNotSetMazeElmIdx(strMazeElmName, ref Colm, ref Row);
                    break;
                case E_PrefabUseType.MazeBlockAtlas:
                        blnRslt = this.GetNotSetMazeGroundIdx(strMazeElmName, ref Colm, ref Row);
                    break;
                case E_PrefabUseType.MazeWorld:
                        blnRslt = this.GetNotSetMazeElmIdx(strMazeElmName, ref Colm, ref Row);
                    break;
            }

            return blnRslt;

        }



        /// <summary>
        /// 取得可放置位置
        /// </summary>
        private bool GetNotSetMazeElmIdx(string strMazeElmName, ref byte Colm, ref byte Row)
        {

            // The incoming Colm and Row only seed C and R; the loops restart at 1, so the search
            // always begins at cell (1,1) and returns the first unset match in column-major order.
            // If cells (1,2) and (2,1) both use ID 140 and neither is set, (1,2) is returned
            // first.
            byte C = Colm;
            byte R = Row;
            for (C=1; C <= this.MazeColm; C++)
            {
                for (R = 1; R <= this.MazeRow; R++)
                {
                    string strGroundFileName = this.RefGround.aryMazeElmInfo[C, R].GroundID.ToString();

                    //如果此地圖格子已放過地圖物件會中斷循環
                    if(!this.IsSet[C, R] && string.Equals(strGroundFileName, strMazeElmName))
                    {
                        Colm = C;
                        Row = R;
                        return true;
                    }
                }
            }

            // On failure both outputs are zeroed, which is the unused index 0 of the placement
            // arrays.
            Colm = 0;
            Row = 0;
            return false;
        }


        /// <summary>
        /// 取得可放置位置
        /// </summary>
        private bool GetNotSetMazeGroundIdx(string strMazeElmName, ref byte Colm, ref byte Row)
        {

            byte C = Colm;
            byte R = Row;
            for (C = 1; C <= this.MazeColm; C++)
            {
                for (R = 1; R <= this.MazeRow; R++)
                {
                    // The key is the same numeric sum BlockID + BlockIndex used when the block
                    // atlas was requested, and it is checked against IsSetGround instead of IsSet.
                    string strGroundFileName = (this.RefGround.aryMazeElmInfo[C, R].BlockID + this.RefGround.aryMazeElmInfo[C, R].BlockIndex).ToString();

                    //如果此地圖格子已放過地圖物件會中斷循環
                    if (!this.IsSetGround[C, R] && string.Equals(strGroundFileName, strMazeElmName))
                    {
                        Colm = C;
                        Row = R;
                        return true;
                    }
                }
            }

            Colm = 0;
            Row = 0;
            return false;
        }




        /// <summary>
        /// Each distinct Atlas_Maze_ name requested by this instance for ground or world tiles,
        /// kept once.
        /// </summary>
        List<string> strDownloadMazeElmPath = new List<string>();


        /// <summary>
        /// Shared by all instances: maps a requested file name to the managers waiting for it.
        /// RegisterDownload creates entries and CompleteDownloadDo removes each one as a whole.
        /// </summary>
        private static Dictionary<string, List<CGroundManager>> FDownloadMap = new Dictionary<string, List<CGroundManager>>();

        /// <summary>
        /// 註冊下載完成後的目標。
        /// </summary>
        public static void RegisterDownload(string strFileName, CGroundManager cMgr)
        {
            // The same manager may be added more than once for one name, for example when
            // SetMazeElm runs again before the file arrives. Each copy then calls
            // AfterAtlasDownloadDo, and the later calls find the cells already marked and draw
            // nothing new.
            if (!FDownloadMap.ContainsKey(strFileName))
            {
                FDownloadMap.Add(strFileName, new List<CGroundManager>());
            }
            List<CGroundManager> _List = FDownloadMap[strFileName];
            _List.Add(cMgr);
            return;
        }

        /// <summary>
        /// 下載完成後呼叫，呼叫相對應之物件，並做完後善後工作。
        /// </summary>
        public static void CompleteDownloadDo(string strDownloadFileName, E_PrefabUseType eType)
        {
            // Names nobody registered are ignored, so such a completion does nothing.
            if (!FDownloadMap.ContainsKey(strDownloadFileName))
            {
                return;
            }

            List<CGroundManager> _List = FDownloadMap[strDownloadFileName];
            if (_List.Count <= 0)
            {
                return;
            }

            CGroundManager _Mgr = null;
            for (int i = 0; i < _List.Count; i++)
            {
                _Mgr = _List[i];
                // Unity's bool conversion treats a destroyed component as false, so managers
                // destroyed while waiting are skipped.
                if (!_Mgr)
                {
                    continue;
                }
                _Mgr.AfterAtlasDownloadDo(strDownloadFileName,eType);
                _Mgr = null;
            }
            // The entry is cleared and removed only after every waiting manager was called; a
            // later request for the same name starts a fresh list.
            _List.Clear();
            FDownloadMap.Remove(strDownloadFileName);
            return;
        }






        /// <summary>
        /// Each distinct Atlas_Maze_ name requested by this instance for block tiles, kept once.
        /// </summary>
        List<string> strDownloadMazeGroundPath = new List<string>();


        /// <summary>
        /// 檢查畫面內可見的地圖並下載
        /// </summary>
        public void CheckMazeInScreenDownload(Rect rScreenAvailable)
        {
            // Calling this again with a new screen rect requests atlases for newly visible cells;
            // already placed cells are found set in IsSet or IsSetGround, so ShowMaze draws
            // nothing twice.
            this.SetMaze(rScreenAvailable);
        }


        /// <summary>
        /// 讓「黑幕」相對於玩家鏡頭看來是貼滿畫面：
        /// 將 BlackMask 的 localPosition 同步為鏡頭物件的 localPosition。
        /// </summary>
        private void UpdateToCameraPos()
        {
            if (this.BlackMask == null)
                return;

            if (this.uiPanelBlackMask == null)
                return;

           
            // Comparing first avoids writing the transform every frame; Unity's Vector3 equality
            // is approximate, so moves below its tolerance are not copied.
            if (this.BlackMask.transform.localPosition == WL.CameraObj.transform.localPosition)
            {
               
                return; // 沒變化就不跑
            }

            // 同步位置
            this.BlackMask.transform.localPosition = WL.CameraObj.transform.localPosition;
        }

        /// <summary>
        /// 再次縮小記憶體，
        /// 比如切換場景的時候做了場景的記憶體清理工作
        /// </summary>
        public void ClearSet()
        {
            // Drops both placement arrays; the next read of either allocates a new all-false
            // array, so any later ShowMaze treats every cell as unplaced.
            this.IsSet = null;
            this.IsSetGround = null;
        }



        /// <summary>
        /// 世界物件，如預覽地圖。
        /// </summary>
        public void SetWorld(Rect rScreenAvailable)
        {
            //如果此地圖類型 不是世界 且資料為空時就中斷
            if (this.RefGround == null || this.RefGround.byMazeKind != 2)
                return;

            //世界組合
            if (this.uiPanel_WordList == null)
            {
                // The list is emptied on each call, so panels made by an earlier SetWorld are no
                // longer tracked here.
                this.uiPanel_WordList = new List<UIPanel>();
            }
            this.uiPanel_WordList.Clear();


            //世界地圖類型
            if (RefGround.byMazeKind == 2)
            {
              
           
                //不分縱橫
                for (int Colm = 1; Colm <= this.MazeColm; Colm++)
                {
                    for (int Row = 1; Row <= this.MazeRow; Row++)
                    {
                        // Every non-empty cell gets a placeholder panel now, regardless of the
                        // screen rect, laid out on a 480-unit square grid; cell (2,3) goes to
                        // (480, -960).
                        if (this.RefGround.aryMazeElmInfo[Colm, Row].GroundID != 0)
                        {
                            #region 繪製

                            //底板
                            string strGroundFileName = "500A";

                            // A missing template ends the method here; panels already added stay
                            // in the list and no atlas request is made.
                            if (this.MazeObj_Ground == null)
                            {
                                return;
                            }

                            UIPanel _uipElm = CDupFunc.CloneGameObject<UIPanel>(this.MazeObj_Ground, Vector3.zero);
                            UISprite uisElm_Ground = _uipElm.GetComponentInChildren<UISprite>();
                            // The placeholder uses an atlas loaded directly from Resources,
                            // separate from the downloaded atlas that ShowWorld assigns later.
                            uisElm_Ground.atlas = Resources.Load("Atlas/Maze/Atlas_Masai_500", typeof(UIAtlas)) as UIAtlas; //先作手動載入

                            _uipElm.name = strGroundFileName;
                            uisElm_Ground.spriteName = strGroundFileName;
                            uisElm_Ground.width = 480; //定製量大小
                            uisElm_Ground.height = 480; //定製量大小

                            uisElm_Ground.depth = 0;
                            _uipElm.depth = 0;
                            _uipElm.transform.localPosition = new Vector3(((Colm - 1) * 480), (-((Row - 1) * 480)));
                            // The earlier 0 is overwritten, so the panel ends at depth -100 while
                            // its child sprite keeps depth 0.
                            _uipElm.depth = -100;
                            this.uiPanel_WordList.Add(_uipElm);

                            #endregion
                        }
                    }
                }



                //底板
                string strWorldElmFileName = "500";
                // Next the world atlas is fetched under the name 500. When it is available,
                // ShowMaze with MazeWorld walks cells whose GroundID is 500 and hands each to
                // ShowWorld; otherwise the request and registration follow the same steps as in
                // SetMazeElm.
                this.LowMazeElmAtlas = WL.GameManager.AtlasManager.GetAtlas_MazeElm(strWorldElmFileName); //如果已載入成功則直接使用
                string strWorldElmDlFileName = "Atlas_Maze_" + strWorldElmFileName;
                if (this.LowMazeElmAtlas != null)
                {
                    this.ShowMaze(strWorldElmFileName, E_PrefabUseType.MazeWorld);
                }
                else
                {
                    string aa = strWorldElmDlFileName;
                    var download = WL.CallDownload(aa, "Maze/", 19);
                    if (download != null)
                    {
                        RegisterDownload(aa, this);
                    }
                    if (!this.strDownloadMazeElmPath.Contains(strWorldElmDlFileName))
                    {
                        this.strDownloadMazeElmPath.Add(strWorldElmDlFileName);
                    }
                }//如果底板可見
            }//底板

        }

        /// <summary>
        /// 世界物件，如預覽地圖。
        /// </summary>
        /// <param name="Colm">地圖放置列</param>
        /// <param name="Row">地圖欲放置行</param>
        public bool ShowWorld(UIAtlas atlasUse, byte Colm, byte Row)
        {
            if (this.MazeObj_Ground == null)
            {
                return false;
            }

            if (this.uiPanel_WordList == null)
            {
                return false;
            }

            if (this.uiPanel_WordList.Count <= 0)
            {
                return false;
            }

            // Panels are taken from the front in the order SetWorld created them, not looked up by
            // cell. An empty list returns false, and ShowMaze then leaves that cell unmarked.
            UIPanel _uipElm = this.uiPanel_WordList[0];
            if (_uipElm == null)
            {
                return false;
            }

            UISprite uisElm_Ground = _uipElm.GetComponentInChildren<UISprite>();
            if (uisElm_Ground == null)
            {
                return false;
            }

            uisElm_Ground.atlas = atlasUse;
            _uipElm.name =  "500A";
            uisElm_Ground.spriteName = "500A";
            // World size sets both width and height to 483, replacing the 480 used for the
            // placeholder.
            this.SetCompressSpriteSize(uisElm_Ground, E_MazeSizeKind.World);

            uisElm_Ground.depth = 0;
            _uipElm.depth = 0;
            // The position is recomputed from the cell passed in, on the same 480-unit grid
            // SetWorld used.
            _uipElm.transform.localPosition = new Vector3(((Colm - 1) * 480), (-((Row - 1) * 480)));
            _uipElm.depth = -100;
            // Removing the panel means each placeholder is restyled at most once.
            this.uiPanel_WordList.RemoveAt(0);
            return true;
        }

        /// <summary>
        /// 顯示地圖
        /// </summary>
        public void ShowMaze(string strMazeElmName, E_PrefabUseType UseKind)
        {
            // Empty names stop here; otherwise the loop keeps asking GetNotSet for the next
            // unplaced cell using this name and draws it, until no such cell is left or the
            // counter reaches its cap.
            if (string.Equals(string.Empty, strMazeElmName))
            {
                return;
            }
            bool blnRslt;
            int TimeOut = 0;
            byte ColmReF = 0;
            byte RowReF = 0;

            do
            {
                // TimeOut runs from 1 to 1370, so at most 1370 passes happen; when a placement
                // returns false the cell stays unmarked and is found again, and then only this cap
                // ends the loop.
                TimeOut += 1;
                blnRslt = this.GetNotSet(strMazeElmName, ref ColmReF, ref RowReF, UseKind);
                if (!blnRslt)
                {
                    break;
                }
                switch(UseKind)
                {
                    // The atlas comes from the field the caller just set, and a cell is marked
                    // only when the placement returned true.
                    case E_PrefabUseType.MazeAtlas:
                        if (this.Show(this.LowMazeElmAtlas, ColmReF, RowReF))
                        {
                            this.IsSet[ColmReF, RowReF] = true;
                        }
                        break;
                    case E_PrefabUseType.MazeBlockAtlas:
                        if (this.ShowBlock(this.LowMazeGroundAtlas, ColmReF, RowReF))
                        {
                            this.IsSetGround[ColmReF, RowReF] = true;
                        }
                        break;
                    case E_PrefabUseType.MazeWorld:

                        if (this.ShowWorld(this.LowMazeElmAtlas, ColmReF, RowReF))
                        {
                            this.IsSet[ColmReF, RowReF] = true;
                        }

                        break;
                }
            }
            while (TimeOut <= 1369);

            return;
        }


        /// <summary>
        /// 地圖底板部分
        /// </summary>
        /// <param name="Colm">地圖放置列</param>
        /// <param name="Row">地圖欲放置行</param>
        private bool Show(UIAtlas atlasUse, byte Colm, byte Row)
        {
            if (this.MazeObj_Ground == null)
            {
                return false; 
            }
            // Each placed ground tile is a new panel from CDupFunc.CloneGameObject on the
            // MazeObj_Ground template; its first child UISprite receives the atlas.
            UIPanel _uipElm = CDupFunc.CloneGameObject<UIPanel>(this.MazeObj_Ground, Vector3.zero);
            UISprite uisElm_Ground = _uipElm.GetComponentInChildren<UISprite>();
            uisElm_Ground.atlas = atlasUse;

            //偏移 c:行 r:列 值
            int _tempC = 0;
            int _tempCA = 0;
            int _tempR = 0;
            int _tempRA = 0;
            //底板3連結點
            if (this.RefGround.aryMazeElmInfo[Colm, Row].GroundKind != 0)
            {
                //行
                if (Colm != 1)
                {
                    _tempC = (Colm - 1);
                    _tempCA = (Colm - 1);
                }
                else
                {
                    _tempC = 0;
                    _tempCA = 0;
                }
                //列
                if (Row != 1)
                {
                    _tempR = (Row - 1);
                    _tempRA = (Row - 1);
                }
                else
                {
                    _tempR = 0;
                    _tempRA = 0;
                }
             
                //取得檔名
                string strGroundFileName;
                strGroundFileName = this.RefGround.aryMazeElmInfo[Colm, Row].GroundID.ToString();
                // GroundKind 1 to 6 appends A to F to the GroundID, so ID 140 with kind 2 uses
                // sprite 140B; any other kind leaves the bare ID as the sprite name.
                switch (this.RefGround.aryMazeElmInfo[Colm, Row].GroundKind)
                {
                    case 1: //Left
                        strGroundFileName += "A";
                        break;
                    case 2: //Head
                        strGroundFileName += "B";
                        break;
                    case 3: //Right
                        strGroundFileName += "C";
                        break;
                    case 4: //亂數顯示 1 
                        strGroundFileName += "D";
                        break;
                    case 5: //亂數顯示 2
                        strGroundFileName += "E";
                        break;
                    case 6: //亂數顯示 3
                        strGroundFileName += "F";
                        break;
                }

                _uipElm.name = "MazeGround_" + strGroundFileName;
                uisElm_Ground.spriteName = strGroundFileName;

                //需要壓縮圖片
                if (CheckMazeGroundSize(this.RefGround.aryMazeElmInfo[Colm, Row].GroundID))
                {
                    // IDs listed in C_BigGroundID get height 333 and all others get 184; the width
                    // is 365 in both cases.
                    this.SetCompressSpriteSize(uisElm_Ground, E_MazeSizeKind.Surface);
                }
                else
                {
                    this.SetCompressSpriteSize(uisElm_Ground, E_MazeSizeKind.Half);
                }

                //原作標準長度要各*4
                _uipElm.transform.localPosition =
                        new Vector3(
                            (this.RefGround.byMazeRowCount * 181 + (Colm - 1) * 181 - (Row - 1) * 181) - 181 - _tempC + _tempR
                            , -((Colm - 1) * 91 + (Row - 1) * 91 - _tempCA - _tempRA + 1));
            
                // The position set above simplifies to X = rowCount*181 - 181 + (Colm - Row)*180
                // and Y = -((Colm + Row - 2)*90 + 1); with 3 rows, cell (2,1) lands at (542, -91).
                _uipElm.depth = -100;


                //陸地3連結點
          
                int iOffsetY = 0;
                // BaseY does not affect the position here; it is only passed on to the tile's
                // Maze_BlockObj as AdjFix.
                iOffsetY = this.RefGround.aryMazeElmInfo[Colm, Row].BaseY + 0;


                //排序到最前顯示
                _uipElm.depth = _uipElm.depth = (-1) * 100 * this.RefGround.byMazeColmCount * this.RefGround.byMazeRowCount + Colm + Row;

                // The depth assigned above, -100*colCount*rowCount + Colm + Row, replaces the
                // earlier -100. On a 4 by 5 map cell (1,1) gets -1998 and cell (4,5) gets -1991,
                // so cells further along draw above earlier ones.
                Maze_BlockObj addMazeBlockObj = _uipElm.gameObject.AddComponent<Maze_BlockObj>();
                addMazeBlockObj.Panel_Parent = _uipElm;
                addMazeBlockObj.UISpriteBlock = uisElm_Ground;
                addMazeBlockObj.AdjFix = iOffsetY;

            }//底板
            return true;
        }

        /// <summary>
        /// 地圖陸地部分(放在底板之上)
        /// </summary>
        private bool ShowBlock(UIAtlas atlasUse, byte Colm, byte Row)
        {
            if (this.MazeObj_Elm == null)
            {
                return false;
            }
            // Block tiles clone the MazeObj_Elm template; the offsets below are filled only when
            // the cell has a ground kind or block ID, and stay 0 otherwise.
            UIPanel _uipElm = CDupFunc.CloneGameObject<UIPanel>(this.MazeObj_Elm, Vector3.zero);
            UISprite uisElm_Elm = _uipElm.GetComponentInChildren<UISprite>();
            uisElm_Elm.atlas = atlasUse;

            //偏移 c:行 r:列 值
            int _tempC = 0;
            int _tempCA = 0;
            int _tempR = 0;
            int _tempRA = 0;
            int iOffsetY = 0;
            //底板 陸地3連結點
            if (this.RefGround.aryMazeElmInfo[Colm, Row].GroundKind != 0 || this.RefGround.aryMazeElmInfo[Colm, Row].BlockID != 0)
            {
                //行
                if (Colm != 1)
                {
                    _tempC = (Colm - 1);
                    _tempCA = (Colm - 1);
                }
                else
                {
                    _tempC = 0;
                    _tempCA = 0;
                }
                //列
                if (Row != 1)
                {
                    _tempR = (Row - 1);
                    _tempRA = (Row - 1);
                }
                else
                {
                    _tempR = 0;
                    _tempRA = 0;
                }
            }
            //陸地
            string strGroundFileName = (this.RefGround.aryMazeElmInfo[Colm, Row].BlockID + this.RefGround.aryMazeElmInfo[Colm, Row].BlockIndex).ToString();

            // The sprite name is the BlockID + BlockIndex sum with A to D appended for BlockKind 1
            // to 4; other kinds keep the bare number.
            switch (this.RefGround.aryMazeElmInfo[Colm, Row].BlockKind)
            {
                case 1: //Left
                    strGroundFileName += "A";
                    break;
                case 2: //Head
                    strGroundFileName += "B";
                    break;
                case 3: //Right
                    strGroundFileName += "C";
                    break;
                case 4: //Pecial
                    strGroundFileName += "D";
                    break;
            }

            _uipElm.name = "MazeElm_" + strGroundFileName;
            uisElm_Elm.spriteName = strGroundFileName;

#region 資料重置
            //原始圖片適用寬高
            uisElm_Elm.MakePixelPerfect();

          

            //陸地3連結點
            int iAdjFix = this.RefGround.aryMazeElmInfo[Colm, Row].BaseY;

            //Block 需要的自訂資訊處理
            Maze_BlockObj addMazeBlockObj = _uipElm.gameObject.AddComponent<Maze_BlockObj>();
            // MakePixelPerfect above first sizes the sprite to its source image;
            // SetCompressSpriteSize below then overrides that with 365 by 332, or 365 by 184 for
            // BlockIndex 17.
            addMazeBlockObj.Panel_Parent = _uipElm;
            addMazeBlockObj.UISpriteBlock = uisElm_Elm;
            addMazeBlockObj.AdjFix = iAdjFix;
            // IsBlock starts true and is cleared again for the BlockIndex 17 case.
            addMazeBlockObj.IsBlock = true;

            //需要壓縮圖片 18種平台中 "17" 是較小的 Block，因此個別設定相關大小。
            this.SetCompressSpriteSize(uisElm_Elm, E_MazeSizeKind.Normal);

            //特殊圖形BlockIndex == 17
            if (this.RefGround.aryMazeElmInfo[Colm, Row].BlockIndex == 17)
            {
                // BlockIndex 17 gets the Half height and a Y offset of 97 (3+4+90). iOffsetY is
                // still 0 on this path, so with 3 rows cell (2,1) lands at (542, -187).
                this.SetCompressSpriteSize(uisElm_Elm, E_MazeSizeKind.Half);

                _uipElm.transform.localPosition =
                    new Vector3(
                        (this.RefGround.byMazeRowCount * 181 + (Colm - 1) * 181 - (Row - 1) * 181) - 181 - _tempC + _tempR
                        , -((Colm - 1) * 91 + (Row - 1) * 91 - _tempCA - _tempRA + 3 + 4 + 90 - iOffsetY));

                addMazeBlockObj.IsBlock = false;

            }
            else
            {
                // Every other block uses a Y offset of 21 (3+4+14), reduced by 3 when BlockID is
                // 10100; cell (2,1) on a 3-row map gets Y = -(91 - 1 + 21) = -111, or -108 for
                // that ID.
                if (this.RefGround.aryMazeElmInfo[Colm, Row].BlockID == 10100)
                {
                    iOffsetY = 3;
                }
            
                _uipElm.transform.localPosition =
                    new Vector3(
                        (this.RefGround.byMazeRowCount * 181 + (Colm - 1) * 181 - (Row - 1) * 181) - 181 - _tempC + _tempR
                        , -((Colm - 1) * 91 + (Row - 1) * 91 - _tempCA - _tempRA + 3 + 4 + 14 - iOffsetY));
            
            }



            //判定是否為特殊格子要額外生成一個具有兩個會員的 Block
            if (this.RefGround.aryMazeElmInfo[Colm, Row].BlockIndex == 13 ||
                this.RefGround.aryMazeElmInfo[Colm, Row].BlockIndex == 14) 
             {

                // A second panel is made only for BlockIndex 13 or 14, with BlockKind 2 or 3, and
                // BlockID 10000, 11000 or 60000. Its sprite adds _B to the name, so BlockID 10000,
                // index 13 and kind 2 give 10013B_B.
                if ((this.RefGround.aryMazeElmInfo[Colm, Row].BlockKind == 2 )||
                    (this.RefGround.aryMazeElmInfo[Colm, Row].BlockKind == 3))
                {
                    if (this.RefGround.aryMazeElmInfo[Colm, Row].BlockID == 10000 ||
                        this.RefGround.aryMazeElmInfo[Colm, Row].BlockID == 11000 ||
                        this.RefGround.aryMazeElmInfo[Colm, Row].BlockID == 60000 )
                    {
                        strGroundFileName += "_B";

                        //建立新的
                        _uipElm = CDupFunc.CloneGameObject<UIPanel>(this.MazeObj_Elm, Vector3.zero);
                        uisElm_Elm = _uipElm.GetComponentInChildren<UISprite>();
                        uisElm_Elm.atlas = atlasUse;
                        _uipElm.name = "MazeElm_" + strGroundFileName;
                        uisElm_Elm.spriteName = strGroundFileName;
#region 資料重置
                        _uipElm.transform.localPosition =
                            new Vector3(
                                (this.RefGround.byMazeRowCount * 181 + (Colm - 1) * 181 - (Row - 1) * 181) - 181 - _tempC + _tempR
                                , -((Colm - 1) * 91 + (Row - 1) * 91 - _tempCA - _tempRA + 1 + 3));

                        _uipElm.depth = 2;

                        //Block 需要的自訂資訊處理
                        Maze_BlockObj add2MazeBlockObj = _uipElm.gameObject.AddComponent<Maze_BlockObj>();
                        add2MazeBlockObj.Panel_Parent = _uipElm;
                        add2MazeBlockObj.UISpriteBlock = uisElm_Elm;
                    
#endregion
                    }
                }
            }




#endregion

            // Returns true whenever the template exists, whatever the block data.
            return true;
        }



        private bool CheckMazeGroundSize(int iID)
        {
            // A linear scan over the eight IDs in C_BigGroundID that returns true on the first
            // equal entry.
            for(int i=0;this.C_BigGroundID.Length > i;i++)
            {

                if(iID == C_BigGroundID[i])
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// 設置地圖壓縮比例。
        /// </summary>
        private void SetCompressSpriteSize(UISprite uiSprite, E_MazeSizeKind eKind)
        {
            if (uiSprite == null)
            {
                return;
            }

            //依格子固定長度 
            uiSprite.width = 365;

            // The width is set to 365 before the switch, so every kind except World keeps it;
            // World replaces both sides with 483. A kind not listed keeps width 365 and the
            // sprite's current height.
            switch(eKind)
            {
                case E_MazeSizeKind.Normal:
                    uiSprite.height = 332; //定製量大小
                    break;
                case E_MazeSizeKind.Half:
                    uiSprite.height = 184;
                    break;
                case E_MazeSizeKind.Surface:
                    //依格子指定大小
                    uiSprite.height = 333; //定製量大小
                    break;
                case E_MazeSizeKind.World:
                    //依格子指定大小
                    uiSprite.height = 483; //定製量大小
                    uiSprite.width = 483; //定製量大小
                    break;
            }
        }



    }
}
