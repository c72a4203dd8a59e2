/*
 * Pairs a guide condition or result type, resolved from its name, with a group index and a content
 * object created for that type. Both constructors throw when no content can be created for the
 * resolved type.
 */
using System;

namespace Game.Data
{
	public struct RGuideCondition : IGroupAble
	{
		private int m_iGroupIdx;
		public Type.E_GuideConditionType CondType;
		public IFmtStringTrans Contain;

		public RGuideCondition(string strConditionName, int iGroupIndex)
		{
			this.CondType = Utility.Data.gDataFunc.ConditionNameToType(strConditionName);
			this.m_iGroupIdx = iGroupIndex;
			if (!Game.Utility.gGuideMethods.DoCreateConditionContain(this.CondType, out this.Contain))
			{
				throw new Exception("建立條件失敗! 種類=" + strConditionName);
			}
		}

		public int GrpIdx
		{
			get
			{
				return this.m_iGroupIdx;
			}
		}
	}

	public struct RGuideResult : IGroupAble
	{
		private int m_iGroupIdx;
		public Type.E_GuideResultType ResuType;
		public IFmtStringTrans Contain;

		public RGuideResult(string strResultName, int iGroupIndex)
		{
			this.ResuType = Utility.Data.gDataFunc.ResultNameToType(strResultName);
			this.m_iGroupIdx = iGroupIndex;
			if (!Game.Utility.gGuideMethods.DoCreateResultContain(this.ResuType, out this.Contain))
			{
				throw new Exception("建立效果失敗! 種類=" + strResultName);
			}
		}

		public int GrpIdx
		{
			get
			{
				return this.m_iGroupIdx;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			try
			{
				// Contain is compared with == on the interface type, which is reference equality,
				// so two results with separately created contents differ even if their data match.
				return obj is RGuideResult && this.GrpIdx == ((RGuideResult)obj).GrpIdx && this.ResuType == ((RGuideResult)obj).ResuType && this.Contain == ((RGuideResult)obj).Contain;
			}
			catch (Exception ex)
			{
				// Any exception here is logged, and the comparison reports false.
				WL.DebugLog.AddErrLog(this, ex);
			}
			return false;
		}
	}
}
