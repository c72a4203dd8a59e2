/*
 * Parses an NPC ID and a confirmation message from a space-separated data string and exposes both
 * read-only.
 */
using System;
using UnityEngine;

namespace Game.Data
{
	public struct RResu_AskChangePet : IFmtStringTrans, IGuideToIDVerder
	{
		private int m_iNpcID;
		private string m_strConfirmMsg;

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is RResu_AskChangePet && this.TargetID == ((RResu_AskChangePet)obj).TargetID && string.Equals(this.ConfirmMsg, ((RResu_AskChangePet)obj).ConfirmMsg);
		}

		public override string ToString()
		{
			return string.Format("訊息{0:G} 詢問換NPC為{1:D}", this.ConfirmMsg, this.TargetID);
		}

		public int TargetID
		{
			get
			{
				return this.m_iNpcID;
			}
		}

		public string ConfirmMsg
		{
			get
			{
				return this.m_strConfirmMsg;
			}
		}

		public bool SettingFromDataStr(string strData)
		{
            string[] array = Utility.Data.gDataFunc.DoSplitDataAndGetID(strData, " ", out this.m_iNpcID);
			// The ID part plus at least one message word is required; otherwise parsing throws.
			if (array.Length < 2)
			{
				throw new Exception(strData + "詢問置換NPC說明不完整!");
			}
			this.m_strConfirmMsg = string.Empty;
			// The remaining parts are rejoined with single spaces, so the parts ID, "a", "b" give
			// the message "a b".
			for (int i = 1; i < array.Length; i++)
			{
				this.m_strConfirmMsg += (i > 1 ? " " : string.Empty) + array[i];
			}
			return true;
		}
	}
}
