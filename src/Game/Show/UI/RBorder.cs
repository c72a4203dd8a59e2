/*
 * Value type holding the four border widths of a nine-slice image, with sums for the horizontal
 * and vertical borders and equality that compares all four fields.
 */
namespace Game.Show.UI
{
    /// <summary>
    /// 九宮格圖的邊框寬度(上下左右), 用來在調整背景大小時保留邊框
    /// </summary>
    public struct RBorder
    {
        public int borderTop;
        public int borderBottom;
        public int borderLeft;
        public int borderRight;

        /// <summary>
        /// All four widths are 0, for images that have no border to keep.
        /// </summary>
        public static readonly RBorder zero = new RBorder(0, 0, 0, 0);

        public RBorder(int iTop, int iBottom, int iLeft, int iRight)
        {
            borderTop = iTop;
            borderBottom = iBottom;
            borderLeft = iLeft;
            borderRight = iRight;
        }

        /// <summary>
        /// 左右邊框合計
        /// </summary>
        public int borderWidth { get { return borderLeft + borderRight; } }

        /// <summary>
        /// 上下邊框合計
        /// </summary>
        public int borderHeight { get { return borderTop + borderBottom; } }

        public static bool operator ==(RBorder a, RBorder b)
        {
            return a.borderTop == b.borderTop && a.borderBottom == b.borderBottom && a.borderLeft == b.borderLeft && a.borderRight == b.borderRight;
        }

        public static bool operator !=(RBorder a, RBorder b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Only boxed RBorder values can be equal; any other object type returns false.
            return obj is RBorder && this == (RBorder)obj;
        }

        public override int GetHashCode()
        {
            // Each field is shifted into its own byte position before XOR; for (1,2,3,4) this
            // gives 1 ^ 512 ^ 196608 ^ 67108864 = 67305985. Values over 255 or negative values
            // overlap other bytes, but equal borders still hash the same.
            return borderTop ^ (borderBottom << 8) ^ (borderLeft << 16) ^ (borderRight << 24);
        }
    }
}
