using System;
using System.Net.Sockets;
using System.Text;
using Game.Data;
using Game.Logic;
using Game.Type;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The jobs that rest on records of the shipped Item.Dat and Npc.dat: the pledge box and its emblem, the house deed,
/// a pet resting at its bed, the pet reborn list, the ability cards and the auto gather. Requests are read framed at a
/// local listener.
/// </summary>
public class HouseDataTests : IDisposable
{
    // items and an NPC of the shipped data (content/PC/Data)
    const ushort C_Bread = 20001, C_Emblem = 21001, C_PledgeBox = 39015, C_Deed = 34022, C_Bed = 39009, C_Star = 30025;
    const ushort C_AtkCard = 34445, C_AutoGather = 34451, C_Kitty = 402;

    TcpClient m_cServer;

    public void Dispose()
    {
        if (m_cServer != null) WL.GameManager.FConnect.DoDisconnect();
        Resources.Register("Prefabs/Form_WarningMsg", null);
        PlayerPrefs.DeleteKey("4711_BedNpc");
        UIHandle.OnGameFinalize();
    }

    static void Rev(int iType, int iKind, string strData) { WL.GameManager.FConnect.RevPacket(B(iType) + B(iKind) + strData); }

    // one record of the bag (156, unused sub type): slot, id, quant, 28 bytes of state
    static string Rec(int iIdx, int iId, int iQuant) { return B(iIdx) + W(iId) + B(iQuant) + new string('\0', 28); }

    // in the town with the bag (the game server listening from here on unless bListen is false)
    Cplayer Enter(string strBag, bool bListen = true)
    {
        GameHost.EnterScene(1, 100, 100);
        Rev(156, Game.Connect.CConnect.C_Kind_ItemUnused, strBag);
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        if (bListen) m_cServer = GameHost.ConnectToLocalServer();
        return WL.InGamePlayer;
    }

    // my house (62/80: owner, size), the move into it (23/89), then one furniture at index 1 (62/81)
    static void EnterHouseWith(ushort wFurniture)
    {
        Rev(62, 80, I(4711) + B(1) + W(0) + W(0) + W(0));
        Rev(23, 89, W(63501) + W(100) + W(100));
        GameHost.StepUntil(() => CHouseForm.Instance != null && CUtensilManage.Instance.isOwner(), 3);
        Rev(62, 81, W(1) + W(wFurniture) + I(31) + I(40) + I(1) + B(0) + B(0));
        GameHost.Step(1);
    }

    // the item used as the player does: on the hot key bar, its key, then the player
    static void Use(Cplayer cPlayer, ushort wId)
    {
        CUI_HotKeyForm cHot = UIHandle.UI_HotKeyForm;
        Assert.True(cHot.SetHotKey(E_HotKeyKind.HotKey_Item, wId, 1));
        Assert.True(Click(cHot.FShowObj, "HotKey1"));
        cPlayer.OnClickPlayer();
    }

    static T Shown<T>(T cForm) where T : CBaseForm
    {
        GameHost.StepUntil(() => cForm.Visible, 1);
        Assert.True(cForm.Visible, cForm.MyObjName);
        return cForm;
    }

    static bool Click(GameObject oRoot, string strPath) { return UICamera.Click(oRoot.transform.Find(strPath).gameObject); }

    [Fact]
    public void PledgeBox_ItsUseGivesTheBoxItsFurniture_AnEmblemIsPutInAndTakenOut_OtherItemsAreRefused()
    {
        Enter(Rec(3, C_Bread, 5) + Rec(4, C_Emblem, 1), false);
        EnterHouseWith(C_PledgeBox);
        m_cServer = GameHost.ConnectToLocalServer();
        Assert.True(UICamera.Click(CUtensilManage.Instance.UtensilAry[1].gameObject));
        Assert.True(Click(CFurnitureForm.Instance.gameObject, "Btn_Use"));
        GameObject oBox = Shown(UIHandle.PledgeBoxForm).FShowObj;
        // the bread (not kind 21) is refused; the emblem goes in: 62/52 [7][furniture][box slot][bag slot]
        Assert.True(Click(oBox, "parent_Items/3"));
        Assert.True(Click(oBox, "parent_Items/4"));
        Assert.True(Click(oBox, "Btn_ToStorage"));
        Assert.Equal(B(62) + B(52) + B(7) + B(1) + B(1) + B(4), ReadPacket(m_cServer));
        Rev(62, 52, B(7) + B(1) + W(C_Emblem) + B(1));
        Rev(156, 7, B(4) + B(1));
        // taken out: 62/52 [8][furniture][box slot]
        Assert.True(Click(oBox, "parent_Storages/1"));
        Assert.True(Click(oBox, "Btn_ToBody"));
        Assert.Equal(B(62) + B(52) + B(8) + B(1) + B(1), ReadPacket(m_cServer));
    }

    [Fact]
    public void ChangeHouse_TheDeedOpensTheQuestion_ItsConfirmSendsTheUseByChoice()
    {
        Cplayer cPlayer = Enter(Rec(5, C_Deed, 1));
        Use(cPlayer, C_Deed);
        GameObject oForm = Shown(UIHandle.UI_ChangeHouseForm).FShowObj;
        Assert.Contains("House Deed", oForm.transform.Find("Lab_Msg").GetComponent<UILabel>().text);
        // 156/5 [bag slot][quant][follower][type]
        Assert.True(Click(oForm, "Btn_Confirm"));
        Assert.Equal(B(156) + B(5) + B(5) + B(1) + B(0) + B(0), ReadPacket(m_cServer));
        Assert.False(UIHandle.UI_ChangeHouseForm.Visible);
    }

    [Fact]
    public void IdlePets_APetOnTheBedShowsBesideIt_TheOwnersClickTurnsItToHim()
    {
        Cplayer cPlayer = Enter("", false);
        EnterHouseWith(C_Bed);
        // walking on (66/1 pt_StartAllWalk); the pet on bed 1 (pt_OnBedInfo: shown, furniture, bed slot, house slot, name
        // length, the pet's record); shown by me (pt_ShowNpc: house slot, player)
        string strPet = Encoding.Latin1.GetString(Convert.FromHexString("9101035265780000000000000000000000000091010500325000000014000100010000"
            + new string('0', 264)));
        Rev(66, 1, B(2));
        Rev(66, 1, B(7) + B(1) + W(1) + B(1) + B(1) + B(3) + strPet);
        Rev(66, 1, B(6) + B(1) + I(4711));
        GameObject oPet = GameObject.Find("IdleFNpcInHouse_401");
        Assert.True(oPet != null && oPet.activeInHierarchy);
        Assert.Equal("Rex", oPet.transform.Find("Label").GetComponent<UILabel>().text);
        // beside its bed: the bed's tile (31,40) one and two in, as map pixels
        Assert.Equal(new Vector2(519, -543), (Vector2)oPet.transform.localPosition);
        // the server walks it (pt_FNpcMove: floor, house slot, direction, x, y); then my click turns it to me
        Rev(66, 1, B(3) + B(0) + B(1) + B(2) + W(600) + W(560));
        CNpcAction cPet = oPet.GetComponent<CNpcAction>();
        GameHost.Step(3);
        byte byToMe = cPet.GetFace(cPet.transform.position, cPlayer.Role.transform.position);
        Assert.NotEqual(byToMe, cPet.Direction);
        Assert.True(UICamera.Click(cPet.GetComponent<CRoleTriggerCtrl>().gameObject));
        Assert.Equal(byToMe, cPet.Direction);
    }

    [Fact]
    public void PetReborn_TheListShowsThePetOfItsGrowKey_ItsChoiceSends92_1()
    {
        Enter(Rec(5, C_Star, 3));
        // the server's list of grow keys (92/6: count, keys) and the open (92/7)
        Rev(92, 6, B(1) + B(1));
        Rev(92, 7, "");
        GameHost.StepUntil(() => GameObject.Find("UI Root/Camera/se_TalkMsgFormPlus/SelectionPanel/Selection 1") != null, 2);
        GameObject oTalk = GameObject.Find("UI Root/Camera/se_TalkMsgFormPlus");
        Assert.Equal("Kitty", oTalk.transform.Find("SelectionPanel/Selection 1").GetComponent<UILabel>().text);
        Assert.True(Click(oTalk, "SelectionPanel/Selection 1"));
        Shown(UIHandle.WarningMsgForm);
        Assert.True(Click(UIHandle.WarningMsgForm.FShowObj, "Btn_Confirm"));
        Assert.Equal(B(92) + B(1) + W(C_Kitty), ReadPacket(m_cServer));
    }

    [Fact]
    public void AbilityCardAndAutoGather_TheirUseSends184_1And185()
    {
        Cplayer cPlayer = Enter(Rec(4, C_AtkCard, 2) + Rec(6, C_AutoGather, 1));
        Use(cPlayer, C_AtkCard);
        Assert.Equal(B(184) + B(1) + B(4), ReadPacket(m_cServer));
        Use(cPlayer, C_AutoGather);
        Assert.Equal(B(185) + B(1) + B(6), ReadPacket(m_cServer));
    }
}
