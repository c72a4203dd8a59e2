namespace Game.Type.Events
{
    /// <summary>
    /// 地图档中的图档定义.
    /// </summary>
    public static class FFile
    {
        /// <summary>
        /// 门的图种类 (与 CMap 的 m_DoorPoint 第 1, 2 格相同; 0 为没有图).
        /// </summary>
        public enum CMPIMG_ID : byte
        {
            IMAGEF = 1,     // 大图 120 x 234
            IMAGE12 = 2,    // 小图 40 x 78
        }
    }
}
