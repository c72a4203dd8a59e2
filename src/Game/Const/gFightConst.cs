/*
 * Three fight constants: an int cap, a float distance of 570, and 101 motion steps.
 */
namespace Game.Const
{
	public static class gFightConst
	{
		/// <summary>最大亮灯数</summary>
		public const int CH_LightMax = 10;

		public const float C_Distance = 570f;

		public const int C_MaxMotionStep = 101;
	}
}
