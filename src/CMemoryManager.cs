using UnityEngine;
using System;

/// <summary>
/// 负责内存管理
/// </summary>
public class CMemoryManager : MonoBehaviour
{
	private const float C_CheckCD = 90f;

	/// <summary>
	/// 是否自动进行查询
	/// </summary>
	public bool AutoCheck = true;

	/// <summary>
	/// 手机剩余内存,单位是M，无效值是-1，需要查询
	/// </summary>
	public long FreeMemory = -1;

	/// <summary>
	/// Starts at now, so the first Update queries immediately.
	/// </summary>
	private DateTime m_tNextCheckTime = DateTime.Now;

	/// <summary>
	/// 获得剩余手机内存
	/// </summary>
	/// <returns></returns>
	public static long GetFreeMemory ()
	{
		return 100;
	}

	private void Update ()
	{
		if (!AutoCheck)
		{
			return;
		}
		if (DateTime.Now < m_tNextCheckTime)
		{
			return;
		}
		// Schedules the next query 90 seconds ahead, so the estimate refreshes at most once per
		// cooldown.
		m_tNextCheckTime = DateTime.Now.AddSeconds (C_CheckCD);
		FreeMemory = GetFreeMemory ();
	}

	public bool CanDownloadRoleAtlas ()
	{
		//LoginScreen scene doesn't check, because it is Blocking
		if (WL.GameManager.CurrGameStatus.SceneStatus == Game.Type.E_GameScene.LoginScreen)
		{
			return true;
		}
		// Refuses only when memory is known (-1 means not yet queried) and below 100 M outside
		// combat; during a fight the download is always allowed.
		if (FreeMemory != -1 && !WL.IsFighting && FreeMemory < 100)
		{
			return false;
		}
		return true;
	}
}
