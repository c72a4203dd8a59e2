using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game.Connect;
using Game.Logic;
using Game.Utility;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Chat and messages: lines the game or the server adds reach the chat form's list, the send button frames the
/// typed line to the server, the marquee scrolls CGame's list, short and flying messages float up and fade.
/// </summary>
public class ChatTests
{
    static string U(string str) { return GTransWordsFunc.Unicode_StrToChar(str); }

    // Boots, creates the player as login does; the chat and message forms come from the shipped views (content/).
    static CGame BootWithPlayerAndForms()
    {
        CGame cGame = GameHost.BootFromContent();
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 4711;
        WL.InGamePlayer.Name = "Me34567890";    // ten bytes: the longest name the message form takes
        GameHost.Step(1);
        return cGame;
    }

    // Opens a form as the game does and steps until its downloaded view shows.
    static void Open(CBaseForm cForm)
    {
        cForm.Appear();
        GameHost.StepUntil(() => cForm.FShowObj != null && cForm.Visible, 1);
    }

    // The flying messages now on screen, in the order they were made.
    static List<string> Flying()
    {
        List<string> list = new List<string>();
        Transform tPanel = WL.FormRoot.transform.Find("FlyMsgPanel");
        if (tPanel) foreach (UILabel cLab in tPanel.GetComponentsInChildren<UILabel>()) list.Add(cLab.text);
        return list;
    }

    static GameObject Find(CBaseForm cForm, string strPath) { return cForm.FShowObj.transform.Find(strPath).gameObject; }

    [Fact]
    public void ChatList_ShowsTheGamesAndTheServersLinesByTab_AndAClosedChatTellsOnScreen()
    {
        CGame cGame = BootWithPlayerAndForms();
        CUI_NewChatMsgForm cForm = UIHandle.UI_NewChatMsgForm;
        Open(cForm);     // as CGame does on entering a map
        UILabel cList = Find(cForm, "ChatMsg/Lab_Msg").GetComponent<UILabel>();

        UIHandle.ChatMsgFormAdd(0, "Event starts", 0);
        // a private line from the server (23/129/4: sender, target, UTF-16 text), here said to oneself
        cGame.FConnect.RevPacket(B(23) + B(129) + B(4) + I(4711) + I(4711) + U("hi"));
        GameHost.Step(1);
        Assert.Equal("Event starts\nMe34567890说hi\n", cList.text);
        CUI_ChatMsgForm.instance.TabKind = 2;   // private
        GameHost.Step(1);
        Assert.Equal("Me34567890说hi\n", cList.text);
        CUI_ChatMsgForm.instance.TabKind = 1;   // system
        GameHost.Step(1);
        Assert.Equal("Event starts\n", cList.text);

        // with the chat open, only the received line tells of itself on screen
        GameHost.Step(30);
        Assert.Equal(new[] { "[00FF00]訊息送出成功", "[00FF00]收到來自Me34567890的訊息" }, Flying());

        // the chat button closes the chat box: a system line then also shows on screen
        Assert.True(UICamera.Click(Find(cForm, "Btn_Chat")));
        Assert.False(CUI_ChatMsgForm.instance.gameObject.activeSelf);
        UIHandle.ChatMsgFormAdd(0, "Closed now", 0);
        GameHost.Step(15);
        Assert.Contains("[00FF00]Closed now", Flying());
        Assert.Equal(3, cGame.ChatListBuff.Count);
    }

    // Types the target and the line into the message form and clicks its send button.
    static void Send(CUI_BlessBallon cForm, string strTarget, string strLine)
    {
        Find(cForm, "Input").GetComponent<UIInput>().value = strTarget;
        Find(cForm, "Input2").GetComponent<UIInput>().value = strLine;
        Assert.True(UICamera.Click(Find(cForm, "Btn_spite2")));
    }

    [Fact]
    public void SendButton_FramesTheTypedLineToTheServer_AndSendsNoMoreUntilItAnswers()
    {
        CGame cGame = BootWithPlayerAndForms();
        Open(UIHandle.UI_NewChatMsgForm);
        CUI_BlessBallon cForm = UIHandle.UI_BlessBallon;
        Open(cForm);
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // 23/129: item slot, target id, text length, the text in UTF-16 (the longest line: 20 chars)
            Send(cForm, "Me34567890", "Twenty chars of text");
            Assert.Equal(B(23) + B(129) + B(0) + I(4711) + B(40) + U("Twenty chars of text"), GameHost.ReadPacket(cServer));

            Send(cForm, "Me34567890", "too soon");
            GameHost.Step(15);
            Assert.Equal(new[] { "[00FF00]不可连续发送" }, Flying());

            // the server's answer (0: sent) frees the button; the next packet is the new line, not the refused one
            cGame.FConnect.RevPacket(B(23) + B(129) + B(0));
            Send(cForm, "Me34567890", "again");
            Assert.Equal(B(23) + B(129) + B(0) + I(4711) + B(10) + U("again"), GameHost.ReadPacket(cServer));
        }
        cGame.FConnect.DoDisconnect();
    }

    [Fact]
    public void SendButton_RefusesEmptyOverlongAndUnknownInputWithANotice()
    {
        CGame cGame = BootWithPlayerAndForms();
        Open(UIHandle.UI_NewChatMsgForm);
        CUI_BlessBallon cForm = UIHandle.UI_BlessBallon;
        Open(cForm);
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            foreach ((string strTarget, string strLine, string strNotice) in new[] {
                ("Me34567890", "", "請輸入訊息"),
                ("", "hi", "請先輸入傳訊目標"),
                ("Me345678901", "hi", "名字长度过长"),
                ("Nobody", "hi", "该玩家目前不在线上"),
                ("Me34567890", "Twenty-one chars long", "訊息文字過長") })
            {
                Send(cForm, strTarget, strLine);
                GameHost.Step(15);
                Assert.Equal("[00FF00]" + strNotice, Flying()[Flying().Count - 1]);
            }

            // none of them was sent: the first packet is the next good line
            Send(cForm, "Me34567890", "ok");
            Assert.Equal(B(23) + B(129) + B(0) + I(4711) + B(4) + U("ok"), GameHost.ReadPacket(cServer));
        }
        cGame.FConnect.DoDisconnect();
    }

    static void StepUntil(Func<bool> fDone)
    {
        for (int i = 0; i < 400 && !fDone(); i++) GameHost.Step(1);
        Assert.True(fDone());
    }

    [Fact]
    public void Marquee_ScrollsEachMessageTwiceThenTakesTheNext_AndStopsWhenTheListIsEmpty()
    {
        CGame cGame = GameHost.EnterScene(1, 100, 100);     // the marquee runs on a map
        CUI_MarqueeMsgForm cMarquee = CMainForm.Instance.m_MarqueeMsgForm;
        UILabel cText = cMarquee.mMarqueeMsg;
        // system notice 2 (main type CConnect.C_Type_Sys2Msg), layout 1 (GetItem): the rest of the packet is the text; it queues and starts the marquee
        cGame.FConnect.RevPacket(B(CConnect.C_Type_Sys2Msg) + B(1) + "First");
        cGame.MarqueeMsgList.Add("");       // an empty entry is dropped
        cGame.MarqueeMsgList.Add("Second");
        GameHost.Step(1);
        Assert.Equal(("First", 2), (cText.text, cMarquee.miMarqueeMsgShowCount));
        float fStart = cText.transform.localPosition.x;
        GameHost.Step(2);
        Assert.True(cText.transform.localPosition.x < fStart);

        // the first pass ends past the clip's left edge by the text's width; the second starts over
        StepUntil(() => cMarquee.miMarqueeMsgShowCount == 1);
        Assert.Equal(fStart, cText.transform.localPosition.x);
        StepUntil(() => cText.text == "Second");
        Assert.Equal(2, cMarquee.miMarqueeMsgShowCount);
        Assert.Empty(cGame.MarqueeMsgList);
        Assert.Equal("", CMainForm.Instance.m_MarqueeMsgFormForFight.mMarqueeMsg.text);

        StepUntil(() => !cMarquee.mbMarqueeEnable);
        Assert.Equal("", cText.text);
    }

    [Fact]
    public void ShortAndFlyingMessages_RiseOneByOneInOrderAndFadeAfterTwoSeconds()
    {
        // the font comes from the shipped Prefabs/FlyMsgLabel
        CGame cGame = GameHost.Boot();
        UIHandle.AC_shortMsgForm.showMsg("One", 5f);
        cGame.FlyMsgManager.AddMsg("");     // dropped
        cGame.FlyMsgManager.AddMsg("Two");
        GameHost.Step(10);
        Assert.Empty(Flying());             // 0.4 s between messages
        GameHost.Step(4);
        Assert.Equal(new[] { "[00FF00]One" }, Flying());
        GameHost.Step(13);
        Assert.Equal(new[] { "[00FF00]One", "[00FF00]Two" }, Flying());

        // each fades in 2 s and goes, whatever time the short message asked for
        GameHost.Step(50);
        Assert.Equal(new[] { "[00FF00]Two" }, Flying());
        GameHost.Step(13);
        Assert.Empty(Flying());

        // logging out drops what still waits
        cGame.FlyMsgManager.AddMsg("Three");
        cGame.FlyMsgManager.OnLogoutClear();
        GameHost.Step(15);
        Assert.Empty(Flying());
    }
}
