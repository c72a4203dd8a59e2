/*
 * Item data made of a bitmap index, a level, an added attribute, an added kind and a byte value.
 */
namespace Game.Type
{
    /// <summary>
    /// 道具资料
    /// </summary>
    public struct TSe_ItemData
    {
        public int BmpIndex;
        public byte LV;
        public byte Add_Attrib;
        public byte Add_Kind;
        public byte Value;
    }
}
