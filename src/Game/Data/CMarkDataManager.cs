/*
 * Reads mark records from Mark.dat bytes and indexes them by ID and by BitID. LoadDataFromBytes
 * decodes a header record, switches the reader's decryption settings, then builds one COneMarkData
 * per record; its constructor consumes fields in a fixed order and turns the embedded description
 * text into per-step entries. HandleAddOne stores each record in both maps. Both FindOne overloads
 * share a one-entry cache of the last successful lookup.
 */
using System;
using System.Collections.Generic;

namespace Game.Data
{
	public struct COneMarkData : IGameDataStruct
	{
		[UnityEngine.SerializeField]
		public string Name;
		public byte Kind;
		public ushort ID;
		public ushort BitID;
		public byte GainWay;
		public byte Difficult;
		public byte Visible;
		public byte SpareByte1;
		public byte SpareByte2;
		public byte SpareByte3;
		public byte SpareByte4;
		public byte SpareByte5;
		public ushort SpareWord1;
		public ushort SpareWord2;
		public ushort SpareWord3;
		public ushort SpareWord4;
		public ushort SpareWord5;
		public int SpareInt1;
		public int SpareInt2;
		public int SpareInt3;
		public int SpareInt4;
		public int SpareInt5;
		/// <summary>
		/// Maps step number to description text. Only records built by the byte constructor have
		/// this map filled, so GetStepDesc needs such a record.
		/// </summary>
		private Dictionary<byte, string> m_tStepDescMap;

		/// <summary>
		/// Fields are read in file order, and each ReadData call advances iPos, so the sequence of
		/// reads must match the byte layout exactly; the caller's iPos ends at the start of the
		/// next record.
		/// </summary>
		public COneMarkData(byte[] aryBytes, ref int iPos)
		{
			try
			{
				Utility.Data.gDataFunc.ReadData<string>(aryBytes, ref iPos, out this.Name, 255, true, false);
				Utility.GBig5Fun.Instance.TryToSimplified(ref this.Name);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.Kind, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.ID, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.BitID, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.GainWay, 0, true, false);
				string strData = string.Empty;
				// The step description string sits between GainWay and Difficult in the layout; it
				// is not kept as a field but is parsed into the step map at the end.
				Utility.Data.gDataFunc.ReadData<string>(aryBytes, ref iPos, out strData, 255, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.Difficult, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.Visible, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.SpareByte1, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.SpareByte2, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.SpareByte3, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.SpareByte4, 0, true, false);
				Utility.Data.gDataFunc.ReadData<byte>(aryBytes, ref iPos, out this.SpareByte5, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.SpareWord1, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.SpareWord2, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.SpareWord3, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.SpareWord4, 0, true, false);
				Utility.Data.gDataFunc.ReadData<ushort>(aryBytes, ref iPos, out this.SpareWord5, 0, true, false);
				Utility.Data.gDataFunc.ReadData<int>(aryBytes, ref iPos, out this.SpareInt1, 0, true, false);
				Utility.Data.gDataFunc.ReadData<int>(aryBytes, ref iPos, out this.SpareInt2, 0, true, false);
				Utility.Data.gDataFunc.ReadData<int>(aryBytes, ref iPos, out this.SpareInt3, 0, true, false);
				Utility.Data.gDataFunc.ReadData<int>(aryBytes, ref iPos, out this.SpareInt4, 0, true, false);
				Utility.Data.gDataFunc.ReadData<int>(aryBytes, ref iPos, out this.SpareInt5, 0, true, false);
				this.m_tStepDescMap = null;
				this.HandleRecStepDesc(strData);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void LargeMemoryClear()
		{
			this.Name = null;
			this.m_tStepDescMap = null;
		}

		/// <summary>
		/// Splits text that carries #NN step tags into the step map, and treats text not starting
		/// with '#' as step 01. Step numbers are tried upward to 99. For a tag N that is present,
		/// the next higher tag that exists ends step N's text, so with tags #01 and #03, step 1
		/// ends at #03, step 3 takes the rest, and step 2 gets no entry.
		/// </summary>
		private void HandleRecStepDesc(string strDesc)
		{
			if (this.m_tStepDescMap == null)
			{
				this.m_tStepDescMap = new Dictionary<byte, string>();
			}
			this.m_tStepDescMap.Clear();
			if (string.IsNullOrEmpty(strDesc))
			{
				return;
			}
			if (strDesc[0].ToString() != "#")
			{
				strDesc = "#01" + strDesc;
			}
			byte byStep = 1;
			byte byRemainSteps = 0;
			string strStepDesc = null;
			while ((int)byStep <= 99 && !string.IsNullOrEmpty(strDesc))
			{
                string strStepTag = string.Format("#{0:D2}", byStep);
				if (strDesc.IndexOf(strStepTag) < 0)
				{
					byStep++;
				}
				else
				{
                    Utility.g_Func.CutStrBeforeKey(ref strDesc, strStepTag);
					byRemainSteps = (byte)(99 - byStep);
					bool bNextFound = false;
					for (int i = 1; i <= (int)byRemainSteps; i++)
					{
					    string strNextTag = string.Format("#{0:D2}", (byte)(byStep + i));
						if (strDesc.Contains(strNextTag))
						{
                            strStepDesc = Utility.g_Func.CutStrBeforeKey(ref strDesc, strNextTag);
							Utility.GBig5Fun.Instance.TryToSimplified(ref strStepDesc);
							this.m_tStepDescMap.Add(byStep, strStepDesc);
							// Putting the next tag back in front lets the following pass find it
							// again and cut after it.
							strDesc = strNextTag + strDesc;
							byStep = (byte)((int)byStep + i);
							bNextFound = true;
							break;
						}
					}
					// When no higher tag is left, the remaining text belongs to the current step
					// and parsing ends.
					if (!bNextFound)
					{
						Utility.GBig5Fun.Instance.TryToSimplified(ref strDesc);
						this.m_tStepDescMap.Add(byStep, strDesc);
						break;
					}
				}
			}
			// Step 99 always ends up with an entry: a fixed text, unless the data supplied its
			// own.
			if (!this.m_tStepDescMap.ContainsKey(99))
			{
				this.m_tStepDescMap.Add(99, "任务已经终结");
			}
		}

		public string GetStepDesc(byte byStepNum)
		{
			if (!this.m_tStepDescMap.ContainsKey(byStepNum))
			{
				return string.Empty;
			}
			return this.m_tStepDescMap[byStepNum];
		}
	}

	public class CMarkDataManager : CDataBehaviour_Bytes
	{
        /// <summary>
        /// These equal the literals passed to SetReadDecrypt in LoadDataFromBytes; changing one
        /// without the other puts them out of step.
        /// </summary>
        private const byte MarkDataBias = 0x7;
        private const byte ByteCRC = 0x90;
        private const ushort WordCRC = 10100;
        private const int IntegerCRC = 137155001;
		public ushort wMaxBitNum;
		private Dictionary<ushort, COneMarkData> FBitToData = new Dictionary<ushort, COneMarkData>();
		private ushort FLastGetID;
        private COneMarkData FLastGet = new COneMarkData();

		public override string DataFileName
		{
			get
			{
				return "Mark.dat";
			}
		}

		protected override Download.FuncAfterDownloadDo FKeepDnlRecMethod
		{
			get
			{
				return null;
			}
		}

		private void Start()
		{
			this.DataMap = new DataDictionary<ushort, IGameDataStruct>();
			if (WL.IsDeveUseEditorData)
			{
				this.LoadLocalData(false);
			}
		}

		private void HandleAddOne(COneMarkData cNew)
		{
			// ID 0 is never stored; such records are dropped, including their BitID.
			if (cNew.ID == 0)
			{
				return;
			}
			if (!base.DataMap.ContainsKey(cNew.ID))
			{
                base.DataMap.Add(cNew.ID, cNew);
				if (base.LogAllLoad)
				{
					Utility.Data.gDataFunc.Log(cNew.ID.ToString() + " Name=" + cNew.Name.ToString() + " added to map", false);
				}
			}
			else
			{
				// On a repeated ID the first record stays in DataMap, but the new record can still
				// claim an unused BitID below.
				Utility.Data.gDataFunc.Log("Same ID Exists! ID=" + cNew.ID.ToString(), true);
			}
			if (cNew.BitID > 0 && !this.FBitToData.ContainsKey(cNew.BitID))
			{
				this.FBitToData.Add(cNew.BitID, cNew);
				if (cNew.BitID > this.wMaxBitNum)
				{
					this.wMaxBitNum = cNew.BitID;
				}
			}
		}

		public override bool LoadDataFromBytes()
		{
			try
			{
				this.wMaxBitNum = 0;
				// Only the BitID index and its maximum are reset; DataMap is not cleared here, so
				// loading again into the same map reports existing IDs as duplicates.
				this.FBitToData.Clear();
				Utility.Data.gDataFunc.InitReadDecrypt();
				int iPos = 0;
                // The first record is a header read with the initial decryption settings; its
                // BitID must be 4 or the load fails.
                COneMarkData data = new COneMarkData(CDataBehaviour.sbAry_FCurrDataByte, ref iPos);
				if (data.BitID != 4)
				{
					Utility.Data.gDataFunc.Log("Mark.dat檔頭版本錯誤", false);
					return false;
				}
                Utility.Data.gDataFunc.SetReadDecrypt(0x90, 10100, 137155001, 0x7);
				int iRecordNum = 0;
				while (iPos < base.BytesSize)
				{
					data = new COneMarkData(CDataBehaviour.sbAry_FCurrDataByte, ref iPos);
					this.HandleAddOne(data);
					// Loading stops after 65535 records even if bytes remain.
					if (++iRecordNum >= 65535)
					{
						break;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				WL.DebugLog.AddErrLog(this, ex);
				return false;
			}
		}

		public bool FindOne(ushort wMarkID, out COneMarkData rMark)
		{
			// The cache is checked before DataMap. ID 0 is never cached, since FLastGetID starts
			// at 0, DataMap never holds ID 0, and misses leave the cache unchanged.
			if (this.FLastGetID != 0 && wMarkID == this.FLastGetID)
			{
				rMark = this.FLastGet;
				return true;
			}
            rMark = new COneMarkData();
			if (!base.DataMap.ContainsKey(wMarkID))
			{
				return false;
			}
			rMark = (COneMarkData)base.DataMap[wMarkID];
			this.FLastGetID = wMarkID;
			this.FLastGet = rMark;
			return true;
		}

		public COneMarkData FindOne(ushort wMarkID)
		{
			if (this.FLastGetID != 0 && wMarkID == this.FLastGetID)
			{
				return this.FLastGet;
			}
			if (!base.DataMap.ContainsKey(wMarkID))
			{
                // A miss yields an empty record whose Name is null, which GetMarkName turns into
                // an empty string.
                return new COneMarkData();
			}
			this.FLastGetID = wMarkID;
			this.FLastGet = (COneMarkData)base.DataMap[wMarkID];
			return this.FLastGet;
		}

		public string GetMarkName(ushort wMarkID)
		{
			return this.FindOne(wMarkID).Name ?? string.Empty;
		}

		public ushort GetBitID(ushort wMarkID)
		{
			COneMarkData cOneMarkData = default(COneMarkData);
			if (!this.FindOne(wMarkID, out cOneMarkData))
			{
				return 0;
			}
			return cOneMarkData.BitID;
		}

		public COneMarkData FindOne2(int iBitID)
		{
			// The int is cast to ushort, so values above 65535 wrap; for example, 65537 looks up
			// BitID 1.
			if (iBitID <= 0 || !this.FBitToData.ContainsKey((ushort)iBitID))
			{
                return new COneMarkData();
			}
			return this.FBitToData[(ushort)iBitID];
		}

		public string GetMarkStepDesc(ushort wMarkID, byte byStep)
		{
			COneMarkData cOneMarkData = default(COneMarkData);
			if (!this.FindOne(wMarkID, out cOneMarkData))
			{
				return string.Empty;
			}
			return cOneMarkData.GetStepDesc(byStep);
		}
	}
}
