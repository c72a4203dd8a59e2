/*
 * Drives the client side of item forging and enhancing. DoReinforce sends a beat request built
 * from the smithing form's tool and item slots, and the Rev handlers write the server's new level
 * into the player's item, show a message and refresh any open forms. IsSendBeat blocks a second
 * beat request until a beat result handler resets it.
 */
using UnityEngine;
using Game.Data;
using Game.Connect;
using Game.Logic;
using Game.Utility;

public class CSmithingManager : MonoBehaviour
{
    /// <summary>
    /// True from a sent beat request until RevReinForceFail or RevReinForceSuccess resets it; the
    /// enhance handlers leave it alone.
    /// </summary>
    public bool IsSendBeat;

    public void DoReinforce()
    {
        if (IsSendBeat)
            return;
        if (UIHandle.SmithingForm != null)
        {
            // Index 0 means no slot is chosen, so nothing is sent unless both the item and the
            // tool are set.
            if (UIHandle.SmithingForm.TempSmithingItemIdx == 0 || UIHandle.SmithingForm.ToolIdx == 0)
                return;

            // The payload is two characters, tool slot first and then item slot, each encoded with
            // ByteToChar.
            WL.GameManager.FConnect.SedMessage((byte)EGameProcessID.EGPID_ITEM, (byte)EGMTItemID.EGM_ItemBeat, 
                                                CBaseConnect.ByteToChar((byte)UIHandle.SmithingForm.ToolIdx) + CBaseConnect.ByteToChar(UIHandle.SmithingForm.TempSmithingItemIdx));
            IsSendBeat = true;
            UIHandle.SmithingForm.Disappear();
        }
    }

    public void RevReinForceFail()
    {
        UIHandle.AC_shortMsgForm.showMsg("锻造失败", 3.0f);
        ResetReainForceState();
    }

    public void RevReinForceSuccess(string strPacket, ref int iPos)
    {
        byte idx = 0;
        byte newLv = 0;
        byte oldLv = 0;

        string mItemName = string.Empty;

        idx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        newLv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // The old level is read before it is overwritten so the two can be compared; a reply whose
        // level is not higher is reported as a failure.
        oldLv = WL.InGamePlayer.Thing[idx].BeatLv;
        WL.InGamePlayer.Thing[idx].BeatLv = newLv;
        mItemName = DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID);

        if (newLv > oldLv)
        {
            UIHandle.AC_shortMsgForm.showMsg("[" + mItemName + "]锻造成功", 3.0f);
            WL.PlaySEB("SEB0300");
        }
        else {
            UIHandle.AC_shortMsgForm.showMsg("[" + mItemName + "]锻造失败", 3.0f);
            WL.PlaySEB("wav1607");
        }

        ResetReainForceState();

        if (UIHandle.UI_ShopForm != null)
        {
            // 刷新背包
            UIHandle.UI_ShopForm.SetItemFormContents();
            UIHandle.UI_ShopForm.RefreshSmith();
        }
    }

    public void ResetReainForceState()
    {
        IsSendBeat = false;
    }

    public void RevEnhaceSuccess(string strPacket, ref int iPos)
    {
        byte idx = 0;
        ushort newLv = 0;
        ushort oldLv = 0;

        string mItemName = string.Empty;

        idx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        newLv = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

        oldLv = WL.InGamePlayer.Thing[idx].EnhanceLv;
        WL.InGamePlayer.Thing[idx].EnhanceLv = newLv;
        mItemName = DataMgrs.ItemData.GetName(WL.InGamePlayer.Thing[idx].ID);

        if (newLv > oldLv)
        {
            // A higher raw value shows the message, light and sound only when GetEnhanceLevel also
            // rises, so a rise within the same level passes silently; a value that does not rise
            // shows the failure message.
            if (gGameRuleFunc.GetEnhanceLevel(newLv) > gGameRuleFunc.GetEnhanceLevel(oldLv))
            {
                UIHandle.AC_shortMsgForm.showMsg("[" + mItemName + "]的数值提升了", 3.0f);
                if (UIHandle.UI_EquipStrong != null)
                {
                    UIHandle.UI_EquipStrong.ShowEnhanceLight();
                }
                WL.PlaySEB("SEB0300");
            }
        }
        else
        {
            UIHandle.AC_shortMsgForm.showMsg("[" + mItemName + "]强化失败", 3.0f);
            WL.PlaySEB("wav1607");
        }

        // UI_EquipStrong is told about every enhance result, whether it succeeded or not.
        if (UIHandle.UI_EquipStrong != null)
        {
            UIHandle.UI_EquipStrong.RevEnhanceResult();
        }
    }

    public void RevEnhaceFail()
    {
        // Uses the same forge failure text as RevReinForceFail but does not touch IsSendBeat.
        UIHandle.AC_shortMsgForm.showMsg("锻造失败", 3.0f);

        if (UIHandle.UI_EquipStrong != null)
        {
            UIHandle.UI_EquipStrong.RevEnhanceResult();
        }
    }
}
