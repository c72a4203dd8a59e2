/*
 * Extension methods that turn a string or byte array into an uppercase hexadecimal MD5 digest; the
 * string overload encodes the text as UTF-8 and hands the bytes to the byte-array overload.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// MD5 필터
/// </summary>
public static class TMD5 
{
	public static string ToMD5(this string iValue)
	{
		UTF8Encoding tUTF8 = new UTF8Encoding();
		byte[] rValueAy = tUTF8.GetBytes( iValue );

		return rValueAy.ToMD5();
	}
	
	
	public static string ToMD5(this byte[] iValueAy)
	{
		MD5CryptoServiceProvider tMD5CryptoService = new MD5CryptoServiceProvider();		
		byte[] rValueAy = tMD5CryptoService.ComputeHash( iValueAy );
	
		string rReturnValue = string.Empty;
		for( int i = 0 ; i < rValueAy.Length ; ++i )
		{
			// Each byte becomes two hex digits, so 0x0A gives "a", then "A", then "0A" after
			// padding.
			rReturnValue += System.Convert.ToString( rValueAy[ i ] , 16).ToUpper().PadLeft( 2, '0' );
		}
		
		return rReturnValue.PadLeft( 32, '0');
	}
}
