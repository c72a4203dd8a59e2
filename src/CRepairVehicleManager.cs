/// <summary>
/// Tracks a vehicle repair by the bag slot of the item being repaired and reacts to server
/// sub-commands: 0x00 opens the repair form, 0x01 marks the selected slot locked, 0x02 stores the
/// new durability and reports success, and 0x03 and 0x04 show failure messages. After 0x02 to 0x04,
/// ClearSetting undoes the slot's selection and lock marks, and the repair form, if visible, clears
/// its item. The slot index is set from outside before the server answers.
/// </summary>
public class CRepairVehicleManager : CBaseManage
{
    private const string C_SuccessSound = "wav0152";

    private byte m_byRepairItemIdx;
    private bool m_IsSendFix;

    public byte mbyRepairItemIdx
    {
        get { return m_byRepairItemIdx; }
        set { m_byRepairItemIdx = value; }
    }

    public bool mIsSendFix
    {
        get { return m_IsSendFix; }
        set { m_IsSendFix = value; }
    }

    /// <summary>
    /// Resets only the slot index; mIsSendFix and the slot's UI marks are left as they are.
    /// </summary>
    public void Clear()
    {
        mbyRepairItemIdx = 0;
    }

    /// <summary>
    /// Resets mIsSendFix, then for a nonzero slot drops only selection kind 7 and lock kind 3, the
    /// kinds this repair flow uses, leaving other kinds untouched; the slot index itself is kept.
    /// </summary>
    private void ClearSetting()
    {
        mIsSendFix = false;

        if (mbyRepairItemIdx == 0)
        {
            return;
        }

        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].SelectedKind == 7)
        {
            Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].SelectedKind = 0;
        }

        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].isLockKind == 3)
        {
            Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].isLockKind = 0;
        }
    }

    public override void ResetOnLogout()
    {
        Clear();
    }

    public void RevServerPacket(string strPacket, ref int iPos)
    {
        int iDur = 0;

        byte bySubCmd = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (bySubCmd)
        {
            case 0x00:
                if (Game.Logic.UIHandle.RepairVehicleForm != null)
                {
                    if (Game.Logic.UIHandle.RepairVehicleForm.GetVisible() == false)
                    {
                        Game.Logic.UIHandle.RepairVehicleForm.Appear();
                    }
                }

                break;

            case 0x01:
                // Locks the slot with lock kind 3 only when it is selected with kind 7 and not
                // already locked by another kind.
                if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].SelectedKind == 7 &&
                    Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].isLockKind == 0)
                {
                    Game.Logic.UIHandle.UI_ItemForm.ItemImage[mbyRepairItemIdx].isLockKind = 3;
                }
                break;

            case 0x02:
                // The durability int is read before the player null check, so the packet position
                // advances even when no player exists.
                iDur = Game.Connect.CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                if (WL.InGamePlayer != null)
                {
                    WL.InGamePlayer.Thing[mbyRepairItemIdx].Durable = iDur;
                }
                
                WL.PlaySEB(C_SuccessSound);
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("修复交通工具成功", 1.0f);
                ClearSetting();
                if (Game.Logic.UIHandle.RepairVehicleForm != null)
                {
                    if (Game.Logic.UIHandle.RepairVehicleForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.RepairVehicleForm.ClearItem();
                    }
                }
                
                break;

            case 0x03:
                ClearSetting();
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("修复交通工具失败", 1.0f);
                if (Game.Logic.UIHandle.RepairVehicleForm != null)
                {
                    if (Game.Logic.UIHandle.RepairVehicleForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.RepairVehicleForm.ClearItem();
                    }
                }
                
                break;

            case 0x04:
                ClearSetting();
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("拥有绿钻不足", 1.0f);
                if (Game.Logic.UIHandle.RepairVehicleForm != null)
                {
                    if (Game.Logic.UIHandle.RepairVehicleForm.GetVisible() == true)
                    {
                        Game.Logic.UIHandle.RepairVehicleForm.ClearItem();
                    }
                }
                
                break;

        }

    }
}
