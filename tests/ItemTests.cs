using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// The item jobs: the bag, using an item, dropping or moving a number of an item, the shop and the storage.
/// Requests are read framed at a local listener.
/// </summary>
public class ItemTests : IDisposable
{
    const ushort C_Herb = 45001, C_Chest = 45002, C_Tonic = 45003, C_Relic = 45004, C_Pet = 45005, C_Hidden = 45006, C_Seed = 45007, C_Hat = 45008;
    static string B(int i) { return CBaseConnect.ByteToChar((byte)i); }
    static string W(int i) { return CBaseConnect.WordToChar((ushort)i); }
    static string I(int i) { return CBaseConnect.IntToChar(i); }
    // a server packet through the game's dispatch: main type, sub type, data
    static void Rev(int iType, int iKind, string strData) { WL.GameManager.FConnect.RevPacket(B(iType) + B(iKind) + strData); }
    const int C_Unused = CConnect.C_Kind_ItemUnused;

    readonly List<string> m_listPrefabs = new List<string>();
    TcpClient m_cServer;

    public void Dispose()
    {
        foreach (string str in m_listPrefabs) Resources.Register("Prefabs/" + str, null);
        if (m_cServer != null) WL.GameManager.FConnect.DoDisconnect();
        PlayerPrefs.DeleteKey("HotKey_4711_0");
    }

    // one Item.Dat record in the order COneItemData reads it: (value + 9) ^ key, strings reversed
    static void Item(List<byte> list, int iId, string strName, int iSize = 1, int iAbility = 0, int iOpenUsed = 0,
        int iRestrict = 0, int iAttr = 0, int iKind = 1, int iFit = 0)
    {
        Action<int> W = v => list.AddRange(BitConverter.GetBytes((ushort)((v + 9) ^ 0xEFC3)));
        W(iId);
        byte[] aryName = new byte[COneItemData.C_NameLen + COneItemData.C_DescLen];
        Encoding.ASCII.GetBytes(strName).CopyTo(aryName, 0);
        Array.Reverse(aryName, 0, COneItemData.C_NameLen);
        list.AddRange(aryName);
        // kind, level, fit, ability, need lv, gender, evolution (big), open used, width, height, 4 more
        foreach (int v in new[] { iKind, 1, iFit, iAbility, 0, 0, iSize > 1 ? 1 : 0, iOpenUsed, iSize, iSize, 0, 0, 0, 0 }) list.Add((byte)((v + 9) ^ 0x9A));
        for (int i = 0; i < 3; i++) list.AddRange(BitConverter.GetBytes(((i == 0 ? 100 : i == 1 ? 40 : 0) + 9) ^ 0xB80FE34));
        for (int i = 0; i < 19; i++) W(i == 2 ? iRestrict : i == 15 ? iAttr : 0);
        for (int i = 0; i < 4 + 4 * 4 + 1; i++) list.AddRange(BitConverter.GetBytes(9 ^ 0xB80FE34));
    }

    // boots, creates the player as login does, loads Item.Dat as its download does; may open the bag and enter the map
    Cplayer Boot(string strBag = null, bool bInGame = false)
    {
        CGame cGame = GameHost.Boot();
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 4711;
        List<byte> list = new List<byte>();
        Item(list, C_Herb, "Herb");
        Item(list, C_Chest, "Chest", 2);
        Item(list, C_Tonic, "Tonic", 1, 25);                // an HP item
        Item(list, C_Relic, "Relic", 1, 0, 0, 128);         // may not be thrown away
        Item(list, C_Pet, "PetFood", 1, 0, 0, 0, 120);      // for a follower only
        Item(list, C_Hidden, "Hidden", 1, 0, 1);            // not sold
        Item(list, C_Seed, "Seed", 1, 0, 0, 0, 0, 28);      // of a kind the store box takes
        Item(list, C_Hat, "Hat", 1, 0, 0, 0, 0, 1, 1);        // worn in equipment slot 1
        string strFile = Path.Combine(Path.GetTempPath(), "titems-" + Guid.NewGuid().ToString("N") + ".Dat");
        File.WriteAllBytes(strFile, list.ToArray());
        WWW www = new WWW(strFile);
        for (int i = 0; i < 500 && !www.isDone; i++) System.Threading.Thread.Sleep(10);
        Assert.True(DataMgrs.ItemData.LoadBundleData("Item.Dat", www.assetBundle));
        File.Delete(strFile);
        if (strBag != null)
        {
            Rev(156, C_Unused, strBag);
            Prefab("Form_Equipment");
            UIHandle.UI_ItemForm.Appear();
        }
        if (bInGame)
        {
            cGame.DoLoadLevel(E_GameScene.GameScene);
            GameHost.Step(3);
        }
        return WL.InGamePlayer;
    }

    // one record of the whole-bag packet: slot, id, quant, then 28 bytes of the item's state (all 0 here)
    static string Rec(int iIdx, int iId, int iQuant) { return B(iIdx) + W(iId) + B(iQuant) + new string('\0', 28); }

    // an item got (no slot named): id, quant, then 27 bytes of its state, the show-message flag among them (0)
    static string Got(int iId, int iQuant) { return W(iId) + W(iQuant) + new string('\0', 27); }

    // a form object (test data): a panel, and children by path (Btn_ buttons, Input_ inputs, Lab_ labels)
    GameObject Prefab(string strName, params string[] aryPaths)
    {
        GameObject oRoot = Engine.CreatePrefab(strName);
        oRoot.AddComponent<UIPanel>();
        foreach (string strPath in aryPaths)
        {
            GameObject go = oRoot;
            foreach (string strPart in strPath.Split('/'))
            {
                Transform t = go.transform.Find(strPart);
                go = t ? t.gameObject : GameHost.Child(go, strPart);
            }
            if (go.name.StartsWith("Btn_")) go.AddComponent<UIButton>();
            if (go.name.StartsWith("Input_")) go.AddComponent<UIInput>();
            if (go.name.StartsWith("Lab_")) go.AddComponent<UILabel>();
        }
        Resources.Register("Prefabs/" + strName, oRoot);
        m_listPrefabs.Add(strName);
        return oRoot;
    }

    static GameObject Find(CBaseForm cForm, string strPath) { return cForm.FShowObj.transform.Find(strPath).gameObject; }

    [Fact]
    public void Bag_WholeListPacketFillsTheSlotsAndTheItemFormShowsThem()
    {
        Cplayer cPlayer = Boot(Rec(9, C_Herb, 5));
        Assert.Equal((C_Herb, 5), (cPlayer.Thing[9].ID, (int)cPlayer.Thing[9].Quant));

        // the whole list: a slot it doesn't name is emptied, a record fills the slot it names
        Rev(156, C_Unused, Rec(3, C_Herb, 20) + Rec(1, C_Chest, 3));
        Assert.Equal(0, cPlayer.Thing[9].ID);
        Assert.Equal((C_Herb, 20), (cPlayer.Thing[3].ID, (int)cPlayer.Thing[3].Quant));
        Assert.Equal((C_Chest, 1), (cPlayer.Thing[1].ID, (int)cPlayer.Thing[1].Quant));   // doesn't stack: one

        UIHandle.UI_ItemForm.Disappear();
        UIHandle.UI_ItemForm.Appear();
        CTRE_ItemGrid cGrid = UIHandle.UI_ItemForm.ItemGrid;
        Assert.Equal(20, cGrid.ItemInfoAry[3].Quant);
        foreach (byte byCell in new byte[] { 1, 2, 6, 7 }) Assert.Equal(1, cGrid.GetHeadIdx(byCell));
        Assert.Equal(0, cGrid.GetHeadIdx(9));
    }

    [Fact]
    public void Bag_GotItemsFillTheirStackFirst_DeleteAndMoveChangeTheNamedSlots()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Herb, 20));
        Rev(156, C_Unused + 1, Got(C_Herb, 45));      // ignored at login
        Assert.Equal(20, cPlayer.Thing[3].Quant);

        WL.GameManager.DoLoadLevel(E_GameScene.GameScene);
        GameHost.Step(3);
        Rev(156, C_Unused + 1, Got(C_Herb, 45));
        Assert.Equal((50, C_Herb, 15), (cPlayer.Thing[3].Quant, cPlayer.Thing[1].ID, (int)cPlayer.Thing[1].Quant));

        Rev(156, 4, B(3) + B(10));                     // used
        Assert.Equal(40, cPlayer.Thing[3].Quant);
        Rev(156, 2, B(1) + B(5) + B(9));
        Assert.Equal((10, 5, C_Herb), (cPlayer.Thing[1].Quant, cPlayer.Thing[9].Quant, cPlayer.Thing[9].ID));
        Rev(156, 2, B(9) + B(6) + B(10));    // more than the slot holds: nothing moves
        Assert.Equal((5, 0), ((int)cPlayer.Thing[9].Quant, (int)cPlayer.Thing[10].Quant));
        Rev(156, 7, B(9) + B(5));                      // thrown away
        Assert.Equal(0, cPlayer.Thing[9].ID);
    }

    [Fact]
    public void Equip_TheFitIsSent_TheServersFitAndTakeOffRepliesMoveTheItemBetweenBagAndEquipment()
    {
        Cplayer cPlayer = Boot(Rec(5, C_Hat, 1), true);
        m_cServer = GameHost.ConnectToLocalServer();
        WL.GameManager.EquipManage.SedFitEquip(5);
        Assert.Equal(B(84) + B(3) + B(5), GameHost.ReadPacket(m_cServer));
        Rev(84, 3, B(5) + B(5));                        // fitted: bag slot, slot for what was worn
        Assert.Equal((0, C_Hat), (cPlayer.Thing[5].ID, cPlayer.Equip[1].ID));
        Rev(84, 1, B(1) + B(7));                        // taken off into bag slot 7
        Assert.Equal((C_Hat, 0), (cPlayer.Thing[7].ID, cPlayer.Equip[1].ID));
    }

    [Fact]
    public void UseItem_SendsTheUseRequest_NotForAnHpItemAtFullHpNorAFollowersItemOnThePlayer()
    {
        Cplayer cPlayer = Boot(Rec(2, C_Herb, 7) + Rec(4, C_Tonic, 3) + Rec(5, C_Pet, 1));
        CThingManage cThing = WL.GameManager.ThingManage;
        GameHost.Child(Prefab("Form_HotKey"), "HotKey1").AddComponent<UIButton>();
        UIHandle.UI_HotKeyForm.Appear();
        Assert.True(UIHandle.UI_HotKeyForm.SetHotKey(E_HotKeyKind.HotKey_Item, C_Herb, 1));
        m_cServer = GameHost.ConnectToLocalServer();
        // the item on the hot key bar clicked, then the character to use it on (the player): slot, quant, character, type
        Assert.True(UICamera.Click(Find(UIHandle.UI_HotKeyForm, "HotKey1")));
        cPlayer.OnClickPlayer();
        Assert.Equal(B(156) + B(4) + B(2) + B(1) + B(0) + B(0), GameHost.ReadPacket(m_cServer));
        cPlayer.MaxHp = 500;
        cPlayer.Hp = 500;
        cThing.SedUseItem(4, 1, 0);
        cThing.SedUseItem(5, 1, 0);
        cPlayer.Hp = 200;
        cThing.SedUseItem(4, 1, 0);
        Assert.Equal(B(156) + B(4) + B(4) + B(1) + B(0) + B(0), GameHost.ReadPacket(m_cServer));   // the two before were refused
    }

    [Fact]
    public void Drop_TheItemFormAsksThenSendsTheThrowOfTheWholeStack_LockedOrKeptItemsAreNotThrown()
    {
        Boot(Rec(3, C_Herb, 20) + Rec(6, C_Relic, 1));
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        m_listPrefabs.Add("Form_WarningMsg");
        Game.Show.UI.CUI_ItemForm cForm = UIHandle.UI_ItemForm;
        m_cServer = GameHost.ConnectToLocalServer();
        // a bag item dragged onto the trash can: asked, then sent
        cForm.m_byUseNo = 3;
        cForm.B4DeleteItemCheck();
        Assert.True(UIHandle.WarningMsgForm.Visible);
        GameObject oOk = Find(UIHandle.WarningMsgForm, "Btn_Confirm");
        Assert.True(UICamera.Click(oOk));
        Assert.Equal(B(156) + B(6) + B(3) + B(20) + B(1), GameHost.ReadPacket(m_cServer));
        Assert.Equal(0, cForm.m_byUseNo);

        // chosen for a trade, or locked: not even asked
        foreach (Action<int> fLock in new Action<int>[] { i => cForm.ItemImage[3].SelectedKind = (byte)(2 * i), i => cForm.ItemImage[3].isLockKind = (byte)i })
        {
            fLock(1);
            cForm.m_byUseNo = 3;
            cForm.B4DeleteItemCheck();
            Assert.False(UIHandle.WarningMsgForm.Visible);
            fLock(0);
        }

        // an item that may not be thrown away: asked, not sent; the next request on the wire is the next drop
        cForm.m_byUseNo = 6;
        cForm.B4DeleteItemCheck();
        Assert.True(UICamera.Click(oOk));
        cForm.m_byUseNo = 3;
        cForm.B4DeleteItemCheck();
        Assert.True(UICamera.Click(oOk));
        Assert.Equal(B(156) + B(6) + B(3) + B(20) + B(1), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void MoveNumber_OntoTheSameItemOffersWhatTheStackTakes_AWholeStackOntoAnotherItemSwaps()
    {
        Boot(Rec(3, C_Herb, 30) + Rec(4, C_Herb, 35) + Rec(5, C_Seed, 2), true);
        CUI_ThrowOrDropNumForm cNum = UIHandle.UI_ThrowOrDropNumForm;
        string strBg = "Go_SetActive/Bg_ThrowOrDropNum/";
        Prefab("Form_ThrowOrDropNum", strBg + "Input_Quant", strBg + "Btn_Confirm");
        m_cServer = GameHost.ConnectToLocalServer();
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, 3, 4);
        Assert.Equal("15", Find(cNum, strBg + "Input_Quant").GetComponent<UIInput>().value);
        Assert.True(UICamera.Click(Find(cNum, strBg + "Btn_Confirm")));
        Assert.Equal(B(156) + B(2) + B(3) + B(15) + B(4), GameHost.ReadPacket(m_cServer));
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, 3, 5);
        Assert.Equal("30", Find(cNum, strBg + "Input_Quant").GetComponent<UIInput>().value);
        Assert.True(UICamera.Click(Find(cNum, strBg + "Btn_Confirm")));
        Assert.Equal(B(156) + B(1) + B(3) + B(5), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void Storage_NumberFormOffersWhatFitsAndSendsThePutInAndTakeOut_NotForLockedOrUsedItems()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Herb, 30), true);
        Game.Show.UI.CUI_ItemForm cForm = UIHandle.UI_ItemForm;
        CUI_ThrowOrDropNumForm cNum = UIHandle.UI_ThrowOrDropNumForm;
        string strBg = "Go_SetActive/Bg_ThrowOrDropNum/";
        Prefab("Form_ThrowOrDropNum", strBg + "Input_Quant", strBg + "Btn_Confirm", strBg + "Btn_MoveOne", strBg + "Btn_XClose");
        m_cServer = GameHost.ConnectToLocalServer();
        // bag slot 3 to storage slot 5, chosen for compounding, locked, or in use (a ridden vehicle): the form stays shut
        foreach (Action<int> fLock in new Action<int>[] { i => cForm.ItemImage[3].SelectedKind = (byte)i,
            i => cForm.ItemImage[3].isLockKind = (byte)i, i => cPlayer.Thing[3].isUsed = (E_TrafficUse)(2 * i) })
        {
            fLock(1);
            cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.ItemToGarage, 3, 5);
            Assert.False(cNum.Visible);
            fLock(0);
        }
        // to an empty slot the whole stack is offered; no number: set back; none: closes, sends nothing
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.ItemToGarage, 3, 5);
        UIInput cInput = Find(cNum, strBg + "Input_Quant").GetComponent<UIInput>();
        GameObject oConfirm = Find(cNum, strBg + "Btn_Confirm");
        Func<string, string> Confirm = str => { cInput.value = str; Assert.True(UICamera.Click(oConfirm)); return cInput.value; };
        Assert.Equal("30", cInput.value);
        Assert.Equal("30", Confirm("x"));
        Confirm("0");
        Assert.False(cNum.Visible);

        // onto a stack of 35: 15 fit; more is set back to the most and the form stays open
        UIHandle.UI_StorageGrid50Form.AddGarageItem(C_Herb, 35, 0, 0, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0);
        UIHandle.UI_StorageGrid50Form.UpdateItemImage();
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.ItemToGarage, 3, 5);
        Assert.Equal("15", cInput.value);
        Assert.Equal("15", Confirm("20"));
        Confirm("10");
        Assert.False(cNum.Visible);
        Assert.Equal(B(62) + B(7) + B(3) + B(5) + B(10) + W(0), GameHost.ReadPacket(m_cServer));   // the first request sent

        // take out to an empty bag slot: all 35 offered, "one" sends one
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.GarageToItem, 5, 9);
        Assert.Equal("35", cInput.value);
        Assert.True(UICamera.Click(Find(cNum, strBg + "Btn_MoveOne")));
        Assert.Equal(B(62) + B(9) + B(5) + B(9) + B(1) + W(0), GameHost.ReadPacket(m_cServer));
    }

    // one shop catalogue record: id, quant, price, rebate, log kind, kind (1: the third menu), shop index
    static string Ware(int iId, int iSIdx) { return W(iId) + B(1) + W(250) + B(0) + B(0) + B(1) + W(iSIdx); }

    [Fact]
    public void Shop_ShowsTheCatalogueAndItsBuyButtonSendsTheBuyUntilTheLimitIsReached()
    {
        Boot();
        Prefab("Form_Shop", "Menus/Btn_Menu3", "Items/Item1/Btn_Buy", "Items/Item1/Lab_Name", "Items/Item2/Btn_Buy", "Items/Item2/Lab_Name");
        CShoppingManager cShop = WL.GameManager.ShoppingManager;
        // the catalogue at login; unknown items, items not sold and shop index 0 are left out
        int iPos = 0;
        cShop.DoGetMenuInLogin(W(5) + Ware(C_Herb, 11) + Ware(45099, 12) + Ware(C_Hidden, 13) + Ware(C_Chest, 0) + Ware(C_Tonic, 15), ref iPos);
        Assert.Equal(new ushort[] { 11, 15 }, cShop.ItemMenu3.ConvertAll(r => r.SIdx).ToArray());

        CUI_Shop cForm = UIHandle.UI_ShopForm;
        cForm.Appear();
        Assert.True(UICamera.Click(Find(cForm, "Menus/Btn_Menu3")));
        Assert.Equal("Herb", Find(cForm, "Items/Item1/Lab_Name").GetComponent<UILabel>().text);
        GameObject oBuy = Find(cForm, "Items/Item1/Btn_Buy");
        m_cServer = GameHost.ConnectToLocalServer();
        Assert.True(UICamera.Click(oBuy));
        Assert.Equal(B(75) + B(1) + B(1) + W(C_Herb) + B(1) + B(1) + W(11), GameHost.ReadPacket(m_cServer));

        // the player's limits: index 11 may be bought twice and was bought twice
        Rev(75, 12, I(1) + W(11) + B(1) + B(2) + B(2));
        Assert.True(cShop.CheckIsReachLimit(11));
        Assert.False(oBuy.GetComponent<UIButton>().isEnabled);
        UICamera.Click(oBuy);
        // one more allowed: the button works again
        Rev(75, 13, W(11) + B(1) + B(3) + B(2));
        Assert.True(oBuy.GetComponent<UIButton>().isEnabled);
        Assert.True(UICamera.Click(Find(cForm, "Items/Item2/Btn_Buy")));
        Assert.Equal(B(75) + B(1) + B(1) + W(C_Tonic) + B(1) + B(1) + W(15), GameHost.ReadPacket(m_cServer));   // nothing sent between
    }

    [Fact]
    public void StoreBox_PutInAndTakeOutRequestsFollowTheBoxRules()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Seed, 8) + Rec(4, C_Herb, 2));
        CStorageManager cStore = WL.GameManager.StorageManager;
        cStore.m_eStorageKind = E_StorageKind.StoreBox;
        cStore.FurIdx = 7;
        // the box as the server tells it: slot 2 holds seeds
        Rev(90, 3, B(3) + B(2) + W(C_Seed) + B(4));
        Assert.Equal((C_Seed, 4), (cPlayer.StoreBoxSpace[2].ID, (int)cPlayer.StoreBoxSpace[2].Quant));
        m_cServer = GameHost.ConnectToLocalServer();
        // a bag item dropped onto box slot 5: operation, furniture, box slot, bag slot
        Assert.True(cStore.DoSaveItem(3, 5));
        Assert.Equal(B(90) + B(3) + B(3) + B(7) + B(5) + B(3), GameHost.ReadPacket(m_cServer));
        // onto a taken slot: the first free one; a kind the box doesn't take, or an empty bag slot: refused
        Assert.True(cStore.DoSaveItem(3, 2));
        Assert.Equal(B(90) + B(3) + B(3) + B(7) + B(1) + B(3), GameHost.ReadPacket(m_cServer));
        Assert.False(cStore.DoSaveItem(4, 5));
        Assert.False(cStore.DoSaveItem(9, 5));

        // take out of slot 2 while the bag has room; with a full bag nothing is asked for
        cStore.DoGetItem(2);
        Assert.Equal(B(90) + B(3) + B(4) + B(7) + B(2), GameHost.ReadPacket(m_cServer));
        StringBuilder sb = new StringBuilder();
        for (int i = 1; i <= 50; i++) sb.Append(Rec(i, C_Herb, 1));
        Rev(156, C_Unused, sb.ToString());
        UIHandle.UI_ItemForm.UpdateItemImage();
        cStore.DoGetItem(2);
        cStore.m_eStorageKind = E_StorageKind.CarCase;
        Assert.True(cStore.DoSaveItem(3, 1));
        Assert.Equal(B(90) + B(4) + W(7) + B(3) + B(1), GameHost.ReadPacket(m_cServer));          // the next request on the wire
    }
}
