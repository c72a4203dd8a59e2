/*
 * Plays the sleep-screen effect, with each stage chosen by the shared
 * WL.GameManager.EventManage.ESleepState. PlaySleepEffect starts it when the state is Black and
 * hooks UpdtaeSleep into Update, which then runs once per frame. Black fades in a mask. Sleep
 * builds the bed, the lying player role and a looping "z" sprite under that mask, then plays the
 * sleep sound. ZZZ waits for the sound to finish, and None tears everything down through Clean.
 * The fTime field is reused as the countdown for both the fade and the sound wait.
 */
using UnityEngine;
using System.Collections;

using Game;

using Game.Type;
using Game.Utility;

/// <summary>
/// 特效管理
/// </summary>
public class CEffectManager : MonoBehaviour
{
    // 常數
    const ushort ItemID_Bed = 39001;
    /// <summary>
    /// Prefab name under g_Path.Prefab for the full-screen mask that parents every other object
    /// this effect creates.
    /// </summary>
    const string BlackPrefab = "BlackMask";
    /// <summary>
    /// Sound key used both to fetch the clip, whose length sets the wait, and to play it through
    /// WL.PlaySEB.
    /// </summary>
    const string str_SEBSleep = "wav0149";

    // 參數
    Vector3 v3_ScaleFromZZZ = new Vector3(0.3f, 0.3f);
    /// <summary>
    /// The ZZZ sprite scales from v3_ScaleFromZZZ up to this size in a spring loop.
    /// </summary>
    Vector3 v3_ScaleToZZZ = new Vector3(1.0f, 1.0f);

    // 欄位
    FVoidProc UpdateFuc;
    /// <summary>
    /// Atlas taken from the House prefab's wall sprite; it is loaded on first need and kept for
    /// later plays.
    /// </summary>
    UIAtlas atlas_9000;
    GameObject gObj_Black;
    GameObject gObj_House;
    GameObject gObj_Bed;
    GameObject gObj_Bedsprite;
    GameObject gObj_ZZZ;
    GameObject gObj_ZZZsprite;
    Transform tr_House;
    UIPanel panel_Black;
    UIPanel panel_Bed;
    UIPanel panel_ZZZ;
    UISprite sprite_House;
    UISprite sprite_Bed;
    UISprite sprite_ZZZ;
    AudioClip ad_Sleep;
    /// <summary>
    /// Local waypoints for the looping path of the ZZZ sprite, filled in Start.
    /// </summary>
    Vector3[] v3_TrZZZ;
    /// <summary>
    /// Seconds left in the current timed stage: 1.0 for the Black fade, then the clip length (or
    /// 6.4) for the ZZZ wait.
    /// </summary>
    float fTime;

    /// <summary>
    /// Role built for the lying player; Clean clears the reference.
    /// </summary>
    CRoleAction m_cRole;

    Game.Type.E_EffectState e_EffectState;
    /// <summary>
    /// None while idle and Sleep while the effect runs; PlaySleepEffect refuses to start unless
    /// this is None.
    /// </summary>
    public Game.Type.E_EffectState EEffectState { get { return e_EffectState; } private set { e_EffectState = value; } }

    /// <summary>
    /// Unity API
    /// </summary>
    void Start()
    {
        // Four points in the mask's local space; iTween walks them from (50,50) to (100,125) in 2
        // seconds, then restarts.
        v3_TrZZZ = new Vector3[4];
        v3_TrZZZ[0] = new Vector3(50, 50);
        v3_TrZZZ[1] = new Vector3(75, 75);
        v3_TrZZZ[2] = new Vector3(25, 100);
        v3_TrZZZ[3] = new Vector3(100, 125);
    }
    void Update()
    {
        // No callback is set while idle, so Update does nothing until PlaySleepEffect sets one.
        if (UpdateFuc != null)
        {
            UpdateFuc();
        }
    }

    void PlayBlack()
    {
        // Without a mask or its panel there is nothing to fade, and the state stays Black.
        if (gObj_Black == null) return;
        if (panel_Black == null) return;

        // Adds the frame time divided by the seconds left. With fTime 1.0 and frames of 0.02 s,
        // alpha grows by 0.02, then by 0.02/0.98≈0.0204, and so on, so each step grows as the time
        // left shrinks.
        panel_Black.alpha += Time.deltaTime / fTime;
        fTime -= Time.deltaTime;
        // When the countdown ends, the shared state moves to Sleep, and the next UpdtaeSleep call
        // builds the scene through ShowSleep.
        if (fTime <= 0)
        {
            WL.GameManager.EventManage.ESleepState = E_SleepState.Sleep;
        }
    }

    /// <summary>
    /// 播放睡眠特效
    /// </summary>
    public void PlaySleepEffect()
    {
        // A second call while the effect runs is ignored.
        if (EEffectState != E_EffectState.None) return;

        // The effect starts only for a living player whose sleep state is already Black. Otherwise
        // nothing is created and no callback is set.
        if (WL.GameManager.EventManage.IsLiving)
        if (WL.GameManager.EventManage.ESleepState == E_SleepState.Black)
        {
            gObj_Black = Resources.Load(g_Path.Prefab + BlackPrefab) as GameObject;
            gObj_Black = Instantiate(gObj_Black) as GameObject;
            // The mask hangs under the map object and sits at the camera position, so it covers
            // the current view.
            gObj_Black.transform.parent = WL.GameManager.MapManage.gameObject.transform;
            gObj_Black.transform.localScale = Vector3.one;
            gObj_Black.transform.position = WL.CameraObj.transform.position;

            if (gObj_Black != null)
            {
                panel_Black = gObj_Black.GetComponent<UIPanel>();
                // With no UIPanel there is no fade, so the state jumps straight to Sleep.
                if (panel_Black == null)
                {
                    WL.GameManager.EventManage.ESleepState = E_SleepState.Sleep;
                }
                else
                {
                    // Starts fully transparent so PlayBlack can fade it in.
                    panel_Black.alpha = 0;
                }
            }
            else
            {
                WL.GameManager.EventManage.ESleepState = E_SleepState.Sleep;
            }

            // These three are set even when the fade is skipped, so UpdtaeSleep still runs and
            // handles the Sleep state.
            EEffectState = E_EffectState.Sleep;
            fTime = 1.0f;
            UpdateFuc = new FVoidProc(UpdtaeSleep);
        }
    }

    /// <summary>
    /// Per-frame dispatcher. It reads the shared sleep state each frame, so code elsewhere that
    /// changes ESleepState also steers this effect.
    /// </summary>
    void UpdtaeSleep()
    {
        // Stops work if Clean has already reset the effect state.
        if (EEffectState != E_EffectState.Sleep) return;

        switch (WL.GameManager.EventManage.ESleepState)
        {
            // None is reached after PlayZZZ times out, and it triggers teardown on the next frame.
            case E_SleepState.None:
                Clean();
                break;
            case E_SleepState.Black:
                PlayBlack();
                break;
            case E_SleepState.Sleep:
                ShowSleep();
                break;
            case E_SleepState.ZZZ:
                PlayZZZ();
                break;
        }
    }

    /// <summary>
    /// Builds the whole sleeping scene in one frame, then moves the state to ZZZ, so it runs only
    /// once per play when it gets that far.
    /// </summary>
    void ShowSleep()
    {
        ushort ItemID = new ushort();
        // Walks House → Wall → Wall to reach the UISprite whose atlas holds the bed sprite. If any
        // link is missing, the atlas stays null.
        if (atlas_9000 == null)
        {
            gObj_House = Resources.Load("Prefabs/House") as GameObject;
            if (gObj_House != null)
            {
                tr_House = gObj_House.transform.Find("Wall");
                if (tr_House != null)
                {
                    tr_House = tr_House.transform.Find("Wall");
                    if (tr_House != null)
                    {
                        sprite_House = tr_House.GetComponent<UISprite>();
                        if (sprite_House != null)
                        {
                            atlas_9000 = sprite_House.atlas;
                        }
                    }
                }
            }
        }
        // 背景 - 床
        gObj_Bed = new GameObject();
        if (panel_Bed == null)
        {
            panel_Bed = gObj_Bed.AddComponent<UIPanel>();
        }
        // Bed draws just above the mask.
        if (panel_Black != null) panel_Bed.depth = panel_Black.depth + 1;
        
        gObj_Bedsprite = new GameObject();
        gObj_Bedsprite.transform.parent = gObj_Bed.transform;
        gObj_Bedsprite.transform.localScale = Vector3.one;
        gObj_Bedsprite.transform.localPosition = Vector3.zero;
        
        if (sprite_Bed == null)
        {
            sprite_Bed = gObj_Bedsprite.AddComponent<UISprite>();
        }
        sprite_Bed.atlas = atlas_9000;
        sprite_Bed.spriteName = "9143";
        sprite_Bed.MakePixelPerfect();

        gObj_Bed.transform.parent = gObj_Black.transform;
        // Negative x scale mirrors the bed horizontally.
        gObj_Bed.transform.localScale = new Vector3(-1, 1);
        gObj_Bed.transform.localPosition = Vector3.zero;


        // 角色
        Cplayer play = WL.GameManager.HumManage.GetInGamePlayer();
        // Without an in-game player, the role and the ZZZ sprite are not built.
        if (play == null) return;

        GameObject bodyobj = Object.Instantiate(Resources.Load(g_Path.Prefab + "Role")) as GameObject;
        if (bodyobj != null)
        {
            m_cRole = bodyobj.GetComponent<CRoleAction>();
        }
        if (!m_cRole)
            return;
        UIPanel panel = bodyobj.GetComponent<UIPanel>();
        if (panel)
        {
            panel.depth = panel_Bed.depth + 1;
        }

        bodyobj.transform.parent = gObj_Black.transform;
        bodyobj.transform.localScale = Vector3.one;
        bodyobj.transform.localPosition = Vector3.zero;

        // Removes the role's position tween so the role stays at the local origin set here.
        g_Func.DestroyAndGC(m_cRole.SprTweenPos, false, false, false);

        // 設定外觀
        m_cRole.SetSex(play.Sex);
        m_cRole.SetHair(play.Sex, play.HeadStyle);
        // 衣服
        int idx = 1;
        // Applies the shown equipment for slots 1 through 6, six calls in all.
        while (idx <= 6)
        {
            ItemID = gGameRuleFunc.GetEquipShowID(play, idx);
            m_cRole.SetEquip(play.Sex, ItemID);
            idx = idx + 1;
        }
        m_cRole.transform.parent = gObj_Black.transform;
        m_cRole.SetPose(E_Pose.Lie);
        m_cRole.Direction = 1;
        m_cRole.SetMaterialChangeColor(play.PlayerPallet);

        // bUpdateDepth is switched off before the panel depth is fixed at one above the bed.
        m_cRole.bUpdateDepth = false;
        UIPanel rolePanel = m_cRole.gameObject.GetComponent<UIPanel>();
        if (rolePanel != null)
        {
            rolePanel.depth = panel_Bed.depth + 1;
        }
        m_cRole.transform.localPosition = Vector3.zero;

        
        // 背景 - ZZZ
        gObj_ZZZ = new GameObject();
        if (panel_ZZZ == null)
        {
            panel_ZZZ = gObj_ZZZ.AddComponent<UIPanel>();
        }
        // The ZZZ panel takes the same depth as the bed, one above the mask.
        if (panel_Black != null) panel_ZZZ.depth = panel_Black.depth + 1;

        gObj_ZZZsprite = new GameObject();
        gObj_ZZZsprite.transform.parent = gObj_ZZZ.transform;
        gObj_ZZZsprite.transform.localScale = Vector3.one;
        gObj_ZZZsprite.transform.localPosition = Vector3.zero;

        if (sprite_ZZZ == null)
        {
            sprite_ZZZ = gObj_ZZZsprite.AddComponent<UISprite>();
        }
        sprite_ZZZ.atlas = WL.GameManager.AtlasManager.GetAtlas_Emotions();
        sprite_ZZZ.spriteName = "z";
        sprite_ZZZ.MakePixelPerfect();

        gObj_ZZZ.transform.parent = gObj_Black.transform;
        gObj_ZZZ.transform.localScale = Vector3.one;
        gObj_ZZZ.transform.localPosition = Vector3.zero;

        // Loops the sprite along v3_TrZZZ in local space over 2 seconds, easing out.
        Hashtable ht = new Hashtable();
        ht.Add("path", v3_TrZZZ);
        ht.Add("movetopath", false);
        ht.Add("islocal", true);
        ht.Add("time", 2.0f);
        ht.Add("easetype", iTween.EaseType.easeOutCirc);
        ht.Add("looptype", iTween.LoopType.loop);
        iTween.MoveTo(gObj_ZZZ, ht);

        ht = new Hashtable();
        ht.Add("scale", v3_ScaleFromZZZ);
        ht.Add("easetype", iTween.EaseType.spring);
        ht.Add("looptype", iTween.LoopType.loop);
        // Starts the scale at 0.3 with a looping spring.
        iTween.ScaleFrom(gObj_ZZZ, ht);

        ht = new Hashtable();
        ht.Add("scale", v3_ScaleToZZZ);
        ht.Add("time", 2.0f);
        ht.Add("easetype", iTween.EaseType.spring);
        ht.Add("looptype", iTween.LoopType.loop);
        iTween.ScaleTo(gObj_ZZZ, ht);


        // On first load, the wait equals the clip length. Once the clip is cached, later plays use
        // a fixed 6.4 seconds.
        if (ad_Sleep == null)
        {
            ad_Sleep = WL.GameManager.AudioManage.GetAudioClip(str_SEBSleep);
            if(ad_Sleep != null)
            {
                fTime = ad_Sleep.length;
            }
        }
        else
        {
            fTime = 6.4f;
        }
        
        // Scene music is stopped here and restarted in Clean.
        WL.StopBGM();
        WL.PlaySEB(str_SEBSleep);

        // Hands control to PlayZZZ from the next frame.
        WL.GameManager.EventManage.ESleepState = E_SleepState.ZZZ;
    }

    void PlayZZZ()
    {
        // Counts down the wait set in ShowSleep. At zero, the state becomes None, and UpdtaeSleep
        // calls Clean on the next frame.
        fTime -= Time.deltaTime;
        if (fTime <= 0)
        {
            WL.GameManager.EventManage.ESleepState = E_SleepState.None;
        }
    }

    /// <summary>
    /// Resets the effect to idle. It clears the callback and the effect state first, so UpdtaeSleep
    /// stops calling stages, then brings back the scene music and passes the root objects to
    /// DestroyAndGC. The role and the bed are children of the mask.
    /// </summary>
    void Clean()
    {
        EEffectState = E_EffectState.None;
        UpdateFuc = null;
        WL.GameManager.MapManage.PlaySceneBGM();
        tr_House = null;
        g_Func.DestroyAndGC(gObj_Black, false, false, false);
        g_Func.DestroyAndGC(gObj_Bed, false, false, false);
        g_Func.DestroyAndGC(gObj_ZZZ, false, false, false);
        gObj_Bed = null;
        fTime = 0;
        m_cRole = null;
    }
}
