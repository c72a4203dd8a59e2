/*
 * Pet record read from a packet by Marshal; with Pack = 1 there is no padding, so each field's
 * offset is the sum of the sizes before it.
 */
using System.Runtime.InteropServices;
using Game.Type.Role;

namespace Game.Type
{
    /// <summary>
    /// 寵物資料的封包記錄 (依位元組緊密排列, 以 Marshal 從封包轉出).
    /// 名稱位於記錄第 3 位元組起的固定欄位, 讀取者另以長度取出後寫回 Name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct FNpcRdBuf
    {
        /// <summary>名稱欄位的位元組數</summary>
        public const int C_NameSize = 16;
        /// <summary>裝備格數 (0 ~ 6, 0 不使用)</summary>
        public const int C_EquipNum = 7;

        public ushort ID;
        public byte NameLen;
        /// <summary>
        /// Name occupies 16 bytes from offset 3, after ID (2 bytes) and NameLen (1).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = C_NameSize)]
        public string Name;
        public ushort ModelingID;
        public byte Lv;
        public byte Degree;
        public byte Faith;
        public int HP;
        public ushort SP;
        public ushort Con;
        public ushort Wis;
        /// <summary>
        /// Seven 19-byte rEquipBuf records, 133 bytes inline from offset 34.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = C_EquipNum)]
        public rEquipBuf[] Equip;
    }
}
