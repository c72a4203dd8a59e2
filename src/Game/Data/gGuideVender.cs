/*
 * Base parser for guide entries that start with a target ID: it splits the data on spaces, keeps
 * the ID, and leaves the split parts in m_strTempSplitDatas for subclasses to read from index 1
 * on. CCond_Mark adds an optional step comparison and a finished flag.
 */
using System;

namespace Game.Data
{
	public class CVender_TarID : IFmtStringTrans, IGuideToIDVerder
	{
		private int m_iTargetID;
		protected string[] m_strTempSplitDatas;

		public int TargetID
		{
			get
			{
				return this.m_iTargetID;
			}
		}

		public override string ToString()
		{
			return string.Format("目標ID={0}", this.TargetID);
		}

		public virtual bool SettingFromDataStr(string strData)
		{
            this.m_strTempSplitDatas = Utility.Data.gDataFunc.DoSplitDataAndGetID(strData, " ", out this.m_iTargetID);
			if (this.m_strTempSplitDatas == null)
			{
				throw new Exception(strData + "目標ID不存在關鍵字之後!");
			}
			return true;
		}

		public bool DoCheckID(int iID)
		{
			return iID.Equals(this.TargetID);
		}
	}

	public class CCond_Mark : CVender_TarID
	{
		private bool m_bFinished;
		private RIntValueJudge m_rStepCheck = default(RIntValueJudge);

		public override string ToString()
		{
			return string.Format("標記ID={0:D} 步驟{1:G} 完成:{2:G}", this.TargetID, this.m_rStepCheck.ToString(), this.m_bFinished ? "已完成" : "未完成");
		}

		public override bool SettingFromDataStr(string strData)
		{
			base.SettingFromDataStr(strData);
			// Without a step sub-token the judge keeps type None, so DoCheckMarkStep passes every
			// step.
			this.m_rStepCheck = new RIntValueJudge(-1, Type.E_ValueCompareType.None);
			if (this.m_strTempSplitDatas.Length > 1)
			{
				try
				{
					for (int i = 1; i < this.m_strTempSplitDatas.Length; i++)
					{
                        int num = Utility.g_Func.OutKeyInStr(ref this.m_strTempSplitDatas[i], Const.gDataConst.C_KeyWords_Cond_MarkSub);
						switch (num)
						{
						case 0:
							this.m_rStepCheck.SettingFromDataStr(this.m_strTempSplitDatas[i]);
							break;
						case 1:
							// The flag is set only when the token, after OutKeyInStr has processed
							// it, is exactly "1".
							this.m_bFinished = string.Equals(this.m_strTempSplitDatas[i], "1");
							break;
						}
					}
				}
				catch (Exception ex)
				{
					// Parse errors are rethrown with the full data string placed in front of the
					// original message.
					throw new Exception(strData + ex.Message);
				}
			}
			return true;
		}

		public bool MissionFinished
		{
			get
			{
				return this.m_bFinished;
			}
		}

		public bool DoCheckMarkStep(int iStep)
		{
			return this.m_rStepCheck.DoValueCheck(iStep);
		}
	}
}
