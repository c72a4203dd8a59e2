#region File Description
//******************************************************************************
//
//                              g_Func
//
// File Name   : g_Func.cs
// Version     : 1.0
// Date        : 2012.04.05
// Create      :  2012.04.05
// Descrb      :  全域函式集合類別
// Update List : 2012.04.05 - Initial version
//******************************************************************************
#endregion
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Game.Utility
{
	/// <summary>
	/// 一般功能的實作函式
	/// </summary>
	public static class g_Func
	{
		#region Debug專用的取得程式碼堆疊函式
		/// <summary>
		/// Frame indexes for GetMethodName, counted from GetMethodName's own frame 0. Index 1 names
		/// the method that calls GetMethodName, 2 names that method's caller, and 3 names the
		/// caller one level further out.
		/// </summary>
		public const int C_MethodIdx_Current = 1; //本身函式
		public const int C_MethodIdx_WhoCallMe = 2; //呼叫本身函式的 哪個呼叫點
		public const int C_MethodIdx_Previews1 = 3; //呼叫本身函式的 哪個呼叫點 之前的函式

		#region GetMethodName 取得目前的函式名稱
		/// <summary>
		/// Builds "DeclaringType.Method" for the stack frame at iCallIdx, where frame 0 is this
		/// method itself. A frame with no method gives an empty string. Any exception while reading
		/// the stack, such as an index past the stack depth, returns the placeholder text from the
		/// catch instead.
		/// </summary>
		public static String GetMethodName(int iCallIdx)
		{
			try {
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
				System.Diagnostics.StackFrame sf = st.GetFrame(iCallIdx);

				System.Reflection.MethodBase mb = sf.GetMethod();
				if (mb == null) {
					return String.Empty;
				}
				else {
					// A name that already contains the catch's placeholder text is reported as
					// empty rather than passed on.
					if (mb.Name.IndexOf("Can't Get MethodBase") >= 0) {
						return string.Empty;
					}

					string strParentName = string.Empty;
					if (mb.DeclaringType != null) {
						// Methods without a declaring type come back as the bare method name.
						strParentName = mb.DeclaringType.ToString() + ".";
					}
					return strParentName + mb.Name;
				}
			}
			catch {
				return "(Can't Get MethodBase)";
			}
		}
		#endregion

		#region GetTraceMethodName 取得堆疊中的所有呼叫的順序
		/// <summary>
		/// Returns the chain of callers from the requested depth down to this method's caller,
		/// outermost first, each followed by "().". Example: iTargetCallIdx 1 becomes 3, so the
		/// loop asks GetMethodName for frames 2 and 3, and prepending gives "Outer().Caller().".
		/// </summary>
		public static String GetTraceMethodName(int iTargetCallIdx)
		{
			// The +2 skips GetMethodName and this method, so frame 2, seen from GetMethodName, is
			// the code that called GetTraceMethodName.
			iTargetCallIdx += 2;
			// Only negative inputs land here, and the index passed on is then 1 or lower. For
			// example, -1 becomes 1 and returns this method's own name.
			if (iTargetCallIdx < 2) {
				return GetMethodName(iTargetCallIdx);//內部函式呼叫,直接回傳內部函式名稱
			}

			string strCallOrder = string.Empty;
			for (int i = 2; i <= iTargetCallIdx; i++) {
				// Prepending puts deeper, outer frames to the left, so the string reads from the
				// outermost caller to the nearest one.
				strCallOrder = GetMethodName(i) + "()." + strCallOrder;
			}
			return strCallOrder;
		}
		#endregion

		#endregion
		/// <summary>
		/// Counts objects destroyed since the last forced collection, kept separately for
		/// ScriptableObject and everything else. DestroyAndGC increments them and resets one when
		/// its limit is passed.
		/// </summary>
		private static int DestroyObjectCount = 0;
		private static int DestroyScriptableObjCount = 0;
		/// <summary>
		/// Limits are checked with "&gt;", so the collection runs on the 49th ordinary object or
		/// the 201st ScriptableObject since the last reset.
		/// </summary>
		private const int C_GCAfterDelThisCount = 48;
		private const int C_GCAfterDelSciptObjThisCount = 200;

		//*************************************************************
		/// <summary>
		/// 釋放機制
		/// </summary>
		/// <param name="bUnloadRsc"></param>
		//*************************************************************
		public static void DoOnceTryReleaseMem(bool bUnloadRsc = false)
		{
			// Resources.UnloadUnusedAssets only starts an asynchronous unload, and this method
			// does not wait for it to finish.
			if(bUnloadRsc) {
				UnityEngine.Resources.UnloadUnusedAssets();
			}

			// Finalizers left by earlier collections run first, then a full collection reclaims
			// what they released.
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}

		//--------------------------------------------------
		private static bool mRectOverlap(UnityEngine.Rect RC1, UnityEngine.Rect RC2)
		{
			// Tests whether any of RC2's four corners or its centre lies inside RC1, using
			// Rect.Contains. Example: with RC1 (0,0,10,10) and RC2 (5,5,10,10), corner (5,5) is
			// inside, so the result is true. Two rects crossing in a plus shape have no corner or
			// centre of one inside the other and give false.
			UnityEngine.Vector2 vPt = new UnityEngine.Vector2(RC2.x, RC2.y);
			if (RC1.Contains(vPt)) return true;

			vPt.x = RC2.x;
			vPt.y = RC2.y + RC2.height;
			if (RC1.Contains(vPt)) return true;

			vPt.x = RC2.x + RC2.width;
			vPt.y = RC2.y;
			if (RC1.Contains(vPt)) return true;

			vPt.x = RC2.x + RC2.width;
			vPt.y = RC2.y + RC2.height;
			if (RC1.Contains(vPt)) return true;

			// The centre test catches an RC2 that covers RC1 around its middle while all four of
			// RC2's corners lie outside RC1.
			vPt.x = RC2.x + RC2.width / 2;
			vPt.y = RC2.y + RC2.height / 2;
			if (RC1.Contains(vPt)) return true;

			return false;
		}

		//*************************************************************
		/// <summary>
		/// 回傳RC1 是否在 RC2裡 內部含交界棱線
		/// </summary>
		/// <param name="tRC1"></param>
		/// <param name="tRC2"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool RectInRect(UnityEngine.Rect tRC1, UnityEngine.Rect tRC2)
		{
			// Runs the point test both ways so the result does not depend on argument order. A
			// small rect inside a large one is caught by checking the small rect's corners against
			// the large one.
			bool _bInRange = mRectOverlap(tRC1, tRC2);
			if (!_bInRange) {
				_bInRange = mRectOverlap(tRC2, tRC1);
			}
			return _bInRange;
		}
		//*************************************************************
		/// <summary>
		/// 判斷經過時間是否已經到了  此套使用 Time.time
		/// </summary>
		/// <returns>true為時間到，false為未到時間</returns>
		/// <param name="fLastRecTime">上次記錄的時間</param>
		/// <param name="fInterval">執輪詢動作的時間間隔</param>
		//*************************************************************
		public static bool IsOnTime(float fLastRecTime, float fInterval)
		{
			// Time.time is scaled game time, so a zero timeScale also stops this check. Reaching
			// the boundary exactly counts as elapsed. Example: with last 10 and interval 2, the
			// result is true once Time.time reaches 12.
			if (UnityEngine.Time.time >= (fLastRecTime + fInterval)) {
				return true;
			}
			return false;
		}

		//*************************************************************
		/// <summary>
		/// 判斷經過時間是否已經到了  此套使用 realtimeSinceStartup
		/// </summary>
		/// <returns>true為時間到，false為未到時間</returns>
		/// <param name="fLastRecRealTime">上次記錄的時間</param>
		/// <param name="fInterval">執輪詢動作的時間間隔</param>
		//*************************************************************
		public static bool IsOnStartRealTime(float fLastRecRealTime, float fInterval)
		{
			// realtimeSinceStartup keeps running when timeScale is zero, so this variant still
			// fires during a pause.
			if (UnityEngine.Time.realtimeSinceStartup >= (fLastRecRealTime + fInterval)) {
				return true;
			}
			return false;
		}

		//*************************************************************
		/// <summary>
		/// 整數值 轉換成 長度值 小於10是兩位數 大於9 還是兩位數 小於100是三位數 大於99還是三位數
		/// </summary>
		/// <param name="iValue"></param>
		/// <returns></returns>
		//*************************************************************
		public static string IntToLengthStr(int iValue)
		{
			// Prefixes the decimal character count to the number: 7 gives "17", 42 gives "242" and
			// 100 gives "3100". The sign counts as a character, so -5 gives "2-5", and numbers
			// with ten or more characters get a two-digit prefix.
			return iValue.ToString().Length.ToString() + iValue.ToString();
		}
		//*************************************************************
		/// <summary>
		/// 隨機亂數取得布林變數值 true or false
		/// </summary>
		/// <returns></returns>
		//*************************************************************
		public static bool RandomBoolean()
		{
			// The integer overload of Random.Range excludes its maximum, so this draws 1 or 2 with
			// equal chance, and 1 maps to false.
			if (UnityEngine.Random.Range(1, 3) == 1) {
				return false;
			}
			else {
				return true;
			}
		}

		//*************************************************************
		/// <summary>
		/// 隨機亂數取資料,四分之一機率為true, 有四分之三是為false
		/// </summary>
		/// <returns></returns>
		//*************************************************************
		public static bool RandomQuarter()
		{
			// Draws from 1 to 4, and only 1 returns true, giving one chance in four.
			if (UnityEngine.Random.Range(1, 5) == 1) {
				return true;
			}
			else {
				return false;
			}
		}

		//*************************************************************
		/// <summary>
		/// 隨機亂數取資料,三分之一機率,隨機2份  有三分之一為正常傳回true, 有三分之二是為false
		/// </summary>
		/// <returns></returns>
		//*************************************************************
		public static bool RandomOneThird()
		{
			// Draws from 1 to 3, and only 1 returns true, giving one chance in three.
			if (UnityEngine.Random.Range(1, 4) == 1) {
				return true;
			}
			else {
				return false;
			}
		}

		// 3.1415927 (PI) radians = 180 degrees
		//*************************************************************
		/// <summary>
		/// 角度轉 PI  (ps: 3.1415927 (PI) radians = 180 degrees )
		/// </summary>
		/// <param name="fAngle"></param>
		/// <returns></returns>
		//*************************************************************
		private static float AngleToRadians(float fAngle)
		{
			// Converts degrees to radians with a single-precision pi: 90 gives about 1.5708 and
			// 180 gives about 3.1416.
			float fPi = (fAngle * 3.1415927f) / 180f;
			return fPi;
		}

		//*************************************************************
		/// <summary>
		/// 直線代入平滑拉移公式 找出中間某點
		/// </summary>
		/// <param name="StartPt"></param>
		/// <param name="EndPt"></param>
		/// <param name="fProcRate">目前處理到的%率, 0 ~ 1</param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.Vector2 MoveStraight(UnityEngine.Vector2 StartPt,UnityEngine.Vector2 EndPt,float fProcRate)
		{
			// Linear interpolation from StartPt toward EndPt, with the result floored to whole
			// units. Equal points return EndPt at once. Rates above 1 are clamped, but rates below
			// 0 are not and extrapolate backwards.
			UnityEngine.Vector2 vCalcPt = new UnityEngine.Vector2(0, 0);
			if ((StartPt.x == EndPt.x) && (StartPt.y == EndPt.y)) {
				vCalcPt = EndPt;
				return vCalcPt;
			}

			if (fProcRate > 1f) {
				fProcRate = 1f;
			}

			// The deltas are truncated to int before scaling, so fractional parts of the distance
			// are dropped. Example: (0,0) to (10,5) at 0.5 gives (5,2), since 5*0.5=2.5 floors to
			// 2.
			int iXRange = (int)(EndPt.x - StartPt.x);
			int iYRange = (int)(EndPt.y - StartPt.y);
			vCalcPt.x = (int)UnityEngine.Mathf.FloorToInt(StartPt.x + (iXRange * fProcRate));
			vCalcPt.y = (int)UnityEngine.Mathf.FloorToInt(StartPt.y + (iYRange * fProcRate));
			return vCalcPt;
		}

		//*************************************************************
		/// <summary>
		/// 弧線代公式 找中間某點
		/// </summary>
		/// <param name="StartPt"></param>
		/// <param name="EndPt"></param>
		/// <param name="fProcRate">0 ~ 1</param>
		/// <param name="cMoveAdj"></param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.Vector2 MoveJumpParabola(UnityEngine.Vector2 StartPt,UnityEngine.Vector2 EndPt,float fProcRate,ref CMoveAdj cMoveAdj)
		{
			// Same as the overload below, with the height offset thrown away.
			int iPointH = 0;
			return MoveJumpParabola(StartPt, EndPt, fProcRate, ref cMoveAdj, ref iPointH);
		}
		//還有一個用處可以知道 偏移值是多少
		public static UnityEngine.Vector2 MoveJumpParabola(UnityEngine.Vector2 StartPt,UnityEngine.Vector2 EndPt
			,float fProcRate,ref CMoveAdj cMoveAdj,ref int PointH)
		{
			// Interpolation table of eleven steps plus a repeated last entry. With fProcRate
			// exactly 1, up is 10 and down is 11, so the extra entry keeps the lookup in range and
			// yields 100.
			int[] aryParabolaShrink = { 0, 12, 23, 33, 42, 50, 58, 67, 77, 88, 100, 100 };
			int iRealRange = 0;
			Int32 up;
			Int32 down;
			float fAngle;
			float fW;

			UnityEngine.Vector2 vCalcPt = new UnityEngine.Vector2(0, 0);
			// PointH is zeroed first so that equal start and end points report no offset.
			PointH = 0;

			if ((StartPt.x == EndPt.x) && (StartPt.y == EndPt.y)) {
				vCalcPt = EndPt;
				return vCalcPt;
			}

			// Only the upper bound is clamped. A negative fProcRate makes up negative and the
			// table lookup throws, so callers must pass a value from 0 to 1.
			if (fProcRate > 1f) {
				fProcRate = 1f;
			}

			// Straight-line distance, floored. It is used only to size the arc height the first
			// time cMoveAdj.Mode1_Shrink is zero.
			iRealRange = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Sqrt(
				UnityEngine.Mathf.Pow((EndPt.x - StartPt.x), 2) + UnityEngine.Mathf.Pow((EndPt.y - StartPt.y), 2)));

			int iXRange = (int)(EndPt.x - StartPt.x);
			int iYRange = (int)(EndPt.y - StartPt.y);
			//取百分值
			up = UnityEngine.Mathf.FloorToInt(fProcRate * 100) / 10;
			down = up + 1;
			// Linear interpolation between neighbouring table entries. Example: fProcRate 0.25
			// gives up 2 and down 3, so 23 + (33-23)*(0.25-0.2)/0.1 = 28.
			float fProcRateAdj = (float)(aryParabolaShrink[up] + ((aryParabolaShrink[down] - aryParabolaShrink[up]) * (fProcRate - (up * 0.1)) / 0.1));

			// Maps 0..100 to 0..180 degrees, so the sine below rises from 0 to its peak at 90
			// degrees and falls back to 0 at the end. With the 28 above, the angle is 50.4.
			fAngle = (fProcRateAdj * 180f) / 100f; //ex: 變化的角度100 * 180 / 100 = 180 拋物線結束
			fW = iRealRange / 2.0f;

			// The height is fixed on the first call and written back through ref, so later calls
			// with the same cMoveAdj keep one arc height. Example: a distance of 300 gives fW 150
			// and a height of 150, while a distance of 120 gives 60, which is raised to the floor
			// of 100. Setting Mode1_Shrink back to 0 makes the next call recompute it.
			if (cMoveAdj.Mode1_Shrink == 0) {
				cMoveAdj.Mode1_Shrink = UnityEngine.Mathf.FloorToInt((int)fW);
				//閥值不得低於一半
				if (cMoveAdj.Mode1_Shrink < 100) {
					cMoveAdj.Mode1_Shrink = 100;
				}
			}

			//基本上就是正數
			float fu = cMoveAdj.Mode1_Shrink * UnityEngine.Mathf.Sin(AngleToRadians(fAngle)) / UnityEngine.Mathf.Sin(AngleToRadians(90));
			// Dividing by sin(90°), which is 1, leaves height times sin(angle). At angle 50.4 and
			// height 150 this is about 115.6, floored to 115.
			PointH = UnityEngine.Mathf.FloorToInt(fu); //PointH 隨時間變化的高度偏移值

			// X follows the same linear path as MoveStraight; only Y is lifted by the offset.
			vCalcPt.x = (int)UnityEngine.Mathf.FloorToInt(StartPt.x + (iXRange * fProcRate));
			//Y縱坐標不斷減去 PointH 偏移值要先算出
			vCalcPt.y = (int)UnityEngine.Mathf.FloorToInt(StartPt.y + (iYRange * fProcRate) - PointH);
			return vCalcPt;
		}
		//*************************************************************
		/// <summary>
		/// 將兩隻變數的 內容 互換
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		//*************************************************************
		public static void Swap<T>(ref T lhs, ref T rhs)
		{
			// Generic swap through a temporary; for reference types only the references are
			// exchanged.
			T temp = lhs;
			lhs = rhs;
			rhs = temp;
		}

		public static string UserDataPath
		{
			get
			{
				// Web player builds and the default case both return the data folder with a
				// trailing slash, while Android gets a fixed external-storage URL instead.
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsWebPlayer ||
						UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXWebPlayer) {
					return UnityEngine.Application.dataPath + "/";
				}
				else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
					return "file:///mnt/sdcard/";
				}
				else {
					return UnityEngine.Application.dataPath + "/";
				}
			}
		}

		//*************************************************************
		/// <summary>
		/// 字串順序讀取 檢查字眼在哪裡 如果有找到則截取掉該字串 傳回前面區段 之後區段為原字串 ex:字串a=変数1=aaa 則傳回 [変数1=] 字串a=[aaa]
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="strKey"></param>
		//*************************************************************
		public static string CutStrBeforeKey(ref string strText, String strKey)
		{
			// Splits strText at the first occurrence of strKey, returns the part before it and
			// leaves the part after it in strText, dropping the key itself. Example: "a=b=c" with
			// "=" returns "a" and leaves "b=c". With no match the whole text is returned and
			// strText becomes empty, so repeated calls walk a delimited list to its end.
			int i;
			int iKeyIdx;

			// Null or empty text is returned unchanged, and strText is not touched.
			if (string.IsNullOrEmpty(strText)) {
				return strText;
			}

			// IndexOf(string) uses a culture-sensitive comparison. An empty strKey matches at
			// index 0, which returns an empty string and leaves strText as it was.
			iKeyIdx = strText.IndexOf(strKey); //尋訪關鍵字 位置
			if (iKeyIdx < 0) {
				string strOrig = strText;
				strText = String.Empty;
				return strOrig;
			}
			else {
				//先找出關鍵字之前的字-----------------
                StringBuilder sbBefore = new StringBuilder(iKeyIdx);
				for (i = 0; i < iKeyIdx; i++) {
					sbBefore.Append(strText[i]);
				}
				//清楚讀 到 關鍵字套括之前----------------
				int iKeyEndPos = strText.Length - iKeyIdx - strKey.Length;//計算剩餘的字數量
                StringBuilder sbAfter = new StringBuilder(iKeyEndPos);
				for (i = iKeyIdx + strKey.Length; i < strText.Length; i++) {
					sbAfter.Append(strText[i]);
				}
				strText = sbAfter.ToString();
				return sbBefore.ToString();
			}
		}

		//*************************************************************
		/// <summary>
		/// 字串順序讀取 檢查字眼在哪裡 如果有找到則截取掉該字串 傳回後面字串 ex:字串a=変数1=aaa 則傳回 [aaa] 分析完後就是剩下[変数1=]
		/// </summary>
		/// <param name="strText"></param>
		/// <param name="strKey"></param>
		//*************************************************************
		public static string CutStrAfterKey(ref string strText, String strKey)
		{
			// Mirror of CutStrBeforeKey: returns the text after the first strKey and leaves the
			// text before it in strText. Example: "a=b=c" with "=" returns "b=c" and leaves "a".
			int i;
			int iKeyIdx;

			if (string.IsNullOrEmpty(strText)) {
				return strText;
			}

			iKeyIdx = strText.IndexOf(strKey); //尋訪關鍵字 位置
			if (iKeyIdx < 0) {
				// Unlike CutStrBeforeKey, a missing key leaves strText untouched and returns an
				// empty string.
				return String.Empty;	//如果找不到 直接走
			}
			else { //能找到
				int iKeyLen = strKey.Length;
				int iOrigLen = strText.Length;

				// 關鍵字之後的值走掉
                StringBuilder sbBefore = new StringBuilder(iOrigLen - iKeyIdx - iKeyLen);
				for (i = iKeyIdx + iKeyLen; i < iOrigLen; i++) {
					sbBefore.Append(strText[i]);
				}
				//剩下的傳回去 這樣變數就不見了
                StringBuilder sbAfter = new StringBuilder(iKeyIdx);
				for (i = 0; i < iKeyIdx; i++) {
					sbAfter.Append(strText[i]);
				}
				strText = sbAfter.ToString();
				return sbBefore.ToString();
			}
		}

		/// <summary>
		/// Finds the first key, in array order, that occurs in strSource, removes everything up to
		/// and including its first occurrence, trims the rest and returns that key's index.
		/// Example: keys {"HP","MP"} on "MP:5 HP:3" match "HP" first by array order, leaving ":3".
		/// Returns -1 and leaves strSource unchanged when no key is present.
		/// </summary>
		public static int OutKeyInStr(ref string strSource, String[] aryKeys)
		{
			int iRetVal = -1;
			for (int i = 0; i < aryKeys.Length; ++i) {
				if (strSource.IndexOf(aryKeys[i]) >= 0) {
					CutStrBeforeKey(ref strSource, aryKeys[i]);
					strSource = strSource.Trim();
					iRetVal = i;
					break;
				}
			}
			return iRetVal;
		}

		public static int OutKeyInStr(ref string strSource, String strKeyWord)
		{
			// Single-key form that returns 0 on a match and -1 otherwise.
			return OutKeyInStr(ref strSource,new string[]{strKeyWord});
		}


		/// <summary>
		/// Counts numeric tokens by asking GetStringOneVar for token 1, 2, 3 and so on until one
		/// fails. S.Length bounds the loop because each token needs at least one character.
		/// Example: "10 -3 x 7" counts 3, since letters and spaces are skipped. Each call re-reads
		/// from the start, so the cost grows with the square of the token count.
		/// </summary>
		public static int GetStringNumCount(String S)
		{
			int ccnt = 0;
			int retvar2 = 0;
			string retvar1 = String.Empty;
			bool brtn;
			for (int i = 0; i < S.Length; i++) {
				//第一個是看GetStringOneVar傳回的布林值
				brtn = GetStringOneVar(E_ReadStringVarType.vIsNum, S, ref retvar1, ref retvar2, ccnt + 1);
				if (brtn) {
					ccnt++;
				}
				else {
					break;
				}
			}
			return ccnt;
		}
		//---------------------------------------------------------------------------
		private static bool CheckChar(E_ReadStringVarType eKind, char aChar)
		{
			// Character-class test shared by the string readers. A space never matches any kind,
			// and kinds outside the three handled give false.
			bool bRetVal = false;
			try {
				if (aChar == ' ') {
					return bRetVal;
				}

				switch (eKind) {
					case E_ReadStringVarType.vIsNum:
						// Signs count as numeric characters in any position, so "1-2" is one token
						// here and is left for StrToInt to judge.
						if (char.IsDigit(aChar)) {
							bRetVal = true;
						}
						if (new System.Collections.ArrayList(new char[] { '-', '+' }).Contains(aChar)) {
							bRetVal = true;
						}
						break;
					case E_ReadStringVarType.vIsEng:
						// char.IsLetter accepts any Unicode letter, not only Latin ones.
						if (char.IsLetter(aChar)) {
							bRetVal = true;
						}
						break;
					case E_ReadStringVarType.vIsStr:
						// Identifier-like text: letters, digits, '-' and '_'.
						if (char.IsLetterOrDigit(aChar)) {
							bRetVal = true;
						}

						if (new System.Collections.ArrayList(new char[] { '-', '_' }).Contains(aChar)) {
							bRetVal = true;
						}
						break;
				}//end switch

			}
			catch {
			}
			return bRetVal;
		}//end CheckChar func

		//*************************************************************
		/// <summary>
		/// 純整數值(NET版本) 的 安全轉換
		/// </summary>
		/// <param name="S"></param>
		/// <returns></returns>
		//*************************************************************
		public static int StrToInt(String S)
		{
			// Parses a whole decimal int and maps every failure to 0. Null or empty input, a lone
			// sign, non-digits such as "12a" and values outside the int range all return 0, so a 0
			// result can also mean a real zero.
			int iTmp = 0;
			try {
				if (string.IsNullOrEmpty(S)) {
					return 0;
				}
				if (S == "-" || S == "+") {
					return 0;
				}
				// Convert.ToInt32 accepts surrounding whitespace and a leading sign, so " -15 "
				// parses to -15.
				iTmp = Convert.ToInt32(S);
			}
			catch {
				iTmp = 0;
			}
			return iTmp;
		}

		//*************************************************************
		/// <summary>
		/// delphi模式物件模擬函式
		/// </summary>
		/// <param name="S"></param>
		/// <param name="iRetNum"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool MySimDelphiVal(String S, ref int iRetNum)
		{
			// S must not be null, since Trim is called before any check.
			S = S.Trim();
			if (string.IsNullOrEmpty(S)) {
				return false;
			}

			bool brtn = true;
			iRetNum = 0;
			char c;
			for (int i = 0; i < S.Length; ++i) {
				c = S[i];
				// Every character must pass the numeric class test. The first failure stops the
				// loop and leaves iRetNum at 0.
				if (!CheckChar(E_ReadStringVarType.vIsNum, c)) {
					brtn = false;
					break;
				}
			}

			// The class test accepts signs in any position, so input like "1-2" passes it.
			// StrToInt then gives 0, and the method still returns true.
			if (brtn) {
				iRetNum = StrToInt(S);
			}

			return brtn;
		}

		//*************************************************************
		/// <summary>
		/// 讀取一段變數參數的 第一個值
		/// </summary>
		/// <param name="eKind"></param>
		/// <param name="strOrig"></param>
		/// <param name="ResultStr"></param>
		/// <param name="ResultVal"></param>
		/// <param name="bDelRead"></param>
		/// <param name="byMaxGetLen"></param>
		//*************************************************************
		public static bool ReadStringNextVar(E_ReadStringVarType eKind, ref string strOrig, ref string ResultStr, ref int ResultVal, bool bDelRead, byte byMaxGetLen)
		{
			// Reads the first token of kind eKind from strOrig. It drops everything from "//" on,
			// skips leading characters that do not belong to the kind, takes the run of matching
			// characters (at most byMaxGetLen when non-zero) and converts it. Numbers come back in
			// ResultVal. Text comes back in ResultStr, with ResultVal holding 1 plus the number of
			// skipped characters. Any exception gives false with cleared outputs.
			bool bRetVal = false;
			ResultStr = String.Empty;
			ResultVal = 0;
			try {
				int iOrgLen = strOrig.Length;
				bool bSub = false;
				string tmpString = String.Copy(strOrig);
				// "//" and anything after it is treated as a comment and never read. Example: "5
				// //7" yields only 5.
				int iCutPosIdx = tmpString.IndexOf("//"); //有交界符號度
				if (iCutPosIdx >= 0) tmpString = tmpString.Remove(iCutPosIdx);
				if (String.IsNullOrEmpty(tmpString)) {
					return bRetVal;
				}
				// iRunningStep counts skipped characters plus one and is capped at the original
				// length to bound the loop.
				int iRunningStep = 1;//跳出保險 跑的最多次數 已經迴圈計算比數
				while (tmpString != String.Empty && !CheckChar(eKind, tmpString[0])) {
					if (iRunningStep >= iOrgLen) break;
					tmpString = tmpString.Remove(0, 1);
					if (String.IsNullOrEmpty(tmpString)) break;
					iRunningStep++;
				}
				if (String.IsNullOrEmpty(tmpString)) {
					return bRetVal;
				}

				if ((eKind == E_ReadStringVarType.vIsNum) && (iRunningStep > 1) && (strOrig[iRunningStep-1] == '-')) {
					bSub = true;
				}

				int iSelLength = 0;
				iOrgLen = tmpString.Length;
				if (iOrgLen >= 1) {
					iCutPosIdx = 0;
					for (; iCutPosIdx < iOrgLen; iCutPosIdx++) {
						// Once byMaxGetLen characters are taken, the loop keeps running without
						// counting more, so the token is cut at that length. Example: "12345" with
						// limit 3 reads 123.
						if ((byMaxGetLen == 0) || (iSelLength < byMaxGetLen)) {
							if (CheckChar(eKind, tmpString[iCutPosIdx])) {
								iSelLength++;
							}
							else {
								break;
							}
						}
					} //for end

					string strcopy = tmpString.Substring(0, iSelLength);
					
					if (eKind == E_ReadStringVarType.vIsNum) {
						
						// A numeric token that fails conversion returns false before the removal
						// step, so strOrig is not consumed even when bDelRead is set.
						if (MySimDelphiVal(strcopy, ref ResultVal)) {
							if (bSub && !strcopy.StartsWith("-")) {
								ResultVal = -ResultVal;
							}
							bRetVal = true;
						}
						else {
							return bRetVal;
						}
					}
					else {
						ResultStr = strcopy;
						// For text kinds, ResultVal reports the 1-based position of the token in
						// the comment-stripped text: "  abc" gives 3.
						ResultVal = iRunningStep;
						bRetVal = true;
					}
				}

				// A consuming read replaces strOrig with what follows the token in the stripped
				// copy, so the skipped prefix and any "//" comment are dropped too. Example: "x12
				// 34 //c" read as a number gives 12 and leaves " 34 ".
				if (bDelRead) {
					tmpString = tmpString.Remove(0, iSelLength);
					strOrig = String.Empty;
					strOrig = tmpString.Substring(0, tmpString.Length);
				}
				tmpString = String.Empty;
			}
			catch {
				ResultStr = String.Empty;
				ResultVal = 0;
				bRetVal = false;
			}
			return bRetVal;
		}
		
		//*************************************************************
		/// <summary>
		/// 讀取一段變數參數的 第一個值
		/// </summary>
		/// <param name="eKind"></param>
		/// <param name="strOrig"></param>
		/// <param name="ResultStr"></param>
		/// <param name="ResultVal"></param>
		//*************************************************************
		public static bool ReadStringNextVar(E_ReadStringVarType eKind, ref string strOrig, ref string ResultStr, ref int ResultVal)
		{
			// Default form, which consumes the token from strOrig and has no length limit.
			return ReadStringNextVar(eKind, ref strOrig, ref ResultStr, ref ResultVal, true);
		}

		//*************************************************************
		/// <summary>
		/// 讀取一段變數參數的 第一個值
		/// </summary>
		/// <param name="eKind"></param>
		/// <param name="strOrig"></param>
		/// <param name="ResultStr"></param>
		/// <param name="ResultVal"></param>
		/// <param name="bDelRead"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool ReadStringNextVar(E_ReadStringVarType eKind, ref string strOrig, ref string ResultStr, ref int ResultVal, bool bDelRead)
		{
			// No length limit; the caller chooses whether strOrig is consumed.
			return ReadStringNextVar(eKind, ref strOrig, ref ResultStr, ref ResultVal, bDelRead, 0);
		}

		//*************************************************************
		/// <summary>
		/// 循序讀取字串中的某一部分
		/// </summary>
		/// <param name="eKind">讀取的模式(數值,字串)</param>
		/// <param name="OrigStr">原始讀取的字串陣列內容</param>
		/// <param name="ResultStr">傳回的讀到的字串陣列內容字串</param>
		/// <param name="ResultVal">若是數值模式則傳回數值結果</param>
		/// <param name="VarIdx">讀第幾個 啟始位置</param>
		/// <param name="aMaxLen">設定字串最大長度</param>
		/// <returns></returns>
		//*************************************************************
		public static bool GetStringOneVar(E_ReadStringVarType eKind,String OrigStr,ref string ResultStr,ref int ResultVal,int VarIdx,byte aMaxLen)
		{
			// Returns the VarIdx-th token of kind eKind from OrigStr without changing the caller's
			// string. An index of 1 or lower reads once without consuming. Larger indexes consume
			// tokens one by one from a local copy and report the last one read.
			bool bRetVal = false;
			string OrigStr2 = OrigStr;
			string str0 = String.Empty;
			int val0 = 0;
			ResultStr = String.Empty;
			ResultVal = 0;
			if (VarIdx <= 1) {
				bRetVal = ReadStringNextVar(eKind, ref OrigStr, ref ResultStr, ref ResultVal, false, aMaxLen);
			}
			else {
				byte bCnt = 0;
				// Succeeds only if every one of the VarIdx reads succeeds. A failed numeric read
				// does not consume, so later reads fail on the same text. Example: "4 x 9" with
				// VarIdx 2 reads 4, then 9, and returns 9.
				for (int i = 1; i <= VarIdx; i++) {
					//讀取
					if (ReadStringNextVar(eKind, ref OrigStr2, ref str0, ref val0, true, aMaxLen)) {
						bCnt++;
					}
				}//end for

				if (bCnt == VarIdx) {
					bRetVal = true;
					ResultStr = str0;
					ResultVal = val0;
				}
			}
			return bRetVal;
		}

		//*************************************************************
		/// <summary>
		/// 循序讀取字串中的某一部分
		/// </summary>
		/// <param name="eKind">讀取的模式(數值,字串)</param>
		/// <param name="OrigStr">原始讀取的字串陣列內容</param>
		/// <param name="ResultStr">傳回的讀到的字串陣列內容字串</param>
		/// <param name="ResultVal">若是數值模式則傳回數值結果</param>
		/// <returns></returns>
		//*************************************************************
		public static bool GetStringOneVar(E_ReadStringVarType eKind, String OrigStr, ref string ResultStr, ref int ResultVal)
		{
			// First token, with no length limit.
			return GetStringOneVar(eKind, OrigStr, ref ResultStr, ref ResultVal, 1);
		}

		//*************************************************************
		/// <summary>
		/// 循序讀取字串中的某一部分
		/// </summary>
		/// <param name="eKind">讀取的模式(數值,字串)</param>
		/// <param name="OrigStr">原始讀取的字串陣列內容</param>
		/// <param name="ResultStr">傳回的讀到的字串陣列內容字串</param>
		/// <param name="ResultVal">若是數值模式則傳回數值結果</param>
		/// <param name="VarIdx">讀第幾個 啟始位置</param>
		/// <returns></returns>
		//*************************************************************
		public static bool GetStringOneVar(E_ReadStringVarType eKind,String OrigStr,ref string ResultStr,ref int ResultVal,int VarIdx)
		{
			return GetStringOneVar(eKind, OrigStr, ref ResultStr, ref ResultVal, VarIdx, 0);
		}

		/// <summary>
		/// Numeric shortcut that returns 0 when the token is missing or invalid, so a failed read
		/// and a real 0 look the same. Example: ("7 8 9", 3, 0) gives 9.
		/// </summary>
		public static int GetStringOneNum(String OrigStr, int VarIdx, byte byMaxLen)
		{
			int iRetVal = 0;
			string str0 = string.Empty;
			int val = 0;
			
			if (GetStringOneVar(E_ReadStringVarType.vIsNum, OrigStr, ref str0,ref val , VarIdx, byMaxLen)) {
				iRetVal = val;
			}
			return iRetVal;
		}

		public static int GetStringOneNum(String OrigStr)
		{
			return GetStringOneNum(OrigStr, 1);
		}

		public static int GetStringOneNum(String OrigStr, int VarIdx)
		{
			return GetStringOneNum(OrigStr, VarIdx ,0);
		}
		
		/// <summary>
		/// Letter-only token, or an empty string on failure. Example: "ab12cd" with index 2 gives
		/// "cd".
		/// </summary>
		public static string GetStringOneEng(String OrigStr, int VarIdx, byte byMaxLen)
		{
			string retvar1 = string.Empty;
			string str0 = string.Empty;
			int val = 0;

			retvar1 = string.Empty;

			if (GetStringOneVar(E_ReadStringVarType.vIsEng, OrigStr, ref str0, ref val, VarIdx, byMaxLen)) {
				retvar1 = str0;
			}
			return retvar1;
		}
		public static string GetStringOneEng(String OrigStr)
		{
			return GetStringOneEng(OrigStr, 1);
		}
		public static string GetStringOneEng(String OrigStr, int VarIdx)
		{
			return GetStringOneEng(OrigStr, VarIdx, 0);
		}
		/// <summary>
		/// Identifier-like token of letters, digits, '-' and '_', or an empty string on failure.
		/// Example: "id_1 next" with index 2 gives "next".
		/// </summary>
		public static string GetStringOneStr(String OrigStr, int VarIdx, byte byMaxLen)
		{
			string retvar1 = string.Empty;
			string str0 = string.Empty;
			int val = 0;

			retvar1 = string.Empty;

			if (GetStringOneVar(E_ReadStringVarType.vIsStr, OrigStr, ref str0, ref val, VarIdx, byMaxLen)) {
				retvar1 = str0;
			}
			return retvar1;
		}
		public static string GetStringOneStr(String OrigStr)
		{
			return GetStringOneStr(OrigStr, 1);
		}
		public static string GetStringOneStr(String OrigStr, int VarIdx)
		{
			return GetStringOneStr(OrigStr, VarIdx, 0);
		}
		//*************************************************************
		/// <summary>
		/// 直接找出UISprite的物件路徑
		/// </summary>
		/// <param name="tpic"></param>
		/// <param name="srcgameobj"></param>
		/// <returns></returns>
		//*************************************************************
		public static string GetFullObjPathName(UISprite tpic, UnityEngine.GameObject srcgameobj)
		{
			// Builds the slash-separated path from just below srcgameobj down to the sprite, for
			// Transform.Find on the source object. Climbing stops at the root, when the parent's
			// name equals srcgameobj's name, when the grandparent's name equals srcgameobj's
			// parent's name, or after 10 levels. Matching is by name only.
			if (tpic == null) {
				return String.Empty;
			}
			if (srcgameobj == null) {
				return String.Empty;
			}
			int i = 0;
			string retvar = string.Empty;
			UnityEngine.GameObject tGameObj = tpic.gameObject;

			retvar = tGameObj.name;

			while (i < 10) {
				i++;
				if (tGameObj.transform.parent == null) {
					break;
				}
				if (tGameObj.transform.parent.name == srcgameobj.name) {
					break;
				}
				if (tGameObj.transform.parent.parent == null) {
					break;
				}
				if ((srcgameobj.transform.parent != null) && (tGameObj.transform.parent.parent.name == srcgameobj.transform.parent.name)) {
					break;
				}
				//--------
				retvar = tGameObj.transform.parent.name + "/" + retvar;
				tGameObj = tGameObj.transform.parent.gameObject;
			}//end while

			return retvar;
		}

		//*************************************************************
		/// <summary>
		/// 控制數值於範圍內
		/// </summary>
		/// <param name="fMin"></param>
		/// <param name="fCurrent"></param>
		/// <param name="fMax"></param>
		/// <returns></returns>
		//*************************************************************
		public static float URANGE(float fMin, float fCurrent, float fMax)
		{
			// Clamps fCurrent into the range [fMin, fMax]; if fMin exceeds fMax, the result is
			// fMax. Example: (0, 5, 3) gives 3 and (0, -2, 3) gives 0.
			return UnityEngine.Mathf.Min(fMax, UnityEngine.Mathf.Max(fMin, fCurrent));
		}

		public static int URRANGE(int iMin, int iCurrent, int iMax)
		{
			// Integer clamp with the same argument order and the same rule that the maximum wins.
			return UnityEngine.Mathf.Min(iMax, UnityEngine.Mathf.Max(iMin, iCurrent));
		}

		//*************************************************************
		/// <summary>
		/// 將UnityEngine鍵盤代號 轉換成 簡短文字
		/// </summary>
		/// <param name="keycode"></param>
		/// <returns></returns>
		//*************************************************************
		public static string KeyCodeToString(UnityEngine.KeyCode keycode)
		{
			// Maps keys to labels of up to four characters. Several keys share a label; for
			// example, Minus and KeypadMinus both give "-". Keys not listed fall back to the enum
			// name.
			switch (keycode) {
				case UnityEngine.KeyCode.Escape: return "Esc";
				case UnityEngine.KeyCode.BackQuote: return "~";
				case UnityEngine.KeyCode.Tab: return "Tab";
				case UnityEngine.KeyCode.CapsLock: return "Cap";
				case UnityEngine.KeyCode.LeftShift: return "LShi";
				case UnityEngine.KeyCode.RightShift: return "RShi";
				case UnityEngine.KeyCode.LeftControl: return "LCtr";
				case UnityEngine.KeyCode.RightControl: return "RCtr";
				case UnityEngine.KeyCode.Alpha0: return "Alp0";
				case UnityEngine.KeyCode.Alpha1: return "Alp1";
				case UnityEngine.KeyCode.Alpha2: return "Alp2";
				case UnityEngine.KeyCode.Alpha3: return "Alp3";
				case UnityEngine.KeyCode.Alpha4: return "Alp4";
				case UnityEngine.KeyCode.Alpha5: return "Alp5";
				case UnityEngine.KeyCode.Alpha6: return "Alp6";
				case UnityEngine.KeyCode.Alpha7: return "Alp7";
				case UnityEngine.KeyCode.Alpha8: return "Alp8";
				case UnityEngine.KeyCode.Alpha9: return "Alp9";
				case UnityEngine.KeyCode.Minus: return "-";
				case UnityEngine.KeyCode.Equals: return "=";
				case UnityEngine.KeyCode.Backspace: return "Bac";
				case UnityEngine.KeyCode.LeftBracket: return "[";
				case UnityEngine.KeyCode.RightBracket: return "]";
				case UnityEngine.KeyCode.Semicolon: return ";";
				case UnityEngine.KeyCode.Quote: return "Quo";
				case UnityEngine.KeyCode.Return: return "Ent";
				case UnityEngine.KeyCode.Comma: return "<";
				case UnityEngine.KeyCode.Period: return ">";
				case UnityEngine.KeyCode.Slash: return "?";
				case UnityEngine.KeyCode.LeftApple: return "LApp";
				case UnityEngine.KeyCode.RightApple: return "RApp";
				case UnityEngine.KeyCode.LeftAlt: return "LAlt";
				case UnityEngine.KeyCode.RightAlt: return "RAlt";
				case UnityEngine.KeyCode.Space: return "Spa";
				case UnityEngine.KeyCode.Menu: return "Menu";
				case UnityEngine.KeyCode.SysReq: return "SysR";
				case UnityEngine.KeyCode.ScrollLock: return "Scr";
				case UnityEngine.KeyCode.Pause: return "Pau";
				case UnityEngine.KeyCode.Delete: return "Del";
				case UnityEngine.KeyCode.PageUp: return "PgUp";
				case UnityEngine.KeyCode.PageDown: return "PgDn";
				case UnityEngine.KeyCode.UpArrow: return "ArUp";
				case UnityEngine.KeyCode.DownArrow: return "ArDn";
				case UnityEngine.KeyCode.LeftArrow: return "ArLt";
				case UnityEngine.KeyCode.RightArrow: return "ArRt";
				case UnityEngine.KeyCode.Numlock: return "Num";
				case UnityEngine.KeyCode.KeypadDivide: return "/";
				case UnityEngine.KeyCode.KeypadMultiply: return "*";
				case UnityEngine.KeyCode.KeypadMinus: return "-";
				case UnityEngine.KeyCode.Keypad0: return "Key0";
				case UnityEngine.KeyCode.Keypad1: return "Key1";
				case UnityEngine.KeyCode.Keypad2: return "Key2";
				case UnityEngine.KeyCode.Keypad3: return "Key3";
				case UnityEngine.KeyCode.Keypad4: return "Key4";
				case UnityEngine.KeyCode.Keypad5: return "Key5";
				case UnityEngine.KeyCode.Keypad6: return "Key6";
				case UnityEngine.KeyCode.Keypad7: return "Key7";
				case UnityEngine.KeyCode.Keypad8: return "Key8";
				case UnityEngine.KeyCode.Keypad9: return "Key9";
				case UnityEngine.KeyCode.KeypadPlus: return "+";
				case UnityEngine.KeyCode.KeypadPeriod: return ".";
				case UnityEngine.KeyCode.KeypadEnter: return "KEnt";
				case UnityEngine.KeyCode.Backslash: return "|";
				default: return keycode.ToString();
			}
		}

		//*************************************************************
		/// <summary>
		/// 取得目前 GameObject的"最根源位置" Master上層 直到真正的 Parent(沒有父親為止)
		/// </summary>
		/// <param name="cObj"></param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.GameObject GetObjMasterParent(UnityEngine.GameObject cObj, string strStopParentName)
		{
			// Climbs from cObj to its topmost ancestor, or to the ancestor just below the one
			// named strStopParentName. An object without a parent returns itself; otherwise the
			// result is never cObj. Example: on path A/B/C/D, starting from D with stop "A"
			// returns B, and with no stop it returns A.
			if (cObj == null) {
				return null;
			}
			UnityEngine.Transform cRecParentObj = cObj.transform.parent;
			if (cRecParentObj == null) {
				//目前已經到根源Ｏｂｊ了 ----------
				return cObj;
			}
			// The counter caps the climb at about 50 levels.
			int loop = 1;
			while (cRecParentObj.parent != null) {
				loop++;
				if (loop > 50) {
					break;
				}
				if (cRecParentObj.parent == null) {
					break;
				}
				if (!string.IsNullOrEmpty(strStopParentName) &&
					string.Equals(cRecParentObj.parent.name, strStopParentName)) {
					break;
				}
				cRecParentObj = cRecParentObj.parent;
			}//end while
			return cRecParentObj.gameObject;
		}

		//*************************************************************
		/// <summary>
		/// 依名稱回傳戶上層數 若該名稱沒有被找尋到 則傳回-1  若目前 自身名稱相符號 則傳回0 child<==>parent[0]<==>parent[1]...
		/// </summary>
		/// <param name="cTarObj"></param>
		/// <param name="strStopParentName"></param>
		/// <returns></returns>
		//*************************************************************
		public static int GetMasterParentLv(UnityEngine.GameObject cTarObj, string strStopParentName)
		{
			// Counts levels from cTarObj up to the first object named exactly strStopParentName: 0
			// for the object itself, 1 for its parent and so on. Example: D under C under B gives
			// 2 for "B". A missing name, a null object, no match or more than 50 levels all give
			// -1.
			if (string.IsNullOrEmpty(strStopParentName)) {
				return -1;
			}
			if (!cTarObj) {
				return -1;
			}
			if (cTarObj.name == strStopParentName) {
				return 0;
			}

			int iLv = 0;
			UnityEngine.Transform cRecParentObj = cTarObj.transform;
			do {
				cRecParentObj = cRecParentObj.parent; //先抓出來
				if (!cRecParentObj) {
					iLv = -1;
					break; //跑到頭了
				}
				iLv++; //戶上一層
				if (cRecParentObj.name == strStopParentName) {
					//已經找到 戶上名稱
					break;
				}

				//iLv是保護防止無窮巡回套件
				if (iLv > 50) {
					iLv = -1;
					break;
				}
			} while (cRecParentObj != null);
			return iLv;
		}

		//*************************************************************
		/// <summary>
		/// 找出戶上名稱 強制給 若有找到
		/// </summary>
		/// <param name="tObj"></param>
		/// <param name="strParentName"></param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.GameObject GetNameParent(UnityEngine.GameObject tObj, string strParentName)
		{
			// Returns the nearest ancestor, never tObj itself, named strParentName or
			// strParentName plus "(Clone)", the suffix Unity adds to instantiated copies. Returns
			// null when nothing matches within about 49 levels.
			if (tObj == null) {
				return null;
			}
			if (string.IsNullOrEmpty(strParentName)) {
				return null;
			}
			UnityEngine.Transform cRecParentObj = tObj.transform.parent;
			if (cRecParentObj == null) {
				return null;
			}
			int iRunling = 1;
			UnityEngine.GameObject cRetObj = null;

			while (cRecParentObj != null) {
				iRunling++;
				if (iRunling > 50) {
					break;
				}
				if (cRecParentObj.gameObject != null) {
					if (string.Equals(cRecParentObj.name, strParentName) ||
					    string.Equals(cRecParentObj.name, strParentName + "(Clone)")) {
						cRetObj = cRecParentObj.gameObject;
						break;
					}
				}
				if (cRecParentObj.parent == null) {
					//已經到底了
			        break;
				}

				cRecParentObj = cRecParentObj.parent;
			}//end while

			return cRetObj;
		}

		//*************************************************************
		/// <summary>
		/// 檢查後往上巡回出該Ｏｂｊ命名 最多50階
		/// </summary>
		/// <param name="cLast"></param>
		/// <returns></returns>
		//*************************************************************
		public static string GetFullParentsRelationPath(UnityEngine.Transform cLast, string strStopParentName = null)
		{
			// Builds "Root->...->Parent->Name" from cLast upward. With strStopParentName set, that
			// ancestor is included and climbing stops there. Example: C under B under A with stop
			// "B" gives "B->C". At most 51 ancestors are added.
			if (!cLast) {
				return string.Empty;
			}

			string strRetvar = cLast.name;
			int iTapeLv = 0;
			for (UnityEngine.Transform cRecParentObj = cLast;
					cRecParentObj.parent != null; cRecParentObj = cRecParentObj.parent) {
				strRetvar = cRecParentObj.parent.name + "->" + strRetvar;
				iTapeLv++;
				if (iTapeLv > 50) {
					break;
				}
				if (cRecParentObj.parent == null) {
					break;
				}

				if (!string.IsNullOrEmpty(strStopParentName) &&
				    string.Equals(cRecParentObj.parent.name, strStopParentName)) {
					break;
				}
			}//end for

			return strRetvar;
		}

		//*************************************************************
		/// <summary>
		/// 依名稱 找GameObject 包含 Clone 的版本
		/// </summary>
		/// <param name="strObjectName"></param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.GameObject FindGameObj(string strObjectName)
		{
			// GameObject.Find only returns active objects. The second lookup covers instantiated
			// copies whose names carry the "(Clone)" suffix.
			UnityEngine.GameObject tObj = UnityEngine.GameObject.Find(strObjectName);
			if (tObj == null) {
				tObj = UnityEngine.GameObject.Find(strObjectName + "(Clone)");
			}
			return tObj;
		}

		//*************************************************************
		/// <summary>
		/// 檢查物件名稱是不是等於要檢查的Ｓｔｒｉｎｇ，含是或不含(Clone)的版本 任一符合
		/// </summary>
		/// <param name="tObj"></param>
		/// <param name="strCheckName"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool CheckObjName_WithClone(UnityEngine.GameObject tObj, string strCheckName)
		{
			// True when the name equals strCheckName exactly or with "(Clone)" appended. A null
			// object or an empty name gives false.
			if (tObj == null) {
				return false;
			}
			if (string.IsNullOrEmpty(strCheckName)) {
				return false;
			}
			if (string.Equals(tObj.name, strCheckName)) {
				return true;
			}
			return string.Equals(tObj.name, strCheckName + "(Clone)");
		}

		//---------------------------------------------------------------------------

		//*************************************************************
		/// <summary>
		/// 取代取代某特定的keyWord保持與原Ｓｔｒｉｎｇ長度不變
		/// </summary>
		/// <param name="strSrc"></param>
		/// <param name="strCheckWord"></param>
		/// <param name="strReplaceWord"></param>
		/// <returns></returns>
		//*************************************************************
		public static string DoReplaceWord(string strSrc, string strCheckWord, string strReplaceWord)
		{
			// Replaces every occurrence of strCheckWord with strReplaceWord repeated once per
			// character of the checked word, so a one-character replacement keeps the length.
			// Example: ("abcab", "ab", "*") gives "**c**". The search restarts from the beginning
			// after each replacement, so strCheckWord must be non-empty and must not reappear in
			// the repeated replacement.
			int iIdx = -1;
			string strSpace = string.Empty;
			string strRetvar = strSrc;

			while ((iIdx = strRetvar.IndexOf(strCheckWord)) >= 0) {
				strSpace = string.Empty;
				for (int i = 1; i <= strCheckWord.Length; i++) {
					strSpace = strSpace + strReplaceWord;
				}
				strRetvar = strRetvar.Remove(iIdx, strCheckWord.Length);
				strRetvar = strRetvar.Insert(iIdx, strSpace);
			} //end while
			return strRetvar;
		}
		//*************************************************************
		/// <summary>
		/// 加密XOR系列 從頭到尾做加密
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="code"></param>
		//*************************************************************
		public static void XORByteArray(ref byte[] buf, byte code)
		{
			// XORs every element with one byte, in place; applying the same code again restores
			// the data. Example: 0x0F with code 0xFF becomes 0xF0 and goes back to 0x0F.
			if(buf == null) return;
			for (int i = 0; i < buf.Length; ++i) {
				buf[i] = (byte)(buf[i] ^ code);
			}
		}

		//*************************************************************
		/// <summary>
		/// 加密XOR系列  從頭到尾選定長度做加密
		/// </summary>
		/// <param name="buf"></param>
		/// <param name="code"></param>
		/// <param name="iLastNum"></param>
		//*************************************************************
		public static void XORByteArray(ref byte[] buf, byte code , int iLastNum)
		{
			if(buf == null) return;
			// A count past the buffer end throws IndexOutOfRangeException before any byte changes.
			// A count of 0 or less changes nothing.
			if(iLastNum > buf.Length) 
			{
				iLastNum = buf.Length;
				throw (new IndexOutOfRangeException()); 
			}
			for (int i = 0; i < iLastNum; ++i) {
				buf[i] = (byte)(buf[i] ^ code);
			}
		}

		//*************************************************************
		/// <summary>
		/// 從parent下找出名為strChildName的子物件
		/// </summary>
		/// <param name="tParent"></param>
		/// <param name="strChildName"></param>
		//*************************************************************
		public static UnityEngine.GameObject FindObjChild(UnityEngine.GameObject tParent,string strChildName)
		{
			if (tParent!=null) {
				// Transform.FindChild takes a direct child's name or a slash-separated path.
				UnityEngine.Transform tChild = tParent.transform.FindChild(strChildName);
				if (tChild!=null) {
					return tChild.gameObject;
				}
			}
			return null;
		}

		//*************************************************************
		/// <summary>
		/// 對GameObject銷毀Material
		/// </summary>
		/// <param name="oGame"></param>
		//*************************************************************
		public static void KillGameObjMaterials(UnityEngine.GameObject oGame)
		{
			// Destroys the material instances on oGame's renderer and on the renderers of its
			// direct children, plus the sprite material of a UIAtlas on oGame. Grandchildren are
			// not visited. Destroy is deferred to the end of the frame. oGame must not be null.
			UnityEngine.Material[] aryMaterials = null;
			if (oGame.renderer != null) {
				if(oGame.renderer.material != null) {
					UnityEngine.Object.Destroy(oGame.renderer.material);
				}
				aryMaterials = oGame.renderer.materials;
				if((aryMaterials != null) && (aryMaterials.Length > 0)) {
					for (int i = 0; i < aryMaterials.Length; ++i) {
						if(aryMaterials[i] != null) {
							UnityEngine.Object.Destroy(aryMaterials[i]);
						}
					}
				}
			}
			if (oGame.transform.childCount > 0) {
				UnityEngine.Transform cRecChild = null;
				for (int i=0;i<oGame.transform.childCount;i++) {
					cRecChild = oGame.transform.GetChild(i);
					if (cRecChild && cRecChild.renderer != null) {
						if (cRecChild.renderer.material != null) {
							UnityEngine.Object.Destroy(cRecChild.renderer.material);
						}
						aryMaterials = cRecChild.renderer.materials;
						if ((aryMaterials != null) && (aryMaterials.Length > 0)) {
							for (int j=0;j<aryMaterials.Length;++j) {
								if (aryMaterials[j] != null) {
									UnityEngine.Object.Destroy(aryMaterials[j]);
								}
							}
						}
					}
				}//end for
			}
			UIAtlas cAtlas = oGame.GetComponent<UIAtlas>();
			if (cAtlas != null) {
				UnityEngine.Object.Destroy(cAtlas.spriteMaterial);
			}
		}//end func

		//*************************************************************
		/// <summary>
		/// Destroy有無callback呼叫  效能有差 需要時才用
		/// </summary>
		/// <param name="tObj"></param>
		//*************************************************************
		public static void DestroyAndGC(this object tObj,bool bAllowDestroyingAssets = false,bool bNoImmediate = false,bool bUseDestroyImmediate = false)
		{
			// Destroys a Unity object and counts it toward a forced collection. The default path
			// is DestroyImmediate. Deferred Destroy is chosen when bNoImmediate is set or when the
			// object, or any tweener under a GameObject, has onFinished callbacks.
			// bUseDestroyImmediate forces the immediate path and skips that check. GameObjects
			// lose their materials first. Objects that are not Unity objects are not destroyed but
			// still count. All exceptions are swallowed.
			try	{
				if (tObj == null) {
					return;	
				}
				if(tObj is UnityEngine.ScriptableObject) {
					DestroyScriptableObjCount++;
				}
				else {
					DestroyObjectCount++;
				}
				bool bNormalDest = false;
				if(!bUseDestroyImmediate) {
					if (tObj is UITweener && (tObj as UITweener).onFinished != null) {
						bNormalDest = true;
					} 
					else if (tObj is UnityEngine.GameObject) {
						// The search covers tweeners on the object itself and on all descendants,
						// inactive ones included; a single callback anywhere switches to deferred
						// Destroy.
						UITweener[] arytween = (tObj as UnityEngine.GameObject).transform.GetComponentsInChildren<UITweener>(true);
						if (arytween != null && arytween.Length > 0) {
							for(int i = 0;i < arytween.Length;i++) {
								if (arytween[i] != null && arytween[i].onFinished != null) {
									bNormalDest = true;
								}
							}
						}
					}
				}
				if (tObj is UnityEngine.Object) {
					if(tObj is UnityEngine.GameObject) {
						KillGameObjMaterials(tObj as UnityEngine.GameObject);
					}
					if(bUseDestroyImmediate) {
						UnityEngine.Object.DestroyImmediate((tObj as UnityEngine.Object),bAllowDestroyingAssets);
					}
					else if (bNormalDest || bNoImmediate) {
						UnityEngine.Object.Destroy(tObj as UnityEngine.Object);
					}
					else {
						UnityEngine.Object.DestroyImmediate((tObj as UnityEngine.Object),bAllowDestroyingAssets);
					}
				}
				else {
					tObj = null;
				}
				//-------------
				if (DestroyScriptableObjCount > C_GCAfterDelSciptObjThisCount) {
					DoOnceTryReleaseMem();
					DestroyScriptableObjCount = 0;
				}
				else if(DestroyObjectCount > C_GCAfterDelThisCount){
					DoOnceTryReleaseMem();
					DestroyObjectCount = 0;
				}
			}
			catch {
			}
		}

		//*************************************************************
		/// <summary>
		/// 從GameObject上撈Component系列函式
		/// </summary>
		/// <param name="gameObj"></param>
		/// <returns></returns>
		//*************************************************************
		#region GetComponent
		public static T GetComponent<T>(UnityEngine.GameObject gameObj) where T : UnityEngine.Component
		{
			// Null-tolerant wrapper: a null object gives null, and any exception is logged and
			// also gives null.
			UnityEngine.Component cRetObj = null;
			try {
				if (gameObj == null) {
					return (T)cRetObj;
				}
				return gameObj.GetComponent<T>();
			}
			catch (Exception e) {
				UnityEngine.Debug.Log(e);
				return (T)cRetObj;
			}
		}
		#endregion

		//*************************************************************
		/// <summary>
		/// 從查某A物件下的子物件的XX名稱元件
		/// </summary>
		/// <param name="_Comp"></param>
		/// <param name="strChildName"></param>
		/// <returns></returns>
		//*************************************************************
		#region GetChildComponent
		public static T GetChildComponent<T>(this UnityEngine.Component _Comp, string strChildName) where T : UnityEngine.Component
		{
			// The component form hands over to the GameObject overload. A destroyed component
			// counts as missing through Unity's bool conversion.
			UnityEngine.Component cRetObj = null;
			try {
				if (!_Comp || !_Comp.gameObject) {
					return (T)cRetObj;
				}
				return GetChildComponent<T>(_Comp.gameObject, strChildName);
			}
			catch (Exception e) {
				UnityEngine.Debug.Log(e);
				return (T)cRetObj;
			}
		}
		//=================================================
		public static T GetChildComponent<T>(this UnityEngine.GameObject gameObj, string strChildName) where T : UnityEngine.Component
		{
			// Transform.Find, which takes a direct child or a path, is tried first. If it finds
			// the object, that object's component is returned even when null, without a deeper
			// search. Otherwise all descendants, including inactive ones, are searched for a T
			// whose object has exactly that name, and the first match in hierarchy order wins.
			UnityEngine.Component cRetObj = null;
			try {
				if (string.IsNullOrEmpty(strChildName) || (gameObj == null)) {
					return (T)cRetObj;
				}
				UnityEngine.Transform tChild = gameObj.transform.Find(strChildName);
				if (tChild != null) {
					return tChild.gameObject.GetComponent<T>();
				}
				UnityEngine.Component[] arrChildScripts = gameObj.transform.GetComponentsInChildren<T>(true);
				if (arrChildScripts.Length > 0) {
					for (var i = 0; i < arrChildScripts.Length; i++) {
						if ((arrChildScripts[i] != null) && (arrChildScripts[i].gameObject != null) &&
						       (arrChildScripts[i].gameObject.name == strChildName)) {
							cRetObj = arrChildScripts[i];
							break;
						}
					}
				}

				return (T)cRetObj;
			}
			catch (Exception e) {
				UnityEngine.Debug.Log(e);
				return (T)cRetObj;
			}
		}
		#endregion
		//*************************************************************
		/// <summary>
		/// 為GameObject增加 Component系列
		/// </summary>
		/// <param name="gameObj"></param>
		/// <returns></returns>
		//*************************************************************
		#region AddComponent
		public static T AddComponent<T>(UnityEngine.GameObject gameObj) where T : UnityEngine.Component
		{
			// Get-or-add: returns the existing T on gameObj and adds one only when none exists.
			UnityEngine.Component cRetObj = null;
			if (gameObj == null) {
				return (T)cRetObj;
			}
			cRetObj = GetComponent<T>(gameObj);
			if (cRetObj != null) {
				return (T)cRetObj;
			}
			return (T)gameObj.AddComponent<T>();
		}
		//=================================================
		public static T AddComponent<T>(UnityEngine.GameObject gameObj, string strName) where T : UnityEngine.Component
		{
			// Get-or-create: reuses a T on a descendant named strName. Otherwise it creates a
			// child of that name with an identity local transform and the parent's layer, then
			// adds T to it.
			UnityEngine.Component cRetObj = null;
			if (gameObj == null) {
				return (T)cRetObj;
			}
			cRetObj = GetChildComponent<T>(gameObj, strName);
			if (cRetObj != null) {
				return (T)cRetObj;
			}
			UnityEngine.GameObject nObj = new UnityEngine.GameObject();
			nObj.name = strName;
			UnityEngine.Transform tf = nObj.transform;
			tf.parent = gameObj.transform;
			tf.localPosition = UnityEngine.Vector3.zero;
			tf.localRotation = UnityEngine.Quaternion.identity;
			tf.localScale = UnityEngine.Vector3.one;
			nObj.layer = gameObj.layer;
			cRetObj = nObj.AddComponent<T>();
			return (T)cRetObj;
		}

		//*************************************************************
		/// <summary>
		/// 對oParent父物件增加名稱為strObjName的Component
		/// </summary>
		/// <param name="oParent"></param>
		/// <param name="strObjName"></param>
		/// <returns></returns>
		//*************************************************************
		public static T AddChildComponent<T>(UnityEngine.GameObject oParent, string strObjName) where T : UnityEngine.Component
		{
			// Adds T to an existing child found by name or path, without checking whether one is
			// already there. Returns null if the child is missing.
			UnityEngine.Component cRetObj = null;
			if (oParent == null) {
				return (T)cRetObj;
			}
			UnityEngine.Transform cChild = oParent.transform.FindChild(strObjName);
			if (!cChild) {
				return (T)cRetObj;
			}
			cRetObj = cChild.gameObject.AddComponent<T>();
			return (T)cRetObj;
		}
		#endregion

		//*************************************************************
		/// <summary>
		/// 增加Ｕｉ按鈕的點擊方法
		/// </summary>
		/// <param name="oParent"></param>
		/// <param name="strBtnName"></param>
		/// <param name="cCtrl"></param>
		/// <param name="strMethodName"></param>
		//*************************************************************
		public static UIButton UIBtnAddClickMethod(UnityEngine.GameObject oParent, string strBtnName, UnityEngine.MonoBehaviour cCtrl, string strMethodName, bool bClearOld = true, bool bObjParam = false)
		{
			// Wires a click handler by method name through an EventDelegate on the UIButton found
			// by GetChildComponent. Earlier handlers are cleared by default. With bObjParam set,
			// the button's GameObject is bound as parameter 0, so the named method must take a
			// parameter. Returns the button, or null if an input is missing or no button is found.
			if (!oParent) {
				return null;
			}

			if (string.IsNullOrEmpty(strBtnName)) {
				return null;
			}
			if (string.IsNullOrEmpty(strMethodName)) {
				return null;
			}

			UIButton cBtn = GetChildComponent<UIButton>(oParent, strBtnName);
			if (cBtn != null) {
				if(bClearOld) cBtn.onClick.Clear();
				EventDelegate _ed = new EventDelegate(cCtrl, strMethodName);
				if(bObjParam) _ed.parameters[0] = new EventDelegate.Parameter(cBtn.gameObject, "gameObject");
				cBtn.onClick.Add(_ed);
			}

			return cBtn;
		}

		//*************************************************************
		/// <summary>
		/// 找出某物件旗下 所有可能圖檔串中是否有我們要的圖檔， 並回傳正確的壓縮圖集
		/// </summary>
		/// <param name="tObj"></param>
		/// <param name="strSpriteName"></param>
		/// <returns></returns>
		//*************************************************************
		public static UIAtlas GetInGameObjAtlasWithPicName(UnityEngine.GameObject tObj,string strSpriteName)
		{
			// Finds the first atlas under tObj, inactive objects included, that contains
			// strSpriteName. It checks the atlases referenced by UISprites first, then UIAtlas
			// components. Returns null when none has the sprite.
			if (tObj == null) {
				return null;
			}
			if (tObj.transform == null) {
				return null;
			}
			UISprite[] arySp = tObj.transform.GetComponentsInChildren<UISprite>(true);
			UIAtlas cTmpAtlas = null;
			if (arySp.Length > 0) {
				for (int i = 0; i < arySp.Length; i++) {
					if ((arySp[i] != null) && (arySp[i].atlas != null)) {
						cTmpAtlas = arySp[i].atlas;
						if (cTmpAtlas.GetSprite(strSpriteName) != null) {
							return arySp[i].atlas;
						}
					}
				}//end for
			}
			UIAtlas[] aryAtlas = tObj.transform.GetComponentsInChildren<UIAtlas>(true);
			if (aryAtlas.Length > 0) {
				for (int i = 0; i < aryAtlas.Length; i++) {
					if ((aryAtlas[i] != null) && (aryAtlas[i].GetSprite(strSpriteName) != null)) {
						return aryAtlas[i];
					}
				}
			}
			return null;
		}

		//*************************************************************
		/// <summary>
		/// 設定指定物件ｚ方向深度
		/// </summary>
		/// <param name="transf"></param>
		/// <param name="fZPos"></param>
		//*************************************************************
		public static void SetZPos(UnityEngine.Transform transf,float fZPos)
		{
			// Replaces only the local z and keeps x and y.
			if (transf == null) {
				return;
			}
			UnityEngine.Vector3 vPos = transf.localPosition;
			vPos.z = fZPos;
			transf.localPosition = vPos;
		}
		
		//*************************************************************
		/// <summary>
		/// 設定Ｓｐｒｉｔｅ檔名 第一版包含校準偏移
		/// </summary>
		/// <param name="uiSprite"></param>
		/// <param name="spriteName"></param>
		//*************************************************************
		public static void SetspriteName(UISprite uiSprite,string spriteName)
		{
			// Sets the sprite name and resizes the sprite to pixel-perfect size. z is saved before
			// the resize and written back after it, so the resize never changes depth. Empty names
			// and null sprites are ignored.
			if (string.IsNullOrEmpty(spriteName)) {
				return;
			}
			if (uiSprite == null) {
				return;
			}
			uiSprite.spriteName = spriteName;
			float fZPos = uiSprite.transform.localPosition.z;
			uiSprite.MakePixelPerfect();
			SetZPos(uiSprite.transform, fZPos);
		}
		//*************************************************************
		/// <summary>
		/// 設定Ｓｐｒｉｔｅ檔名 第二版不包含校準偏移
		/// </summary>
		/// <param name="uiSprite"></param>
		/// <param name="spriteName"></param>
		//*************************************************************
		public static void SetspriteNameAndNoSnap(UISprite uiSprite, string spriteName)
		{
			// Sets the sprite name without the pixel-perfect resize; empty names and null sprites
			// are ignored.
			if (string.IsNullOrEmpty(spriteName))
			{
				return;
			}
			if (uiSprite == null)
			{
				return;
			}
			uiSprite.spriteName = spriteName;
			float fZPos = uiSprite.transform.localPosition.z;
			SetZPos(uiSprite.transform, fZPos);
		}

		//*************************************************************
		/// <summary>
		/// 設顯示物件的顯示狀態
		/// </summary>
		/// <param name="_go"></param>
		/// <param name="_bActive"></param>
		//*************************************************************
		public static void SetGOActive(this UnityEngine.GameObject _go,bool _bActive)
		{
			if (_go == null) {
				return;
			}
			// SetActive is called only when the state actually changes.
			if (_go.activeSelf != _bActive) {
				_go.SetActive(_bActive);
			}
		}
		
		//*************************************************************
		/// <summary>
		/// 設顯示 Component的顯示狀態 底下改成使用 針對 gameObject物件模式
		/// </summary>
		/// <param name="_Comp"></param>
		/// <param name="bActive"></param>
		//*************************************************************
		public static void SetGOActive(this UnityEngine.Component _Comp,bool bActive)
		{
			// Hands over to the GameObject overload; a destroyed component counts as missing.
			if(!_Comp) {
				return;
			}
			if(!_Comp.gameObject) {
				return;
			}
			SetGOActive(_Comp.gameObject,bActive);
		}
		
		//*************************************************************
		/// <summary>
		/// 設定某物件的父親顯示狀態
		/// </summary>
		/// <param name="_go"></param>
		/// <param name="_bActive"></param>
		//*************************************************************
		public static void SetGOParentActive(UnityEngine.GameObject _go,bool _bActive)
		{
			// Toggles only the direct parent; objects without a parent are left alone.
			if (_go == null) {
				return;
			}
			if (_go.transform.parent == null) {
				return;
			}
			SetGOActive(_go.transform.parent.gameObject,_bActive);
		}

		//*************************************************************
		/// <summary>
		/// 設定Ｌａｂｅｌ文字顯示
		/// </summary>
		/// <param name="uilabel"></param>
		/// <param name="strMsg"></param>
		/// <param name="fZPos"></param>
		//*************************************************************
		public static void SetLabelShow(this UILabel uilabel,string strMsg,float fZPos)
		{
			// Sets the text and adds fZPos to the current z, so the offset accumulates: z 5 with
			// fZPos 1 becomes 6, and 7 after a second call.
			if (uilabel==null) {
				return;
			}
			uilabel.text = strMsg;
			uilabel.transform.localPosition = new UnityEngine.Vector3(uilabel.transform.localPosition.x,uilabel.transform.localPosition.y,
				uilabel.transform.localPosition.z + fZPos);
		}

		//*************************************************************
		/// <summary>
		/// 設定Ｌａｂｅｌ文字顯示
		/// </summary>
		/// <param name="uilabel"></param>
		/// <param name="strMsg"></param>
		//*************************************************************
		public static void SetLabelShow(this UILabel uilabel,string strMsg)
		{
			if (uilabel == null) {
				return;
			}
			// The assignment is skipped when the text is unchanged.
			if (string.Equals(uilabel.text , strMsg)) {
				return;
			}
			
			uilabel.text = strMsg;
		}

		//*************************************************************
		/// <summary>
		/// UICallTween.cs帶進來的 GameObject.UITweener 很純粹的呼叫其UITweener Play以實作OnHide做為隱藏所有效果
		/// </summary>
		/// <param name="_goHaveUITweener"></param>
		/// <param name="_iIndex"></param>
		//*************************************************************
		public static void PureCallUITwnnerPlay<T>(UnityEngine.GameObject _goHaveUITweener,int _iIndex) where T : UITweener
		{
			// Plays forward the _iIndex-th T on the object, counting from 0 in GetComponents
			// order. An index past the count does nothing.
			if (_goHaveUITweener == null) {
				return;
			}
			
			T[] aryKindTweener = _goHaveUITweener.GetComponents<T>();
			
			if (aryKindTweener != null) {
				if (aryKindTweener.Length < _iIndex + 1) {
					return;
				}
				if (aryKindTweener[_iIndex] != null) {
					aryKindTweener[_iIndex].Play(true);
				}
			}
		}
		
		//*************************************************************
		/// <summary>
		/// 將時間轉換成 時做單位
		/// </summary>
		/// <param name="fSec"></param>
		/// <returns></returns>
		//*************************************************************
		public static int TimeSecToShowHour(float fSec)
		{
			// Whole hours in a count of seconds. Fractions are truncated, and anything under 1
			// second is 0. Example: 3725.9 gives 1. Hours are not wrapped at 24, so 90000 gives
			// 25.
			if (fSec < 1) {
				return 0;
			}
			int iHour = (int)fSec / 3600;
			return iHour;
		}

		//*************************************************************
		/// <summary>
		/// 將時間轉換成 分數
		/// </summary>
		/// <param name="fSec"></param>
		/// <returns></returns>
		//*************************************************************
		public static int TimeSecToShowMin(float fSec)
		{
			// Minutes within the hour: 3725.9 gives 2.
			if (fSec < 1) {
				return 0;
			}
			int iMin = (int)fSec % 3600 / 60;
			return iMin;
		}

		//*************************************************************
		/// <summary>
		/// 將時間轉換成 秒數
		/// </summary>
		/// <param name="fSec"></param>
		/// <returns></returns>
		//*************************************************************
		public static int TimeSecToShowSec(float fSec)
		{
			// Seconds within the minute: 3725.9 gives 5. The % 3600 step does not change the
			// result because 3600 is a multiple of 60.
			if (fSec < 1) {
				return 0;
			}
			int iSec = (int)fSec % 3600 % 60;
			return iSec;
		}
		//*************************************************************
		/// <summary>
		/// 算a,b兩點的直線角度 從X軸為出發基準,為於90度(向上)與270度(向下)的兩條直線可能會產生斜率無線大或為零的影響
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		//*************************************************************
		public static float CountAngle(UnityEngine.Vector3 a, UnityEngine.Vector3 b)
		{
			// Angle in degrees of the direction from a to b on the x-y plane; z is ignored. Atan2
			// handles vertical lines without dividing by zero. Negative results are shifted into
			// 0..360, so b straight below a gives -90, returned as 270.
			float angle = UnityEngine.Mathf.Atan2(b.y - a.y, b.x - a.x) / 3.14159265f * 180f;

			if (angle < 0) {
				angle += 360f;
			}

			return angle;
		}
		//*************************************************************
		/// <summary>
		/// 直接取四捨五入 整數值
		/// </summary>
		/// <param name="fValue"></param>
		/// <returns></returns>
		//*************************************************************
		public static int g_Round(float fValue)
		{
			// Rounds through number formatting and parses the text back. Example: 2.4 gives 2 and
			// 2.6 gives 3. Values outside the int range make int.Parse throw.
			string value = fValue.ToString("0");
			return int.Parse(value);
		}

		public static long IpToLong(string IPAddr)
		{
			// Packs four dotted decimal parts into one value. The first part goes into bits 24-31,
			// shifted as a long, and the rest are ORed as ints into the lower bits. Each part is
			// expected to be in 0..255, and text without three dots throws.
			int a = int.Parse(IPAddr.Substring(0, IPAddr.IndexOf(".")));
			IPAddr = IPAddr.Substring((IPAddr.IndexOf(".") + 1));
			int b = int.Parse(IPAddr.Substring(0, IPAddr.IndexOf(".")));
			IPAddr = IPAddr.Substring((IPAddr.IndexOf(".") + 1));
			int c = int.Parse(IPAddr.Substring(0, IPAddr.IndexOf(".")));
			IPAddr = IPAddr.Substring((IPAddr.IndexOf(".") + 1));
			int d = int.Parse(IPAddr);

			long iR = (long)a << 24 | (long)(b << 16 | c << 8 | d);
			return iR;
		}

		//*************************************************************
		/// <summary>
		/// 當使用捲軸元件時 判斷捲軸停在那一個步驟值上
		/// </summary>
		/// <param name="_sb"></param>
		/// <param name="_iStepNumber"></param>
		/// <returns></returns>
		//*************************************************************
		public static int GetScrollStepValue(UIScrollBar _sb,int _iStepNumber)
		{
			// Maps a scroll value to one of _iStepNumber equal bands, counted from 0. Example:
			// value 0.5 with 4 steps, where the bands end at 0.25, 0.5 and so on, gives 1. Fewer
			// than 2 steps or a null bar gives -1.
			int iRetVal = -1;
			if (_iStepNumber <= 1) {
				return iRetVal;
			}
			if (_sb == null) {
				return iRetVal;
			}

			float fValue = _sb.value;
			float fStep = 1f / _iStepNumber;
			float fRecord = 0f;
			for (int i = 0; i < _iStepNumber; i++)
			{
				fRecord += fStep;
				if (fValue <= fRecord)
				{
					iRetVal = i;
					break;
				}

				//最後一個
				if (i == _iStepNumber - 1 && fValue > fRecord)
				{
					iRetVal = i;
					break;
				}
			}
			return iRetVal;
		}

		//*************************************************************
		/// <summary>
		/// 回填Ｓｐｒｉｔｅ的母圖集 Ａｔｌａｓ
		/// </summary>
		/// <param name="Berecovergameobj"></param>
		/// <param name="srcgameobj"></param>
		//*************************************************************
		public static void RecoverUISpriteAtlas(UnityEngine.GameObject Berecovergameobj, UnityEngine.GameObject srcgameobj)
		{
			// For each sprite under Berecovergameobj with no atlas, looks up the sprite at the
			// same relative path under srcgameobj and copies its atlas. Sprites that already hold
			// an atlas are left alone.
			if (Berecovergameobj == null) {
				return;
			}
			if (srcgameobj == null) {
				return;
			}
			UISprite[] arySp = null;
			UISprite tange_sp = null;
			string sObjPathName = string.Empty;

			//recover all of references
			arySp = Berecovergameobj.GetComponentsInChildren<UISprite>(true);
			for (int i = 0; i < arySp.Length; i++) {
				if (arySp[i].atlas == null) {
					sObjPathName = g_Func.GetFullObjPathName(arySp[i], srcgameobj);
					tange_sp = (UISprite)g_Func.GetChildComponent<UISprite>(srcgameobj, sObjPathName);
					if (tange_sp != null) {
						arySp[i].atlas = tange_sp.atlas;
					}
				}
			}
		}
		
		//*************************************************************
		/// <summary>
		/// 依srcgameobj上的腳本元件 重建Berecovergameobj上的同型元件
		/// </summary>
		/// <param name="Berecovergameobj"></param>
		/// <param name="srcgameobj"></param>
		//*************************************************************
		public static void RecoverComponent(UnityEngine.GameObject Berecovergameobj,UnityEngine.GameObject srcgameobj)
		{
			// For each MonoBehaviour type on srcgameobj, removes that type from Berecovergameobj
			// and adds a fresh instance. Field values are not copied, so the new components start
			// with defaults. The old component is removed by deferred Destroy and stays until the
			// end of the frame.
			if (Berecovergameobj == null) {
				return;
			}
			if (srcgameobj == null) {
				return;
			}
			UnityEngine.MonoBehaviour[] aryScripts = null;
			UnityEngine.Component _behaviour = null;

			//recover all of references
			aryScripts = srcgameobj.GetComponents<UnityEngine.MonoBehaviour>();
			for (int i = 0; i < aryScripts.Length; i++) {
				if (aryScripts[i] != null) {
					_behaviour = Berecovergameobj.GetComponent(aryScripts[i].GetType());
					//to delete old object 
					if (_behaviour != null) {
						UnityEngine.Object.Destroy(_behaviour);
					}
					//to new once object
					_behaviour = (UnityEngine.Component)Berecovergameobj.AddComponent(aryScripts[i].GetType());
				}
			}
		}

		//*************************************************************
		/// <summary>
		/// 判斷距上次記錄時間是否已超過指定秒數 若超過則重設記錄時間
		/// </summary>
		/// <param name="DateTime"></param>
		/// <param name="fSeconds"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool WaitTime(ref DateTime DateTime, float fSeconds)
		{
			// Only the time of day is compared, so the date part is ignored. When fSeconds have
			// passed, the stored value is reset to now and true is returned, so the next wait
			// starts from this call.
			if ((DateTime.Now.TimeOfDay.TotalSeconds) >= (DateTime.TimeOfDay.TotalSeconds + fSeconds)) {
				DateTime = DateTime.Now;
				return true;
			}
			return false;
		}

		//*************************************************************
		/// <summary>
		/// 取得Ｃｏｍｐ帶有上層名稱的Ｏｂｊｅｃｔ:Ｃｏｍｐｏｎｅｎｔ  例： Ａｃｔｉｖｅ:ＤｉｒｅｃｔｉｏｎＬｉｇｈｔ1
		/// </summary>
		/// <param name="cComp"></param>
		/// <returns></returns>
		//*************************************************************
		public static string GetCompWithParentName(UnityEngine.Component cComp)
		{
			// Formats "Parent:Name", with fixed fallback words when the component, its parent or
			// either name is missing.
			if (cComp == null) {
				return "NotExistComponent";
			}

			string strRetvar = string.Empty;
			if ((cComp.transform == null) || (cComp.transform.parent == null)) {
				strRetvar = "UnknowParent";
			}
			else if (!string.IsNullOrEmpty(cComp.transform.parent.name)) {
				strRetvar = cComp.transform.parent.name;
			}
			else {
				strRetvar = "NoNameParent";
			}
			//----------------

			if (string.IsNullOrEmpty(cComp.name)) {
				return strRetvar + ":NoNameComponent";
			}
			else {
				return strRetvar + ":" + cComp.name;
			}
		}
		//---------------------------------------------------------------------------
		const string DES_KEY = "KEY8CHAR";
		/// <summary>
		/// The key and IV are shared by all four DES methods; changing either makes earlier output
		/// impossible to decrypt.
		/// </summary>
		const string DES_IV = "IV8CHARS";
		//*************************************************************
		/// <summary>
		/// 將strOri 轉換成 十六進制DES加密字串
		/// </summary>
		/// <param name="original"></param>
		/// <returns></returns>
		//*************************************************************
		public static string EncryptDES(string original)
		{
			// Encrypts the ASCII bytes of original with DES in the provider's default mode and
			// padding. Returns the ciphertext as uppercase hex with no separators. Characters
			// outside ASCII become '?' before encryption. Errors are logged and give an empty
			// string.
			try
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				des.Key = ASCIIEncoding.ASCII.GetBytes(DES_KEY);
				des.IV = ASCIIEncoding.ASCII.GetBytes(DES_IV);
				byte[] bytDatas = ASCIIEncoding.ASCII.GetBytes(original);
				ICryptoTransform ict = des.CreateEncryptor();
				return BitConverter.ToString(ict.TransformFinalBlock(bytDatas, 0, bytDatas.Length)).Replace("-", string.Empty);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(e.Message + " : " + e.StackTrace);
				return string.Empty;
			}
		}
		//*************************************************************
		/// <summary>
		/// 將strOri 解密傳回原字串
		/// </summary>
		/// <param name="hexString"></param>
		/// <returns></returns>
		//*************************************************************
		public static string DecryptDES(string hexString)
		{
			try
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				des.Key = ASCIIEncoding.ASCII.GetBytes(DES_KEY);
				des.IV = ASCIIEncoding.ASCII.GetBytes(DES_IV);
				// Each pair of hex digits becomes one byte, and an odd trailing digit is ignored.
				// Output of EncryptDES decodes here, but text from EncryptDESBase64 does not.
				byte[] bytDatas = new byte[hexString.Length / 2];
				int iLen = 0;
				for (int i = 0; i < (hexString.Length / 2); ++i)
				{
					bytDatas[i] = byte.Parse(hexString[iLen] + "" + hexString[iLen + 1], System.Globalization.NumberStyles.HexNumber);
					iLen += 2;
				}
				ICryptoTransform ict = des.CreateDecryptor();
				return Encoding.ASCII.GetString(ict.TransformFinalBlock(bytDatas, 0, bytDatas.Length));
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(e.Message + " : " + e.StackTrace);
				return string.Empty;
			}
		}

		//*************************************************************
		/// <summary>
		/// 將strOri 轉換成 BASE64加密字串
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		//*************************************************************
		public static string EncryptDESBase64(string source)
		{
			// Same cipher as EncryptDES, but the text is encoded as UTF-8 and the result is
			// returned as Base64, so non-ASCII text survives the round trip.
			try
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] key = ASCIIEncoding.ASCII.GetBytes(DES_KEY);
				byte[] IV = ASCIIEncoding.ASCII.GetBytes(DES_IV);
				byte[] dataByteArray = Encoding.UTF8.GetBytes(source);
				des.Key = key;
				des.IV = IV;
				string encrypt = string.Empty;
				using (MemoryStream ms = new MemoryStream())
				{
					using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
					{
						cs.Write(dataByteArray, 0, dataByteArray.Length);
						// FlushFinalBlock writes the padded last block, so the stream must be
						// flushed before it is read.
						cs.FlushFinalBlock();
						encrypt = Convert.ToBase64String(ms.ToArray());
					}
				}
				return encrypt;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(e.Message + " : " + e.StackTrace);
				return string.Empty;
			}
		}
		//*************************************************************
		/// <summary>
		/// 將strOri 解密傳回原字串
		/// </summary>
		/// <param name="encrypt"></param>
		/// <returns></returns>
		//*************************************************************
		public static string DecryptDESBase64(string encrypt)
		{
			// Reverses EncryptDESBase64 by Base64-decoding, DES-decrypting and UTF-8-decoding. Bad
			// Base64, a wrong key or bad padding end in the catch and return an empty string.
			try
			{
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] key = ASCIIEncoding.ASCII.GetBytes(DES_KEY);
				byte[] IV = ASCIIEncoding.ASCII.GetBytes(DES_IV);
				des.Key = key;
				des.IV = IV;
				byte[] dataByteArray = Convert.FromBase64String(encrypt);
				using (MemoryStream ms = new MemoryStream())
				{
					using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
					{
						cs.Write(dataByteArray, 0, dataByteArray.Length);
						cs.FlushFinalBlock();
						return Encoding.UTF8.GetString(ms.ToArray());
					}
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(e.Message + " : " + e.StackTrace);
				return string.Empty;
			}
		}

		//*************************************************************
		/// <summary>
		/// 將 位元陣列 轉換成 結構(目前只能轉固定結構對應,不能轉有指標對應的結構
		/// </summary>
		/// <param name="data"></param>
		/// <param name="iPos"></param>
		//*************************************************************
		public static T ByteAryToStruct<T>(Byte[] data, int iPos = 0) where T : struct 
		{
			// Copies Marshal.SizeOf(T) bytes, starting at iPos, into unmanaged memory and marshals
			// them into a T. data must hold that many bytes from iPos, or Marshal.Copy throws.
			// Only marshalable layouts work.
			int iSty_Size = Marshal.SizeOf(typeof(T));
			IntPtr buf = Marshal.AllocHGlobal(iSty_Size);
			Marshal.Copy(data, iPos, buf, iSty_Size);
			T ret_obj = (T)Marshal.PtrToStructure(buf, typeof(T));
			Marshal.FreeHGlobal(buf);
			return ret_obj;
		}

		public static T PosByteAryToStruct<T>(Byte[] data, ref int iPos) where T : struct
		{
			int iStyLen = Marshal.SizeOf(typeof(T));
			// Cursor form: iPos moves past the struct before the read. Example: an 8-byte struct
			// at iPos 4 reads bytes 4-11 and leaves iPos at 12.
			int iOri = iPos;
			iPos = iOri + iStyLen;
			return ByteAryToStruct<T>(data, iOri);
		}

		//*************************************************************
		/// <summary>
		/// 將 結構轉換成 位元陣列
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		//*************************************************************
		public static Byte[] StructToByteAry<T>(T msg) where T : struct
		{
			// Create an array of size sizeof(T)
			int dataSize = Marshal.SizeOf(typeof(T));
			// Marshals msg into unmanaged memory and copies Marshal.SizeOf(T) bytes out, the
			// reverse of ByteAryToStruct.
			byte[] dataToSend = new byte[dataSize];

			IntPtr buf = Marshal.AllocHGlobal(dataSize);
			Marshal.StructureToPtr(msg, buf, true);
			Marshal.Copy(buf, dataToSend, 0, dataSize);
			Marshal.FreeHGlobal(buf);
			return dataToSend;
		}

		//*************************************************************
		/// <summary>
		/// 從Resources載入Prefab並產生於Parent之下
		/// </summary>
		/// <param name="strName"></param>
		/// <param name="Parent"></param>
		/// <returns></returns>
		//*************************************************************
		public static UnityEngine.GameObject LoadPrefabFormResources(string strName, UnityEngine.Transform Parent)
		{
			// Instantiates a prefab from a Resources path under Parent. SetParent with false keeps
			// the prefab's local position and rotation, and the scale is then set to one. A path
			// that does not resolve leaves oPrefab null, and Instantiate fails.
			UnityEngine.Object oPrefab = UnityEngine.Resources.Load(strName);
			UnityEngine.GameObject goNew = UnityEngine.Object.Instantiate(oPrefab) as UnityEngine.GameObject;
			goNew.transform.SetParent(Parent, false);
			goNew.transform.localScale = UnityEngine.Vector3.one;
			oPrefab = null;
			return goNew;
		}

		//*************************************************************
		/// <summary>
		/// 設定NGUI按鈕的點擊方法  請在外面先建上按鈕上層空Object物件
		/// </summary>
		/// <param name="goParent"></param>
		/// <param name="BtnName"></param>
		/// <param name="TagName"></param>
		/// <param name="methodName"></param>
		/// <param name="target"></param>
		//*************************************************************
		public static UIButton CreateBtnClick(UnityEngine.GameObject goParent,string BtnName,string TagName,UnityEngine.MonoBehaviour target,string methodName, bool bClearOld = true)
		{
			// Looks up BtnName, as a direct child or a path, under goParent. If that object has a
			// UIButton, it renames the object to TagName and binds methodName on target with the
			// button as parameter 0. After the rename, a second call with the same BtnName no
			// longer finds it. goParent must not be null.
			UnityEngine.Transform recTran = goParent.transform.Find(BtnName);
			UIButton tTarget = null;

			if (recTran != null) {
				tTarget = recTran.GetComponent<UIButton>();
			}

			if (tTarget != null) {
				if(bClearOld) tTarget.onClick.Clear();

				tTarget.name = TagName;
				EventDelegate _ed = new EventDelegate(target, methodName);
				_ed.parameters[0] = new EventDelegate.Parameter(tTarget, "gameObject");
				tTarget.onClick.Add(_ed);
			}

			return tTarget;
		}

		// Function: Nothing
		// Description: Does nothing.
		public static void Nothing() { }

		//*************************************************************
		/// <summary>
		/// 建一個不因安裝不同導致有NULL物件的Action
		/// </summary>
		/// <returns></returns>
		//*************************************************************
		public static System.Action DoNothing()
		{
			// Returns a non-null empty action for callers that need a callback to invoke.
			return () =>
			{
				Nothing();
			};
		}

		//*************************************************************
		/// <summary>
		/// 分析整數值的位元隱藏數值
		/// </summary>
		/// <param name="iWord"></param>
		/// <param name="byBitCount"></param>
		/// <param name="byGetPos"></param>
		/// <returns></returns>
		//*************************************************************
		public static int AnalyseBit(int iWord , byte byBitCount , byte byGetPos)
		{
			int iRetVal = 0;
			// Reads field number byGetPos, counted from 1, of width byBitCount bits. Rounding the
			// float Pow gives an exact power of two for the modulo. Example: iWord 182 (binary
			// 1011 0110) with width 4 gives 6 at position 1 and 11 at position 2.
			iRetVal = (int)((iWord >> (byBitCount*(byGetPos-1))) % Mathf.Round(Mathf.Pow(2, byBitCount)));
			return iRetVal;
		}

		//*************************************************************
		/// <summary>
		/// 摧毀一個整包List<GameObject>字典檔
		/// </summary>
		/// <param name="IColObjs"></param>
		//*************************************************************
		public static void DoDestoryDictObj(IEnumerable<GameObject> IColObjs)
		{
			// Destroys every live GameObject in the collection, deferred until the end of the
			// frame. A List passed in is nulled and cleared in place. Other collections are copied
			// first, so the source keeps its entries.
			if (IColObjs == null)
				return;

			List<GameObject> tDict = null;

			if (IColObjs is List<GameObject>)
				tDict = (List<GameObject>)IColObjs;
			else
				tDict = new List<GameObject>(IColObjs);

			if (tDict.Count > 0)
			{
				for (int i = 0; i < tDict.Count; i++)
				{
					if (tDict[i])
					{
						GameObject.Destroy(tDict[i]);
						tDict[i] = null;
					}
				}
			}

			tDict.Clear();
		}

		//*************************************************************
		/// <summary>
		/// 刪除傳入的物件陣列
		/// </summary>
		/// <param name="aryThing"></param>
		//*************************************************************
		private static void DeleteAryThing(Game.Type.Thing.CBaseThing[] aryThing)
		{
			// Passes each non-null element to DestroyAndGC and nulls that slot in the caller's
			// array. The three gDeleteThings overloads reach this method through array covariance,
			// so their element types derive from CBaseThing.
			if (aryThing == null || aryThing.Length <= 0) {
				return;
			}
			for (int i = 0; i < aryThing.Length; i++) {
				if (aryThing[i] != null) {
					DestroyAndGC(aryThing[i]);
					aryThing[i] = null;
				}
			}
		}

		//*************************************************************
		/// <summary>
		/// 刪除傳入的物件
		/// </summary>
		/// <param name="aryThing"></param>
		//*************************************************************
		public static void gDeleteThings(Game.Type.Thing.CThing[] aryThing)
		{
			// Deletes and nulls each element of the array through DeleteAryThing.
			DeleteAryThing(aryThing);
		}

		//*************************************************************
		/// <summary>
		/// 刪除傳入的物件
		/// </summary>
		/// <param name="aryBankThing"></param>
		//*************************************************************
		public static void gDeleteThings(Game.Type.Thing.CBankThing[] aryBankThing)
		{
			DeleteAryThing(aryBankThing);
		}

		//*************************************************************
		/// <summary>
		/// 刪除傳入的物件
		/// </summary>
		/// <param name="aryEquip"></param>
		//*************************************************************
		public static void gDeleteThings(Game.Type.Thing.TEquip[] aryEquip)
		{
			DeleteAryThing(aryEquip);
		}

		//*************************************************************
		/// <summary>
		/// 輸入分鐘回傳 日時分的剩餘時間
		/// </summary>
		/// <param name="iTime"></param>
		/// <returns></returns>
		//*************************************************************
		public static string GetTrainRemainTimeMsg(int iTime)
		{
			string strMsg = string.Empty;
			// Splits a count of minutes into days, hours and minutes, skipping zero parts, with
			// Chinese unit suffixes. Example: 1565 gives 1 day, 2 hours and 5 minutes. An input of
			// 0 gives an empty string.
			int iDay = Mathf.FloorToInt((iTime / 60f) / 24f);
			int iHour = Mathf.FloorToInt((iTime / 60f) % 24f);
			int iMin = iTime % 60;

			if (iDay > 0)
				strMsg = iDay.ToString() + "天";

			if (iHour > 0)
				strMsg = strMsg + iHour.ToString() + "时";

			if (iMin > 0)
				strMsg = strMsg + iMin.ToString() + "分";

			return strMsg;
		}

		/// <summary>
		/// Windows kernel32 mapping function, so the two conversions below need a Windows runtime.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "LCMapString", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		private static extern int LCMapString(
			int locale,
			int dwMapFlags,
			string lpSrcStr,
			int cchSrc,
			[System.Runtime.InteropServices.Out]string lpDestStr,
			int cchDest
		);

		private const int LocaleSystemDefault = 0x0800;
		private const int LcmapSimplifiedChinese = 0x02000000;
		private const int LcmapTraditionalChinese = 0x04000000;

		//*************************************************************
		/// <summary>
		/// 將字串繁轉成簡
		/// </summary>
		/// <param name="argSource"></param>
		/// <returns></returns>
		//*************************************************************
		public static string ToSimplified(string argSource)
		{
			// The output buffer is sized to the input length, one character per source character.
			string strRetVal = new string(' ', argSource.Length);
			LCMapString(LocaleSystemDefault, LcmapSimplifiedChinese, argSource, argSource.Length, strRetVal, argSource.Length);
			return (strRetVal);
		}
		
		//*************************************************************
		/// <summary>
		/// 字串簡轉繁
		/// </summary>
		/// <param name="argSource"></param>
		/// <returns></returns>
		//*************************************************************
		public static string ToTraditional(string argSource)
		{
			string strRetVal = new string(' ', argSource.Length);
			LCMapString(LocaleSystemDefault, LcmapTraditionalChinese, argSource, argSource.Length, strRetVal, argSource.Length);
			return (strRetVal);
		}

		//*************************************************************
		/// <summary>
		/// http網址表單Ｐｏｓｔ模式傳送
		/// </summary>
		/// <param name="strUrl"></param>
		/// <param name="Dict"></param>
		//*************************************************************
		public static void PostHttpWithParam(string strUrl, Dictionary<string, string> Dict)
		{
			// Sends the pairs as the body of a POST through WWW, each key and value URL-escaped
			// and joined as key=value with '&', with the bytes encoded by Encoding.Default.
			// Example: {a:"1", b:"2"} yields "a=1&b=2". Pair order follows dictionary enumeration.
			// A null or empty dictionary sends nothing.
			string strPostParam = string.Empty;

			if (Dict == null)
				return;

			if (Dict.Count == 0)
				return;

			foreach (KeyValuePair<string, string> kvp in Dict)
			{
				if (strPostParam != string.Empty)
				{
					strPostParam += "&";
				}
				strPostParam = strPostParam + (WWW.EscapeURL(kvp.Key) + "=" + WWW.EscapeURL(kvp.Value));
			}

			WWW loWWW = new WWW(strUrl, System.Text.Encoding.Default.GetBytes(strPostParam));
		}

		//*************************************************************
		/// <summary>
		/// 一個Byte 的 某Bit 位
		/// </summary>
		/// <param name="BitIdx"></param>
		/// <param name="SrcByte"></param>
		/// <returns></returns>
		//*************************************************************
		public static byte GetBitVal(byte BitIdx, byte SrcByte)
		{
			// Returns bit BitIdx of SrcByte, counted from 1 at the least significant bit. Example:
			// SrcByte 4 with BitIdx 3 gives 1. Indexes above 8 give 0.
			byte iRetVal = 0;
			if (BitIdx > 8)
			{
				return iRetVal;
			}
			return (byte)((SrcByte >> (BitIdx - 1)) % 2);
		}

		//*************************************************************
		/// <summary>
		/// 根據位元計數值計算出 該Byte與Bit位
		/// </summary>
		/// <param name="iBitNum"></param>
		/// <param name="iByteIdx"></param>
		/// <param name="byBitIdx"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool GetBitIdx(ushort iBitNum, ref Int32 iByteIdx, ref byte byBitIdx)
		{
			// Converts a 1-based bit number into a 1-based byte index and a 1-based bit index.
			// Example: bit 10 gives byte 2, bit 2, and bit 8 gives byte 1, bit 8. A bit number of
			// 0 returns false with both outputs zeroed.
			bool bRetVal = false;
			iByteIdx = 0;
			byBitIdx = 0;

			if (iBitNum <= 0)
				return bRetVal;

			iByteIdx = ((iBitNum - 1) / 8) + 1;
			byBitIdx = (byte)(((iBitNum - 1) % 8) + 1);
			bRetVal = true;
			return bRetVal;
		}

		//*************************************************************
		/// <summary>
		/// 修改某個byte的某bit位元
		/// </summary>
		/// <param name="byBitIdx"></param>
		/// <param name="byBitVal"></param>
		/// <param name="byDestbyte"></param>
		/// <returns></returns>
		//*************************************************************
		public static bool SetBitVal(byte byBitIdx, byte byBitVal, ref byte byDestbyte)
		{
			// Sets or clears bit byBitIdx, counted from 1 at the least significant bit, of
			// byDestbyte; any value above 1 counts as 1. Example: 0 with index 3 and value 1
			// becomes 4. Clearing ANDs with the inverted mask. An index of 0 or above 8 leaves the
			// byte unchanged.
			bool bRetVal = false;
			if (byBitIdx == 0 || byBitIdx > 8)
				return bRetVal;

			if (byBitVal > 1)
				byBitVal = 1;

			byte byBitPos = (byte)(1 << (byBitIdx - 1));

			if (byBitVal == 1)
				byDestbyte = (byte)(byDestbyte | byBitPos);
			else
				byDestbyte = (byte)(byDestbyte & (~byBitPos));

			return bRetVal;
		}
	}
}
