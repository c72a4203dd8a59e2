/*
 * Static gateway that forwards string encoding, decoding, length and wrap-position calls to
 * GBig5Fun.Instance, but only after Load_LocalStringWordsTable has set the shared ready flag.
 * Before loading, or after Free_LocalStringWordsTable, each forwarding method returns an empty
 * string, null or zero instead. Two helpers move strings to and from UTF-16 bytes, carrying one
 * byte per char through CBaseConnect.ByteToChar and CharToByte.
 */
using System.Text;

using UnityEngine;

using System.Security;
using System.Security.Cryptography ;

namespace Game.Utility
{
public static class GTransWordsFunc
{
	/// <summary>
	/// Set only by Load_LocalStringWordsTable and cleared only by Free_LocalStringWordsTable; every
	/// forwarding method checks it before touching GBig5Fun.Instance.
	/// </summary>
	static bool FIsReady = false;
	public static void Load_LocalStringWordsTable()
	{
		GBig5Fun.Load_Big5Table();
		FIsReady = true;
	}
	public static void Free_LocalStringWordsTable()
	{
		GBig5Fun.DoFreeTable();
		FIsReady = false;
	}
	public static string ToLocalStr(string strSrc, bool bTranslationTraditional = false)
	{
		if (FIsReady)
		{
			// Translation runs before ToBig5Str, so the text written back through ref by
			// TryToTraditional is what gets encoded; null or empty input skips it.
			if (bTranslationTraditional
					&& !string.IsNullOrEmpty(strSrc))
			{
				//翻成繁體
				GBig5Fun.Instance.TryToTraditional(ref strSrc);
			}
			return GBig5Fun.Instance.ToBig5Str(strSrc);	
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Encoding.Unicode yields UTF-16 little-endian bytes, so each source char becomes two output
	/// chars; "A" gives bytes 0x41, 0x00.
	/// </summary>
	public static string Unicode_StrToChar(string strSrc)
	{
		string strDst = string.Empty;
		byte[] cs = System.Text.Encoding.Unicode.GetBytes(strSrc);
		for (int ii = 0; ii < cs.Length; ++ii)
		{
			strDst += Game.Connect.CBaseConnect.ByteToChar(cs[ii]);
		}
		return strDst;
	}
	/// <summary>
	/// Inverse of Unicode_StrToChar: each char maps to one byte, and each byte pair decodes back to
	/// one UTF-16 unit.
	/// </summary>
	public static string Unicode_CharToStr(string strSrc)
	{
		byte[] cs = new byte[strSrc.Length];
		for (int ii = 0; ii < strSrc.Length; ++ii)
		{
			cs[ii] = Game.Connect.CBaseConnect.CharToByte(strSrc[ii]);
		}
		return System.Text.Encoding.Unicode.GetString(cs);
	}
	/// <summary>
	/// Returns null, not an empty array, when the table is not loaded.
	/// </summary>
	public static byte[] ToBytes(this string strSrc)
	{
		if (FIsReady)
		{
			return GBig5Fun.Instance.GetBytes(strSrc);
		}
		return null;
	}
	public static string ToString(string strSrcLocalStr)
	{
		if (FIsReady)
		{
			return GBig5Fun.Instance.ToString(strSrcLocalStr);
		}
		return string.Empty;
	}

	public static int CalcWarpPos(string strLocalStr, int iMaxCharLen)
	{
		if (FIsReady)
		{
			return GBig5Fun.Instance.CalcWarpPos(strLocalStr, iMaxCharLen);
		}
		return 0;
	}

	public static string GetString(byte[] src, bool bTranslationSimplified = false)
	{
		if (FIsReady)
		{
			string strTextDefault = GBig5Fun.Instance.GetString(src);
			if (bTranslationSimplified
				&& !string.IsNullOrEmpty(strTextDefault))
			{
				strTextDefault = GBig5Fun.Instance.TryToSimplified(ref strTextDefault);
			}
			return strTextDefault;
		}
		return string.Empty;
	}

	public static string GetString(byte[] src, int iStartIndex, int iLen)
	{
		if (FIsReady)
		{
			return GBig5Fun.Instance.GetString(src, iStartIndex, iLen);
		}
		return string.Empty;
	}

	public static int GetLength (string str)
	{
		if (FIsReady)
		{
			return GBig5Fun.Instance.GetLength(str);
		}
		return 0;
	}
}}// end of NameSpace Game
