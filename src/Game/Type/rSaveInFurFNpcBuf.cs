/*
 * Records one pet resting in a piece of furniture; initial zeroes both indexes and replaces the
 * pet data with a new FNpcRdBuf.
 */
namespace Game.Type
{
    /// <summary>
    /// 放在家具 (床鋪) 裡休息的一隻寵物: 家具索引, 在該家具中的位置與寵物資料
    /// </summary>
    public struct rSaveInFurFNpcBuf
    {
        public ushort FurIdx;
        public byte FurFnpcIdx;
        public FNpcRdBuf saveFNpcData;

        public void initial()
        {
            FurIdx = 0;
            FurFnpcIdx = 0;
            saveFNpcData = new FNpcRdBuf();
        }
    }
}
