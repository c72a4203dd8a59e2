/*
 * Holds one set of formula coefficients from Formula.dat: an ID, three integer base values and a
 * run of float weights. The constructor fills every field in declaration order from the byte array
 * and advances iPos, so the field order here is the record layout. Inserting, removing or
 * reordering a field shifts every value after it.
 */
using System;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>
    /// 一組能力計算公式係數 (Formula.dat). 建構式依宣告順序讀入，讀取順序即檔案中一筆資料的位元組排列。
    /// aW1~aW20 為攻防等戰鬥數值係數，aW31 為升級經驗指數，aW32~aW39 為 HP/SP 係數。
    /// </summary>
    public struct COneFormulaData : IGameDataStruct
    {
        public UInt16 ID;
        /// <summary>
        /// aBaseHp, aBaseSp and aExtraExp are ints read before all the floats. Changing their type
        /// changes which ReadData overload runs and how far iPos moves.
        /// </summary>
        public int aBaseHp;
        public int aBaseSp;
        public int aExtraExp;
        public float aW1;
        public float aW2;
        public float aW3;
        public float aW4;
        public float aW5;
        public float aW6;
        public float aW7;
        public float aW8;
        public float aW9;
        public float aW10;
        public float aW11;
        public float aW12;
        public float aW13;
        public float aW14;
        public float aW15;
        public float aW16;
        public float aW17;
        public float aW18;
        public float aW19;
        public float aW20;
        /// <summary>
        /// No fields are declared or read between aW20 and aW31, so in the record aW31 comes
        /// straight after aW20.
        /// </summary>
        public float aW31;
        public float aW32;
        public float aW33;
        public float aW34;
        public float aW35;
        public float aW36;
        public float aW37;
        public float aW38;
        public float aW39;

        /// <summary>
        /// After the last read, iPos points just past aW39, at the start of whatever follows in the
        /// buffer.
        /// </summary>
        public COneFormulaData(byte[] aryBytes, ref int iPos)
        {
            gDataFunc.ReadData(aryBytes, ref iPos, out ID);
            gDataFunc.ReadData(aryBytes, ref iPos, out aBaseHp);
            gDataFunc.ReadData(aryBytes, ref iPos, out aBaseSp);
            gDataFunc.ReadData(aryBytes, ref iPos, out aExtraExp);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW1);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW2);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW3);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW4);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW5);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW6);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW7);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW8);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW9);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW10);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW11);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW12);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW13);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW14);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW15);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW16);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW17);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW18);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW19);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW20);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW31);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW32);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW33);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW34);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW35);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW36);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW37);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW38);
            gDataFunc.ReadData(aryBytes, ref iPos, out aW39);
        }

        /// <summary>
        /// Every field is a value type, so there is nothing to release here; the empty body only
        /// meets the IGameDataStruct member.
        /// </summary>
        public void LargeMemoryClear()
        {
        }
    }
}
