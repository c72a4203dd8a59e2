/*
 * Label object names for the activity list, a 100-entry list cap, and a byte spacing of 28.
 */
namespace Game.Const
{
	public static class gActionInfoConst
	{
		public const int C_ActivityListMax = 100;

		public const string C_Label_ActName = "Label_activityName";

		public const string C_Label_StartTime = "Label_StartTime";

		public const string C_Label_EndTime = "Label_EndTime";

		public const string C_Label_Status = "Label_status";

		public const byte C_ExplainSpace = 28;
	}
}
