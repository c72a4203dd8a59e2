using Game.Logic;
using Game.Show.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The managed forms with the shipped views: the warning box (preloaded before the game), the GPS and chat forms
/// (downloaded from content/ when first opened).
/// </summary>
public class FormTests
{
    // the frame loop ends at once when the game has asked to quit, and the game then marks itself closed
    static bool QuitAsked()
    {
        Engine.Run(1);
        return WL.GameClosed;
    }

    // Boots to the login page with the player made as the login does.
    static void BootWithPlayer()
    {
        GameHost.BootFromContent().HumManage.LoginCallCreatePlayer();
    }

    // Opens the form; its view comes from the download the first time.
    static void Open(CBaseForm cForm)
    {
        cForm.Appear();
        GameHost.StepUntil(() => cForm.Visible);
        Assert.True(cForm.Visible);
    }

    static int Depth(CBaseForm cForm)
    {
        return cForm.FShowObj.GetComponent<UIPanel>().depth;
    }

    [Fact]
    public void WarningMsgForm_ShowsTheAskAndRunsTheClickedButtonsAction()
    {
        GameHost.BootFromContent();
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

    [Fact]
    public void ManagedForms_StackByOpeningOrderAndCloseAllKeepsTheUnclosable()
    {
        BootWithPlayer();
        CUI_GPSForm cGps = UIHandle.GPSForm;
        CUI_NewChatMsgForm cChat = UIHandle.UI_NewChatMsgForm;
        Open(cGps);
        Open(cChat);
        Assert.Equal(2, UIHandle.GetCurrentAppearForm());
        // the last opened is on top: each form below is 100 lower, over its panels' own depth (0 in the views)
        Assert.Same(cChat.FShowObj, UIHandle.FCurrentOnTopForm);
        Assert.Equal((0, 100), (Depth(cGps), Depth(cChat)));

        // a form named by CGame's click check comes on top
        UIHandle.SetFormOnTop("Form_GPS");
        Assert.Same(cGps.FShowObj, UIHandle.FCurrentOnTopForm);
        Assert.Equal((100, 0), (Depth(cGps), Depth(cChat)));

        // its close button closes it and gives back its own depth
        Assert.True(UICamera.Click(cGps.FShowObj.transform.Find("Btn_Close").gameObject));
        Assert.False(cGps.Visible);
        Assert.Equal((0, 1), (Depth(cGps), UIHandle.GetCurrentAppearForm()));

        cGps.Appear();
        UIHandle.DisappearAllCanCloseForm();
        Assert.False(cGps.Visible);
        Assert.True(cChat.Visible);
        Assert.Equal(1, UIHandle.GetCurrentAppearForm());
    }

    [Fact]
    public void ManagedForm_OpenedAgainComesOnTopOnce_ClosingAClosedFormChangesNothing()
    {
        BootWithPlayer();
        CUI_GPSForm cGps = UIHandle.GPSForm;
        CUI_NewChatMsgForm cChat = UIHandle.UI_NewChatMsgForm;
        cGps.Disappear();      // never opened: no object yet
        Assert.Null(cGps.FShowObj);
        Assert.Equal(0, UIHandle.GetCurrentAppearForm());

        Open(cGps);
        Open(cChat);
        cGps.Appear();         // already open, below the chat
        Assert.Equal(2, UIHandle.GetCurrentAppearForm());
        Assert.Same(cGps.FShowObj, UIHandle.FCurrentOnTopForm);
        Assert.Equal((100, 0), (Depth(cGps), Depth(cChat)));

        cGps.Disappear();
        cGps.Disappear();      // closed already
        Assert.Equal(1, UIHandle.GetCurrentAppearForm());
        Assert.True(cChat.Visible);
        Assert.Equal((0, 0), (Depth(cGps), Depth(cChat)));
    }

    [Fact]
    public void FormWithoutItsObject_DownloadsItAndOpensWhenTheDownloadCompletes()
    {
        CGame cGame = GameHost.BootFromContent();
        CUI_GPSForm cForm = UIHandle.GPSForm;
        cForm.Appear();
        Assert.False(cForm.Visible);
        Game.Download.COneDownloadRec cDown = cGame.DownloadManager.gGetDownloadingObj("Form_GPS") as Game.Download.COneDownloadRec;
        Assert.NotNull(cDown);
        Assert.Equal((int)Game.Type.E_PrefabUseType.UI, cDown.UseKind);

        GameHost.StepUntil(() => cForm.Visible);
        Assert.True(cForm.Visible);
        Assert.Equal("Form_GPS", cForm.FShowObj.name);
        Assert.True(UICamera.Click(cForm.FShowObj.transform.Find("Btn_Close").gameObject));
        Assert.False(cForm.Visible);
    }

    [Fact]
    public void WarningMsgForm_ShowsOnlyButtonsWithAnAction_AndTheLatestAskWins()
    {
        GameHost.BootFromContent();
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
        Assert.Equal((0, 1), (iOk1, iOk2));
        Assert.True(cForm.Visible);
        Assert.Equal("C", cLab.text);
        Assert.False(oOk.activeSelf);
        Assert.False(UICamera.Click(oOk));
        Assert.True(UICamera.Click(oCancel));
        Assert.Equal(1, iCancel);
        Assert.False(cForm.Visible);
    }

    [Fact]
    public void FormDownload_WithoutTheViewStaysClosed_ClosedWhileLoadingStaysClosed()
    {
        CGame cGame = GameHost.BootFromContent();
        // a form whose view doesn't ship: the download fails and the form stays closed
        CUI_DrawbadgeForm cBadge = UIHandle.UI_DrawbadgeForm;
        cBadge.Appear();
        Assert.NotNull(cGame.DownloadManager.gGetDownloadingObj("Form_drawbadge"));
        GameHost.StepUntil(() => cGame.DownloadManager.gGetDownloadingObj("Form_drawbadge") == null, 2);
        Assert.False(cBadge.Visible);
        Assert.Null(cBadge.FShowObj);

        // opened, then closed before its view came: made, but not shown
        CUI_GPSForm cForm = UIHandle.GPSForm;
        cForm.Appear();
        cForm.Disappear();
        GameHost.StepUntil(() => cForm.FShowObj != null, 2);
        Assert.NotNull(cForm.FShowObj);
        Assert.False(cForm.Visible);
        Assert.Equal(0, UIHandle.GetCurrentAppearForm());
        cForm.Appear();
        Assert.True(cForm.Visible);

        // a completed download that no form waits for
        Game.Download.COneDownloadRec cOther = WL.CallDownload("Form_NoSuchForm", "Form/", (int)Game.Type.E_PrefabUseType.UI) as Game.Download.COneDownloadRec;
        Assert.False(UIHandle.DoOnComplete(cOther));
    }
}
