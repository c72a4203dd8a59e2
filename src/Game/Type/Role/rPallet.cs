/*
 * Stores three colour codes, A, B and C, for each of twelve body and equipment parts as plain byte
 * fields, thirty-six in all. The constructor fills every one with a single value. The _Orna1Color
 * properties read and write the same bytes as the Orna1 fields, so a change through either is seen
 * by both.
 */
namespace Game.Type.Role
{
    /// <summary>
    /// 角色各部位的調色盤. 每個部位三個色碼 A, B, C (各為一位數 0 ~ 9).
    /// </summary>
    public struct rPallet
    {
        /// <summary>
        /// The fields are not assigned by default, so a pallet built without the constructor starts
        /// with every code at zero.
        /// </summary>
        public byte HatColorA, HatColorB, HatColorC;
        public byte HairColorA, HairColorB, HairColorC;
        public byte DermaColorA, DermaColorB, DermaColorC;
        public byte ClothesColorA, ClothesColorB, ClothesColorC;
        public byte Orna1ColorA, Orna1ColorB, Orna1ColorC;
        public byte Orna2ColorA, Orna2ColorB, Orna2ColorC;
        public byte Orna3ColorA, Orna3ColorB, Orna3ColorC;
        public byte Orna4ColorA, Orna4ColorB, Orna4ColorC;
        public byte ShoeColorA, ShoeColorB, ShoeColorC;
        public byte WeaponBaseColorA, WeaponBaseColorB, WeaponBaseColorC;
        public byte WeaponOrna1ColorA, WeaponOrna1ColorB, WeaponOrna1ColorC;
        public byte HandRingColorA, HandRingColorB, HandRingColorC;

        /// <summary>
        /// 所有部位的三個色碼都設為 byColor (例 4 為預設色)
        /// </summary>
        public rPallet(byte byColor)
        {
            // A struct constructor must assign every field, so each of the twelve parts is set
            // here, three codes at a time.
            HatColorA = HatColorB = HatColorC = byColor;
            HairColorA = HairColorB = HairColorC = byColor;
            DermaColorA = DermaColorB = DermaColorC = byColor;
            ClothesColorA = ClothesColorB = ClothesColorC = byColor;
            Orna1ColorA = Orna1ColorB = Orna1ColorC = byColor;
            Orna2ColorA = Orna2ColorB = Orna2ColorC = byColor;
            Orna3ColorA = Orna3ColorB = Orna3ColorC = byColor;
            Orna4ColorA = Orna4ColorB = Orna4ColorC = byColor;
            ShoeColorA = ShoeColorB = ShoeColorC = byColor;
            WeaponBaseColorA = WeaponBaseColorB = WeaponBaseColorC = byColor;
            WeaponOrna1ColorA = WeaponOrna1ColorB = WeaponOrna1ColorC = byColor;
            HandRingColorA = HandRingColorB = HandRingColorC = byColor;
        }

        /// <summary>介面換色用的裝飾1色碼 (同 Orna1)</summary>
        public byte _Orna1ColorA { get { return Orna1ColorA; } set { Orna1ColorA = value; } }
        /// <summary>
        /// rPallet is a struct, so setting these through a copy, such as a value returned by a
        /// property, changes only that copy.
        /// </summary>
        public byte _Orna1ColorB { get { return Orna1ColorB; } set { Orna1ColorB = value; } }
        public byte _Orna1ColorC { get { return Orna1ColorC; } set { Orna1ColorC = value; } }
    }
}
