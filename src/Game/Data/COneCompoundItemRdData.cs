/*
 * Holds one compound recipe from Compound2.dat. The constructor reads the fixed header fields,
 * then all five material slots whatever StuffNum says, so every record takes the same number of
 * bytes.
 */
using System;
using Game.Utility.Data;

namespace Game.Data
{
    /// <summary>合成材料: 道具ID 與數量</summary>
    public struct ROneCompoundStuff
    {
        public UInt16 StuffId;
        public UInt16 Num;
    }

    /// <summary>
    /// 一筆合成配方 (Compound2.dat). 建構式依宣告順序讀入，讀取順序即檔案中一筆資料的位元組排列。
    /// StuffAry 以 1 起算 (StuffAry[0] 不用)，有效筆數為 StuffNum。
    /// </summary>
    public struct COneCompoundItemRdData : IGameDataStruct
    {
        public const int C_MaxStuff = 5;

        public UInt16 ID;               //配方流水號
        public UInt16 ItemId;           //製成品
        public UInt16 DesignId;         //設計圖(圖鑑)道具
        public UInt16 BluePrint;        //需持有的藍圖道具 0 不需
        public UInt16 MachineId;        //製作機台(家具)道具
        public UInt16 Timez;            //製作時間(分)
        public byte MakeNum;            //一次製成數量
        public byte StuffNum;           //材料數
        public ROneCompoundStuff[] StuffAry;

        /// <summary>
        /// Fields are read in declaration order, and iPos moves past each one, ending at the next
        /// record.
        /// </summary>
        public COneCompoundItemRdData(byte[] aryBytes, ref int iPos)
        {
            gDataFunc.ReadData(aryBytes, ref iPos, out ID);
            gDataFunc.ReadData(aryBytes, ref iPos, out ItemId);
            gDataFunc.ReadData(aryBytes, ref iPos, out DesignId);
            gDataFunc.ReadData(aryBytes, ref iPos, out BluePrint);
            gDataFunc.ReadData(aryBytes, ref iPos, out MachineId);
            gDataFunc.ReadData(aryBytes, ref iPos, out Timez);
            gDataFunc.ReadData(aryBytes, ref iPos, out MakeNum);
            gDataFunc.ReadData(aryBytes, ref iPos, out StuffNum);
            StuffAry = new ROneCompoundStuff[C_MaxStuff + 1];
            // All C_MaxStuff slots are read even when StuffNum is smaller, which keeps iPos
            // aligned to the next record.
            for (int i = 1; i <= C_MaxStuff; i++)
            {
                gDataFunc.ReadData(aryBytes, ref iPos, out StuffAry[i].StuffId);
                gDataFunc.ReadData(aryBytes, ref iPos, out StuffAry[i].Num);
            }
            // Clamped after reading so that loops over 1..StuffNum stay inside StuffAry. For
            // example, StuffNum 7 becomes 5.
            if (StuffNum > C_MaxStuff)
                StuffNum = C_MaxStuff;
        }

        public void LargeMemoryClear()
        {
            // Only the array is released; the scalar fields can still be read after clearing.
            StuffAry = null;
        }
    }
}
