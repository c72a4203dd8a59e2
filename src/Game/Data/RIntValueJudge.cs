/*
 * Holds one integer comparison, an operator plus either a single target or an inclusive range,
 * parsed from a data string and applied by DoValueCheck. SettingFromDataStr sets the operator and
 * fills m_iMin alone for single-value operators, or both bounds for InRange. Where a bound is
 * unset, the private properties fall back to the constructor default, and hashing, equality and
 * ToString all read those resolved values.
 */
using System;
using System.Runtime.InteropServices;

namespace Game.Data
{
	public struct RIntValueJudge : IFmtStringTrans
	{
		private Type.E_ValueCompareType m_eCompType;
		private int m_iDefaultValue;
		private int? m_iMin;
		private int? m_iMax;

		public RIntValueJudge(int iDefault, [Optional, DefaultParameterValue(Type.E_ValueCompareType.Bigger)] Type.E_ValueCompareType eType)
		{
			this.m_iDefaultValue = iDefault;
			this.m_eCompType = eType;
            this.m_iMin = null;
            this.m_iMax = null;
		}

		private int FDefault
		{
			get
			{
				return this.m_iDefaultValue;
			}
		}

		/// <summary>
		/// The target is m_iMin only when no maximum is set, so for an InRange judge it resolves to
		/// the default.
		/// </summary>
		private int FTargetChk
		{
			get
			{
				return (!this.m_iMax.HasValue && this.m_iMin.HasValue) ? this.m_iMin.Value : this.FDefault;
			}
		}

		private int FMin
		{
			get
			{
				return this.m_iMin.HasValue ? this.m_iMin.Value : this.FDefault;
			}
		}

		private int FMax
		{
			get
			{
				return this.m_iMax.HasValue ? this.m_iMax.Value : this.FDefault;
			}
		}

		public override int GetHashCode()
		{
			return unchecked(((((int)this.m_eCompType * 397) ^ this.FDefault) * 397 ^ this.FTargetChk) * 397 ^ this.FMin * 31 ^ this.FMax);
		}

		/// <summary>
		/// Equality uses resolved values, so a judge with no minimum and default 5 equals one with
		/// minimum 5 and default 5 when the other values match.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is RIntValueJudge && this.m_eCompType == ((RIntValueJudge)obj).m_eCompType && this.FDefault == ((RIntValueJudge)obj).FDefault && this.FTargetChk == ((RIntValueJudge)obj).FTargetChk && this.FMin == ((RIntValueJudge)obj).FMin && this.FMax == ((RIntValueJudge)obj).FMax;
		}

		public override string ToString()
		{
			string result = null;
			switch (this.m_eCompType)
			{
			case Type.E_ValueCompareType.Bigger:
				result = "值大於" + this.FTargetChk.ToString();
				break;
			case Type.E_ValueCompareType.EqualBigger:
				result = "值大於或等於" + this.FTargetChk.ToString();
				break;
			case Type.E_ValueCompareType.EqualSmaller:
				result = "值小於或等於" + this.FTargetChk.ToString();
				break;
			case Type.E_ValueCompareType.EqualTo:
				result = "值等於" + this.FTargetChk.ToString();
				break;
			case Type.E_ValueCompareType.InRange:
				result = "值介於" + this.FMin.ToString() + "~" + this.FMax.ToString();
				break;
			case Type.E_ValueCompareType.NotEqualTo:
				result = "值不等於" + this.FTargetChk.ToString();
				break;
			case Type.E_ValueCompareType.Smaller:
				result = "值小於" + this.FTargetChk.ToString();
				break;
			default:
				result = "無檢查";
				break;
			}
			return result;
		}

		public bool SettingFromDataStr(string strData)
		{
			string strValue = strData;
            // The keyword's index in C_KeyWords_Opr selects the operator; a negative index rejects
            // the string.
            int iOprIndex = Utility.g_Func.OutKeyInStr(ref strValue, Const.gDataConst.C_KeyWords_Opr);
			if (iOprIndex < 0)
			{
				throw new Exception(strData + " 找不到比較數值的關鍵字");
			}
            this.m_eCompType = Utility.Data.gDataFunc.OprNameToType(Const.gDataConst.C_KeyWords_Opr[iOprIndex]);
			// Single-value operators clear the maximum and parse what OutKeyInStr leaves in
			// strValue as the target.
			if (this.m_eCompType != Type.E_ValueCompareType.InRange)
			{
                this.m_iMax = null;
				int defaultValue = this.FDefault;
				if (!int.TryParse(strValue, out defaultValue))
				{
                    throw new Exception(strData + " : " + Const.gDataConst.C_KeyWords_Opr[iOprIndex] + "後的數值輸入錯誤!");
				}
				this.m_iMin = new int?(defaultValue);
			}
			else
			{
				// Ranges are parsed from the original text split on the operator keyword, which
				// must give at least two non-empty parts.
				strValue = strData;
                string[] aryRange = strValue.Split(new string[] { Const.gDataConst.C_KeyWords_Opr[iOprIndex] }, StringSplitOptions.RemoveEmptyEntries);
				if (aryRange.Length < 2)
				{
					throw new Exception(strData + "取輸入的檢查範圍發生錯誤!");
				}
				int iMin = 0;
				int iMax = this.FDefault;
				if (!int.TryParse(aryRange[0], out iMin))
				{
					throw new Exception(strData + "取輸入的檢查範圍最小值發生錯誤!");
				}
				if (!int.TryParse(aryRange[1], out iMax))
				{
					throw new Exception(strData + "取輸入的檢查範圍最大s值發生錯誤!");
				}
				// Reversed bounds are swapped, so a minimum of 10 and a maximum of 3 are stored as
				// 3 and 10.
				if (iMin > iMax)
				{
					int iSwap = iMax;
					iMax = iMin;
					iMin = iSwap;
				}
				this.m_iMin = new int?(iMin);
				this.m_iMax = new int?(iMax);
			}
			return true;
		}

		public bool DoValueCheck(int iVal)
		{
			switch (this.m_eCompType)
			{
			// Single-value operators compare against FTargetChk; for example, Bigger with target 3
			// passes 4 and fails 3.
			case Type.E_ValueCompareType.EqualTo:
				return iVal.Equals(this.FTargetChk);
			case Type.E_ValueCompareType.NotEqualTo:
				return !iVal.Equals(this.FTargetChk);
			case Type.E_ValueCompareType.EqualBigger:
				return iVal >= this.FTargetChk;
			case Type.E_ValueCompareType.Bigger:
				return iVal > this.FTargetChk;
			case Type.E_ValueCompareType.EqualSmaller:
				return iVal <= this.FTargetChk;
			case Type.E_ValueCompareType.Smaller:
				return iVal < this.FTargetChk;
			case Type.E_ValueCompareType.InRange:
				// Both ends are inclusive: with bounds 3 and 10, the values 3 and 10 pass and 11
				// fails.
				return this.m_iMin.HasValue && iVal >= this.m_iMin.Value && this.m_iMax.HasValue && iVal <= this.m_iMax.Value;
			// None passes every value, while an operator not listed here fails every value.
			case Type.E_ValueCompareType.None:
				return true;
			default:
				return false;
			}
		}
	}
}
