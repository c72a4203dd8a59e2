/*
 * Packed 19-byte equipment record: with Pack = 1 the fields sit back to back, e.g. AvailTime at
 * offset 7 and Modeling at 17.
 */
using System;
using System.Runtime.InteropServices;

namespace Game.Type.Role
{
    /// <summary>
    /// 一件裝備的封包格式 (依位元組緊密排列, 以 Marshal 從封包轉出)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct rEquipBuf
    {
        public ushort ID;
        public byte Damage;
        public byte Element;
        public byte ElementValue;
        public ushort MagicSparId;
        public double AvailTime;
        public byte BeatLv;
        public byte Differ;
        public ushort Modeling;
    }
}
