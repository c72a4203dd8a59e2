using System;
using System.Runtime.InteropServices;
/// <summary>가구설치정보</summary>
[StructLayout (LayoutKind.Sequential, Pack = 1)]
public struct rdRE_Furniture
{
	
	/// <summary>가구ID</summary>
 public ushort ID;
 
 	/// <summary> X 좌표 </summary>
 public Int32 X;
 
 	/// <summary> Y 좌표 </summary>
 public Int32 Y;
 
 	/// <summary> Z 좌표 </summary>
 public Int32 Z;
 
 	/// <summary> 방위 </summary>
 public Byte Direction;
 
 	/// <summary>상점인덱스</summary>
 public ushort VenderIdx;
 
 	/// <summary>컨텐츠인덱스(11)</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
 public ushort[] ContentIdxAry;
 
 	/// <summary>사용가능 횟수</summary>
 public Int32 CanUseNum;
 
 	/// <summary>이용 요금</summary>
 public Int32 UsePay;
 
 	/// <summary> 바닥 </summary>
 public Byte FloorIdx;
 
 	/// <summary> 이용 상태 </summary>
 public Byte UseStatus;
 
 	/// <summary> 내구도 </summary>
 public Byte Damage;
 
 	/// <summary>예비(7)</summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
 	public  string YuBe;



/// <summary>
/// Fills the content list before marshalling, because ByValArray needs exactly 11 elements; a null
/// array fails to marshal, a shorter one throws, and a longer one is cut to 11.
/// </summary>
public void initial () {
	// Replaces any existing list with 11 zero indexes.
	ContentIdxAry = new ushort[11];
}

}
