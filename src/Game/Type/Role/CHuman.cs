/*
 * Holds the identity and appearance fields (name, kind, ID, sex, database source, palette) that
 * derived role classes fill in.
 */
namespace Game.Type.Role
{
    using Game.Type;
    using System;

    public abstract class CHuman : CBaseClientObj
    {
        public bool Used;
        public string Name = string.Empty;
        public E_HumKind Hum_Kind;
        public int ID;
        public byte Sex;
        public ushort FromDBID;
        public rPallet Pallet;

        protected CHuman()
        {
        }
    }
}
