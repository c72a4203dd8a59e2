/*
 * Mirrors an item record in a packet byte for byte: Pack = 1 removes padding, so the field order
 * and types fix every offset, and any change moves all later fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Game.Type
{
    /// <summary>
    /// 一個道具的封包格式 (依位元組緊密排列, 以 Marshal 從封包轉出)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct rThingBuf
    {
        public ushort ID;
        public byte Quant;
        public byte Damage;
        public ushort MagicSparId;
        public double AvailTime;
        public byte BeatLv;
        public byte SaddleBeatLv;
        public ushort EnhanceLv;
        public byte Differ;
        public ushort Modeling;
        public ushort GetItemID;
        public int Durable;
        public ushort Firing;
    }
}
