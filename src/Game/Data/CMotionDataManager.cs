/*
 * Decodes skill motion records from one binary buffer into a map keyed by skill ID. The buffer
 * ends with a ushort count, preceded by a table of CH_TMotionHead entries that give each record's
 * ID and byte offset. CMotionDataManager.LoadDataFromBytes reads that table from the end of
 * CDataBehaviour.sbAry_FCurrDataByte, then builds one CH_TMotionInfo_RunTime per head by reading
 * sequentially from the head's offset. Every field is read in a fixed order, so the struct's
 * constructor defines the record layout. FindOneData returns the decoded struct for a skill ID.
 */
using System;
using System.Collections.Generic;

using Game.Type;
using Game.Download;
using Game.Const;
using UnityEngine;
using Game.Utility.Data;

namespace Game.Data
{
    [Serializable]
    public struct CH_TMotionHead
    {
        /**
         * 招式編號
         * */ 
        [SerializeField]
        public ushort ID;
        public int Position;//這個在載入時 填入 為整個motion Database檔的偏移
        public int Size;
        
        /// <summary>
        /// Consumes MySize bytes in the order ID, Position, Size, and advances iReadPos past them.
        /// </summary>
        public CH_TMotionHead(byte[] aryData, ref int iReadPos)
        {
            gDataFunc.ReadData(aryData, ref iReadPos, out ID);
            gDataFunc.ReadData(aryData, ref iReadPos, out Position);
            gDataFunc.ReadData(aryData, ref iReadPos, out Size);
        }
        /// <summary>
        /// Two plus four plus four, so 10 bytes per head; LoadDataFromBytes uses this to locate the
        /// head table.
        /// </summary>
        public static int MySize { get { return sizeof(ushort) + sizeof(int) + sizeof(int); } }
    }

    public struct CH_TWaveRecord
    {
        public ushort WaveName;
        public int WaveTime;
        public byte WaveVolume;

        /// <summary>
        /// Reads name, time and volume in that order and advances the caller's position, because
        /// records are packed back to back.
        /// </summary>
        public CH_TWaveRecord(byte[] aryBytes, ref int iReadPos)
        {
            gDataFunc.ReadData(aryBytes, ref iReadPos, out this.WaveName);
            gDataFunc.ReadData(aryBytes, ref iReadPos, out this.WaveTime);
            gDataFunc.ReadData(aryBytes, ref iReadPos, out this.WaveVolume);
        }
    }

    /// <summary>
    /// tmb_ExeRecord
    /// </summary>
    /// 
    [Serializable]
    public struct CH_TMotionInfo_RunTime : IGameDataStruct
    {
        /// <summary>
        /// 基本招式資訊
        /// </summary>
        [SerializeField]
        public ushort SkillNameID;//招式名稱
        public byte SexKind;//性別
        public byte FirstKind;//暫時沒用
        public byte LastKind;//暫時沒用
        public int UseTime;//招式總時間
        public float FirstJumpHeight;//暫時沒用
        public float LastJumpHeight;//暫時沒用
        public byte Range;//暫時沒用
        public ushort HitID;//敵人被打倒時的反應招式
        public int HitTime;//每一影格更新時間
        public byte BloodKind;//血量變化類型
        public byte BloodFrequency; //0表角色自身, 1表敵人血量改變
        public int[] BloodTime;//扣減血量發生時機
        public byte[] BloodPercent;//扣減血量百分比
        public byte[] MotionRj;//書寫筆順(不施展路徑)
        public byte[] MotionStep;//走完全部路徑次數
        public TPoint[] MotionPath;//路徑
        public double[] MotionSpeed;//漸變速度(50%為不變, >50%為加速, <50%為減速)
        public int[] MotionInterval;//路徑等待時間
        public byte MotionTotalPoint; //路徑總數
        public byte MotionTotalPic;   //圖片總數
        /**
        * 光效資訊
        * */
        public byte MotionTotalLight;//書寫光效種類數量
        public int[] LightIDList;
        public TPoint[][] LightPath;//光效路徑
        public byte[] LightPointCount;//光效路徑總和
        public double[] LightSpeed;//漸變速度(50%為不變, >50%為加速, <50%為減速)
        public int[] LightInterval;//路徑等待時間
        public byte[] LightTotal;//光效出現的次數
        public byte[] LightStart;//光效出現的角度
        public byte[] LightEnded;//光效對應格數 (0表一格, 1表全螢幕)
        public byte[] LightAlpha;//透明度調整(0表黑,1表白, 255表全色不渲染)
        public int[] LightWaite;//出現時間
        public byte[] LightShowKind;
        public byte[] LightMoveKind;//0以速度方式走路線, 1移動耗用時間方式, 可疊圖
        public byte[] LightPlayOlder;
        public byte[] LightCurveWay;
        public byte[] LightPositionKind;  //0.人物座標變換 1.絕對座標
        public float[] LightCurveHeight;

        public byte[] Layer;
        public CH_TWaveRecord[] Sound;
        public byte SoundTotal;
        public byte CameraKind; 
        public TPoint[] CameraPoint;
        public double[] CameraSpeed;
        public int[] CameraWaite;
        public byte[] CameraLock;
        public byte CameraTotal;

        public byte ShadowKind;
        public TPoint[] ShadowPath;
        public byte[] ShadowStart;
        public byte[] ShadowEnd;
        public byte ShadowP2P;
        public byte ShadowCount;

        public byte[] SurfaceStyle;
        public int[] SurfaceStart;
        public int[] SurfaceEnd;

        public byte SurfaceCount;

        public ushort[,] SWaveName;
        public int[] SWaveTime;
        public byte[] SWaveVol;

        public byte[] WeaponKind;

        public ushort[,] HSoundName;
        public int[] HSoundTime;
        public byte[] HSoundVol;

        /// <summary>
        /// iStartPos is taken by value and advanced in a local, so the caller's position never
        /// moves. Most per-item arrays are allocated with count + 1 and filled from index 1,
        /// leaving index 0 unused. With BloodFrequency = 3, for example, BloodTime and BloodPercent
        /// have length 4, and entries 1 to 3 are read. Each count is a byte read just before its
        /// items, so a count is at most 255.
        /// </summary>
        public CH_TMotionInfo_RunTime(byte[] aryBytes, int iStartPos)
        {
            int iPoint = iStartPos;
            
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.SkillNameID);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.SexKind);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.FirstKind);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.LastKind);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.UseTime);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.FirstJumpHeight);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.LastJumpHeight);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.Range);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.HitID);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.HitTime);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.BloodKind);//血量變化類型
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.BloodFrequency);//次數
            this.BloodTime = new int[this.BloodFrequency + 1];
            this.BloodPercent = new byte[this.BloodFrequency + 1];
            // Time and percent are interleaved per entry, not read as two separate blocks.
            for (int i = 1; i <= this.BloodFrequency; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.BloodTime[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.BloodPercent[i]);
            }

            gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionTotalPic);
            this.MotionRj = new byte[this.MotionTotalPic + 1];
            this.MotionStep = new byte[this.MotionTotalPic + 1];
            this.MotionSpeed = new double[this.MotionTotalPic + 1];
            this.MotionInterval = new int[this.MotionTotalPic + 1];
            for (int i = 1; i <= this.MotionTotalPic; i++)
            {
                // Four values are read for each picture before the next picture starts.
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionRj[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionStep[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionSpeed[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionInterval[i]);
            }
            gDataFunc.ReadData(aryBytes, ref iPoint, out MotionTotalPoint);//路徑總數
            // MotionPath is sized for the larger of the two counts and zero-filled, but only
            // MotionTotalPic points are read from the data. With MotionTotalPic = 2 and
            // MotionTotalPoint = 5, entries 1 and 2 are read, and 3 to 5 stay (0, 0).
            int iTotalMax = Mathf.Max(MotionTotalPoint, MotionTotalPic);
            this.MotionPath = new TPoint[iTotalMax + 1];//調出最多滅數的
            for (int i = 1; i <= iTotalMax; i++)
            {
                this.MotionPath[i] = new TPoint(0, 0);
            }

            for (int i = 1; i <= this.MotionTotalPic; i++)
            {
                this.MotionPath[i] = new TPoint(aryBytes, ref iPoint);
            }      

            gDataFunc.ReadData(aryBytes, ref iPoint, out this.MotionTotalLight);
            this.LightIDList = new int[this.MotionTotalLight + 1];
            this.LightPointCount = new byte[this.MotionTotalLight + 1];
            this.LightSpeed = new double[this.MotionTotalLight + 1];
            this.LightInterval = new int[this.MotionTotalLight + 1];
            this.LightTotal = new byte[this.MotionTotalLight + 1];
            this.LightStart = new byte[this.MotionTotalLight + 1];
            this.LightEnded = new byte[this.MotionTotalLight + 1];
            this.LightAlpha = new byte[this.MotionTotalLight + 1];
            this.LightWaite = new int[this.MotionTotalLight + 1];
            this.LightShowKind = new byte[this.MotionTotalLight + 1];
            this.LightMoveKind = new byte[this.MotionTotalLight + 1];
            this.LightPlayOlder = new byte[this.MotionTotalLight + 1];
            this.LightCurveWay = new byte[this.MotionTotalLight + 1];
            this.LightPositionKind = new byte[this.MotionTotalLight + 1];
            this.LightCurveHeight = new float[this.MotionTotalLight + 1];
            this.LightPath = new TPoint[this.MotionTotalLight + 1][];

            for (int i = 1; i <= this.MotionTotalLight; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightIDList[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightPointCount[i]);
                // Each light carries its own variable-length path. Its point count comes right
                // after its ID, then the points, then thirteen scalar fields, and the whole light
                // is read before the next one begins.
                this.LightPath[i] = new TPoint[LightPointCount[i] + 1];
                for (int j = 1; j <= LightPointCount[i]; j++)
                {
                    LightPath[i][j] = new TPoint(aryBytes, ref iPoint);
                }
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightSpeed[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightInterval[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightTotal[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightStart[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightEnded[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightAlpha[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightWaite[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightShowKind[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightMoveKind[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightPlayOlder[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightCurveWay[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightPositionKind[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.LightCurveHeight[i]);
            }
            //光效疊圖陣列

            this.Layer = new byte[1 + this.MotionTotalLight + 1];
            // One more layer byte is read than there are lights. With 2 lights, Layer has length
            // 4, and indices 1 to 3 are read.
            for (int n = 1; n <= this.MotionTotalLight + 1; n++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.Layer[n]);
            }
            //語音

            gDataFunc.ReadData(aryBytes, ref iPoint, out this.SoundTotal);
            this.Sound = new CH_TWaveRecord[this.SoundTotal + 1];
            for (int i = 1; i <= this.SoundTotal; i++)
            {
                this.Sound[i] = new CH_TWaveRecord(aryBytes, ref iPoint);
            }
            //攝影機
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.CameraKind);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.CameraTotal);
            this.CameraPoint = new TPoint[this.CameraTotal + 1];
            this.CameraSpeed = new double[this.CameraTotal + 1];
            this.CameraWaite = new int[this.CameraTotal + 1];
            this.CameraLock = new byte[this.CameraTotal + 1];
            for (int i = 1; i <= this.CameraTotal; i++)
            {
                this.CameraPoint[i] = new TPoint(aryBytes, ref iPoint);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.CameraSpeed[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.CameraWaite[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.CameraLock[i]);
            }



            gDataFunc.ReadData(aryBytes, ref iPoint, out this.ShadowKind);
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.ShadowCount);
            this.ShadowPath = new TPoint[this.ShadowCount + 1];
            for (int i = 1; i <= this.ShadowCount; i++)
            {
                this.ShadowPath[i] = new TPoint(aryBytes, ref iPoint);
            }
            gDataFunc.ReadData(aryBytes, ref iPoint, out this.ShadowP2P);
            this.ShadowStart = new byte[this.ShadowP2P + 1];
            this.ShadowEnd = new byte[this.ShadowP2P + 1];
            for (int i = 1; i <= this.ShadowP2P; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.ShadowStart[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.ShadowEnd[i]);
            }

            gDataFunc.ReadData(aryBytes, ref iPoint, out this.SurfaceCount);
            this.SurfaceStyle = new byte[this.SurfaceCount + 1];
            this.SurfaceStart = new int[this.SurfaceCount + 1];
            this.SurfaceEnd = new int[this.SurfaceCount + 1];
            for (int i = 1; i <= this.SurfaceCount; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.SurfaceStyle[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.SurfaceStart[i]);
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.SurfaceEnd[i]);
            }

            // From here on the blocks have fixed sizes and are indexed from 0. SWaveName is read
            // row by row as 6 × 6 ushorts, followed by 6 times, 6 volumes and 6 weapon kinds.
            SWaveName = new ushort[6, 6];
            for (int i = 0; i <= 5; i++)
            {
                for (int j = 0; j <= 5; j++)
                {
                    gDataFunc.ReadData(aryBytes, ref iPoint, out this.SWaveName[i, j]);
                }
            }

            SWaveTime = new int[6];
            for (int i = 0; i <= 5; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.SWaveTime[i]);
            }

            SWaveVol = new byte[6];
            for (int i = 0; i <= 5; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.SWaveVol[i]);
            }

            WeaponKind = new byte[6];
            for (int i = 0; i <= 5; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.WeaponKind[i]);
            }

            // HSoundName has only 5 rows of 6, but its time and volume arrays still have 6 entries
            // each.
            HSoundName = new ushort[5, 6];
            for (int i = 0; i <= 4; i++)
            {
                for (int j = 0; j <= 5; j++)
                {
                    gDataFunc.ReadData(aryBytes, ref iPoint, out this.HSoundName[i, j]);
                }
            }           

            HSoundTime = new int[6];
            for (int i = 0; i <= 5; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.HSoundTime[i]);
            }

            HSoundVol = new byte[6];
            for (int i = 0; i <= 5; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPoint, out this.HSoundVol[i]);
            }

        }

        /// <summary>
        /// Nulls every array field so the arrays can be collected. Because this is a struct, only
        /// the instance it is called on is affected. Copies obtained earlier, such as the unboxed
        /// value returned by FindOneData, keep their arrays.
        /// </summary>
        public void LargeMemoryClear()
        {
            BloodTime = null;
            BloodPercent = null;
            MotionRj = null;
            MotionStep = null;
            MotionPath = null;
            MotionSpeed = null;
            MotionInterval = null;
            LightIDList = null;
            LightPath = null;
            LightPointCount = null;
            LightSpeed = null;
            LightInterval = null;
            LightTotal = null;
            LightStart = null;
            LightEnded = null;
            LightAlpha = null;
            LightWaite = null;
            LightShowKind = null;
            LightMoveKind = null;
            LightPlayOlder = null;
            LightCurveWay = null;
            LightPositionKind = null;
            LightCurveHeight = null;


            Layer = null;
            Sound = null;
            CameraPoint = null;
            CameraSpeed = null;
            CameraWaite = null;
            CameraLock = null;
            ShadowPath = null;
            ShadowStart = null;
            ShadowEnd = null;
            SurfaceStyle = null;
            SurfaceStart = null;
            SurfaceEnd = null;
            SWaveName = null;
            SWaveTime = null;
            SWaveVol = null;
            WeaponKind = null;
            HSoundName = null;
            HSoundTime = null;
            HSoundVol = null;
        }
        #region IGameDataStruct
        /// <summary>
        /// These comparison members defer to the default ValueType and object equality.
        /// </summary>
        public override bool Equals(object obj) { return base.Equals(obj); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public bool Equals(IGameDataStruct dataA, IGameDataStruct dataB) { return object.Equals(dataA, dataB); }
        public int GetHashCode(IGameDataStruct data) { return data.GetHashCode(); }
        #endregion
    }
    /// <summary>
    /// CMotionDatabase
    /// </summary>    
    public class CMotionDataManager : CDataBehaviour_Bytes
    {
        public CMotionDataManager()
            : base()
        {
        }
        public override string DataFileName { get { return "SkillData.MBTM"; } }
        /// <summary>
        /// Returns null, so no post-download handler is supplied.
        /// </summary>
        protected override FuncAfterDownloadDo FKeepDnlRecMethod { get { return null; } }

        /// <summary>
        /// Head entries read from the buffer's trailer, in file order, with ID 0 and exact
        /// duplicates left out.
        /// </summary>
        private List<CH_TMotionHead> FBtmHeadList;
        
        /// <summary>
        /// Creates the list and map if missing and always empties them, so a reload never mixes in
        /// entries from an earlier load.
        /// </summary>
        private void DoInit()
        {
            if (FBtmHeadList == null) FBtmHeadList = new List<CH_TMotionHead>();
            if (DataMap == null) DataMap = new DataDictionary<ushort, IGameDataStruct>();

            FBtmHeadList.Clear();
            DataMap.Clear();
        }

        private void Start()
        {
            DoInit();

            if (WL.IsDeveUseEditorData)
            {
                LoadLocalData(false);
            }

        }

        /**
         * 重載 強迫重新 由指定路徑讀取
         * */ 
        public void ForceLoad()
        {
            // Re-initializes before loading again, because LoadDataFromBytes only adds IDs not
            // already present in DataMap.
            DoInit();
            LoadLocalData(true);
        }

        public override bool LoadDataFromBytes()
        {
            try
            {
                // Called before any ReadData on the shared buffer.
                gDataFunc.InitReadDecrypt();

                // The last 2 bytes of the buffer hold the number of heads. iHeadStartPos is
                // advanced by the read but is not used afterwards.
                int iHeadStartPos = BytesSize - 2;

                ushort wHeadCount = 0;
                gDataFunc.ReadData(CDataBehaviour.sbAry_FCurrDataByte, ref iHeadStartPos, out wHeadCount);
                // A count of 0 or above 2000 is rejected before any head is read.
                if (wHeadCount <= 0 || wHeadCount > 2000) return false;

                // The head table sits directly before the count. With BytesSize = 1000 and 3
                // heads, it starts at 1000 − 2 − 30 = 968, and the count occupies bytes 998 and
                // 999.
                int iHeadPos = BytesSize - 2 - CH_TMotionHead.MySize * wHeadCount;
                CH_TMotionHead tHead;
                for (int i = 0; i < wHeadCount; i++)
                {
                    tHead = new CH_TMotionHead(CDataBehaviour.sbAry_FCurrDataByte, ref iHeadPos);
                    // Contains compares whole structs, so only heads with identical ID, Position
                    // and Size are skipped here. A repeated ID with a different offset is still
                    // listed.
                    if (tHead.ID > 0 && !FBtmHeadList.Contains(tHead))
                    {
                        FBtmHeadList.Add(tHead);
                    }
                }

                if (FBtmHeadList.Count > 0)
                {
                    for (int i = 0; i < FBtmHeadList.Count; i++)
                    {
                        tHead = FBtmHeadList[i];
                        // When an ID appears more than once, the first head in table order wins,
                        // and later ones are ignored.
                        if (tHead.ID > 0 && !DataMap.ContainsKey(tHead.ID))
                        {
                            // Position is an absolute offset into the whole buffer, not relative
                            // to any section.
                            CH_TMotionInfo_RunTime tRunTime = new CH_TMotionInfo_RunTime(CDataBehaviour.sbAry_FCurrDataByte, tHead.Position);
                            DataMap.Add(tHead.ID, tRunTime);
                        }

                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // On an exception, false is returned, and DataMap keeps whatever records were
                // decoded before the failure.
                WL.DebugLog.AddErrLog(this, ex);               
                return false;            
            }

        }

        /**
         * 取得單一Runtime資料
         * */ 
        public CH_TMotionInfo_RunTime FindOneData(ushort wSkillID)
        {
            if (!DataMap.ContainsKey(wSkillID))
            {
                // An unknown ID yields a default struct whose SkillNameID is 0 and whose array
                // fields are all null, so callers must check before indexing.
                return new CH_TMotionInfo_RunTime();
            }

            // Unboxing returns a copy of the stored struct.
            return (CH_TMotionInfo_RunTime)DataMap[wSkillID];
        }
    }

}
