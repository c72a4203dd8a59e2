/*
 * Scrolls messages right to left through a soft-clipped panel. CreateObj finds or builds the panel
 * and its Text label. Each Update first pulls the next string from WL.GameManager.MarqueeMsgList
 * once the current message has used up its passes and reached its end point, then moves the label
 * 5 units left at up to 30 steps a second. Each message scrolls C_MarqueeMsgShowCount times, and
 * the marquee switches itself off when the list is empty or the game is not running. ChangeShowObj
 * moves a message that is still scrolling from another instance into this one.
 */
using UnityEngine;

public class CUI_MarqueeMsgForm : MonoBehaviour
{
    private const byte C_MarqueeMsgShowCount = 2;//消息显示次数
    private const int C_MoveDistance = -5;       //漫滚单位长度

    private bool m_bMarqueeEnable;              // 漫滚开关
    private UIPanel m_MarqueeMsgParent;         // 漫滚信息容器
    private UILabel m_MarqueeMsg;               // 漫滚信息控件
    private UIWidget m_LabWidget;
    private float mDelta = 0;                   // 漫滚单位距离时间长度
    private int m_iMarqueeMsgShowCount;         // 漫滚显示次数

    private Vector3 m_v3From = Vector3.zero;    // 漫滚起始点
    private Vector3 m_v3To = Vector3.zero;      // 漫滚结束点

    /// <summary>
    /// The step rate: each step takes 1/30 s, so the text moves about 150 units per second.
    /// </summary>
    private int mFPS = 30;

    //  漫滚显示次数
    public int miMarqueeMsgShowCount
    {
        get
        {
            return m_iMarqueeMsgShowCount;
        }
        set
        {
            m_iMarqueeMsgShowCount = value;
        }
    }

    // 设置信息内容
    public UILabel mMarqueeMsg
    {
        get
        {
            return m_MarqueeMsg;
        }
        private set
        {
            m_MarqueeMsg = value;
        }
    }

    // 漫滚开关
    public bool mbMarqueeEnable
    {
        get
        {
            return m_bMarqueeEnable;
        }
        set
        {
            // Switching from on to off clears the pass count, the end points, the label position
            // and the text.
            if (m_bMarqueeEnable != value && m_bMarqueeEnable)
            {
                ResetData();
                SetMsg(string.Empty);
            }

            if (m_MarqueeMsgParent != null && m_MarqueeMsgParent.gameObject.activeSelf != value)
            {
                m_MarqueeMsgParent.gameObject.SetActive(value);
            }

            m_bMarqueeEnable = value;
        }
    }

    //init for Normal
    public void CreateObjForNormal() 
    {
        this.CreateObj("MarqueeMsgParent");
    }

    //init for Fight
    public void CreateObjForFight()
    {
        this.CreateObj("MarqueeMsgParentForFight");
    }
   
    private void CreateObj(string strName)
    {
        if (string.IsNullOrEmpty(strName)) { return; }
        //Clip
        UIPanel ClipPanel = null;
        // An existing child with this name is reused. Otherwise a panel is built at depth 20001
        // and y 329, with a 500 by 32 soft clip around its origin and a size-24 Text label.
        Transform temp = transform.FindChild(strName);
        if (null == temp)
        {
            ClipPanel = NGUITools.AddChild<UIPanel>(gameObject);
            ClipPanel.depth = 20001;
            ClipPanel.transform.localPosition = new Vector3(0, 329, 0);
            ClipPanel.name = strName;
            temp = ClipPanel.transform;
            ClipPanel.clipping = UIDrawCall.Clipping.SoftClip;
            ClipPanel.clipOffset = Vector2.zero;
            ClipPanel.clipSoftness = Vector2.one * 4;
            ClipPanel.baseClipRegion = new Vector4(0f, 0f, 500f, 32f);
            UILabel lLabel = NGUITools.AddChild<UILabel>(ClipPanel.gameObject);
            lLabel.name = "Text";
            lLabel.fontSize = 24;
            //Text
            GameObject lFlyMsgLabelPrefab = (GameObject)Resources.Load("Prefabs/FlyMsgLabel");
            if (lFlyMsgLabelPrefab != null)
            {
                UILabel lFlyMsgLabel = lFlyMsgLabelPrefab.GetComponent<UILabel>();
                if (lFlyMsgLabel != null)
                {
                    lLabel.trueTypeFont = lFlyMsgLabel.trueTypeFont;
                }
            }
        }
        
        if (temp)
        {
            m_MarqueeMsgParent = temp.GetComponent<UIPanel>();
            if (m_MarqueeMsgParent != null)
            {
                temp = m_MarqueeMsgParent.transform.FindChild("Text");
                if (temp)
                {
                    mMarqueeMsg = temp.GetComponent<UILabel>();
                }

                if (mMarqueeMsg != null)
                {
                    m_LabWidget = mMarqueeMsg.GetComponent<UIWidget>();
                    Vector4 finalClipRegion = m_MarqueeMsgParent.finalClipRegion;
                    // x + z/2 and y + w/2 place the label at the top-right corner of the clip
                    // region. Setting m_v3To to the same point makes IsArrival true at once, so
                    // nothing moves until a message is loaded.
                    this.mMarqueeMsg.transform.localPosition = new Vector3(finalClipRegion.x + finalClipRegion.z / 2f, finalClipRegion.y + finalClipRegion.w / 2f, 0f);
                    this.m_v3To = this.mMarqueeMsg.transform.localPosition;
                    this.SetMsg(string.Empty);
                }
                //set panel active  true
                if (!m_MarqueeMsgParent.gameObject.activeSelf)
                {
                    m_MarqueeMsgParent.gameObject.SetActive(true);
                }
            }
        }
        // The panel was just activated, but turning the flag off here hides it again through the
        // setter; it stays hidden until Play or ChangeShowObj runs.
        this.mbMarqueeEnable = false;
    }

    void Update()
    {
        // Loading runs before moving, so a newly loaded message starts moving on the same frame.
        this.HandleMarqueeMsg();
        MoveMarqueeMsg();
    }

    // 设置漫滚显示文本
    public void SetMsg(string Msg)
    {
        if (null != mMarqueeMsg)
        {
            this.mMarqueeMsg.text = Msg;
        }
        if (null != this.m_LabWidget)
        {
            m_LabWidget.MakePixelPerfect();
        }
    }

    // 漫滚本地化  交换显示容器
    public void ChangeShowObj(CUI_MarqueeMsgForm cMarqueeMsgScript)
    {
        if (null == this.m_MarqueeMsgParent)
        {
            return;
        }
        if (null == mMarqueeMsg)
        {
            return;
        }
        if (null == WL.GameManager)
        {
            return;
        }
        if (false == WL.GameManager.InGame)
        {
            return;
        }
        if (null == cMarqueeMsgScript)
        {
            return;
        }
        if (null == cMarqueeMsgScript.mMarqueeMsg)
        {
            return;
        }
        if (string.IsNullOrEmpty(cMarqueeMsgScript.mMarqueeMsg.text))
        {
            return;
        }
        if (cMarqueeMsgScript.miMarqueeMsgShowCount <= 0)
        {
            return;
        }
        string Msg = cMarqueeMsgScript.mMarqueeMsg.text;    // 获取漫滚信息内容
        cMarqueeMsgScript.SetMsg(string.Empty);             // 清空漫滚信息内容

        if (!m_MarqueeMsgParent.gameObject.activeSelf)
        {
            m_MarqueeMsgParent.gameObject.SetActive(true);               // 设置显示容器可见
        }

        SetMsg(Msg);                                        // 写入漫滚信息内容
        Vector4 finalClipRegion = m_MarqueeMsgParent.finalClipRegion;
        Vector3 from = cMarqueeMsgScript.mMarqueeMsg.transform.localPosition;
        from.y = finalClipRegion.y;
        mMarqueeMsg.transform.localPosition = from;
        from.x = finalClipRegion.x + finalClipRegion.z / 2f;
        from.y = finalClipRegion.y;
        this.m_v3From = from;
        Vector3 to = mMarqueeMsg.transform.localPosition;
        to.x += -(finalClipRegion.z + (to.x - finalClipRegion.z / 2f) + mMarqueeMsg.printedSize.x);
        this.m_v3To = to;
        this.miMarqueeMsgShowCount = cMarqueeMsgScript.miMarqueeMsgShowCount;
        cMarqueeMsgScript.mbMarqueeEnable = false;			// 漫滚游戏关
    }

    /// <summary>
    /// A new message is loaded only when the current one has no passes left and has reached its end
    /// point.
    /// </summary>
    private void HandleMarqueeMsg()
    {
        if (mbMarqueeEnable == false)
        {
            return;
        }
        if (miMarqueeMsgShowCount > 0)
        {
            return;
        }
        if (!IsArrival())
        {
            return;
        }
        // With no label, panel, game or queued text, the marquee turns off, which also resets its
        // data through the setter.
        if (null == this.m_MarqueeMsgParent || null == mMarqueeMsg || null == WL.GameManager || false == WL.GameManager.InGame || WL.GameManager.MarqueeMsgList.Count == 0)
        {
            mbMarqueeEnable = false;  // 漫滚游戏关
            return;
        }
        string Msg = WL.GameManager.MarqueeMsgList[0];
        // The entry is removed before the empty check, so an empty entry is dropped and the next
        // one is tried on a later frame.
        WL.GameManager.MarqueeMsgList.RemoveAt(0);
        if (string.IsNullOrEmpty(Msg))
        {
            return;
        }
        if (!m_MarqueeMsgParent.gameObject.activeSelf)
        {
            m_MarqueeMsgParent.gameObject.SetActive(true);      // 设置显示容器可见
        }

        SetMsg(Msg);                                // 漫滚信息填充
        InitPos();                                  // 初始化位置
        miMarqueeMsgShowCount = C_MarqueeMsgShowCount;   // 设置显示次数
    }

    // 初始化漫滚信息及显示容器的位置
    private void InitPos()
    {
        Vector3 finalPosition = Vector3.zero;          // 完成位置
        Vector4 finalClipRegion = m_MarqueeMsgParent.finalClipRegion;
        finalPosition.x = finalClipRegion.x + finalClipRegion.z / 2f;
        finalPosition.y = finalClipRegion.y;
        mMarqueeMsg.transform.localPosition = finalPosition;
        m_v3From = finalPosition;
        Vector3 logPosition = mMarqueeMsg.transform.localPosition;
        logPosition.x += -finalClipRegion.z - mMarqueeMsg.printedSize.x;
        m_v3To = logPosition;
    }

    //  是否漫滚完成
    private bool IsArrival()
    {
        bool bArrive = false;
        // A missing label counts as arrived, so callers treat it as a finished scroll.
        if (mMarqueeMsg == null || mMarqueeMsg.transform.localPosition.x <= m_v3To.x)
        {
            return true;
        }
        return bArrive;
    }
    
    // 控制漫滚
    private void MoveMarqueeMsg()
    {
        if (mbMarqueeEnable == false)
        {
            return;
        }
        if (mMarqueeMsg == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(mMarqueeMsg.text))
        {
            return;
        }
        if (IsArrival())
        {
            MarqueeMsgMoveOver();
            return;
        }
        // NGUI's RealTime.deltaTime is not scaled by Time.timeScale, so the scroll keeps its speed
        // when game time is slowed or paused.
        mDelta += RealTime.deltaTime;
        float period = 1f / mFPS;
        if (period < mDelta)
        {
            // At most one 5-unit step is taken per frame, and any leftover time above one period
            // is cut by the modulo, so a long frame does not queue steps. For example, 0.09 s
            // becomes 0.0567 after one period and then about 0.023.
            mDelta = (period > 0f) ? (mDelta - period) : 0f;
            if (mDelta > period)
            {
                mDelta = mDelta % period;
            }
            mMarqueeMsg.transform.localPosition = new Vector3(mMarqueeMsg.transform.localPosition.x + C_MoveDistance, mMarqueeMsg.transform.localPosition.y, mMarqueeMsg.transform.localPosition.z); 
        }
    }

    // 漫滚结束函数
    private void MarqueeMsgMoveOver()
    {
        // At zero the label stays at its end point, which lets HandleMarqueeMsg load the next
        // message.
        miMarqueeMsgShowCount--;
        if (miMarqueeMsgShowCount > 0)
        {
            ResetToBeginning();
        }
    }

    // 移动到起点开始继续漫滚
    private void ResetToBeginning()
    {
        mDelta = 0f;
        if (mMarqueeMsg != null)
        {
            mMarqueeMsg.transform.localPosition = m_v3From;
        }
    }

    // 重置参数
    public void ResetData()
    {
        this.miMarqueeMsgShowCount = 0;               // 漫滚显示次数
        // Writes the field directly, because the mbMarqueeEnable setter calls ResetData and would
        // re-enter it.
        m_bMarqueeEnable = false;               // 漫滚游戏关
        this.m_v3From = Vector3.zero;           // 漫滚起始点
        this.m_v3To = Vector3.zero;             // 漫滚结束点
        ResetToBeginning();
    }

    // 去掉战斗UI漫滚信息的漫滚  统一开漫滚
    public void Play()
    { 
        // Turning the marquee on also shows the panel, and the next Update starts pulling queued
        // messages.
        mbMarqueeEnable = true;
    }
}
