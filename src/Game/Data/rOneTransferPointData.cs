using System;

namespace Game.Data
{
    /// <summary>一個傳送點 (TransferPoint 表的一行)</summary>
    public struct rOneTransferPointData
    {
        /// <summary>
        /// CTransferPointData.GetData returns the all-zero default, with MapName null, for an
        /// out-of-range index.
        /// </summary>
        public byte OrderNum;       //傳送點序號 (送給伺服器)
        public UInt16 MarkID;       //造訪記錄 Mark
        public UInt16 SceneID;      //目的場景
        public String MapName;      //顯示地名
        public byte Region;         //所屬區域
        public int ShowMapX;        //顯示座標
        public int ShowMapY;
        public byte OpenToWho;      //開放對象 0 全部 2 非一般傳送道具 3 非高級傳送道具
        public byte TargetObjLv;    //目標木人樁等級
    }
}
