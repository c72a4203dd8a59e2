using Game.Logic;
using Game.Show.UI;
using UnityEngine;
using Xunit;

public class FormTests
{
    // the frame loop ends at once when the game has asked to quit, and the game then marks itself closed
    static bool QuitAsked()
    {
        Engine.Run(1);
        return WL.GameClosed;
    }

    [Fact]
    public void WarningMsgForm_ShowsTheAskAndRunsTheClickedButtonsAction()
    {
        GameHost.Boot();
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        try
        {
            CUI_WarningMsgForm cForm = UIHandle.WarningMsgForm;

            CGame.DoAskQuit();
            Assert.True(cForm.Visible);
            Assert.Equal("确定结束游戏?", cForm.FShowObj.transform.Find("Lab_Msg").GetComponent<UILabel>().text);
            Assert.True(UICamera.Click(cForm.FShowObj.transform.Find("Btn_Cancel").gameObject));
            Assert.False(cForm.Visible);
            Assert.False(QuitAsked());

            CGame.DoAskQuit();
            Assert.True(cForm.Visible);
            Assert.True(UICamera.Click(cForm.FShowObj.transform.Find("Btn_Confirm").gameObject));
            Assert.False(cForm.Visible);
            Assert.True(QuitAsked());
        }
        finally
        {
            Resources.Register("Prefabs/Form_WarningMsg", null);
        }
    }
    // A form object with a panel of that depth and the named buttons: test data.
    static GameObject FormPrefab(string strName, int iDepth, params string[] aryBtns)
    {
        GameObject oRoot = Engine.CreatePrefab(strName);
        oRoot.AddComponent<UIPanel>().depth = iDepth;
        foreach (string strBtn in aryBtns) GameHost.Child(oRoot, strBtn).AddComponent<UIButton>();
        Resources.Register("Prefabs/" + strName, oRoot);
        return oRoot;
    }

    static int Depth(CBaseForm cForm)
    {
        return cForm.FShowObj.GetComponent<UIPanel>().depth;
    }

    [Fact]
    public void ManagedForms_StackByOpeningOrderAndCloseAllKeepsTheUnclosable()
    {
        GameHost.Boot();
        FormPrefab("Form_LinkToExchange", 5, "Btn_Close");
        FormPrefab("Form_NewChatMsg", 7);
        try
        {
            CUI_LinkToExchange cLink = UIHandle.LinkToExchange;
            CUI_NewChatMsgForm cChat = UIHandle.UI_NewChatMsgForm;
            cLink.Appear();
            cChat.Appear();
            Assert.True(cLink.Visible && cChat.Visible);
            Assert.Equal(2, UIHandle.GetCurrentAppearForm());
            // the last opened is on top: each form below is 100 lower, over its panels' own depth
            Assert.Same(cChat.FShowObj, UIHandle.FCurrentOnTopForm);
            Assert.Equal(5, Depth(cLink));
            Assert.Equal(107, Depth(cChat));

            // a form named by CGame's click check comes on top
            UIHandle.SetFormOnTop("Form_LinkToExchange");
            Assert.Same(cLink.FShowObj, UIHandle.FCurrentOnTopForm);
            Assert.Equal(105, Depth(cLink));
            Assert.Equal(7, Depth(cChat));

            // its close button closes it and gives back its own depth
            Assert.True(UICamera.Click(cLink.FShowObj.transform.Find("Btn_Close").gameObject));
            Assert.False(cLink.Visible);
            Assert.Equal(5, Depth(cLink));
            Assert.Equal(1, UIHandle.GetCurrentAppearForm());

            cLink.Appear();
            UIHandle.DisappearAllCanCloseForm();
            Assert.False(cLink.Visible);
            Assert.True(cChat.Visible);
            Assert.Equal(1, UIHandle.GetCurrentAppearForm());
        }
        finally
        {
            Resources.Register("Prefabs/Form_LinkToExchange", null);
            Resources.Register("Prefabs/Form_NewChatMsg", null);
        }
    }

    [Fact]
    public void FormWithoutItsObject_DownloadsItAndOpensWhenTheDownloadCompletes()
    {
        CGame cGame = GameHost.Boot();
        CUI_PokeGame cForm = UIHandle.UI_PokeGame;
        try
        {
            cForm.Appear();
            Assert.False(cForm.Visible);
            Game.Download.COneDownloadRec cDown = cGame.DownloadManager.gGetDownloadingObj("Form_PokeGame") as Game.Download.COneDownloadRec;
            Assert.NotNull(cDown);
            Assert.Equal((int)Game.Type.E_PrefabUseType.UI, cDown.UseKind);

            FormPrefab("Form_PokeGame", 3, "Btn_Close");
            Assert.True(UIHandle.DoOnComplete(cDown));
            Assert.True(cForm.Visible);
            Assert.Equal("Form_PokeGame", cForm.FShowObj.name);
            Assert.True(UICamera.Click(cForm.FShowObj.transform.Find("Btn_Close").gameObject));
            Assert.False(cForm.Visible);
        }
        finally
        {
            Resources.Register("Prefabs/Form_PokeGame", null);
        }
    }
    [Fact]
    public void ManagedForm_OpenedAgainComesOnTopOnce_ClosingAClosedFormChangesNothing()
    {
        GameHost.Boot();
        FormPrefab("Form_LinkToExchange", 5, "Btn_Close");
        FormPrefab("Form_NewChatMsg", 7);
        try
        {
            CUI_LinkToExchange cLink = UIHandle.LinkToExchange;
            CUI_NewChatMsgForm cChat = UIHandle.UI_NewChatMsgForm;
            cLink.Disappear();      // never opened: no object yet
            Assert.Null(cLink.FShowObj);
            Assert.Equal(0, UIHandle.GetCurrentAppearForm());

            cLink.Appear();
            cChat.Appear();
            cLink.Appear();         // already open, below the chat
            Assert.Equal(2, UIHandle.GetCurrentAppearForm());
            Assert.Same(cLink.FShowObj, UIHandle.FCurrentOnTopForm);
            Assert.Equal(105, Depth(cLink));
            Assert.Equal(7, Depth(cChat));

            cLink.Disappear();
            cLink.Disappear();      // closed already
            Assert.Equal(1, UIHandle.GetCurrentAppearForm());
            Assert.True(cChat.Visible);
            Assert.Equal(7, Depth(cChat));
            Assert.Equal(5, Depth(cLink));
        }
        finally
        {
            Resources.Register("Prefabs/Form_LinkToExchange", null);
            Resources.Register("Prefabs/Form_NewChatMsg", null);
        }
    }

    [Fact]
    public void WarningMsgForm_ShowsOnlyButtonsWithAnAction_AndTheLatestAskWins()
    {
        GameHost.Boot();
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.ShippedView("Form/Form_WarningMsg"));
        try
        {
            CUI_WarningMsgForm cForm = UIHandle.WarningMsgForm;
            int iOk1 = 0, iOk2 = 0, iCancel = 0;
            cForm.showMsg(() => iOk1++, null, "A");
            GameObject oOk = cForm.FShowObj.transform.Find("Btn_Confirm").gameObject;
            GameObject oCancel = cForm.FShowObj.transform.Find("Btn_Cancel").gameObject;
            UILabel cLab = cForm.FShowObj.transform.Find("Lab_Msg").GetComponent<UILabel>();
            Assert.True(oOk.activeSelf);
            Assert.False(oCancel.activeSelf);

            // asked again while open: the new actions replace the old; an OK that asks again keeps the box open
            cForm.showMsg(() => { iOk2++; cForm.showMsg(null, () => iCancel++, "C"); }, () => iCancel++, "B");
            Assert.True(oOk.activeSelf && oCancel.activeSelf);
            Assert.Equal("B", cLab.text);
            Assert.True(UICamera.Click(oOk));
            Assert.Equal(0, iOk1);
            Assert.Equal(1, iOk2);
            Assert.True(cForm.Visible);
            Assert.Equal("C", cLab.text);
            Assert.False(oOk.activeSelf);
            Assert.False(UICamera.Click(oOk));
            Assert.True(UICamera.Click(oCancel));
            Assert.Equal(1, iCancel);
            Assert.False(cForm.Visible);
        }
        finally
        {
            Resources.Register("Prefabs/Form_WarningMsg", null);
        }
    }

    [Fact]
    public void FormDownload_WithoutTheObjectStaysClosed_ClosedWhileLoadingStaysClosed()
    {
        CGame cGame = GameHost.Boot();
        CUI_PokeGame cForm = UIHandle.UI_PokeGame;
        try
        {
            cForm.Appear();
            Game.Download.COneDownloadRec cDown = cGame.DownloadManager.gGetDownloadingObj("Form_PokeGame") as Game.Download.COneDownloadRec;
            // the download came without the form object
            Assert.False(UIHandle.DoOnComplete(cDown));
            Assert.False(cForm.Visible);
            Assert.Null(cForm.FShowObj);

            // opened again, then closed before its object came: made, but not shown
            cForm.Appear();
            cForm.Disappear();
            FormPrefab("Form_PokeGame", 3);
            Assert.True(UIHandle.DoOnComplete(cDown));
            Assert.NotNull(cForm.FShowObj);
            Assert.False(cForm.Visible);
            Assert.Equal(0, UIHandle.GetCurrentAppearForm());
            cForm.Appear();
            Assert.True(cForm.Visible);

            // a completed download that no form waits for
            Game.Download.COneDownloadRec cOther = WL.CallDownload("Form_NoSuchForm", "Form/", (int)Game.Type.E_PrefabUseType.UI) as Game.Download.COneDownloadRec;
            Assert.False(UIHandle.DoOnComplete(cOther));
        }
        finally
        {
            Resources.Register("Prefabs/Form_PokeGame", null);
        }
    }
}
