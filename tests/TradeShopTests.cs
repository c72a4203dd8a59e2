using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Utility;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Trade and stall behind the server's word on the play time (63/16), the cash shop's catalogue at login (75/17),
/// and the gold that an NPC store purchase takes off (89/1). Requests are read framed at a local listener.
/// </summary>
public class TradeShopTests : IDisposable
{
    const ushort C_Cap = 10001, C_Bread = 20001;
    static void Rev(int iType, int iKind, string strData) { WL.GameManager.FConnect.RevPacket(B(iType) + B(iKind) + strData); }

    TcpClient m_cServer;

    public void Dispose()
    {
        if (m_cServer != null) WL.GameManager.FConnect.DoDisconnect();
        UIHandle.OnGameFinalize();
    }

    // the town entered (63/6) with the bag the server sends at login (156/240), then the game server's listener
    Cplayer Boot(string strBag)
    {
        CGame cGame = GameHost.BootFromContent();
        cGame.HumManage.LoginCallCreatePlayer();
        Rev(156, CConnect.C_Kind_ItemUnused, strBag);
        cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)1, (ushort)60, (ushort)60));
        GameHost.StepUntil(() => cGame.InGame && CMainForm.Instance != null && CMainForm.Instance.Visible, 3);
        m_cServer = GameHost.ConnectToLocalServer();
        Cplayer cPlayer = WL.InGamePlayer;
        cPlayer.Lv = 120;
        return cPlayer;
    }

    static string Rec(int iIdx, int iId, int iQuant) { return B(iIdx) + W(iId) + B(iQuant) + new string('\0', 28); }

    static T Open<T>(T cForm, Action fOpen) where T : CBaseForm
    {
        fOpen();
        GameHost.StepUntil(() => cForm.Visible, 1);
        Assert.True(cForm.Visible, cForm.MyObjName);
        return cForm;
    }

    static GameObject Find(CBaseForm cForm, string strPath) { return cForm.FShowObj.transform.Find(strPath).gameObject; }
    static bool Click(CBaseForm cForm, string strPath) { return UICamera.Click(Find(cForm, strPath)); }

    // the flying messages shown once they have risen
    static List<string> Flying()
    {
        GameHost.Step(15);
        List<string> list = new List<string>();
        Transform tPanel = WL.FormRoot.transform.Find("FlyMsgPanel");
        if (tPanel) foreach (UILabel cLab in tPanel.GetComponentsInChildren<UILabel>()) list.Add(cLab.text);
        return list;
    }

    // the next request the game sent, or null when it sent none
    string Sent()
    {
        m_cServer.ReceiveTimeout = 300;
        try { return GameHost.ReadPacket(m_cServer); }
        catch (System.IO.IOException) { return null; }
    }

    [Fact]
    public void Trade_TheInviteIsRefusedUntilTheServerGrantsThePlayTime_ThenTheCardSendsIt()
    {
        Boot(Rec(3, C_Bread, 5));
        Rev(63, 7, W(101) + B(1) + S("S1"));           // others shown; Bob (5000) in the town
        Rev(12, 7, I(5000) + S("Bob") + W(1) + W(100) + W(150) + B(1) + B(0) + I(0) + I(0) + new string('\0', 12) + B(120) + B(0));
        Func<bool> fInvite = () =>
        {
            Assert.True(UICamera.Click(GameObject.Find("UI Root/Map/OtherPlayer_5000")));
            return Click(Open(UIHandle.UI_ClickPlayerForm, () => { }), "Grid_BtnList/Btn_TradeItem");
        };
        Assert.True(fInvite());
        Assert.Contains("[00FF00]玩家上线时间不足，功能暂不开放", Flying());
        Assert.Null(Sent());
        Rev(63, 16, B(1));                              // the server: enough play time
        Assert.True(fInvite());
        Assert.Equal(B(25) + B(1) + I(5000), Sent());
        Rev(63, 16, B(0));                              // and taken back
        Assert.False(WL.InGamePlayer.isEnoughPlayTime);
    }

    [Fact]
    public void Stall_RefusedUntilTheServerGrantsThePlayTime_ThenStartSendsTheGoodsAndTheAnswerOpensIt()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Bread, 5));
        Assert.True(UICamera.Click(CMainForm.Instance.FShowObj.transform.Find("Buttons/Btn_Vender").gameObject));
        CUI_VenderForm cForm = Open(UIHandle.VenderForm, () => { });
        // slot 1: the bread of bag slot 3 at 20
        Assert.True(Click(cForm, "Grid_Item_case/Item_case1/Btn_Sell1"));
        Assert.True(UICamera.Click(Find(cForm, "Select_Panel/Items/3")));
        Find(cForm, "Select_Panel/Input_Money/Label_SetSell").GetComponent<UILabel>().text = "20";
        Assert.True(Click(cForm, "Select_Panel/Btn_DoConfirmItem"));
        Assert.True(Click(cForm, "Btn_Startsell"));
        Assert.Contains("[00FF00]游戏时间小於6小时，不可摆摊", Flying());
        Assert.Null(Sent());
        Rev(63, 16, B(1));                              // the server: enough play time
        Assert.True(Click(cForm, "Btn_Startsell"));
        // name (its length, then its characters as the game codes them), stall kind 1, then bag slot and price a row
        string strStall = B(8) + GTransWordsFunc.Unicode_StrToChar("个人商店") + B(1) + B(3) + I(20);
        Assert.Equal(B(23) + B(30) + strStall, Sent());
        Rev(23, 30, strStall);                          // the answer: my stall is open
        Assert.Equal((true, "个人商店", 20, false), (cPlayer.isVender, cPlayer.VenderName, cPlayer.Thing[3].Price, cForm.Visible));
    }

    [Fact]
    public void Stall_TheServersAnswerWithFiveGoods_SetsThePriceOfEachOfThemInTheBag()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Bread, 5) + Rec(4, C_Bread, 5) + Rec(5, C_Bread, 5) + Rec(6, C_Bread, 5) + Rec(7, C_Bread, 5));
        // 23/30: name, stall kind, then bag slot and price for the five stall slots
        Rev(23, 30, B(8) + GTransWordsFunc.Unicode_StrToChar("个人商店") + B(1) + B(3) + I(10) + B(4) + I(20) + B(5) + I(30) + B(6) + I(40) + B(7) + I(50));
        Assert.Equal((true, 40, 50), (cPlayer.isVender, cPlayer.Thing[6].Price, cPlayer.Thing[7].Price));
    }
    // one catalogue record: id, quant, price, rebate, log kind, kind (1: the third menu), shop index
    static string Ware(int iId, int iSIdx) { return W(iId) + B(1) + W(250) + B(0) + B(0) + B(1) + W(iSIdx); }

    [Fact]
    public void CashShop_TheServersCatalogueAtLoginFillsTheShop_ARowsBuySendsThePurchase()
    {
        Boot(Rec(3, C_Bread, 5));
        Rev(75, 17, W(2) + Ware(C_Bread, 11) + Ware(C_Cap, 12));
        Rev(75, 18, W(1) + Ware(C_Cap, 21));              // the bonus catalogue
        Assert.Equal((ushort)21, WL.GameManager.ShoppingManager.ItemMenuB3[0].SIdx);
        Rev(150, 24, B(7) + I(4711) + S("Hero"));        // entered the game: the ad, whose Btn_Buy opens the shop
        Assert.True(Click(Open(UIHandle.AdvertisementForm, () => { }), "Btn_Buy"));
        CUI_Shop cForm = Open(UIHandle.UI_ShopForm, () => { });
        Assert.True(Click(cForm, "Menus/Btn_Menu3"));
        Assert.Equal(("Bread", "Cap"), (Find(cForm, "Items/Item1/Lab_Name").GetComponent<UILabel>().text, Find(cForm, "Items/Item2/Lab_Name").GetComponent<UILabel>().text));
        Assert.True(Click(cForm, "Items/Item2/Btn_Buy"));
        Assert.Equal(B(75) + B(1) + B(1) + W(C_Cap) + B(1) + B(1) + W(12), Sent());
    }
    [Fact]
    public void NpcStore_ThePurchasesAnswerPutsTheItemInTheBagAndTakesItsPriceOffTheGold()
    {
        Cplayer cPlayer = Boot(Rec(3, C_Cap, 1));
        cPlayer.Gold = 30;
        // the Shopkeeper's tap (150/4), the server's menu result: the store (interact 2) of the town's Event.emg
        Assert.True(UICamera.Click(GameObject.Find("UI Root/Map/MapNPC_1_101")));
        Rev(150, 4, B(0) + W(1) + B(1) + B((int)Game.Type.Events.E_RunResultType.MenuSelect) + B(2) + W(1) + B(2) + I(0) + W(2) + B(0));
        CUI_NpcStoreForm cForm = Open(UIHandle.NpcStoreForm, () => { });
        Assert.True(Click(cForm, "Go_SetActive/Container_Sale/SaleThingGrid_1"));
        Assert.True(Click(cForm, "Go_SetActive/Btn_Buy"));
        string s;
        while ((s = Sent())[0] != 89) { }
        Assert.Equal(B(89) + B(1) + B(1) + B(1) + B(1), s);  // one row: sale index, quantity
        Rev(89, 1, W(C_Bread) + W(1) + new string('\0', 27));   // bought: item, quantity, its state
        Assert.Equal((C_Bread, 25, "25"), (cPlayer.Thing[1].ID, cPlayer.Gold, CMainForm.Instance.FShowObj.transform.Find("Money/Lab_Gold").GetComponent<UILabel>().text));
    }
}
