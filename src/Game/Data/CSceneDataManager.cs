/*
 * Reads the binary SceneData.dat into one COneSceneData per scene ID, kept in DataMap and reached
 * through the static Instance set in Start. LoadDataFromBytes reads a header record before
 * decryption is configured, checks its ID, sets the decryption parameters, then decodes records
 * until the byte count is reached. Scenes flagged as duplicate maps are reported to the
 * DuplicationManager, and for each owned duplicate scene the template record is copied under the
 * real scene numbers that manager supplies. Lookups fall back to a default record with ID 0 when a
 * scene is missing.
 */
using System;
using UnityEngine;
using Game.Data;
using Game.Download;
using Game.Type;
using Game.Utility;
using Game.Utility.Data;

namespace Game.Data
{
    public struct COneSceneData : IGameDataStruct
    {
        [SerializeField]
        public UInt16 ID;
        public String Name; //地圖名稱
        public byte LandType; //地形
        public byte BusinessType; //平時 1 貿易 2 戰場 3
        public String MusicName; //背景音樂
        public byte LimitType; //可飛 128 不可使用飛行符 64 不可閃現 32 不可結婚 16 不可摆攤 8 不可吐納 4 不可擺姿勢 2 不可交易 1
        public byte IsOpen; //地圖是否開啟 0 否 其他為是
        public byte SpecialType; //所谓特殊地图 P1值为1 则本身有植被‚所以要跳过矩阵的HasObj检查‚直接根据xy检查 1 黑名单之外 2 X4_TOA
        public UInt16[] MarkAry; //出口1-4 甘渝出口5 傳送點6-7 副本出口8-11 (下標同Port Index 0對應MarkPos1‚以此類推
        public UInt16[] ToSceneAry; //出口1-4 甘渝出口5 傳送點6-7 副本出口8-11 (下標同Port Index 0對應MarkPos1‚以此類推
        public UInt16[] LayerId; //祖宗萬丈……看到了幹!!!????!! [0]是g_wChickLayer[0]‚[1]是g_wChickLayer[1]
        public UInt16 Layer1OffSet; //祖宗萬丈……都可以分兩種!!!
        public UInt16 Layer2OffSet1; //祖宗萬丈……都可以分兩種!!!
        public UInt16 Layer2OffSet2; //祖宗萬丈……都可以分兩種!!!
        public UInt16 SceneLightId; //場景光控制參數引用ID 0無特殊ID
        public Byte IsDupMis; //副本地圖
        public Byte IsOrg; //组织
        public Byte SpareByte3;
        public Byte SpareByte4;
        public Byte SpareByte5;
        public UInt16 DupMark;
        public UInt16 DupLimitLv;
        public UInt16 DupLimitTime;
        public UInt16 DupEnterX;
        public UInt16 DupEnterY;
        public int SpareInt1;
        public int SpareInt2;
        public int SpareInt3;
        public int SpareInt4;
        public int SpareInt5;

        /// <summary>
        /// Reads every field in declaration order from aryBytes, advancing iPos. The order, the
        /// string lengths 21 and 8, and the array lengths 11, 11 and 4 must match the file layout,
        /// or every later record is misread. Any exception from a read passes on to the caller.
        /// </summary>
        public COneSceneData(byte[] aryBytes, ref int iPos)
        {
            try
            {
                gDataFunc.ReadData(aryBytes, ref iPos, out ID);
                gDataFunc.ReadData(aryBytes, ref iPos, out Name, 21, true);
                // Only Name is passed by ref to GBig5Fun.TryToSimplified, which may replace it;
                // MusicName is left as read.
                GBig5Fun.Instance.TryToSimplified(ref Name);
                gDataFunc.ReadData(aryBytes, ref iPos, out LandType);
                gDataFunc.ReadData(aryBytes, ref iPos, out BusinessType);
                gDataFunc.ReadData(aryBytes, ref iPos, out MusicName, 8, true);
                gDataFunc.ReadData(aryBytes, ref iPos, out LimitType);
                gDataFunc.ReadData(aryBytes, ref iPos, out IsOpen);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpecialType); 
                gDataFunc.ReadData(aryBytes, ref iPos, out MarkAry, 11);
                gDataFunc.ReadData(aryBytes, ref iPos, out ToSceneAry, 11);
                gDataFunc.ReadData(aryBytes, ref iPos, out LayerId, 4);
                gDataFunc.ReadData(aryBytes, ref iPos, out Layer1OffSet);     
                gDataFunc.ReadData(aryBytes, ref iPos, out Layer2OffSet1);    
                gDataFunc.ReadData(aryBytes, ref iPos, out Layer2OffSet2);   
                gDataFunc.ReadData(aryBytes, ref iPos, out SceneLightId);
                gDataFunc.ReadData(aryBytes, ref iPos, out IsDupMis);
                gDataFunc.ReadData(aryBytes, ref iPos, out IsOrg);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareByte3);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareByte4);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareByte5);
                gDataFunc.ReadData(aryBytes, ref iPos, out DupMark);
                gDataFunc.ReadData(aryBytes, ref iPos, out DupLimitLv);
                gDataFunc.ReadData(aryBytes, ref iPos, out DupLimitTime);
                gDataFunc.ReadData(aryBytes, ref iPos, out DupEnterX);
                gDataFunc.ReadData(aryBytes, ref iPos, out DupEnterY);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt1);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt2);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt3);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt4);
                gDataFunc.ReadData(aryBytes, ref iPos, out SpareInt5);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Drops the reference fields of this copy only; as a struct, other copies, such as the
        /// boxed one stored in DataMap, keep their references.
        /// </summary>
        public void LargeMemoryClear()
        {
            Name = null;
            MusicName = null;
            MarkAry = null;
            ToSceneAry = null;
            LayerId = null;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// object.Equals on two boxed records ends in ValueType equality, which compares fields,
        /// and for array fields that means comparing references.
        /// </summary>
        public bool Equals(IGameDataStruct dataA, IGameDataStruct dataB)
        {
            return object.Equals(dataA, dataB);
        }

        public int GetHashCode(IGameDataStruct data)
        {
            return data.GetHashCode();
        }
    }

    public class CSceneDataManager : CDataBehaviour_Bytes
    {
        /// <summary>
        /// Decryption parameters passed to gDataFunc.SetReadDecrypt once the header has been read;
        /// every record after the header is decoded with these values.
        /// </summary>
        private const byte ByteCRC = 44;
        private const UInt16 WordCRC = 60012;
        private const Int32 IntegerCRC = 103512999;
        private const byte SceneDataBias = 9;

        //檔名
        public override String DataFileName
        {
            get { return "SceneData.dat"; }
        }

        protected override FuncAfterDownloadDo FKeepDnlRecMethod
        {
            get
            {
                return null;
            }
        }

        public static CSceneDataManager Instance;

        /// <summary>
        /// The singleton and a fresh DataMap are set before the optional editor-data load, since
        /// HandleAddOne writes into DataMap.
        /// </summary>
        void Start()
        {
            Instance = this;
            DataMap = new DataDictionary<UInt16, IGameDataStruct>();
            if (WL.IsDeveUseEditorData)
            {
                LoadLocalData(false);
            }
        }

        /// <summary>
        /// Records with ID 0 are skipped, and a repeated ID is logged and dropped, so the first
        /// record wins. With bRecordDupInfo set, a record whose IsDupMis is nonzero is registered
        /// through AddDmScene with its DupLimitLv, provided a GameManager and a DuplicationManager
        /// exist.
        /// </summary>
        private void HandleAddOne(COneSceneData cNew, bool bRecordDupInfo = false)
        {
            if (cNew.ID == 0)
            {
                return;
            }

            if (!DataMap.ContainsKey(cNew.ID))
            {
                DataMap.Add(cNew.ID, cNew);
                if (LogAllLoad)
                {
                    gDataFunc.Log(cNew.ID.ToString() + " Name=" +
                                     cNew.Name.ToString() + " MusicName=" +
                                     cNew.MusicName.ToString() +
                                     " added to map");
                }
                if (bRecordDupInfo && cNew.IsDupMis > 0 && WL.GameManager != null && WL.GameManager.DuplicationManager != null)
                {
                    WL.GameManager.DuplicationManager.AddDmScene(cNew.ID, cNew.DupLimitLv);
                }
            }
            else
            {
                gDataFunc.Log("Same ID Exists! ID=" + (cNew.ID).ToString(), true);
            }
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                int iPos = 0;
                // InitReadDecrypt runs before the header and SetReadDecrypt after it, so the
                // header and the records are read under different settings.
                gDataFunc.InitReadDecrypt();

                //先讀檔頭
                COneSceneData cNew = new COneSceneData(sbAry_FCurrDataByte, ref iPos);

                //檢查是否為此類型資料(看版本否)
                if (cNew.ID != 4)
                {
                    // A header whose ID is not 4 rejects the whole file before any record is
                    // added.
                    gDataFunc.Log("SceneData.dat檔頭版本錯誤");
                    return false;
                }

                //設定解密參數
                gDataFunc.SetReadDecrypt(ByteCRC, WordCRC, IntegerCRC, SceneDataBias);

                //讀後面資料
                Int32 i = 0;
                // Records are read until iPos reaches BytesSize, and the loop stops after 65535
                // records even if bytes remain.
                while (iPos < BytesSize)
                {
                    cNew = new COneSceneData(sbAry_FCurrDataByte, ref iPos);
                    HandleAddOne(cNew, bRecordDupInfo: true);
                    if (++i >= UInt16.MaxValue)
                    {
                        break;
                    }
                }
                if (WL.GameManager != null && WL.GameManager.DuplicationManager != null)
                {
                    // For each owned duplicate scene, the template record found by dmId is
                    // re-added under RealSceneNum[1] through [10]. A dmId with no record yields ID
                    // 0 and is skipped.
                    for (int i1 = 0; i1 < WL.GameManager.DuplicationManager.dmCnt; i1++)
                    {
                        cNew = this.FindOne(WL.GameManager.DuplicationManager.OwnDmScene[i1].dmId);
                        if (cNew.ID > 0)
                        {
                            for (int i2 = 1; i2 <= 10; i2++)
                            {
                                cNew.ID = WL.GameManager.DuplicationManager.OwnDmScene[i1].RealSceneNum[i2];                              
                                // The clones are needed because a struct copy shares its arrays
                                // with the template; writing index 1 without them would change the
                                // template in DataMap and every earlier copy.
                                cNew.MarkAry = (UInt16[])cNew.MarkAry.Clone();
                                cNew.ToSceneAry = (UInt16[])cNew.ToSceneAry.Clone();
                                // Index 1 of both arrays is set to the copy's own scene number.
                                // Copies are added without bRecordDupInfo, and a number already in
                                // DataMap is logged and skipped.
                                cNew.MarkAry[1] = cNew.ID;
                                cNew.ToSceneAry[1] = cNew.ID;
                                HandleAddOne(cNew);
                            }
                        }
                    }
                }
            
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as false; records already added stay in
                // DataMap.
                WL.DebugLog.AddErrLog(this, e);
                return false;
            }
        }

        #region 取one record
        /// <summary>
        /// A missing ID yields false and a default record with ID 0.
        /// </summary>
        public bool FindOne(UInt16 wID, out COneSceneData rScene)
        {
            rScene = new COneSceneData();
            if (!DataMap.ContainsKey(wID))
            {
                return false;
            }
            rScene = (COneSceneData)DataMap[wID];
            return true;
        }

        /// <summary>
        /// ID 0 or a missing ID returns a default record whose ID is 0 and whose strings and arrays
        /// are null; callers test ID &gt; 0, as LoadDataFromBytes does.
        /// </summary>
        public COneSceneData FindOne(UInt16 wID)
        {
            if (wID <= 0)
            {
                return new COneSceneData();
            }
            if (!DataMap.ContainsKey(wID))
            {
                return new COneSceneData();
            }
            return (COneSceneData)DataMap[wID];
        }

        #endregion

        #region get attr
        /// <summary>
        /// Convert.ToUInt16 throws OverflowException for scene IDs below 0 or above 65535; a
        /// missing scene gives LandType 0.
        /// </summary>
        public E_LandType GetLandType(int iSceneID)
        {
            return (E_LandType) this.FindOne(Convert.ToUInt16(iSceneID)).LandType;
        }

        public byte FindLimitType(int iSceneID)
        {
            return this.FindOne(Convert.ToUInt16(iSceneID)).LimitType;
        }

        /// <summary>
        /// Unlike the other getters, a missing scene gives an empty string here rather than null.
        /// </summary>
        public String GetName(int iSceneID)
        {
            return this.FindOne(Convert.ToUInt16(iSceneID)).Name ?? string.Empty;
        }

        /// <summary>
        /// Tests bit 64 of LimitType. Example: LimitType 72 (64 + 8) gives 72 &amp; 64 = 64, so the
        /// result is true; LimitType 8 gives false.
        /// </summary>
        public bool IsNoCamp(int iSceneID)
        {
            byte byLimitType = FindLimitType(iSceneID);
            return (byLimitType & 64) != 0;
        }
        #endregion
    }
}
