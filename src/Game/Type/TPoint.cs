/*
 * Integer point that doubles as a width and height, with preset item sizes and value equality; one
 * constructor reads the two ints straight from a data byte array.
 */
using Game.Utility.Data;

namespace Game.Type
{
    /// <summary>
    /// 整數座標點 (x, y), 亦作為寬高 (W, H) 使用.
    /// 資料檔中一筆為兩個 4 位元組整數.
    /// </summary>
    public struct TPoint
    {
        public int x;
        public int y;

        public static readonly TPoint zero = new TPoint(0, 0);
        /// <summary>寬1格 高2格的道具</summary>
        public static readonly TPoint _1X2 = new TPoint(1, 2);
        /// <summary>寬2格 高1格的道具</summary>
        public static readonly TPoint _2X1 = new TPoint(2, 1);
        /// <summary>寬2格 高2格的道具</summary>
        public static readonly TPoint _2X2 = new TPoint(2, 2);

        public TPoint(int iX, int iY)
        {
            x = iX;
            y = iY;
        }

        public TPoint(float fX, float fY)
        {
            // The casts truncate toward zero: 2.9f gives 2 and -1.5f gives -1.
            x = (int)fX;
            y = (int)fY;
        }

        /// <summary>
        /// 由資料檔讀出 X, Y 兩個整數
        /// </summary>
        public TPoint(byte[] aryDataBytes, ref int iReadPos)
        {
            // x is read before y, matching the record layout; iReadPos is passed by reference, so
            // the caller goes on from where these two reads leave it.
            gDataFunc.ReadData(aryDataBytes, ref iReadPos, out x);
            gDataFunc.ReadData(aryDataBytes, ref iReadPos, out y);
        }

        /// <summary>
        /// W and H are aliases of x and y, so setting W also changes X.
        /// </summary>
        public int X { get { return x; } set { x = value; } }
        public int Y { get { return y; } set { y = value; } }
        public int W { get { return x; } set { x = value; } }
        public int H { get { return y; } set { y = value; } }

        public static bool operator ==(TPoint a, TPoint b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(TPoint a, TPoint b)
        {
            return !(a == b);
        }

        /// <summary>
        /// A null or any non-TPoint object compares unequal; otherwise the result comes from ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TPoint && this == (TPoint)obj;
        }

        public override int GetHashCode()
        {
            // Mixes both fields so that swapped points hash differently: (1,2) gives 397^2 = 399,
            // while (2,1) gives 794^1 = 795.
            return (x * 397) ^ y;
        }

        public override string ToString()
        {
            return "(" + x.ToString() + ", " + y.ToString() + ")";
        }
    }
}
