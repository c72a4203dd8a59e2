/*
 * Tracks, for the local player, how far each of five abilities has been raised by upgrade items,
 * and checks a use request locally before sending it. UseAbilityUpgradeItem validates the item
 * grid, fight state and cap and sends message 184. The server's replies come in through
 * RevPacketFromGS, which either overwrites stored values or shows a notice. The table is read by
 * GetAbilityValue and the random pick, and cleared on logout.
 */
using System;
using System.Collections.Generic;
using Game.Connect;
using Game.Data;
using Game.Type;

/// <summary>
/// 主角升级属性管理类
/// </summary>
public class CUpgradeAbilityManage : CBaseManage
{
    public const byte C_AbilityKind = 5;//能力值种类数量
    public const byte C_MaxAbilityValue = 200;//能力值最大值
    private readonly string C_UseItemSound = "wav0150";//使用道具音效的音效名

    /// <summary>
    /// Indexed by ability kind 1 to C_AbilityKind; SetAbilityValue never writes entry 0 and
    /// GetAbilityValue never reads it.
    /// </summary>
    private byte[] m_AbilityUpgradeList = new byte[C_AbilityKind + 1];//升级道具增加的属性列表

    /// <summary>
    /// 构造函数
    /// </summary>
    public CUpgradeAbilityManage()
    {
    }

    public override void ResetOnLogout()
    {
        ClearAbilityUpgradeList();
    }

    /// <summary>
    /// 清空升级道具增加的属性列表
    /// </summary>
    private void ClearAbilityUpgradeList()
    {
        for (int i = 0; i < m_AbilityUpgradeList.Length; i++)
        {
            m_AbilityUpgradeList[i] = 0;
        }
    }

    /// <summary>
    /// 检查能力类型是否有效
    /// </summary>
    /// <param name="eAbilityKind">能力值的类型值</param>
    /// <returns>方法执行结果： true 有效； false 无效</returns>
    private bool CheckeAbilityKind(E_AbilityKind eAbilityKind)
    {
        // Valid kinds are 1 to 5; e.g. 0 or 6 gives false.
        bool bRes = false;

        if ((byte)eAbilityKind == 0) { return bRes; }
        if ((byte)eAbilityKind > C_AbilityKind) { return bRes; }

        return true;
    }

    /// <summary>
    /// 随机一个能力类型
    /// </summary>
    /// <returns>能力类型</returns>
    private E_AbilityKind DoRandomAbilityKind()
    {
        E_AbilityKind eResKind = E_AbilityKind.E_AbilityKind_None;
        byte byVal = 0;
        int i32Ran = 0;
        List<E_AbilityKind> l_AbilityKind = new List<E_AbilityKind>();
        l_AbilityKind.Clear();

        // Collects every kind whose stored value is below C_MaxAbilityValue. E.g. with ATK at 200
        // and the rest lower, one of the other four is picked with equal chance, since
        // Random.Range with int bounds excludes the upper bound. If all five are at the cap,
        // E_AbilityKind_None is returned.
        for (int i = 1; i <= C_AbilityKind; i++)
        {
            byVal = GetAbilityValue((E_AbilityKind)i);
            if (byVal < C_MaxAbilityValue)
            {
                l_AbilityKind.Add((E_AbilityKind)i);
            }
        }

        if (l_AbilityKind.Count > 0)
        {
            i32Ran = UnityEngine.Random.Range(0, l_AbilityKind.Count);
            eResKind = l_AbilityKind[i32Ran];
        }

        l_AbilityKind = null;

        return eResKind;
    }

    /// <summary>
    /// 获取指定属性的可增加值
    /// </summary>
    /// <param name="eAbilityKind">指定属性的类型值</param>
    /// <returns>可增加值</returns>
    public byte GetAbilityValue(E_AbilityKind eAbilityKind)
    {
        byte byRes = 0;

        // An invalid kind reads as 0 instead of indexing the array.
        if (!CheckeAbilityKind(eAbilityKind)) { return byRes; }//检查属性类型值是否有效

        return m_AbilityUpgradeList[(byte)eAbilityKind];
    }

    /// <summary>
    /// 使用道具，道具是属性提升类型
    /// </summary>
    public void UseAbilityUpgradeItem(byte byThingGridIdx)
    {
        ushort shItemID = 0;
        byte byQuant = 0;
        byte byAbilityVal = 0;
        E_AbilityKind eAbilityKind = E_AbilityKind.E_AbilityKind_None;

        Cplayer iv_player = WL.InGamePlayer;
        if (iv_player == null)
        {
            return;
        }

        // Use is refused while the item form's currentPlayer is above 0.
        if ((Game.Logic.UIHandle.UI_ItemForm != null) && Game.Logic.UIHandle.UI_ItemForm.currentPlayer > 0) {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("不适用此道具", 1f);
            return;
        }

        // Only grid indexes 1 to 50 are accepted.
        if (byThingGridIdx == 0) { return; }
        if (byThingGridIdx > 50) { return; }

        if (WL.GameManager == null) { return; }
        if (WL.GameManager.ThingManage == null) { return; }
        // A nonzero lock result stops the use without a message; ThingIsIdle then gives the
        // visible locked notice.
        if (WL.GameManager.ThingManage.IsClientLockCheck(byThingGridIdx, true, 0) != 0)
        { return; }//物品是否被锁定
        if (!WL.GameManager.ThingManage.ThingIsIdle(byThingGridIdx))
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 1f);
            return;
        }//物品是否被锁定

        if (WL.IsFighting)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("战斗中不可使用", 1f);
            return;
        }

        shItemID = iv_player.Thing[byThingGridIdx].ID;
        byQuant = iv_player.Thing[byThingGridIdx].Quant;
        if (shItemID == 0) { return; }
        if (byQuant == 0) { return; }
        if (!DataMgrs.ItemData.IsAbilityUpgradeItem(shItemID)) { return; }

        eAbilityKind = DataMgrs.ItemData.GetAbilityKind(shItemID);
        // For random items the pick only tells whether any ability is still below the cap; the
        // request carries just the grid index, not the picked kind.
        if (eAbilityKind == E_AbilityKind.E_AbilityKind_Random)//是随机属性的道具
        {
            eAbilityKind = DoRandomAbilityKind();
            if ((int)eAbilityKind == 0)//如果随机的属性值没有了，则所有属性都全了
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("全部能力已提升到上限，无法使用", 1f);
                return;
            }
        }

        if (!CheckeAbilityKind(eAbilityKind)) { return; }

        string strName = DataMgrs.ItemData.GetName(shItemID);
        byAbilityVal = GetAbilityValue(eAbilityKind);
        // A stored value of 200 or more blocks the use; values here come only from server packets
        // and are not raised locally.
        if (byAbilityVal >= C_MaxAbilityValue)//如果大于200，则无法叠加
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(String.Format("{0:G}已达使用最大上限，无法使用", strName), 1f);
            return;
        }

        string strThingGridIdx = CBaseConnect.ByteToChar(byThingGridIdx);
        // Sent only after every check passes; the sound plays as soon as the request is sent,
        // before any reply.
        WL.GameManager.FConnect.SedMessage(184, (byte)E_UseAbilityUpgradeItem.E_UseItem, strThingGridIdx);
        WL.PlaySEB(C_UseItemSound);
    }

    /// <summary>
    /// 收到GS发送的升级道具的指令
    /// </summary>
    /// <param name="strPacket">数据包</param>
    /// <param name="iPos">读取位置点</param>
    public void RevPacketFromGS(string strPacket, int iPos)
    {
        // The passed position is replaced by 0, so the indicator byte is always read from the
        // start of the packet and the chosen handler continues right after it.
        iPos = 0;
        E_UseAbilityUpgradeItem eIndicateType = (E_UseAbilityUpgradeItem)(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0));

        switch (eIndicateType)
        {
            case E_UseAbilityUpgradeItem.E_RevAbilityVal://收到角色属性增加量
                RevAbilityValue(strPacket, ref iPos);
                break;
            case E_UseAbilityUpgradeItem.E_RevMsg://收到属性提升了的通知
                RevMsg(strPacket, ref iPos);
                break;
        }
    }

    /// <summary>
    /// 收到角色属性增加量
    /// </summary>
    /// <param name="strPacket">数据包</param>
    /// <param name="iPos">读取位置点</param>
    private void RevAbilityValue(string strPacket, ref int iPos)
    {
        E_AbilityKind eAbilityKind = E_AbilityKind.E_AbilityKind_None;
        byte byAbilityVal = 0;

        // Reads kind/value byte pairs until the packet ends. Each pair overwrites the stored value
        // rather than adding to it, and pairs with an invalid kind are dropped by SetAbilityValue.
        while (iPos < strPacket.Length)
        {
            eAbilityKind = (E_AbilityKind)(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0));
            byAbilityVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);

            SetAbilityValue(eAbilityKind, byAbilityVal);
        }
    }

    /// <summary>
    /// 收到属性提升了的通知
    /// </summary>
    /// <param name="strPacket">数据包</param>
    /// <param name="iPos">读取位置点</param>
    private void RevMsg(string strPacket, ref int iPos)
    {
        // Kind and new value are read first; a kind outside the five cases shows nothing.
        E_AbilityKind eAbilityKind = (E_AbilityKind)(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0));
        byte byNewAbilityVal = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        string strFormatMsg = string.Empty;
        switch (eAbilityKind)
        {
            case E_AbilityKind.E_AbilityKind_ATK:
                strFormatMsg = "ATK提升{0:D}";
                break;
            case E_AbilityKind.E_AbilityKind_DEF:
                strFormatMsg = "DEF提升{0:D}";
                break;
            case E_AbilityKind.E_AbilityKind_MATK:
                strFormatMsg = "MATK提升{0:D}";
                break;
            case E_AbilityKind.E_AbilityKind_MDEF:
                strFormatMsg = "MDEF提升{0:D}";
                break;
            case E_AbilityKind.E_AbilityKind_SPD:
                strFormatMsg = "SPD提升{0:D}";
                break;
            default:
                return;
        }

        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(String.Format(strFormatMsg, byNewAbilityVal), 1f);
    }

    /// <summary>
    /// 设置指定的属性的增加值
    /// </summary>
    /// <param name="eAbilityKind">指定的属性类型值</param>
    /// <param name="byVal">增加值</param>
    private void SetAbilityValue(E_AbilityKind eAbilityKind, byte byVal)
    {
        if (!CheckeAbilityKind(eAbilityKind)) { return; }//检查属性类型值是否有效

        m_AbilityUpgradeList[(byte)eAbilityKind] = byVal;
    }
}
