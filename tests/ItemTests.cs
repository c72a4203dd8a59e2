using System;
using System.Net.Sockets;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Type;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The item jobs: the bag, using an item, dropping or moving a number of an item, the shop and the storage.
/// Requests are read framed at a local listener.
/// </summary>
public class ItemTests : IDisposable
{
    // items of the shipped Item.Dat (content/PC/Data): equipment, food, material
    const ushort C_Cap = 10001, C_Coat = 10002, C_Bread = 20001, C_Potion = 34107, C_Wood = 20002, C_Plank = 20003;
    // a server packet through the game's dispatch: main type, sub type, data
    static void Rev(int iType, int iKind, string strData) { WL.GameManager.FConnect.RevPacket(B(iType) + B(iKind) + strData); }
    const int C_Unused = CConnect.C_Kind_ItemUnused;

    TcpClient m_cServer;

    public void Dispose()
    {
        if (m_cServer != null) WL.GameManager.FConnect.DoDisconnect();
        PlayerPrefs.DeleteKey("HotKey_4711_0");
        UIHandle.OnGameFinalize();      // as the game does when it ends: the forms' download calls go with it
    }

    // boots as the start does with the downloads at the shipped content/ and its data loaded; the bag as the
    // server sends it at login; then the server's 63/6 enters the town, where the main form shows
    Cplayer Boot(string strBag = null)
    {
        CGame cGame = GameHost.BootFromContent();
        cGame.HumManage.LoginCallCreatePlayer();
        if (strBag != null) Rev(156, C_Unused, strBag);
        cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)1, (ushort)60, (ushort)60));
        GameHost.StepUntil(() => cGame.InGame && CMainForm.Instance != null && CMainForm.Instance.Visible, 3);
        return WL.InGamePlayer;
    }

    // a form opened (its view downloaded from content/PC/Form) and shown
    static T Open<T>(T cForm, Action fOpen = null) where T : CBaseForm
    {
        (fOpen ?? cForm.Appear)();
        GameHost.StepUntil(() => cForm.Visible, 1);
        Assert.True(cForm.Visible, cForm.MyObjName);
        return cForm;
    }

    // a form's view downloaded beforehand, as the start's preload (Preload_UI.txt) does
    static T Preload<T>(T cForm) where T : CBaseForm
    {
        cForm.Appear();
        GameHost.StepUntil(() => cForm.FShowObj != null, 1);
        cForm.Disappear();
        return cForm;
    }

    // the bag, opened by the main form's item button
    static Game.Show.UI.CUI_ItemForm OpenBag()
    {
        return Open(UIHandle.UI_ItemForm, () => Assert.True(UICamera.Click(CMainForm.Instance.FShowObj.transform.Find("Buttons/Btn_Item").gameObject)));
    }

    static bool Click(CBaseForm cForm, string strPath) { return UICamera.Click(Find(cForm, strPath)); }

    // one record of the whole-bag packet: slot, id, quant, then 28 bytes of the item's state (all 0 here)
    static string Rec(int iIdx, int iId, int iQuant) { return B(iIdx) + W(iId) + B(iQuant) + new string('\0', 28); }

    // an item got (no slot named): id, quant, then 27 bytes of its state, the show-message flag among them (0)
    static string Got(int iId, int iQuant) { return W(iId) + W(iQuant) + new string('\0', 27); }

    static GameObject Find(CBaseForm cForm, string strPath) { return cForm.FShowObj.transform.Find(strPath).gameObject; }

    [Fact]
    public void Bag_TheMainFormsItemButtonOpensIt_TheServersListAndRepliesChangeTheSlots()
    {
        Cplayer cPlayer = Boot(Rec(9, C_Bread, 5));
        Game.Show.UI.CUI_ItemForm cForm = OpenBag();
        Func<int, string> Quant = i => Find(cForm, "Go_SetActive/Items/" + i + "/quant").GetComponent<UILabel>().text;
        Assert.Equal("5", Quant(9));

        // the whole list: a slot it doesn't name is emptied
        Rev(156, C_Unused, Rec(3, C_Bread, 20) + Rec(1, C_Coat, 1));
        Assert.Equal((0, C_Coat, "20"), (cPlayer.Thing[9].ID, cPlayer.Thing[1].ID, Quant(3)));
        Rev(156, C_Unused + 1, Got(C_Bread, 45));     // got: fills the stack first
        Rev(156, 4, B(3) + B(10));                     // used
        Rev(156, 2, B(3) + B(5) + B(9));               // moved
        Rev(156, 2, B(9) + B(6) + B(10));              // more than the slot holds: nothing moves
        Assert.Equal((C_Bread, "5", ""), (cPlayer.Thing[9].ID, Quant(9), Quant(10)));
        Rev(156, 7, B(9) + B(5));                      // thrown away
        Assert.Equal(0, cPlayer.Thing[9].ID);
    }

    // a bag cell of a form's item grid, dragged onto another object of the screen
    static void Drag(CBaseForm cForm, int iCell, GameObject oTarget)
    {
        Assert.True(UICamera.DragAndDrop(Find(cForm, "Go_SetActive/Items/" + iCell), new Vector2(30, 30), oTarget));
    }

    [Fact]
    public void Equip_ABagItemDraggedOntoItsSlotIsFitted_TheServersRepliesMoveItBetweenBagAndEquipment()
    {
        Cplayer cPlayer = Boot(Rec(5, C_Cap, 1));
        cPlayer.Lv = 10;
        Game.Show.UI.CUI_ItemForm cForm = OpenBag();
        m_cServer = GameHost.ConnectToLocalServer();
        Drag(cForm, 5, Find(cForm, "Go_SetActive/Equips/Equip1"));
        Assert.Equal(B(84) + B(3) + B(5), GameHost.ReadPacket(m_cServer));
        Rev(84, 3, B(5) + B(5));                        // fitted: bag slot, slot for what was worn
        Assert.Equal((0, C_Cap), (cPlayer.Thing[5].ID, cPlayer.Equip[1].ID));
        Rev(84, 1, B(1) + B(7));                        // taken off into bag slot 7
        Assert.Equal((C_Cap, 0), (cPlayer.Thing[7].ID, cPlayer.Equip[1].ID));
    }

    [Fact]
    public void UseItem_TheHotKeySendsTheUseRequest_NotForAnHpItemAtFullHp()
    {
        Cplayer cPlayer = Boot(Rec(2, C_Bread, 7) + Rec(4, C_Potion, 3));
        CThingManage cThing = WL.GameManager.ThingManage;
        CUI_HotKeyForm cHot = Preload(UIHandle.UI_HotKeyForm);
        cHot.Appear();
        Assert.True(cHot.SetHotKey(E_HotKeyKind.HotKey_Item, C_Bread, 1));
        m_cServer = GameHost.ConnectToLocalServer();
        // the bread (an HP item) on the hot key bar clicked, then the character to use it on (the player): slot, quant, character, type
        cPlayer.MaxHp = 500;
        cPlayer.Hp = 200;
        Assert.True(Click(cHot, "HotKey1"));
        cPlayer.OnClickPlayer();
        Assert.Equal(B(156) + B(4) + B(2) + B(1) + B(0) + B(0), GameHost.ReadPacket(m_cServer));
        cPlayer.Hp = 500;
        cThing.SedUseItem(4, 1, 0);
        cPlayer.Hp = 200;
        cThing.SedUseItem(4, 1, 0);
        Assert.Equal(B(156) + B(4) + B(4) + B(1) + B(0) + B(0), GameHost.ReadPacket(m_cServer));   // the one before was refused
    }

    [Fact]
    public void Drop_ABagItemDraggedOntoTheTrashCanIsAskedThenThrown_LockedItemsAreNotThrown()
    {
        Boot(Rec(3, C_Bread, 20));
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        Game.Show.UI.CUI_ItemForm cForm = OpenBag();
        GameObject oTrash = Find(cForm, "Go_SetActive/Btn_TrashCan");
        m_cServer = GameHost.ConnectToLocalServer();
        Drag(cForm, 3, oTrash);
        Assert.True(UIHandle.WarningMsgForm.Visible);
        Assert.True(Click(UIHandle.WarningMsgForm, "Btn_Confirm"));
        Assert.Equal(B(156) + B(6) + B(3) + B(20) + B(1), GameHost.ReadPacket(m_cServer));
        Assert.Equal(0, cForm.m_byUseNo);

        // chosen for a trade, or locked: not even asked
        foreach (Action<int> fLock in new Action<int>[] { i => cForm.ItemImage[3].SelectedKind = (byte)(2 * i), i => cForm.ItemImage[3].isLockKind = (byte)i })
        {
            fLock(1);
            Drag(cForm, 3, oTrash);
            Assert.False(UIHandle.WarningMsgForm.Visible);
            fLock(0);
        }
        Resources.Register("Prefabs/Form_WarningMsg", null);
    }

    [Fact]
    public void MoveNumber_OntoTheSameItemOffersWhatTheStackTakes_AWholeStackOntoAnotherItemSwaps()
    {
        Boot(Rec(3, C_Wood, 30) + Rec(4, C_Wood, 35) + Rec(5, C_Plank, 2));
        CUI_ThrowOrDropNumForm cNum = Preload(UIHandle.UI_ThrowOrDropNumForm);
        string strBg = "Go_SetActive/Bg_ThrowOrDropNum/";
        m_cServer = GameHost.ConnectToLocalServer();
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, 3, 4);
        Assert.Equal("15", Find(cNum, strBg + "Input_Quant").GetComponent<UIInput>().value);
        Assert.True(Click(cNum, strBg + "Btn_Confirm"));
        Assert.Equal(B(156) + B(2) + B(3) + B(15) + B(4), GameHost.ReadPacket(m_cServer));
        cNum.SetMoveToWhitchGrid(E_ThrowOrDropType.GridToGrid, 3, 5);
        Assert.Equal("30", Find(cNum, strBg + "Input_Quant").GetComponent<UIInput>().value);
        Assert.True(Click(cNum, strBg + "Btn_Confirm"));
        Assert.Equal(B(156) + B(1) + B(3) + B(5), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void Storage_NumberFormOffersWhatFitsAndSendsThePutInAndTakeOut_NotForLockedOrUsedItems()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Wood, 30));
        Game.Show.UI.CUI_ItemForm cForm = UIHandle.UI_ItemForm;
        CUI_ThrowOrDropNumForm cNum = Preload(UIHandle.UI_ThrowOrDropNumForm);
        string strBg = "Go_SetActive/Bg_ThrowOrDropNum/";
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
        UIHandle.UI_StorageGrid50Form.AddGarageItem(C_Wood, 35, 0, 0, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0);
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
        Assert.True(Click(cNum, strBg + "Btn_MoveOne"));
        Assert.Equal(B(62) + B(9) + B(5) + B(9) + B(1) + W(0), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void Trade_TheServersStartOpensTheTradeForm_ItsConfirmSendsMyOfferAndTheOthersOfferShows()
    {
        Boot(Rec(3, C_Bread, 5));
        CGame cGame = WL.GameManager;
        // 12/7 another player (Bob, 5000) in the town; he asked to trade and the server starts it: 25/1 [partner]
        cGame.FConnect.RevPacket(GameHost.Packet(12, 7, 5000, (byte)3, "Bob", (ushort)1, (ushort)100, (ushort)150, (byte)1, (byte)0, 0, 0,
            (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        m_cServer = GameHost.ConnectToLocalServer();
        Rev(25, 1, I(5000));
        Game.Show.UI.CUI_TradeItemForm cForm = Open(UIHandle.UI_TradeItemForm, () => { });
        Assert.Equal(("Bob", "0"), (Find(cForm, "background/OtherSide/Label_Name").GetComponent<UILabel>().text, Find(cForm, "background/MySide/Money_Input").GetComponent<UIInput>().value));
        GameHost.ReadPacket(m_cServer);                 // the trade limit asked for first
        // my offer confirmed (no gold, no item): 25/3 [gold][count]; the other's offer comes back on 25/3 [count][gold]
        Assert.True(Click(cForm, "Btn_Confirm"));
        Assert.Equal(B(25) + B(3) + I(0) + B(0), GameHost.ReadPacket(m_cServer));
        Rev(25, 3, I(0) + I(300));
        Assert.Equal("300", Find(cForm, "background/OtherSide/Label_Money").GetComponent<UILabel>().text);
    }

    // one shop catalogue record: id, quant, price, rebate, log kind, kind (1: the third menu), shop index
    static string Ware(int iId, int iSIdx) { return W(iId) + B(1) + W(250) + B(0) + B(0) + B(1) + W(iSIdx); }

    [Fact]
    public void Shop_ShowsTheCatalogueAndItsBuyButtonSendsTheBuyUntilTheLimitIsReached()
    {
        Boot();
        CShoppingManager cShop = WL.GameManager.ShoppingManager;
        // the catalogue at login; unknown items and shop index 0 are left out
        int iPos = 0;
        cShop.DoGetMenuInLogin(W(4) + Ware(C_Bread, 11) + Ware(45099, 12) + Ware(C_Coat, 0) + Ware(C_Potion, 15), ref iPos);
        Assert.Equal(new ushort[] { 11, 15 }, cShop.ItemMenu3.ConvertAll(r => r.SIdx).ToArray());

        CUI_Shop cForm = Open(UIHandle.UI_ShopForm);
        Assert.True(Click(cForm, "Menus/Btn_Menu3"));
        Assert.Equal("Bread", Find(cForm, "Items/Item1/Lab_Name").GetComponent<UILabel>().text);
        GameObject oBuy = Find(cForm, "Items/Item1/Btn_Buy");
        m_cServer = GameHost.ConnectToLocalServer();
        Assert.True(UICamera.Click(oBuy));
        Assert.Equal(B(75) + B(1) + B(1) + W(C_Bread) + B(1) + B(1) + W(11), GameHost.ReadPacket(m_cServer));

        // the player's limits: index 11 may be bought twice and was bought twice
        Rev(75, 12, I(1) + W(11) + B(1) + B(2) + B(2));
        Assert.True(cShop.CheckIsReachLimit(11));
        Assert.False(oBuy.GetComponent<UIButton>().isEnabled);
        UICamera.Click(oBuy);
        // one more allowed: the button works again
        Rev(75, 13, W(11) + B(1) + B(3) + B(2));
        Assert.True(oBuy.GetComponent<UIButton>().isEnabled);
        Assert.True(Click(cForm, "Items/Item2/Btn_Buy"));
        Assert.Equal(B(75) + B(1) + B(1) + W(C_Potion) + B(1) + B(1) + W(15), GameHost.ReadPacket(m_cServer));   // nothing sent between
    }

    #region storage, bank, money bank (16d)
    const ushort C_Gear = 28001, C_StoreBox = 39132, C_PiggyBank = 39121;

    // moved by the server (23/89) into the house, where one furniture (62/81: slot 1, id, x, y, z, direction, floor) stands;
    // the visitor's click on it uses it (CFurnitureForm.UseFurniture)
    static void UseHouseFurniture(ushort wFurniture)
    {
        Rev(23, 89, W(63501) + W(5) + W(5));
        GameHost.StepUntil(() => CHouseForm.Instance != null && Game.Logic.NowScene.CurrMap == WL.GameManager.MapManage, 3);
        Rev(62, 81, W(1) + W(wFurniture) + I(0) + I(-300) + I(0) + B(0) + B(1));
        GameHost.Step(1);
        Assert.True(UICamera.Click(CUtensilManage.Instance.UtensilAry[1].gameObject));
    }

    [Fact]
    public void HomeStorage_TheStoreBoxsUseOpensIt_PutAndTakeAreSentAndTheServersAnswersFillAndEmptyItsCell()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Gear, 5) + Rec(4, C_Bread, 2));
        UseHouseFurniture(C_StoreBox);
        Game.Show.UI.CUI_StorageForm cForm = Open(UIHandle.UI_StorageForm, () => { });
        m_cServer = GameHost.ConnectToLocalServer();
        // the bread is refused (not a part), the gear goes in: 90/3 [3 put in store box][furniture][box slot][bag slot]
        Assert.True(Click(cForm, "Items/4"));
        Assert.True(Click(cForm, "Items/3"));
        Assert.True(Click(cForm, "Btn_ToStorage"));
        Assert.Equal(B(90) + B(3) + B(3) + B(1) + B(1) + B(3), GameHost.ReadPacket(m_cServer));
        Rev(90, 3, B(3) + B(1) + W(C_Gear) + B(5));
        Rev(156, 7, B(3) + B(5));
        Assert.Equal("5", Find(cForm, "StorageItems/Grid10/Items/1/quant").GetComponent<UILabel>().text);
        // take it out: 90/3 [4 take from store box][furniture][box slot]; the answer empties the cell
        Assert.True(Click(cForm, "StorageItems/Grid10/Items/1"));
        Assert.True(Click(cForm, "Btn_ToBody"));
        Assert.Equal(B(90) + B(3) + B(4) + B(1) + B(1), GameHost.ReadPacket(m_cServer));
        Rev(90, 3, B(4) + B(1));
        Assert.Equal((0, ""), (cPlayer.StoreBoxSpace[1].ID, Find(cForm, "StorageItems/Grid10/Items/1/quant").GetComponent<UILabel>().text));
    }

    // a bank record (30/6, the bank list): slot, id, quant, then 28 bytes of the item's state (all 0 here)
    static string BankRec(int iIdx, int iId, int iQuant) { return B(iIdx) + W(iId) + B(iQuant) + new string('\0', 28); }

    [Fact]
    public void Bank_ItsListInAnNpcsEventOpensIt_PutAndTakeAreSentAndTheServersAnswersShowInItsCells()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Bread, 5));
        m_cServer = GameHost.ConnectToLocalServer();
        // the Elder tapped: his event starts (150 sent); the server's bank list (30/6) opens the bank
        GameHost.StepUntil(() => GameObject.Find("MapNPC_2_102") != null);
        GameObject.Find("MapNPC_2_102").GetComponent<CNpcAction>().OutCallClickDo();
        Assert.Equal(B(150), GameHost.ReadPacket(m_cServer).Substring(0, 1));
        Rev(30, 6, BankRec(2, C_Wood, 10));
        Game.Show.UI.CUI_BankForm cForm = Open(UIHandle.UI_BankForm, () => { });
        Assert.Equal("10", cForm.BankGrid.ItemImage[2].Lab_Quant.text);
        // bag slot 3 chosen and put in: 30/2 [slots]; the answer ends it, 30/4 puts it in bank slot 1 (slot, id, quant, 23 bytes of state)
        Assert.True(Click(cForm, "Items/3"));
        Assert.True(Click(cForm, "Bg_Bank/Btn_ToBank"));
        Assert.Equal(B(30) + B(2) + B(3), GameHost.ReadPacket(m_cServer));
        Rev(30, 2, "");
        Rev(30, 4, B(1) + W(C_Bread) + B(5) + new string('\0', 22));
        Assert.Equal((C_Bread, "5"), (cPlayer.BankThing[1].ID, cForm.BankGrid.ItemImage[1].Lab_Quant.text));
        // bank slot 2 chosen and taken: 30/1 [slots]; 30/5 empties it (slot, quant)
        Assert.True(UICamera.Click(cForm.BankGrid.ItemImage[2].Go_Item));
        Assert.True(Click(cForm, "Bg_Bank/Btn_ToBody"));
        Assert.Equal(B(30) + B(1) + B(2), GameHost.ReadPacket(m_cServer));
        Rev(30, 1, "");
        Rev(30, 5, B(2) + B(10));
        Assert.Equal((0, ""), (cPlayer.BankThing[2].ID, cForm.BankGrid.ItemImage[2].Lab_Quant.text));
    }

    [Fact]
    public void MoneyBank_ThePiggyBanksUseOpensIt_DepositAndWithdrawAreSentAndTheBanksGoldShows()
    {
        Cplayer cPlayer = Boot();
        cPlayer.Gold = 500;
        UseHouseFurniture(C_PiggyBank);
        CUI_MoneyBankForm cForm = Open(UIHandle.MoneyBankForm, () => { });
        m_cServer = GameHost.ConnectToLocalServer();
        Find(cForm, "Inp_R_Deposit").GetComponent<UIInput>().value = "200";
        Assert.True(Click(cForm, "Btn_ToL_Deposit"));
        Assert.Equal(B(30) + B(2) + I(200), GameHost.ReadPacket(m_cServer));
        Rev(30, 9, I(200));                             // the bank's gold
        Assert.Equal("200", Find(cForm, "Lab_L_BankMoney").GetComponent<UILabel>().text);
        // more than the bank holds is not sent
        Find(cForm, "Inp_L_Widhdraw").GetComponent<UIInput>().value = "300";
        Assert.True(Click(cForm, "Btn_ToR_Withdraw"));
        Find(cForm, "Inp_L_Widhdraw").GetComponent<UIInput>().value = "50";
        Assert.True(Click(cForm, "Btn_ToR_Withdraw"));
        Assert.Equal(B(30) + B(1) + I(50), GameHost.ReadPacket(m_cServer));
    }
    #endregion

    #region 打造, 剪縫, 強化, 噬魂石, 擺攤, 商城與儲值 (h-area16e)
    // tools and equipment of the shipped Item.Dat: forge stone, sewing kit, glove scroll, whetstone, a glove (level 2, hand)
    const ushort C_Tool = 34238, C_Kit = 34167, C_Scroll = 34481, C_Crystal = 61062, C_Glove = 10004;

    // boots with the bag and the game server listening
    Cplayer BootCraft(string strBag)
    {
        Cplayer cPlayer = Boot(strBag);
        OpenBag();                                      // where the player takes the item to the hot key bar
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        m_cServer = GameHost.ConnectToLocalServer();
        return cPlayer;
    }

    // the item used as the player does: put on the hot key bar, its key clicked, then the player; its form opens
    static T Use<T>(Cplayer cPlayer, ushort wId, T cForm) where T : CBaseForm
    {
        CUI_HotKeyForm cHot = Preload(UIHandle.UI_HotKeyForm);
        cHot.Appear();
        Assert.True(cHot.SetHotKey(E_HotKeyKind.HotKey_Item, wId, 1));
        Assert.True(Click(cHot, "HotKey1"));
        cPlayer.OnClickPlayer();
        return Open(cForm, () => { });
    }

    static void Confirm() { Assert.True(Click(UIHandle.WarningMsgForm, "Btn_Confirm")); }

    [Fact]
    public void Smithing_TheToolOpensTheForm_TheChosenEquipmentIsForgedAndTheServersAnswerSetsItsLevel()
    {
        Cplayer cPlayer = BootCraft(Rec(3, C_Tool, 1) + Rec(5, C_Glove, 1));
        CUI_SmithingForm cForm = Use(cPlayer, C_Tool, UIHandle.SmithingForm);
        Assert.True(Click(cForm, "background/Items/5"));
        Assert.True(Click(cForm, "Btn_Smithing"));
        Confirm();
        Assert.Equal(B(23) + B(100) + B(3) + B(5), GameHost.ReadPacket(m_cServer));
        Rev(23, 100, B(5) + B(1));
        Assert.Equal(1, cPlayer.Thing[5].BeatLv);
        // the failure (no request names its number) frees the next request
        Rev(23, C_Unused + 1, "");
        Assert.False(WL.GameManager.SmithingManager.IsSendBeat);
    }

    [Fact]
    public void SewingKit_TheKitOpensTheForm_TwoEquipmentsDroppedOnItsSlotsAreSewn()
    {
        Cplayer cPlayer = BootCraft(Rec(6, C_Kit, 1) + Rec(7, C_Glove, 1) + Rec(8, C_Glove, 1));
        CUI_SewingKitForm cForm = Use(cPlayer, C_Kit, UIHandle.SewingKitForm);
        Assert.True(UICamera.DragAndDrop(Find(cForm, "Go_SetActive/Items/7"), new Vector2(30, 30), Find(cForm, "Go_SetActive/1")));
        Confirm();                                      // the look's equipment goes
        Assert.True(UICamera.DragAndDrop(Find(cForm, "Go_SetActive/Items/8"), new Vector2(30, 30), Find(cForm, "Go_SetActive/2")));
        Assert.True(Click(cForm, "Go_SetActive/Btn_Confirm"));
        Confirm();                                      // they can't be traded after
        Assert.Equal(B(23) + B(105) + B(1) + B(6) + B(8) + B(7), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void SewingKit_TheLooksQuestionCancelled_LeavesTheLookSlotEmpty_SoTheRequestNamesNoLook()
    {
        Cplayer cPlayer = BootCraft(Rec(6, C_Kit, 1) + Rec(7, C_Glove, 1) + Rec(8, C_Glove, 1));
        CUI_SewingKitForm cForm = Use(cPlayer, C_Kit, UIHandle.SewingKitForm);
        Assert.True(UICamera.DragAndDrop(Find(cForm, "Go_SetActive/Items/7"), new Vector2(30, 30), Find(cForm, "Go_SetActive/1")));
        Assert.True(Click(UIHandle.WarningMsgForm, "Btn_Cancel"));  // the look's equipment stays
        Assert.True(UICamera.DragAndDrop(Find(cForm, "Go_SetActive/Items/8"), new Vector2(30, 30), Find(cForm, "Go_SetActive/2")));
        Assert.True(Click(cForm, "Go_SetActive/Btn_Confirm"));
        Confirm();
        Assert.Equal(B(23) + B(105) + B(1) + B(6) + B(8) + B(0), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void EquipStrong_TheScrollOpensTheForm_ItsUseSendsTheChosenEquipment()
    {
        Cplayer cPlayer = BootCraft(Rec(5, C_Glove, 1) + Rec(9, C_Scroll, 2));
        CUI_EquipStrong cForm = Use(cPlayer, C_Scroll, UIHandle.UI_EquipStrong);
        Assert.True(Click(cForm, "background/Items/5"));
        Assert.True(Click(cForm, "background/Btn_USE"));
        Confirm();                                      // it can't be traded after
        Assert.Equal(B(23) + B(137) + B(1) + B(5), GameHost.ReadPacket(m_cServer));
        Rev(23, 137, B(5) + W(300));
        Assert.Equal(300, cPlayer.Thing[5].EnhanceLv);
    }

    [Fact]
    public void ConfuseStone_TheWhetstoneOpensTheFormWithItAsTheStone()
    {
        Cplayer cPlayer = BootCraft(Rec(5, C_Coat, 1) + Rec(10, C_Crystal, 3));
        CUI_ConfuseStoneForm cForm = Use(cPlayer, C_Crystal, UIHandle.ConfuseStoneForm);
        Assert.Equal((10, "3"), (WL.GameManager.ConfuseStoneManager.mbyThingGridIdx, Find(cForm, "Label_crystalNumber").GetComponent<UILabel>().text));
    }

    [Fact]
    public void TopUp_ShopsNoPointsAnswerLinksToTheTopUp_ACardIsSentToTheServer_NothingIsPaidOutside()
    {
        Cplayer cPlayer = BootCraft("");
        cPlayer.Account = "tester02";
        Rev(75, 3, B(4));                               // the shop's forge: not enough points
        CUI_LinkToExchange cLink = Open(UIHandle.LinkToExchange, () => { });
        Assert.True(Click(cLink, "Btn_Confirm"));
        CUI_Exchange cForm = Open(UIHandle.UI_ExchangeForm, () => { });
        Assert.True(Click(cForm, "Sub_ChoseKind/4"));   // WeChat: an amount chosen records the order, nothing is posted
        Assert.True(Click(cForm, "Sub_ChosePoint/Scroll View/Grid/1"));
        Assert.True(Click(cForm, "Sub_ChosePoint/Btn_Close_s"));
        Open(cForm);
        Assert.True(Click(cForm, "Sub_ChoseKind/1"));   // the card: its number and password go to the game server
        Find(cForm, "Sub_MyCard/Input_Field").GetComponent<UIInput>().value = "1234567890";
        Find(cForm, "Sub_MyCard/Input_Pass").GetComponent<UIInput>().value = "abcdefghij";
        Assert.True(Click(cForm, "Sub_MyCard/Btn_Model"));
        Assert.Equal(B((int)E_MAINTYPE.MT_ACCOUNT) + B(1) + W(2) + B(10) + "1234567890" + B(10) + "abcdefghij" + I(0), GameHost.ReadPacket(m_cServer));
    }

    [Fact]
    public void CashShop_TheAdShownOnEnteringTheGameOpensTheShop()
    {
        Boot();
        Rev(150, 24, B(7) + I(4711) + B(4) + "Hero");   // this player entered the game: the ad shows once loading is done
        CAdvertisementForm cAd = Open(UIHandle.AdvertisementForm, () => { });
        Assert.True(Click(cAd, "Btn_Buy"));
        GameHost.StepUntil(() => UIHandle.UI_ShopForm.Visible, 1);
        Assert.True(UIHandle.UI_ShopForm.Visible);
    }

    [Fact]
    public void Stall_TheMainFormsButtonOpensMine_TheServersLookShowsAnothersAndItsBuySendsTheBuy()
    {
        Cplayer cPlayer = BootCraft("");
        Assert.True(Click(CMainForm.Instance, "Buttons/Btn_Vender"));
        CUI_VenderForm cForm = Open(UIHandle.VenderForm, () => { });
        Assert.Equal("个人商店", Find(cForm, "Label_StoreName").GetComponent<UILabel>().text);
        cForm.DoDisappear();
        // the server shows stall of player 5000: ID, HP, max HP, gold, icon, name, then a 40-byte record a row
        string strRow = B(2) + W(C_Bread) + B(3) + B(0) + I(20) + B(0) + B(0) + W(0) + new string('\0', 4) + B(0) + B(0) + W(0) + I(0) + W(0) + I(0) + W(0) + B(0) + W(0);
        Rev(23, 32, I(5000) + I(1) + I(1) + I(0) + B(0) + B(3) + "Bob" + strRow);
        Open(cForm, () => { });
        cPlayer.Lv = 100;
        cPlayer.Gold = 1000;
        Assert.True(Click(cForm, "Grid_Item_case/Item_case1/Btn_Buy1"));
        Confirm();
        Assert.Equal(B(23) + B(33) + I(5000) + B(2) + B(3) + W(C_Bread) + I(0), GameHost.ReadPacket(m_cServer));
    }
    #endregion

    #region trash can, exp waist bag (16f)
    const ushort C_TrashCan = 38055, C_ExpBag = 34377, C_ExpPotion = 34389;

    [Fact]
    public void TrashCan_ItsUseOpensIt_TheChosenNumberIsRecycledAndTheServersAnswerEmptiesTheCell()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Wood, 30));
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        UseHouseFurniture(C_TrashCan);
        CUI_TrashCanForm cForm = Open(UIHandle.TrashCanForm, () => { });
        m_cServer = GameHost.ConnectToLocalServer();
        // a stack asks for the number (the whole stack offered); one taken, then recycled: 155/1 [bag slot][number][furniture]
        Assert.True(Click(cForm, "background/parent_Items/parent_Item3"));
        Assert.Equal("30", Find(cForm, "Form_ThrowOrDropNum/Bg_ThrowOrDropNum/Input_Quant/Label").GetComponent<UILabel>().text);
        Assert.True(Click(cForm, "Form_ThrowOrDropNum/Bg_ThrowOrDropNum/Go_ChangeQuant/Btn_Decrease"));
        Assert.True(Click(cForm, "Form_ThrowOrDropNum/Bg_ThrowOrDropNum/Btn_Confirm"));
        Assert.True(Click(cForm, "Btn_Recycle"));
        Assert.True(Click(UIHandle.WarningMsgForm, "Btn_Confirm"));
        Assert.Equal(B(155) + B(1) + B(3) + B(29) + W(1), GameHost.ReadPacket(m_cServer));
        Rev(155, 1, B(3) + B(29));
        Assert.Equal((1, "1"), (cPlayer.Thing[3].Quant, Find(cForm, "background/parent_Items/parent_Item3").transform.GetChild(3).GetComponent<UILabel>().text));
        Resources.Register("Prefabs/Form_WarningMsg", null);
    }

    [Fact]
    public void ExpBox_TheWaistBagsUseOpensIt_AnExpPotionIsPutInAndTakenOut_OtherItemsAreRefused()
    {
        Cplayer cPlayer = Boot(Rec(2, C_ExpBag, 1) + Rec(3, C_ExpPotion, 4) + Rec(4, C_Bread, 2));
        CUI_HotKeyForm cHot = Preload(UIHandle.UI_HotKeyForm);
        cHot.Appear();
        Assert.True(cHot.SetHotKey(E_HotKeyKind.HotKey_Item, C_ExpBag, 1));
        Assert.True(Click(cHot, "HotKey1"));
        cPlayer.OnClickPlayer();
        Game.Show.UI.CUI_StorageForm cForm = Open(UIHandle.UI_StorageForm, () => { });
        m_cServer = GameHost.ConnectToLocalServer();
        // 91/1 [1 put in][bag slot][box slot][0][the waist bag's bag slot]; the bread is not an exp potion
        Assert.True(Click(cForm, "Items/4"));
        Assert.True(Click(cForm, "Items/3"));
        Assert.True(Click(cForm, "Btn_ToStorage"));
        Assert.Equal(B(91) + B(1) + B(1) + B(3) + B(1) + B(0) + B(2), GameHost.ReadPacket(m_cServer));
        Rev(91, 1, B(1) + W(C_ExpPotion) + B(4) + B(1));
        Rev(156, 7, B(3) + B(4));
        Assert.Equal("4", Find(cForm, "StorageItems/Grid10/Items/1/quant").GetComponent<UILabel>().text);
        // 91/1 [2 take out][box slot][0][the waist bag's bag slot]; the server's clear (91/2) empties the cell
        Assert.True(Click(cForm, "StorageItems/Grid10/Items/1"));
        Assert.True(Click(cForm, "Btn_ToBody"));
        Assert.Equal(B(91) + B(1) + B(2) + B(1) + B(0) + B(2), GameHost.ReadPacket(m_cServer));
        Rev(91, 2, B(1));
        Assert.Equal((0, ""), (cPlayer.ExpBoxSpace[1].ID, Find(cForm, "StorageItems/Grid10/Items/1/quant").GetComponent<UILabel>().text));
    }
    #endregion
}
