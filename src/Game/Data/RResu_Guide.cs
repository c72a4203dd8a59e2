/*
 * Parses a navigation target, a scene ID plus X and Y map coordinates, from a comma-separated data
 * string, and packs it into a Vector3 for callers.
 */
using System;
using UnityEngine;

namespace Game.Data
{
	public struct RResu_Guide : IFmtStringTrans, IGuideToIDVerder
	{
		private int m_iTarSceneID;
		private Type.TPoint m_tpMapXY;

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is RResu_Guide && this.TargetID == ((RResu_Guide)obj).TargetID && this.TargetPos.Equals(((RResu_Guide)obj).TargetPos);
		}

		public override string ToString()
		{
			return string.Format("導航目標場景{0:D} 位置{1:G}", this.TargetID, this.TargetPos.ToString());
		}

		public int TargetID
		{
			get
			{
				return this.m_iTarSceneID;
			}
		}

		public Type.TPoint TargetPos
		{
			get
			{
				return this.m_tpMapXY;
			}
		}

		public bool SettingFromDataStr(string strData)
		{
            string[] aryField = Utility.Data.gDataFunc.DoSplitDataAndGetID(strData, ",", out this.m_iTarSceneID);
			// Three fields are needed: the ID part, then X and Y, each of which must parse as an
			// int or parsing throws.
			if (aryField.Length < 3)
			{
				throw new Exception(strData + "導航目的地不完整!");
			}
			int iX = 0;
			int iY = 0;
			if (!int.TryParse(aryField[1], out iX))
			{
				throw new Exception(strData + "導航座標X軸輸入錯誤");
			}
			if (!int.TryParse(aryField[2], out iY))
			{
				throw new Exception(strData + "導航座標Y軸輸入錯誤");
			}
			this.m_tpMapXY = new Type.TPoint(iX, iY);
			return true;
		}

		public Vector3 DoGetTargetInfo()
		{
			// X and Y go into x and y and the scene ID into z, so scene 12 at (30, 40) becomes
			// (30, 40, 12).
			return new Vector3((float)this.TargetPos.X, (float)this.TargetPos.Y, (float)this.TargetID);
		}
	}
}
