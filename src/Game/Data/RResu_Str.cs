/*
 * Holds a single result string parsed from data, falling back to a default given at construction
 * when the trimmed input is empty.
 */
using System;

namespace Game.Data
{
    public struct RResu_Str : IFmtStringTrans
	{
		private string m_strDefaultVal;
		private string m_strMain;

		public RResu_Str(string strDefault)
		{
			this.m_strMain = null;
			this.m_strDefaultVal = strDefault;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Equality compares only the parsed strings, not the defaults.
			return obj is RResu_Str && string.Equals(this.DoGetMainStr(), ((RResu_Str)obj).DoGetMainStr());
		}

		public override string ToString()
		{
			return string.Format("字串效果內容={0}", this.DoGetMainStr());
		}

		public bool SettingFromDataStr(string strData)
		{
			strData = strData.Trim();
			if (string.IsNullOrEmpty(strData))
			{
				strData = this.m_strDefaultVal;
			}
			this.m_strMain = strData;
			// This throws only when both the trimmed input and the default are null or empty.
			if (string.IsNullOrEmpty(this.m_strMain))
			{
				throw new Exception(strData + "字串不可為空!");
			}
			return true;
		}

		public string DoGetMainStr()
		{
			return this.m_strMain;
		}
	}
}
