/// <summary>
/// Drives the constellation sequence: a server packet picks a star kind, a star-to-sky effect runs,
/// and the in-sky constellation interface may follow. E_StarStep gates the flow: SetShowToSky
/// starts only from None and sets StarToSky, SetState_StarInSky moves to InSky, and DoDisappear
/// returns to None. The constellation atlas is fetched by name through CallDownloadStar and SetStar
/// and handed to the view that matches the current step. If no atlas is available, Update counts
/// five seconds and then closes the sequence.
/// </summary>
public class CStarSystemManager : UnityEngine.MonoBehaviour
{

    //////////////
    /// 星空系统信息
    /// /////////////
    public byte Star_Kind;				//服务器送过来的下插星座编号
    public byte isShowToSky;				//是否为下插状态
    public byte[] StarinSky;	//星星的类型
    public int[] PicIdx;		//哪一张图档

    public UnityEngine.Vector2 BeginPos;	//起始位置
    public UnityEngine.Vector2 EndedPos;	//终点位置

    public UnityEngine.Vector2 ShowPos;	//显示位置
    public double MoveOldTime;			//计时
    public double XMoveOldTime;			//X方向的时间计算 (服务器送过来的时间计算)
    public double YMoveOldTime;			//Y方向的时间计算 (服务器送过来的时间计算)

    public int dX;						//计算X的速度
    public int dY;						//计算Y的速度

    public int SkyPicIdx;					//下插的背景图
    public bool isTest;					//是否测试

    public byte isCheckWho;				//是检查哪个玩家的星座，0是自己，1以后是给角色NPC用的
    public byte CountDown;

    //////////////
    /// 天空系统信息
    /// /////////////
    public UnityEngine.Vector2 SkyPos;		//主系统的天空位置
    public double SkyMoveTime;				//天空计时器
    public UnityEngine.Vector2 SkyBaistPos;	//天空的偏差
    public UnityEngine.Vector2 SkyBaistPos2;

    ////////////////
    /// 星星的动作座标
    /// ///////////
    public byte StarPosKind;				//目前处在哪个运动状态
    public UnityEngine.Vector2[] StarBaistPos;//星星在下插状态的偏移量

    public byte FaltKind;
    public byte Transion;
    public byte SendStarKind;
    public byte SendWho;
    public byte PlayerSign;

    public int PlayerSignPic;
    public UnityEngine.Vector2 PlayerSignBaist;
    public bool ShowPlayer;

    public string BeforeBGM;
    public bool isViewStarInfo;
    public byte[] PosAry;
    public bool isNew;

    public byte PageCount;

    private UnityEngine.GameObject gObj_StarParticle = null;

    private float fCountDownNoPic = 0;

    private Game.Type.E_Star_Step e_StarStep = Game.Type.E_Star_Step.None;
    private Game.Type.E_FadeInOut_Step e_FadeInOut = Game.Type.E_FadeInOut_Step.None;

    /// <summary>
    /// Maps each requested download name (Atlas_ plus the star name) to the star name, so a
    /// download record can be traced back; entries are only ever added.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> dic_DownloadName = new System.Collections.Generic.Dictionary<string, string>();

    public CUI_StarSystem UI_StarSystem
    {
        get { return Game.Logic.UIHandle.UI_StarSystem; }
    }

    public CStarToSkyManager StarToSkyManager
    {
        get { return Game.Logic.UIHandle.StarToSkyManager; }
    }

    public Game.Type.E_Star_Step E_StarStep
    {
        get { return e_StarStep; }
        set { e_StarStep = value; }
    }

    public Game.Type.E_FadeInOut_Step E_FadeInOut
    {
        get { return e_FadeInOut; }
        set { e_FadeInOut = value; }
    }

    void Start()
    {
    }

    /// <summary>
    /// Runs the missing-atlas timeout every frame.
    /// </summary>
    void Update()
    {
        CountDownNoPic();
    }


    /// <summary>
    /// Reads a count byte and then that many star-type bytes; a count of 0 leaves an empty array.
    /// </summary>
    public void SetStarinSky(string strPacket, ref int iPos)
    {
        // 天空中的星星: 個數, 每顆的類型
        byte byCount = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        StarinSky = new byte[byCount];
        for (int i = 0; i < byCount; i++)
        {
            StarinSky[i] = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        }
    }
    //从GameServer送过来的星座管理
    public void RecSetStar(string strPacket, ref int iPos)
    {
        // Both bytes are read before the war-style check, so the packet is consumed even when the
        // effect is not shown; only War_Style 0 starts it.
        Star_Kind = (byte)(Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos));
        byte idata = (byte)(Game.Connect.CBaseConnect.PacketReadOne(strPacket, Game.Connect.E_PacketReadType.eByte, ref iPos));
        if (WL.InGamePlayer.War_Style == 0)
        {
            SetShowToSky(Star_Kind, idata);
        }
    }
    //设定状态进入下插式星空
    public void SetShowToSky(byte byStarKind, byte byWho)
    {
        // While a sequence is running in either step, new requests return without any change.
        if (E_StarStep != Game.Type.E_Star_Step.None)
        {
            return;
        }

        E_StarStep = Game.Type.E_Star_Step.StarToSky;

        // Who 0 is the player's own sign and shows the player; any other value hides the player
        // and sets the event effect kind to 1, which DoDisappear resets.
        if (byWho == 0)
        {
            Star_Kind = byStarKind;
            PlayerSign = 0;
            ShowPlayer = true;
        }
        else
        {
            Star_Kind = byStarKind;
            ShowPlayer = false;
            WL.GameManager.EventManage.C_Effect_Kind = 1;
        }
        // 自己的星座 (byWho 0) 也放直上天效果
        StarToSkyManager.TriggerAppear();
        // The display starts at BeginPos, with the horizontal sky offset reset.
        ShowPos.x = BeginPos.x;
        ShowPos.y = BeginPos.y;
        SkyBaistPos.x = 0;

        isShowToSky = 1;
    }

    public void SetShowInSky()
    {
        // 進入星空: 顯示星座系統介面
        SetState_StarInSky();
        UI_StarSystem.TriggerAppear();
    }

    public void CallDownloadStar(string strStarName)
    {
        string str = "Atlas_" + strStarName;

        UIAtlas tmpAtlas = null;

        // The first request for a name registers it and starts a download, and the atlas is looked
        // up at once only if that call returns non-null; later requests just look the atlas up.
        if (!dic_DownloadName.ContainsKey(str))
        {
            dic_DownloadName.Add(str, strStarName);
            if (WL.CallDownload(str, "Lights/", Game.Type.E_DownloadType.SinglePrefab, true, 35, true) != null)
            {
                string strTmp = strStarName;
                strTmp = Game.Utility.g_Func.CutStrAfterKey(ref strTmp, "Star_");
                tmpAtlas = WL.GameManager.AtlasManager.GetAtlas_Star(strTmp);
            }
        }
        else
        {
            string strTmp = strStarName;
            strTmp = Game.Utility.g_Func.CutStrAfterKey(ref strTmp, "Star_");

            tmpAtlas = WL.GameManager.AtlasManager.GetAtlas_Star(strTmp);
        }

        // An atlas found while the step is None is not used; a missing atlas starts the
        // five-second timeout from the current real time.
        if (tmpAtlas)
        {
            switch (E_StarStep)
            {
                case Game.Type.E_Star_Step.StarToSky:
                    StarToSkyManager.SetStarAtlas(tmpAtlas, strStarName);
                    break;
                case Game.Type.E_Star_Step.InSky:
                    UI_StarSystem.SetStarAtlas(tmpAtlas, strStarName);
                    break;
            }
        }
        else
        {
            fCountDownNoPic = RealTime.time;
        }

    }


    /// <summary>
    /// Clears the timeout first, even for files this manager did not request, which it then
    /// ignores; for a known file it maps the name back to the star name and hands the atlas over as
    /// CallDownloadStar does.
    /// </summary>
    public void SetStar(Game.Download.COneDownloadRec cDownload)
    {
        fCountDownNoPic = 0;

        string strDownloadFileName = cDownload.DownloadFileName;

        if (!dic_DownloadName.ContainsKey(strDownloadFileName))
        {
            return;
        }

        string str;
        dic_DownloadName.TryGetValue(strDownloadFileName, out str);

        string strTmp = str;
        strTmp = Game.Utility.g_Func.CutStrAfterKey(ref strTmp, "Star_");

        UIAtlas tmpAtlas = WL.GameManager.AtlasManager.GetAtlas_Star(strTmp);

        if (tmpAtlas)
        {
            switch (E_StarStep)
            {
                case Game.Type.E_Star_Step.StarToSky:
                    StarToSkyManager.SetStarAtlas(tmpAtlas, str);
                    break;
                case Game.Type.E_Star_Step.InSky:
                    UI_StarSystem.SetStarAtlas(tmpAtlas, str);
                    break;
            }
        }

    }


    public void SetState_StarInSky()
    {
        E_StarStep = Game.Type.E_Star_Step.InSky;
        E_FadeInOut = Game.Type.E_FadeInOut_Step.In;
    }


    public void DoDisappear()
    {
        E_StarStep = Game.Type.E_Star_Step.None;
        E_FadeInOut = Game.Type.E_FadeInOut_Step.None;

        // Only effect kind 1, the value SetShowToSky sets for other characters, is reset; other
        // kinds are left alone.
        if (WL.GameManager.EventManage.C_Effect_Kind == 1)
        {
            WL.GameManager.EventManage.C_Effect_Kind = 0;
        }

        StarToSkyManager.DoDisappear();
    }


    /// <summary>
    /// 当前没有下载的图片时倒数
    /// </summary>
    private void CountDownNoPic()
    {
        // A value of 0 means no timeout is pending; a timeout started at real time 10.0 closes the
        // sequence on the first frame at or after 15.0.
        if (fCountDownNoPic == 0)
            return;
        if (RealTime.time - fCountDownNoPic >= 5)
        {
            fCountDownNoPic = 0;
            DoDisappear();
        }
    }

}
