// The start of the game client. It does the engine's part and no more: it registers what each scene that the
// code loads holds (the objects that the code finds by name, with their components and inspector values), loads
// the first scene and runs the engine stand-in's frame loop until Application.Quit, printing the engine's log.
// Between frames the device stand-in (CommandReader) carries out the commands read from the standard input.
// Usage: dotnet run --project start [-- <frames>]   (no number: run until the game quits)
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    static int Main(string[] args)
    {
        int iMaxFrames = args.Length > 0 ? int.Parse(args[0]) : -1;
        RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        CommandReader cDevice = new CommandReader(Console.In, Console.Out);
        Engine.Run(iMaxFrames, cDevice.BetweenFrames);
        GameObject oLogin = GameObject.Find("UI_Login");
        bool bLoginRunning = oLogin && oLogin.GetComponent<CUI_Login>() && oLogin.GetComponent<CUI_Login>().isActiveAndEnabled;
        Debug.Log("Stopped at frame " + Time.frameCount + " in scene '" + Application.loadedLevelName + "'"
            + (bLoginRunning ? ", CUI_Login running" : ""));
        return 0;
    }

    // 登記每個場景的內容 (設定檔與 Resources 取自程式所在的資料夾)
    public static void RegisterScenes()
    {
        string strSettings = Path.Combine(AppContext.BaseDirectory, "settings");
        if (Environment.GetEnvironmentVariable("UNITY_STANDIN_RESOURCES") == null)
        {
            Environment.SetEnvironmentVariable("UNITY_STANDIN_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources"));
        }

        Application.RegisterScene("0_Game", () =>
        {
            // 遊戲主物件: 先不啟用, 設好檢視器的值後再啟用 (Awake 時已有值)
            GameObject oGame = new GameObject("Game");
            oGame.SetActive(false);
            CGame cGame = oGame.AddComponent<CGame>();
            cGame.defaultServerIpFile = ReadText(strSettings, "ServerIP.Local.txt");
            cGame.txtDownloadurlPathFile = ReadText(strSettings, "DownloadUrlPath.Local.txt");
            cGame.useLocalGSIp = true;
            oGame.SetActive(true);
            Make("AudioSource", typeof(AudioSource));
        });
        Application.RegisterScene("Login", () =>
        {
            MakeUIRoots();
            // 登入首頁 (CUI_Login.Start 依名稱找的子物件); 帳密, 選人, 創角, 換伺服器等表單由下載 (Form/Login/) 建立
            Make("UI Root/UI_Login/Anim_load0", typeof(UIEventTrigger));
            Make("UI Root/UI_Login/Btn_PLAYimmediately", typeof(UIButton));
            Make("UI Root/UI_Login/Btn_OtherID", typeof(UIButton));
            Make("UI Root/UI_Login/Btn_ChooseServer", typeof(UIButton));
            Make("UI Root/UI_Login/Label_Ver", typeof(UILabel));
            Make("UI Root/UI_Login/DBText/Label_DBTitle", typeof(UILabel));
            Make("UI Root/UI_Login/LogPic", typeof(UISprite));
            Make("UI Root/UI_Login", typeof(CUI_Login));
        });
        Application.RegisterScene("Map", () =>
        {
            MakeUIRoots();
            Make("UI Root/Map");
            Make("SceneLight");
            Make("Map", typeof(CMap));
            // CMap.Start 與 MainEveScenePrepare 依名稱找的子物件
            Make("Map/Element", typeof(UIPanel));
            Make("Map/Ground/0000", typeof(UISprite));
            Make("Map/Role/Body", typeof(UISprite));
            Make("Map/Role/Shadow", typeof(UISprite));
            Make("Map/Role/Label", typeof(UILabel));
            // 主角 (UIPanel: PanelThisObj 的透明度, 如入隊); 點選主角 (快捷物品的對象, 傳送道具) 經 CBasePlayer.SetClickEvent 接上的 UIEventTrigger
            Make("Map/Role", typeof(UIPanel), typeof(CRoleAction), typeof(UIEventTrigger), typeof(BoxCollider));
            // 地上物品的範本 (CGroundGoodManager 在 "Goods" 下找 UIPanel 複製, 圖為其下的 UISprite)
            Make("Map/Goods/Good/Sprite", typeof(UISprite));
            Make("Map/Goods/Good", typeof(UIPanel));
            // 小地圖 (CUI_MiniMapForm 在場景中依名稱找, 不下載)
            Make("UI Root/Form_MiniMap/MiniMap/Head", typeof(UISprite));
            Make("UI Root/Form_MiniMap/MiniMap/Door", typeof(UISprite));
            Make("UI Root/Form_MiniMap/MiniMap/Mission", typeof(UISprite));
            Make("UI Root/Form_MiniMap/MiniMap/MazeFrame", typeof(UISprite));
            Make("UI Root/Form_MiniMap/MiniMap/Label_DupRemainTime", typeof(UILabel));
            Make("UI Root/Form_MiniMap/MiniMap", typeof(UISprite), typeof(BoxCollider));
            Make("UI Root/Form_MiniMap/Btn_Minimize", typeof(UISprite), typeof(UIButton), typeof(BoxCollider));
            Make("UI Root/Form_MiniMap/Btn_Windows", typeof(UISprite), typeof(UIButton), typeof(BoxCollider));
        });
        Application.RegisterScene("House", () =>
        {
            MakeUIRoots();
            Make("UI Root/House/Furniture");
        });
        Application.RegisterScene("Fight", () =>
        {
            MakeUIRoots();
            Make("FightCamera", typeof(Camera));
            // CFightUI.Awake 依名稱找的物件: 表單根下的戰鬥狀態列與指令面板, 自己底下的角色面板
            foreach (string strBtn in new[] { "Btn_CancelAuto", "Btn_ExitGuest", "Btn_AutoPlay", "Panel_FightChoose/Btn_Attack", "Panel_FightChoose/Btn_Skill",
                "Panel_FightChoose/Btn_Gurd", "Panel_FightChoose/Btn_Grab", "Panel_FightChoose/Btn_Escape", "Panel_FightChoose/Btn_Auto",
                "Panel_FightChoose/Btn_Item", "Panel_FightChoose/Btn_Choose" })
            {
                Make("UI Root_Form/FightStatusUI/" + strBtn, typeof(UISprite), typeof(UIButton));
            }
            Make("UI Root_Form/FightStatusUI/Panel_FightChoose/Forbid_Item", typeof(UISprite));
            Make("UI Root_Form/FightStatusUI", typeof(CFightStatusUI));
            // 參戰者單位的範本 (CFightUnit 複製它, 依名稱找角色, 血條, 箭頭, 數字)
            Make("Fight/RolePanel/FightUnit", typeof(UIPanel));
            Make("Fight/RolePanel/FightUnit/AttackManage");
            Make("Fight/RolePanel/FightUnit/RoleContainer/FightRole/Label", typeof(UILabel));
            Make("Fight/RolePanel/FightUnit/RoleContainer/FightRole/ShowBodyContainer", typeof(CSpriteAnimationGroup));
            for (int i = 1; i < CBaseRoleAction.C_ShowObjNameAry.Length; i++)
            {
                Make("Fight/RolePanel/FightUnit/RoleContainer/FightRole/" + CBaseRoleAction.C_ShowObjNameAry[i], typeof(UISprite));
            }
            foreach (string strSprite in new[] { "Bar_Empty", "Bar_HP", "Panel_Arrow/Icon_Point", "Panel_Arrow/Icon_Yellow", "Icon_Element" })
            {
                Make("Fight/RolePanel/FightUnit/RoleContainer/" + strSprite, typeof(UISprite));
            }
            Make("Fight/RolePanel/FightUnit/RoleContainer/Label_DynamicNum", typeof(UILabel));
            Make("Fight/RolePanel/FightUnit/RoleContainer/Label_Lv", typeof(UILabel));
            Make("Fight/RolePanel/Label_CountDown", typeof(UILabel));
            Make("Fight/RolePanel/Panel_SkillInfo/Label_SkillName", typeof(UILabel));
            Make("Fight/RolePanel/Panel_SkillInfo/Btn_CancelSkill", typeof(UISprite), typeof(UIButton));
            Make("Fight", typeof(CFightUI)).GetComponent<CFightUI>().FightStausUI = GameObject.Find("FightStatusUI").GetComponent<CFightStatusUI>();
        });
    }

    // 每個場景的 UI 根: "UI Root" (含攝影機) 與表單用的 "UI Root_Form"
    static void MakeUIRoots()
    {
        // 根的檢視器值: 高 450 像素 (16:9 的螢幕上攝影機看到 CCameraManager 的地圖視野 800x450)
        Make("UI Root", typeof(UIRoot)).GetComponent<UIRoot>().manualHeight = 450;
        Make("UI Root/Camera", typeof(Camera), typeof(UICamera));
        Make("UI Root_Form", typeof(UIRoot)).GetComponent<UIRoot>().manualHeight = 450;
    }

    // 依路徑建立 (或找到) 物件, 再加上元件
    static GameObject Make(string strPath, params Type[] aryComps)
    {
        Transform tParent = null;
        GameObject go = null;
        foreach (string strName in strPath.Split('/'))
        {
            Transform t = tParent != null ? tParent.Find(strName) : (GameObject.Find(strName) ? GameObject.Find(strName).transform : null);
            if (t == null)
            {
                t = new GameObject(strName).transform;
                if (tParent != null) t.SetParent(tParent, false);
            }
            tParent = t;
            go = t.gameObject;
        }
        foreach (Type tp in aryComps) go.AddComponent(tp);
        return go;
    }

    static TextAsset ReadText(string strDir, string strFile)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(strDir, strFile)));
    }
}
