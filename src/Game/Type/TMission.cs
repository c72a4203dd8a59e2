/*
 * Holds one mission entry as an ID and a one-byte count; ModifyQuantity clamps every change into
 * 0..255 instead of letting the byte wrap.
 */
namespace Game.Type
{
    /// <summary>
    /// 玩家身上的一筆任務: 任務編號與數量 (0 ~ 255)
    /// </summary>
    public struct TMission
    {
        public ushort ID;
        public byte Quantity;

        public TMission(ushort wID, byte byQuantity)
        {
            ID = wID;
            Quantity = byQuantity;
        }

        public void Clear()
        {
            ID = 0;
            Quantity = 0;
        }

        public void SetID(int iID)
        {
            // The cast keeps only the low 16 bits, so 65537 becomes 1.
            ID = (ushort)iID;
        }

        /// <summary>
        /// 數量增減 iVal (限制在 0 ~ 255). bByEvent 表示是否由劇本事件觸發.
        /// </summary>
        public void ModifyQuantity(int iVal, bool bByEvent = true)
        {
            // Summed as int so nothing wraps before the clamp: Quantity 250 plus 10 gives 260,
            // stored as 255; 3 minus 5 gives -2, stored as 0.
            int iNew = Quantity + iVal;
            if (iNew < 0)
            {
                iNew = 0;
            }
            else if (iNew > byte.MaxValue)
            {
                iNew = byte.MaxValue;
            }
            Quantity = (byte)iNew;
        }
    }
}
