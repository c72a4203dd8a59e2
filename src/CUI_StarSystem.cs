/*
 * Plays a star animation over a scrolling sky, driven by a step value and a fade value kept in the
 * game manager's StarSystemManager. When the form becomes visible in the StarToSky step, it calls
 * the manager's SetState_StarInSky, loads the star atlas and starts a sky fade. In editor-prefab
 * mode the atlas is loaded directly; otherwise the manager is asked to download it. Each Update
 * scrolls the sky and, in the InSky step, raises the star from below the screen toward y 0. On
 * arrival it switches to ShowName with a fade-out and crossfades into a second star sprite; six
 * seconds later AutoCloseForm hides everything. Each step does nothing if the manager is absent.
 */
using UnityEngine;

using Game.Const;
using Game.Data;
using Game.Type;
using Game.Utility;
using Game.Logic;

/// <summary>
/// 星空系统UI类
/// </summary>
public class CUI_StarSystem : CBaseForm
{

    /// <summary>
    /// 主节点
    /// </summary>
    UIPanel uiPanel_Show;

    /// <summary>
    /// 星空背景
    /// </summary>
    GameObject gObj_BG;

    /// <summary>
    /// 节点：星空
    /// </summary>
    GameObject gObj_Sky;
    

    /// <summary>
    /// 节点：星星
    /// </summary>
    GameObject gObj_Star;

    /// <summary>
    /// 节点：星星2
    /// </summary>
    GameObject gObj_Star2;

    /// <summary>
    /// 星星图
    /// </summary>
    UISprite uiSprite_Star;

    /// <summary>
    /// 星星图
    /// </summary>
    UISprite uiSprite_Star2;

    /// <summary>
    /// 渐变：星空
    /// </summary>
    TweenAlpha tweenAlpha;

    /// <summary>
    /// 渐变：星星
    /// </summary>
    TweenAlpha tweenAlpha_Star;

    /// <summary>
    /// 渐变：星星展示文字
    /// </summary>
    TweenAlpha tweenAlpha_Star2;

    /// <summary>
    /// 计时器
    /// </summary>
    float fNow;

    /// <summary>
    /// 星星目标位置
    /// </summary>
    readonly Vector3 v3Target = new Vector3(1600f, 0, 0);


    /// <summary>
    /// 星空速度
    /// </summary>
    public float fSkyMoveSpeed = 20f;

    /// <summary>
    /// 淡出淡入速度
    /// </summary>
    public float fAlphaSpeed = 10f;
    /// <summary>
    /// 是否恢复为原画面
    /// </summary>
    bool m_bIsRecSetStar = false;

    public override string MyObjName
    {
        get { return "Form_StarSystem"; }
    }
    public bool IsRecSetStar
    {
        get { return m_bIsRecSetStar; }
        set { m_bIsRecSetStar = value; }
    }

    /// <summary>
    /// 是否可见
    /// </summary>
    /// <returns></returns>
    public bool GetVisible()
    {
        return Visible;
    }
    /// <summary>
    /// OnCreateDo:创建时被调用
    /// </summary>
    public override void OnCreateDo()
    {
        if (null == FShowObj)
        {
            return;
        }
        LinkAllObjs();
    }
    /// <summary>
    /// OnShowStateChange:是否可见状态改变时被调用
    /// </summary>
    public override void OnShowStateChange()
    {
        if (null == FShowObj)
        {
            return;
        }
        if (Visible)
        {
            OnAppearDo();
        }
    }
    /// <summary>
    /// 界面从不可见状态被设置为可见 状态
    /// </summary>
    private void OnAppearDo()
    {
        // Hides the form first. Only SkyFadeInOut, reached through the StarToSky step, activates
        // it again; in any other step the form stays inactive.
        g_Func.SetGOActive(FShowObj, false);

        
        SetState_StarInSky();

        // Places the star half a screen height below center. For a height of 1080 that is y -540,
        // which ShowStarInSky climbs at 100 per second, taking about 5.4 seconds.
        gObj_Star.transform.localPosition = new Vector3(0, - Screen.height/2f, 0);
        // Returns the star's tween to its starting alpha of 1, so the star is fully visible while
        // it rises.
        tweenAlpha_Star.ResetToBeginning();
        
    }
    /// <summary>
    /// 界面关闭
    /// </summary>
    public void DoDisappear()
    {
        // Hides the form, notifies the manager, puts the star back below the screen for the next
        // showing, and then runs the base Disappear.
        g_Func.SetGOActive(FShowObj, false);
        if (CheckManagerExist())
        {
            WL.GameManager.StarSystemManager.DoDisappear();
        }
        gObj_Star.transform.localPosition = new Vector3(0, -Screen.height / 2f, 0);
        Disappear();
    }
  
    /// <summary>
    /// 关联所有节点
    /// </summary>
    private void LinkAllObjs()
    {
        if (null == FShowObj)
        {
            return;
        }
        // The form starts inactive until a fade activates it.
        g_Func.SetGOActive(FShowObj, false);

        uiPanel_Show = FShowObj.GetComponent<UIPanel>();
        tweenAlpha = FShowObj.GetComponent<TweenAlpha>();

        GameObject gObj = null;
        //获取星空背景
        gObj_BG = g_Func.FindObjChild(FShowObj, "Background");
        if(null != gObj_BG)
        {
            //获取星空
            gObj_Sky = g_Func.FindObjChild(gObj_BG, "Sky");
        }      

        //获取星星
        gObj = g_Func.FindObjChild(FShowObj, "Star");
        if (null != gObj)
        {
            gObj_Star = gObj;
            // If the manager is already in StarToSky, the star starts below the screen at once.
            if(CheckManagerExist() && WL.GameManager.StarSystemManager.E_StarStep == E_Star_Step.StarToSky )
            {
               gObj_Star.transform.localPosition = new Vector3(0, -Screen.height / 2f, 0);
            }
            
            uiSprite_Star = gObj_Star.GetComponent<UISprite>();
            tweenAlpha_Star = gObj_Star.GetComponent<TweenAlpha>();
            // The first star fades from 1 to 0, which is used at ShowName while the second star
            // fades in.
            tweenAlpha_Star.from = 1;
            tweenAlpha_Star.to = 0;
            tweenAlpha_Star.ResetToBeginning();
        }  
    }

    /// <summary>
    /// Runs every frame in this order: sky scroll, then star movement with the step change, then
    /// the close timer.
    /// </summary>
    void Update()
    {
        MoveSky();
        ShowStarInSky();
        AutoCloseForm();
    }
    /// <summary>
    /// 设置播放状态
    /// </summary>
    public void DoClickStar()
    {
    }

    public void Updata()
    {
       
    }
    
    /// <summary>
    /// 星空移动
    /// </summary>
    void MoveSky()
    {
        if (!gObj_Sky)
        {
            return;
        }
        // Loops the sky: once x passes 799 it snaps back to 0, so the 1600 target is never
        // reached. At speed 20, one loop takes about 40 seconds.
        if (gObj_Sky.transform.localPosition.x > 799)
        {
            gObj_Sky.transform.localPosition = Vector3.zero;
        }
        gObj_Sky.transform.localPosition = Vector3.MoveTowards(gObj_Sky.transform.localPosition, v3Target, Time.deltaTime * fSkyMoveSpeed);
    }

    /// <summary>
    /// 设置图集和贴图
    /// </summary>
    /// <param name="uiAtlas"></param>
    /// <param name="strSpriteName"></param>
    public void SetStarAtlas(UIAtlas uiAtlas,string strSpriteName)
    {
        if (!uiSprite_Star)
        {
            return;
        }

        uiSprite_Star.atlas = uiAtlas;
        // Both sprite names come from one base name: base "A" gives "A-01" here and "A-02" for the
        // second star.
        uiSprite_Star.spriteName = strSpriteName+"-01";
        uiSprite_Star.MakePixelPerfect();

        if (!CheckManagerExist())
        {
            return;
        }
        switch(WL.GameManager.StarSystemManager.E_StarStep)
        {
            #region 星星在星空时
            case E_Star_Step.InSky:
                {
                    // The second star is cloned from the first only once and reused on later
                    // calls.
                    if(gObj_Star2 == null)
                    {
                        gObj_Star2 = Instantiate(gObj_Star) as GameObject;
                    }

                    // It stays inactive until ShowStarInSky reaches ShowName.
                    g_Func.SetGOActive(gObj_Star2, false);

                    gObj_Star2.transform.parent = gObj_Star.transform.parent;
                    // Sits at the parent's origin with the first star's scale, which is where the
                    // first star ends its climb.
                    gObj_Star2.transform.localPosition = Vector3.zero;
                    gObj_Star2.transform.localScale = gObj_Star.transform.localScale;
                    if(uiSprite_Star2 == null)
                    {
                        uiSprite_Star2 = gObj_Star2.GetComponent<UISprite>();
                    }
                    
                    uiSprite_Star2.atlas = uiAtlas;
                    uiSprite_Star2.spriteName = strSpriteName + "-02";
                    uiSprite_Star2.MakePixelPerfect();

                    tweenAlpha_Star2 = gObj_Star2.GetComponent<TweenAlpha>();
                    // The second star fades from 0 to 1, the reverse of the first.
                    tweenAlpha_Star2.from = 0;
                    tweenAlpha_Star2.to = 1;
                    tweenAlpha_Star2.ResetToBeginning();
                }
                break;
                #endregion 
            #region 默认
            default:
                {
                }
                break;
            #endregion 
        }
    }
    /// <summary>
    /// 在星空中出现
    /// </summary>
    void ShowStarInSky()
    {
        if (!CheckManagerExist())
        {
            return;
        }
        if (WL.GameManager.StarSystemManager.E_StarStep != E_Star_Step.InSky)
        {
            return;
        }
        if (!gObj_Star)
        {
            return;
        }
        if (!gObj_Star.activeSelf)
        {
            return;
        }
        // Fires once per showing: because the step becomes ShowName, this method returns early on
        // later frames. fNow records the start for the six-second close timer.
        if (gObj_Star.transform.localPosition.y >= 0)
        {
            fNow = RealTime.time;

            WL.GameManager.StarSystemManager.E_StarStep = E_Star_Step.ShowName;
            WL.GameManager.StarSystemManager.E_FadeInOut = E_FadeInOut_Step.Out;

            if (tweenAlpha_Star2 != null)
            {
                tweenAlpha_Star2.ResetToBeginning();
                tweenAlpha_Star2.enabled = true;
                g_Func.SetGOActive(gObj_Star2, true);

                tweenAlpha_Star2.PlayForward();
            }

            if(tweenAlpha_Star != null)
            {
                tweenAlpha_Star.ResetToBeginning();
                tweenAlpha_Star.enabled = true;
                tweenAlpha_Star.PlayForward();
            }

            SkyFadeInOut();
        }
        // The move still runs on the frame the threshold is crossed, at 100 units per second
        // toward the origin.
        gObj_Star.transform.localPosition = Vector3.MoveTowards(gObj_Star.transform.localPosition, new Vector3(0, 0, 0), Time.deltaTime * 100f);
    }

    /// <summary>
    /// 淡入淡出整个星空系统
    /// </summary>
    void SkyFadeInOut()
    {
        if (!CheckManagerExist())
        {
            return;
        }

        if (tweenAlpha == null)
        {
            return;
        }
        
        // The tween is stopped before being reconfigured, and activating FShowObj here is what
        // makes the form visible after OnAppearDo hid it.
        tweenAlpha.enabled = false;
        g_Func.SetGOActive(FShowObj, true);
        switch (WL.GameManager.StarSystemManager.E_FadeInOut)
        {
            #region 淡入
            case E_FadeInOut_Step.In:
                {
                    tweenAlpha.from = 0;
                    tweenAlpha.to = 1;
                    tweenAlpha.delay = 0;

                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.enabled = true;
                    tweenAlpha.PlayForward();
                }
                break;
                #endregion
            #region 淡出
            case E_FadeInOut_Step.Out:
                {
                    tweenAlpha.from = 1;
                    tweenAlpha.to = 0;
                    // The fade-out starts 5 seconds after ShowName. AutoCloseForm closes the form
                    // 6 seconds after the same moment.
                    tweenAlpha.delay = 5;

                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.enabled = true;
                    tweenAlpha.PlayForward();
                }
                break;
                #endregion
            #region 默认
            default:
                {
                    // Any other fade state sets the panel fully opaque with no tween.
                    if (uiPanel_Show)
                    {
                        uiPanel_Show.alpha = 1;
                    }
                }
                break;
            #endregion 
        }
    }

    /// <summary>
    /// 检查管理类
    /// </summary>
    /// <returns></returns>
    bool CheckManagerExist()
    {
        if (WL.GameManager == null)
        {
            return false;
        }
        if (WL.GameManager.StarSystemManager == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 下载星星图片
    /// </summary>
    void CallDownloadStar()
    {
        if(!CheckManagerExist())
        {
            return;
        }
        // Star_Kind indexes the constant name table directly, so a kind outside the table throws.
        string StarName = Game.Const.gStarSystemConst.CH_StarName[(int)WL.GameManager.StarSystemManager.Star_Kind];
        if (WL.IsDeveUseEditorPrefabs)
        {
            string sTempSub = StarName;
            // In editor-prefab mode, the atlas key is whatever CutStrAfterKey returns for the key
            // "Star_", while the full name is still used as the sprite base.
            sTempSub = g_Func.CutStrAfterKey(ref sTempSub, "Star_");
            UIAtlas uitempAtlas = WL.GameManager.AtlasManager.GetAtlas_Star(sTempSub);
            SetStarAtlas(uitempAtlas, StarName);
        }
        else
        {
            // Outside editor mode, only the download request is made here; no atlas is set in this
            // method.
            WL.GameManager.StarSystemManager.CallDownloadStar(StarName);
        }
    }
    /// <summary>
    /// 设置 星星在星空
    /// </summary>
    void SetState_StarInSky()
    {
        if(!CheckManagerExist())
        {
            return;
        }
        switch (WL.GameManager.StarSystemManager.E_StarStep)
        {
            #region 星星刚划过星空
            // Only StarToSky starts the sequence; every other step leaves the form unchanged on
            // appearing.
            case E_Star_Step.StarToSky:
                {
                    WL.GameManager.StarSystemManager.SetState_StarInSky();
                    CallDownloadStar();
                    SkyFadeInOut();
                }
                break;
            #endregion
            #region 默认
            default:
                {
                }
                break;
                #endregion
        }
    }
    /// <summary>
    /// 控制界面自动关闭
    /// </summary>
    void AutoCloseForm()
    {
        if(!CheckManagerExist())
        {
            return;
        }
        if(WL.GameManager.StarSystemManager.E_StarStep != E_Star_Step.ShowName)
        {
            return;
        }
        if(WL.GameManager.StarSystemManager.E_FadeInOut != E_FadeInOut_Step.Out)
        {
            return;
        }
        // Uses RealTime.time so the wait matches the fNow recorded in ShowStarInSky; the form
        // closes once 6 seconds have passed.
        if(RealTime.time - fNow < 6)
        {
            return;
        }
            DoDisappear();
    }
}
