using UnityEngine;

namespace Game.Const
{
	public static class gConst
	{
		/// <summary>
		/// 自動走路 (CAutoPlayManager.UpdateBee) 以起點為中心巡邏的位移 (地圖格), 0 不用
		/// </summary>
		public static readonly Vector3[] BeePath = new Vector3[]
		{
			Vector3.zero,
			new Vector3(-3f, 0f, 0f),
			new Vector3(0f, -3f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(0f, 3f, 0f),
		};
	}
}
