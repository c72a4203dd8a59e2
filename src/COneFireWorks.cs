/*
 * Plays one firework: a launch particle flies along a TweenPosition, and when that tween finishes,
 * an explosion child chosen by BombKind and BombIdx is shown. After a fixed burn time, the object
 * hides that child and hands itself back through RecycleBangeObj. A caller starts it either by
 * calling ShowFireWork or by setting IsShowFireWork, which Update consumes on the next frame.
 * ShowExplode sets m_bIsExplode, m_fExplodeTime and m_fWaitExplodeTime, and Update reads them.
 * Awake must run first, because it caches the children and hooks the tween callback; the explosion
 * is reached only through that callback.
 */
using UnityEngine;
using System;
/// <summary>
/// 一组烟花对象
/// </summary>
public class COneFireWorks : MonoBehaviour
{
    public bool IsShowFireWork;//是否显示烟花
    /// <summary>
    /// Set to true in Update when the burn wait ends; nothing in this class sets it back to false.
    /// </summary>
    public bool IsFinished;
    //爆炸种类-1:小爆炸,2:大爆炸
    public byte BombKind;
    //爆炸Idx,假如是小烟花，1:圆形烟花,2:字母烟花,3:爱心烟花
    //假如是大烟花,1:同小1,2:同小1,3:同小1,4:同小1,5:大型烟花(先出现1-4个烟花，然后出现大烟花)
    public byte BombIdx;
    //粒子燃烧时间
    private float m_fExplodeTime;
    //粒子燃烧
    private bool m_bIsExplode;
    //发射预设粒子
    private GameObject m_ShootParticle;
    //发射预设
    private TweenPosition m_tweenShoot;
    //燃烧预设1
    private GameObject m_ExploderParticle1;
    //燃烧预设2
    private GameObject m_ExploderParticle2;
    //燃烧预设3
    private GameObject m_ExploderParticle3;
    //燃烧预设4
    private GameObject m_ExploderParticle4;
    //燃烧预设5
    private GameObject m_ExploderParticle5;
    //等待爆炸消息的时间和关闭烟花燃烧粒子的时间
    private float m_fWaitExplodeTime;
    //烟花动态图
    private UISpriteAnimation m_ExplodeAni;
    //燃烧爆炸声
    private const string BomSound = "SEB0077";
    private const string BomSound1 = "SEB0051";
    //等待时间
    private const float C_ExplodeTime1 = 0.8f;
    private const float C_ExplodeTime2 = 1.5f;
    private const float C_ExplodeTime3 = 0.6f;
    private const float C_ExplodeTime4 = 0.7f;


    /// <summary>
    /// Caches the launch child and the five explosion children by name and hides them all; a
    /// missing child leaves its field null, and each later use checks for null.
    /// </summary>
    private void Awake()
    {
        Transform tf = transform.FindChild("Fireworks");
        if (tf != null)
        {
            m_ShootParticle = tf.gameObject;
            m_tweenShoot = m_ShootParticle.GetComponent<TweenPosition>();
            if (m_tweenShoot != null)
            {
                // This is the only place ShowExplode is hooked, so without the launch child and
                // its tween the firework never explodes or gets recycled.
                EventDelegate.Add(m_tweenShoot.onFinished, ShowExplode);
            }
            m_ShootParticle.SetActive(false);
        }
        tf = null;
        tf = transform.FindChild("explode1");
        if (tf != null)
        {
            m_ExploderParticle1 = tf.gameObject;
            // The sprite animation is looked up only under explode1, and ShowExplode plays it only
            // for index 1.
            tf = m_ExploderParticle1.transform.FindChild("Sprite");
            if (tf != null)
            {
                m_ExplodeAni = tf.gameObject.GetComponent<UISpriteAnimation>();
            }
            m_ExploderParticle1.SetActive(false);
        }
        tf = null;
        tf = transform.FindChild("explode2");
        if (tf != null)
        {
            m_ExploderParticle2 = tf.gameObject;
            m_ExploderParticle2.SetActive(false);
        }
        tf = null;
        tf = transform.FindChild("explode3");
        if (tf != null)
        {
            m_ExploderParticle3 = tf.gameObject;
            m_ExploderParticle3.SetActive(false);
        }
        tf = null;
        tf = transform.FindChild("explode4");
        if (tf != null)
        {
            m_ExploderParticle4 = tf.gameObject;
            m_ExploderParticle4.SetActive(false);
        }
        tf = null;
        tf = transform.FindChild("explode5");
        if (tf != null)
        {
            m_ExploderParticle5 = tf.gameObject;
            m_ExploderParticle5.SetActive(false);
        }
    }

    private void Update()
    {
        //设置此条烟花发射燃烧
        if (IsShowFireWork)
        {
            // The flag is cleared before launching so one request fires once; the launch position
            // is the current local position of WL.InGamePlayer.Role.
            IsShowFireWork = false;
            ShowFireWork(WL.InGamePlayer.Role.transform.localPosition);
        }
        if (m_bIsExplode)
        {
            // Burn time is measured with Time.timeSinceLevelLoad from the moment ShowExplode ran;
            // with BombKind 3, for example, the wait is 0.6, so cleanup happens on the first frame
            // more than 0.6 seconds after the explosion.
            if (Time.timeSinceLevelLoad - m_fExplodeTime > m_fWaitExplodeTime)
            {
                // Timing state is cleared so this branch runs once per explosion; BombIdx is kept,
                // so for BombKind values other than 2, 3 and 4 a reused object keeps its previous
                // index instead of rolling a new one.
                IsFinished = true;
                m_bIsExplode = false;
                m_fExplodeTime = 0f;
                m_fWaitExplodeTime = 0f;
                // Only the child matching BombIdx is hidden, which is the same one ShowExplode
                // turned on.
                switch (BombIdx)
                {
                    case 1:
                        {
                            if (m_ExploderParticle1 != null)
                            {
                                m_ExploderParticle1.SetActive(false);
                            }
                        }
                        break;
                    case 2:
                        {
                            if (m_ExploderParticle2 != null)
                            {
                                m_ExploderParticle2.SetActive(false);
                            }
                        }
                        break;
                    case 3:
                        {
                            if (m_ExploderParticle3 != null)
                            {
                                m_ExploderParticle3.SetActive(false);
                            }
                        }
                        break;
                    case 4:
                        {
                            if (m_ExploderParticle4 != null)
                            {
                                m_ExploderParticle4.SetActive(false);
                            }
                        }
                        break;
                    case 5:
                        {
                            if (m_ExploderParticle5 != null)
                            {
                                m_ExploderParticle5.SetActive(false);
                            }
                        }
                        break;
                    default:
                        break;
                }
                // RecycleBangeObj receives this object together with BombKind, after the explosion
                // child is already hidden.
                if (WL.GameManager.FireWorksManager)
                {
                    WL.GameManager.FireWorksManager.RecycleBangeObj(gameObject, BombKind);//回收烟花对象          
                }
            }
        }
    }

    /// <summary>
    /// Hides the launch particle, settles BombIdx, shows the matching explosion child, plays the
    /// burst sound and arms the burn timer that Update checks.
    /// </summary>
    void ShowExplode()
    {
        if (m_ShootParticle != null)
        {
            m_ShootParticle.SetActive(false);
        }
        // BombKind overrides any preset index: kind 2 always gives index 5, and kinds 3 and 4
        // always give index 1.
        if (BombKind == 2)
        {
            BombIdx = 5;
        }
        if ((BombKind == 3) || (BombKind == 4))
        {
            BombIdx = 1;
        }
        if (BombIdx == 0)
        {
            // Random.Range with integer bounds excludes the upper bound, so this picks 1, 2 or 3;
            // index 4 is reached only when BombIdx was set to 4 beforehand with a BombKind other
            // than 2, 3 or 4.
            BombIdx = (byte)UnityEngine.Random.Range(1, 4);
        }
        switch (BombIdx)
        {
            case 1:
                {
                    if (m_ExploderParticle1 != null)
                    {
                        m_ExploderParticle1.SetActive(true);
                        if (m_ExplodeAni != null)
                        {
                            m_ExplodeAni.enabled = true;
                            m_ExplodeAni.loop = false;
                            m_ExplodeAni.ResetToBeginning();
                            m_ExplodeAni.Play();
                        }
                    }
                    // Burn time for index 1 depends on BombKind: 0.6 for kind 3, 0.7 for kind 4,
                    // otherwise 0.8; indexes 2 to 4 use 0.8 and index 5 uses 1.5.
                    if (BombKind == 3)
                    {
                        m_fWaitExplodeTime = C_ExplodeTime3;
                    }
                    else if (BombKind == 4)
                    {
                        m_fWaitExplodeTime = C_ExplodeTime4;
                    }
                    else
                    {
                        m_fWaitExplodeTime = C_ExplodeTime1;
                    }
                }
                break;
            case 2:
                {
                    if (m_ExploderParticle2 != null)
                    {
                        m_ExploderParticle2.SetActive(true);
                    }
                    m_fWaitExplodeTime = C_ExplodeTime1;
                }
                break;
            case 3:
                {
                    if (m_ExploderParticle3 != null)
                    {
                        m_ExploderParticle3.SetActive(true);
                    }
                    m_fWaitExplodeTime = C_ExplodeTime1;
                }
                break;
            case 4:
                {
                    if (m_ExploderParticle4 != null)
                    {
                        m_ExploderParticle4.SetActive(true);
                    }
                    m_fWaitExplodeTime = C_ExplodeTime1;
                }
                break;
            case 5:
                {
                    if (m_ExploderParticle5 != null)
                    {
                        m_ExploderParticle5.SetActive(true);
                    }
                    m_fWaitExplodeTime = C_ExplodeTime2;
                }
                break;
            // An index outside 1 to 5 shows no child and leaves the wait at the 0 that Update last
            // stored, so cleanup follows on the next frame.
            default:
                break;
        }
        WL.PlaySEB(BomSound1);
        // Setting the flag hands control to Update, which compares elapsed time from the stamp
        // below against m_fWaitExplodeTime.
        m_bIsExplode = true;
        m_fExplodeTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Places the firework at v3Pos in local space, then restarts the launch tween from its
    /// beginning so a recycled object replays the whole flight; without the launch child nothing
    /// plays, not even the launch sound.
    /// </summary>
    public void ShowFireWork(Vector3 v3Pos)
    {
        //角色出现位置
        gameObject.transform.localPosition = v3Pos;
        if (m_ShootParticle != null)
        {
            m_ShootParticle.SetActive(true);
            if (m_tweenShoot != null)
            {
                m_tweenShoot.ResetToBeginning();
                m_tweenShoot.Play(true);
            }
            WL.PlaySEB(BomSound);
        }
    }
}
