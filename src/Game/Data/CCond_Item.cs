/*
 * Item condition: the base class reads the target item ID, then any extra token that matches the
 * first item sub-keyword becomes a quantity comparison, which DoCheckItemQuant applies to a given
 * count.
 */
using System;

namespace Game.Data
{
	public class CCond_Item : CVender_TarID
	{
		private RIntValueJudge m_rQuantChk = default(RIntValueJudge);

		public override string ToString()
		{
			return string.Format("道具ID={0:D} 數量{1:G}", this.TargetID, this.m_rQuantChk.ToString());
		}

		public override bool SettingFromDataStr(string strData)
		{
			base.SettingFromDataStr(strData);
			if (this.m_strTempSplitDatas.Length > 1)
			{
				for (int i = 1; i < this.m_strTempSplitDatas.Length; i++)
				{
                    int num = Utility.g_Func.OutKeyInStr(ref this.m_strTempSplitDatas[i], Const.gDataConst.C_KeyWords_Cond_ItemSub);
					switch (num)
					{
					case 0:
						// Each match builds a fresh judge that defaults to 0 and Bigger; the
						// parsed operator then replaces that type.
						this.m_rQuantChk = new RIntValueJudge(0, Type.E_ValueCompareType.Bigger);
						this.m_rQuantChk.SettingFromDataStr(this.m_strTempSplitDatas[i]);
						break;
					}
				}
			}
			return true;
		}

		public bool DoCheckItemQuant(int iQuant)
		{
			return this.m_rQuantChk.DoValueCheck(iQuant);
		}
	}
}
