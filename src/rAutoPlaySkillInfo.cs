/*
 * Stores one auto-battle action as kind, ID and target, saved as three numeric fields, each
 * followed by C_SaveSplit, and read back in the same order.
 */
using System;
using Game.Type;

/// <summary>自動戰鬥設定中的一項動作: 技能或道具 ID 與施放對象</summary>
public struct rAutoPlaySkillInfo
{
    public E_IDKind EIDKind;    //技能或道具
    public UInt16 ID;
    public E_ToWho EToWho;      //施放對象

    public void Init()
    {
        EIDKind = E_IDKind.None;
        ID = 0;
        EToWho = default(E_ToWho);
    }

    /// <summary>存檔字串: 種類, ID, 對象，每項後接 CAutoPlayManager.C_SaveSplit</summary>
    public string ToSaveStyle()
    {
        return ((Byte)EIDKind).ToString() + CAutoPlayManager.C_SaveSplit
            + ID.ToString() + CAutoPlayManager.C_SaveSplit
            + ((Byte)EToWho).ToString() + CAutoPlayManager.C_SaveSplit;
    }

    /// <summary>依 ToSaveStyle 的順序由存檔字串讀回，並由 strSave 移除已讀部分</summary>
    public void CopyFrom(ref string strSave)
    {
        // Each call removes one field from the front of strSave, so kind, ID and target must be
        // read in the order they were written; the enums go through Byte, as when they were saved.
        EIDKind = (E_IDKind)(Byte)CAutoPlayManager.GetStrToVal<Byte>(ref strSave);
        ID = (UInt16)CAutoPlayManager.GetStrToVal<UInt16>(ref strSave);
        EToWho = (E_ToWho)(Byte)CAutoPlayManager.GetStrToVal<Byte>(ref strSave);
    }
}
