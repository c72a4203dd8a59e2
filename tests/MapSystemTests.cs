using System.IO;
using Game.Logic;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The mini map, the system form's "show other players" and "show others' names", and the character list while its
/// views come in one by one: through the game's own code, booted from the shipped content/.
/// </summary>
public class MapSystemTests
{
    // The town (scene 1) or the field (scene 2) after 63/7 with the server's "show other players" flag on.
    static CGame Enter(ushort wScene, ushort wX, ushort wY)
    {
        CGame cGame = BootFromContent();
        cGame.HumManage.LoginCallCreatePlayer();
        cGame.FConnect.RevPacket(Packet(63, 7, (ushort)101, (byte)1, "S1"));
        cGame.FConnect.RevPacket(Packet(63, 6, 4711, wScene, wX, wY));
        StepUntil(() => cGame.InGame && CMainForm.Instance && CMainForm.Instance.Visible, 3);
        return cGame;
    }

    static void Click(GameObject go, float fX = 0, float fY = 0)
    {
        Assert.True(UICamera.Click(go, go.transform.TransformPoint(new Vector3(fX, fY))), go.name);
        Step(1);
    }

    static GameObject Find(string strPath) { return GameObject.Find(strPath); }

    // 12/7 another player (Bob, 5000) in scene 1 at (100, 150)
    static void Bob(CGame cGame)
    {
        cGame.FConnect.RevPacket(Packet(12, 7, 5000, (byte)3, "Bob", (ushort)1, (ushort)100, (ushort)150, (byte)1, (byte)0, 0, 0,
            (ushort)10002, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        Step(3);
    }

    [Fact]
    public void MiniMap_InTheField_TakesItsAtlasItsButtonsSwitchItAndAClickWalksTheRole()
    {
        CGame cGame = Enter(2, 30, 150);
        StepUntil(() => Find("UI Root/Form_MiniMap/MiniMap"), 3);
        GameObject oMini = Find("UI Root/Form_MiniMap/MiniMap");
        UISprite spMini = oMini.GetComponent<UISprite>();
        Assert.Equal(("Atlas_MiniMap_2", "2"), (spMini.atlas.name, spMini.spriteName));

        // a point on the picture (its right and top edges are the ground's): the ground point that it scales to
        CUI_MiniMapForm cForm = UIHandle.UI_MiniMapForm;
        Assert.True(cForm.MapSize_X > 0 && cForm.MapSize_Y > 0);
        Vector3 v3Aim = new Vector3(cGame.MapManage.CurrentGround.iMapWidth - 10 / cForm.RatioX, -10 / cForm.RatioY);
        Click(oMini, -10, -10);
        Transform tRole = cGame.MapManage.transform.Find("Role");
        StepUntil(() => Vector3.Distance(tRole.localPosition, v3Aim) < 20 && !cGame.HumManage.GetInGamePlayer().Role.IsWalking, 1);
        Assert.True(Vector3.Distance(tRole.localPosition, v3Aim) < 20, tRole.localPosition + " " + v3Aim);

        Click(Find("UI Root/Form_MiniMap/Btn_Minimize"));
        Assert.False(oMini.activeInHierarchy);
        Click(Find("UI Root/Form_MiniMap/Btn_Windows"));
        Assert.True(oMini.activeInHierarchy);
        Assert.Null(Find("UI Root/Form_MiniMap/Btn_Windows"));

        // the town hides it (23/89 moves there)
        cGame.FConnect.RevPacket(Packet(23, 89, (ushort)1, (ushort)300, (ushort)200));
        StepUntil(() => cGame.HumManage.GetInGamePlayer().SceneNum == 1 && !Find("UI Root/Form_MiniMap"), 3);
        Assert.Null(Find("UI Root/Form_MiniMap"));
    }

    [Fact]
    public void MiniMap_OnAMazeShownAgain_KeepsOneArrowPerDoor()
    {
        CGame cGame = Enter(2, 30, 150);
        StepUntil(() => Find("UI Root/Form_MiniMap/MiniMap"), 3);
        // the shipped field is no maze and its one door has no arrow kind: made so in memory
        cGame.MapManage.CurrentGround.byMazeKind = 1;
        cGame.EventManage.DoorArray[1].DoorImg.ImgKind = 1;
        int iAni = cGame.MapManage.UISpriteAni2.Count;
        for (int i = 0; i < 2; i++)
        {
            Click(Find("UI Root/Form_MiniMap/Btn_Minimize"));
            Click(Find("UI Root/Form_MiniMap/Btn_Windows"));
        }
        Transform tMini = Find("UI Root/Form_MiniMap/MiniMap").transform;
        int iArrows = 0;
        foreach (Transform t in tMini)
            if (t.name == "Door_1" && t.GetComponent<UISpriteAnimation2>() != null) iArrows++;
        Assert.Equal((1, iAni + 1), (iArrows, cGame.MapManage.UISpriteAni2.Count));
    }

    [Fact]
    public void OthersPlayerAndName_SystemButtons_RemoveAndShowOthersAndTheirNames()
    {
        PlayerPrefs.DeleteKey("WLOthersPlayerFlag");
        PlayerPrefs.DeleteKey("WLOthersNameFlag");
        CGame cGame = Enter(1, 300, 200);
        Click(CMainForm.Instance.FShowObj.transform.Find("Buttons/Btn_System").gameObject);
        StepUntil(() => UIHandle.UI_SystemForm.Visible, 2);
        Transform tSystem = UIHandle.UI_SystemForm.FShowObj.transform;
        Transform tMap = cGame.MapManage.transform;
        Bob(cGame);
        // names: off by default, the button shows them at once
        Assert.False(tMap.Find("OtherPlayer_5000/Label").gameObject.activeSelf);
        Click(tSystem.Find("Btn_OthersName").gameObject);
        Assert.True(tMap.Find("OtherPlayer_5000/Label").gameObject.activeSelf);

        // the others off, then on again: Bob comes back, with his name
        Click(tSystem.Find("Btn_OthersPlayer").gameObject);
        Step(2);
        Assert.Null(tMap.Find("OtherPlayer_5000"));
        Click(tSystem.Find("Btn_OthersPlayer").gameObject);
        Assert.True(tMap.Find("OtherPlayer_5000/Label").gameObject.activeSelf);

        // names off again: a player who comes in later has none either
        Click(tSystem.Find("Btn_OthersName").gameObject);
        Assert.False(tMap.Find("OtherPlayer_5000/Label").gameObject.activeSelf);
        cGame.FConnect.RevPacket(Packet(12, 7, 5001, (byte)3, "Cat", (ushort)1, (ushort)120, (ushort)150, (byte)1, (byte)0, 0, 0,
            (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        Step(3);
        Assert.False(tMap.Find("OtherPlayer_5001/Label").gameObject.activeSelf);
        PlayerPrefs.DeleteKey("WLOthersPlayerFlag");
        PlayerPrefs.DeleteKey("WLOthersNameFlag");
    }

    [Fact]
    public void CharacterList_WhileItsSecondViewIsStillComing_WaitsAndThenShowsTheRole()
    {
        // the content with the password view (Form_InputPw_2) still coming: its file is a pipe that gives the view only
        // once the character select view is in, so the download neither fails nor is retried meanwhile
        string strDir = Path.Combine(Path.GetTempPath(), "mapsys-" + System.Guid.NewGuid().ToString("N"));
        CopyDir(ContentDir(), strDir);
        string strPw2 = Path.Combine(strDir, "PC/Form/Login/Form_InputPw_2.unity3d");
        File.Delete(strPw2);
        Assert.Equal(0, mkfifo(strPw2, 0x180));
        try
        {
            CGame cGame = BootFromContent("file://" + strDir + "/");
            Transform tLogin = cGame.UILogin.transform;
            string strLog = ErrorLog(() =>
            {
                cGame.FConnect.RevPacket(Packet(63, 2, (byte)1, (byte)4, "Hero", (byte)10, (byte)1, 500, 480, 100, 90, 1234, 5000,
                    (byte)1, (byte)1, (byte)0, (byte)0, 0, 0, (byte)0, (byte)1, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
                StepUntil(() => tLogin.Find("Form_CharacterSelect"), 5);
                Assert.False(tLogin.Find("Form_CharacterSelect").gameObject.activeSelf);
                System.Threading.Tasks.Task.Run(() => File.WriteAllBytes(strPw2, File.ReadAllBytes(Path.Combine(ContentDir(), "PC/Form/Login/Form_InputPw_2.unity3d"))));
                StepUntil(() => tLogin.Find("Form_CharacterSelect").gameObject.activeSelf, 2);
            });
            AssertNoFault(strLog);
            Assert.Equal(("Hero", "11-1"), (tLogin.Find("Form_CharacterSelect/Select_L/Name").GetComponent<UILabel>().text,
                tLogin.Find("Form_CharacterSelect/Select_L/Role/Body").GetComponent<UISprite>().spriteName));
        }
        finally
        {
            Directory.Delete(strDir, true);
        }
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    static extern int mkfifo(string strPath, uint uMode);

    static void CopyDir(string strFrom, string strTo)
    {
        Directory.CreateDirectory(strTo);
        foreach (string f in Directory.GetFiles(strFrom)) File.Copy(f, Path.Combine(strTo, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(strFrom)) CopyDir(d, Path.Combine(strTo, Path.GetFileName(d)));
    }
}
