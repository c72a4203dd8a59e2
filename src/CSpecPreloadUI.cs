/*
 * Tracks the preload of the UI forms listed in Preload_UI.txt. DoLoadFromDownload passes the
 * downloaded text to LoadData, which sends each line to HndOneLine. HndOneLine strips text after
 * "//" and surrounding whitespace, records the name and starts its download under "Form/".
 * AfterDownloadUI and FailDownloadUI count finished entries. IsComplete turns true once the count
 * reaches the list size, or at once when the list is empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Game.Utility;
using Game.Download;
using Game.Const;
using Game.Type;

public class CSpecPreloadUI : CBaseBeforeGameStartDownloadObj
{
	#region 子类must override
	public override string MyDownloadFileName {
		get { return C_FileName; }
	}

	public override E_TextKind DataUseKind {
		get { return E_TextKind.PreloadUI; }
	}
	
	/// <summary>
	/// 从下载成功的档案取出资讯并记录
	/// </summary>
	/// <returns><c>true</c>, if from download was done, <c>false</c> otherwise.</returns>
	/// <param name="cDnl">C dnl.</param>
	public override bool DoLoadFromDownload( COneDownloadRec cDnl) {
		if (cDnl == null) {
			return false;
		}

		// Returns false for a null record; otherwise the success of parsing its text.
		return LoadData (cDnl.PureText);
	}
	#endregion

	// -- 属性 --
	private bool m_bIsComplete = false; // 是否完成

  // -- 私有变数 --
  // 载入UI的资料, 按每行一笔
  private List<string> FDataList = new List<string>();

  // 有预载入了几笔UI
  private int m_iDownloadUICount = 0;

	// 下载档名
	private const string C_FileName = "Preload_UI.txt";

	/// <summary>
	/// 在其它档案中, 是否依赖下载的结果
	/// </summary>
	public bool IsComplete {
		get { return m_bIsComplete; }
		private set { m_bIsComplete = value; }
	}

  #region 读取资料
	/// <summary>
	/// 读取全部档案
	/// </summary>
	/// <returns><c>true</c>, if data was loaded, <c>false</c> otherwise.</returns>
	private bool LoadData( string strFullData) {
		// Empty text fails without clearing the names recorded earlier.
		if (string.IsNullOrEmpty (strFullData)) {
			return false;
		}

    bool bSuccess = false;

    System.IO.StringReader cStr = new System.IO.StringReader( strFullData);
		if ( cStr == null) {
			WL.DebugLog.AddErrLog( "Create StringReader Failed!");
			return false;
		}

    bSuccess = false;
		try {
      // The list is cleared before parsing, so a reload replaces the names instead of appending to
      // them.
      FDataList.Clear();

      // Peek returns -1 at end of text; HndOneLine catches its own errors, so one bad line does
      // not stop the lines after it.
      while( cStr.Peek() != -1) {
        HndOneLine( cStr.ReadLine());
      }

      // 没有任何UI需要预载入时, 直接视为完成
      if( FDataList.Count == 0) {
        IsComplete = true;
      }

      bSuccess = true;
		}
		catch( Exception cErr) {
			WL.DebugLog.AddErrLog( this, cErr);
		}

		return bSuccess;
	}

  /// <summary>
  /// 处理一行资料
  /// </summary>
  private void HndOneLine( string strLine) {
		try {
      // 处理批注
			Game.Utility.g_Func.CutStrAfterKey (ref strLine, "//");

      // 去除头尾空白
      strLine = strLine.Trim();
			if (string.IsNullOrEmpty (strLine)) {
				return;
			}

      // 放进List中
      FDataList.Add( strLine);

      // The name is added before the download call and removed again when the call returns null,
      // so only started downloads count toward completion.
      if (WL.CallDownload( strLine, "Form/") == null) {
        FDataList.Remove(strLine);
      }
		}
		catch( Exception cErr) {
			WL.DebugLog.AddErrLog( this, cErr);
		}
  }
  #endregion

	private void Start(){
	}

	private void Update(){
	}

  private void OnDestroy() {
    // Clears and releases the name list when the object is destroyed.
    FDataList.Clear();
    FDataList = null;
  }

	/// <summary>
	/// 有预载入下载了某笔UI档案, 此function用来统计数目
	/// </summary>
	/// <param name="strDownloadName">下载档名.</param>
  public void AfterDownloadUI(string strDownloadName) {
    if( FDataList.Contains(strDownloadName)) {
      m_iDownloadUICount++;
    }

    // Successes and failures share one counter; for example, with 3 listed names, 2 finished
    // downloads and 1 failure reach 3 and complete the preload. Names that are not in the list are
    // not counted, but they still trigger the check.
    if( m_iDownloadUICount >= FDataList.Count) {
      IsComplete = true;
    }
  }

	/// <summary>
	/// 预载入UI失败, 也计入已结束的数目
	/// </summary>
	/// <param name="strDownloadName">字串下载名.</param>
  public void FailDownloadUI(string strDownloadName) {
    // 虽然失败, 也会加载一次, 代表这次加载已经结束
    if( FDataList.Contains(strDownloadName)) {
      m_iDownloadUICount++;
    }
    
    if( m_iDownloadUICount >= FDataList.Count) {
      IsComplete = true;
    }
  }

  /// <summary>
  /// 是否预载入了某UI档案了
  /// </summary>
	/// <param name="strUIName">字串UI名</param>
  public bool IsPreLoadUI(string strUIName) {
    // Matches the trimmed line text exactly.
    return FDataList.Contains(strUIName);
  }
}
