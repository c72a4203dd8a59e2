using UnityEngine;

namespace Game.Const
{
    /// <summary>
    /// 家具/房屋常數. 房屋大小 (CUtensilManage.HomeSceneSize) 為 1..3, 索引 0 不用.
    /// </summary>
    public static class gFurConst
    {
        // 各房屋大小可擺放的格子邊界: x 左, y 上, width 右, height 下 (都含邊界); 地板陣列為 45 x 52, 下緣 +1 的一列留給門口
        public static readonly Rect[] SizeKindToValidRect = new Rect[]
        {
            new Rect(0, 0, 0, 0),
            new Rect(29, 36, 44, 50),
            new Rect(22, 29, 44, 50),
            new Rect(15, 22, 44, 50),
        };

        // 同上的範圍, 以左上角與格數表示, 供 Rect.Overlaps 判斷某格是否在範圍內
        public static readonly Rect[] SizeKindToValidRect2 = new Rect[]
        {
            new Rect(0, 0, 0, 0),
            new Rect(29, 36, 16, 15),
            new Rect(22, 29, 23, 22),
            new Rect(15, 22, 30, 29),
        };

        // 帳篷圖名: CampArray 依帳篷種類 (CampKind), CampKindArray 依製作種類 (CampMake); 0 不用
        public static readonly int[] CampArray = { 0, 1, 2, 3 };
        public static readonly int[] CampKindArray = { 0, 11, 12, 13 };
    }
}
