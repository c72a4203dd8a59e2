/*
 * Drives a reward-draw panel whose state comes from WL.GameManager.OnlineLotteryManager.
 * OnCreateDo looks up the buttons, the three flag sprites, the gift icons and the item sprite
 * once. OnShowStateChange reapplies the remaining-draw count, the current item and the countdown
 * text each time the form becomes visible. A receive press only sends a request; the visible draw
 * starts when RandomRewardEffect is called, which makes Update cycle random item icons for up to
 * about two seconds. ImmediateRewardEffect then plays the gift animations and schedules
 * ShowRewardItem and CloseGiftEffect by name through Invoke.
 */
using System;
using UnityEngine;
using static Game.Data.DataMgrs;
using Game.Logic;

public class CUI_LotteryForm : CBaseForm
{
    /// <summary>
    /// Number of wall-clock second changes FreshRandomRewardEffect counts before it stops cycling;
    /// with 2, the cycling lasts between just over one and two seconds, depending on how far into a
    /// second it began.
    /// </summary>
    private const byte C_RandomRewardEffectSecs = 2;
    /// <summary>
    /// Icons change only on frames where Time.frameCount is a multiple of this, so at 60 fps the
    /// icon changes about 15 times a second.
    /// </summary>
    private const byte C_DivFrameCount = 4;     //随机切换物品图标效果，间隔帧大小。
    private const float C_MoveDuration = 0.2f;//移动时间
    private const float C_DelayMove = 0.2f;     //延迟移动时间
    private const float C_GiftEffectTime = 2.8f;//礼物特效播放时间
    /// <summary>
    /// These two strings are method names passed to Invoke, IsInvoking and CancelInvoke; if
    /// CloseGiftEffect or ShowRewardItem is renamed without updating them, the scheduled calls
    /// silently stop happening.
    /// </summary>
    private const string C_FuncName1 = "CloseGiftEffect";
    private const string C_FuncName2 = "ShowRewardItem";
    private const string C_GetRewardSound = "wav1600";

    private const string C_Btn_receive = "Btn_receive";
    private const string C_Btn_receive_Gray = "Btn_receive_Gray";
    private const string C_Btn_Close = "Btn_Close";
    /// <summary>
    /// Formatted with indexes 1 to 3 only, giving "flag_01", "flag_02" and "flag_03".
    /// </summary>
    private const string C_flag_Name = "flag_{0:D2}";
    private const string C_Label_Timing = "Label_Timing";
    private const string C_Pic_DarkFlagName = "Flag_Dark_04";
    private const string C_Pic_LightFlagName = "Flag_Light_04";
    private const string C_item_pic = @"Parent_ItemPic/item_pic";
    private const string C_Icon_Gift = "Icon_Gift";
    private const string C_Icon_GiftLight = "Icon_GiftLight";
    private const string C_Icon_Gift_01 = "Icon_Gift_01";
    private const string C_Icon_GrayGift = "Icon_GrayGift";
    /// <summary>
    /// Local-space end point of the item icon's tween in ShowRewardItem; the start point is
    /// m_RewardPicOriPos.
    /// </summary>
    private readonly Vector3 C_RewardPicToPos = new Vector3(0f, 10f, 0);//物品图标目标位置。

    private UIButton m_Btn_receive;
    private UIButton m_Btn_receive_Gray;
    private UIButton m_Btn_Close;
    private UILabel m_Label_UnKnow;//占位符
    private UILabel m_Label_Timing;
    private UISprite m_RewardPic;
    /// <summary>
    /// Has four slots, but only indexes 1 to 3 are filled and read, so at most three flags can
    /// light; slot 0 stays null.
    /// </summary>
    private UISprite[] m_FlagPicList = new UISprite[4];
    /// <summary>
    /// Passed by ref to GetRewardID and then incremented, so each sampled frame asks for the next
    /// entry.
    /// </summary>
    private int m_iRandomRewardEffectIdx;
    /// <summary>
    /// True while icons are cycling; it makes DoGetReward ignore presses and lets
    /// FreshRandomRewardEffect run.
    /// </summary>
    private bool m_bUseRandomRewardEffect;
    private byte m_byContainSecs;
    private Vector3 m_RewardPicOriPos = Vector3.zero;//物品图标初始位置。
    private UISprite m_Icon_Gift;
    private UISpriteAnimation m_Anim_Icon_Gift;
    private UISprite m_Icon_GiftLight;
    private UISpriteAnimation m_Anim_GiftLight;
    /// <summary>
    /// Only its Second field is compared, to detect each change of wall-clock second during the
    /// cycling.
    /// </summary>
    private DateTime m_CheckTime = DateTime.Now;

    public override string MyObjName
    {
        get { return "Form_loginreward"; }
    }

    public CUI_LotteryForm()
    {
    }

    void Update()
    {
        // Runs every frame; FreshRandomRewardEffect returns at once unless RandomRewardEffect has
        // armed it.
        this.FreshRandomRewardEffect();
    }

    public override void OnCreateDo()
    {
        if (null == FShowObj)
        {
            return;
        }

        m_Btn_receive = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_receive);
        if (null != m_Btn_receive)
        {
            // Clearing first keeps a repeated OnCreateDo from registering the handler twice on the
            // same button.
            m_Btn_receive.onClick.Clear();
            // EventDelegate resolves the private method by its name string, so renaming
            // DoGetReward breaks the button without a compile error.
            m_Btn_receive.onClick.Add(new EventDelegate(this, "DoGetReward"));
        }
        m_Btn_receive_Gray = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_receive_Gray);
        if (null != m_Btn_receive_Gray)
        {
            m_Btn_receive_Gray.onClick.Clear();
            // The gray button runs the same handler, so pressing it while no draws remain still
            // shows the countdown hint from DoGetReward.
            m_Btn_receive_Gray.onClick.Add(new EventDelegate(this, "DoGetReward"));
            Game.Utility.g_Func.SetGOActive(m_Btn_receive_Gray.gameObject, false);
        }

        m_Btn_Close = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (null != m_Btn_Close)
        {
            m_Btn_Close.onClick.Clear();
            m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        //获得奖励数量标识显示
        for (int i = 1; i < m_FlagPicList.Length; i++)
        {
            m_FlagPicList[i] = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_flag_Name, i));
        }
        // Called before the gift icon fields are looked up, so here only the flags and the two
        // receive buttons change; the gift sprite is set later by OnAppearDo through
        // CloseGiftEffect.
        this.SetRemainPic(0);
        //礼物图标
        m_Icon_Gift = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_Icon_Gift);
        if (null != m_Icon_Gift)
        {
            Game.Utility.g_Func.SetGOActive(m_Icon_Gift.gameObject, true);
            m_Anim_Icon_Gift = Game.Utility.g_Func.GetComponent<UISpriteAnimation>(m_Icon_Gift.gameObject);
            if (null != m_Anim_Icon_Gift)
            {
                // Kept disabled until ImmediateRewardEffect turns it on for a draw.
                m_Anim_Icon_Gift.enabled = false;
            }
        }
        m_Icon_GiftLight = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_Icon_GiftLight);
        if (null != m_Icon_GiftLight)
        {
            m_Anim_GiftLight = Game.Utility.g_Func.GetComponent<UISpriteAnimation>(m_Icon_GiftLight.gameObject);
            Game.Utility.g_Func.SetGOActive(m_Icon_GiftLight.gameObject, false);
        }

        m_RewardPic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_item_pic);
        if (null != m_RewardPic)
        {
            // Saved so ShowRewardItem can put the icon back at its start before each tween.
            m_RewardPicOriPos = m_RewardPic.transform.localPosition;
            Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, false);
        }
        m_Label_Timing = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Timing);
        Game.Utility.g_Func.SetLabelShow(m_Label_Timing, string.Empty);
    }
    public override void OnShowStateChange()
    {
        if (null == FShowObj)
        {
            return;
        }

        if (Visible)
        {
            this.OnAppearDo();
        }
        else
        {
            ;
        }
    }

    private void OnAppearDo()
    {
        // Clears any gift animation, light or item sprite left from an earlier draw before the
        // current state is applied.
        this.CloseGiftEffect();

        if (null != WL.GameManager)
        {
            if (null != WL.GameManager.OnlineLotteryManager)
            {
                this.SetRemainPic(WL.GameManager.OnlineLotteryManager.mbyRemainNum);
                // Item ID 0 hides the item sprite; false keeps the sound silent when the form
                // opens.
                this.SetRewardPic(WL.GameManager.OnlineLotteryManager.mwItemID, false);
            }
            // SetRemainTime reads WL.GameManager without its own null check, so it is called only
            // inside this guard.
            SetRemainTime();
        }
    }

    ///UI的操作
    private void DoDisappear()
    {
        // Clearing the flag stops any icon cycling that is in progress before the form hides.
        m_bUseRandomRewardEffect = false;
        if (null != WL.GameManager && null != WL.GameManager.OnlineLotteryManager)
        {
            WL.GameManager.OnlineLotteryManager.ResetOnLogout();
        }
        Disappear();
    }

    private void DoGetReward()
    {
        // Blocks a second request while the icon cycling of the current draw is running.
        if (m_bUseRandomRewardEffect)
        {
            return;
        }
        // A false CheckRemainNum shows a short hint about the countdown and sends nothing.
        if (!WL.GameManager.OnlineLotteryManager.CheckRemainNum())
        {
            UIHandle.AC_shortMsgForm.showMsg("倒数累计时间到可再次获得", 1);
            return;
        }
        // A result of 0 from FindEmpty is treated as a full bag, and the press is refused with a
        // message.
        if (WL.GameManager.ThingManage.FindEmpty(10001) == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品栏已满，无法使用", 1);
            return;
        }
        // Only the request is sent here; the panel changes only when RandomRewardEffect is called.
        WL.GameManager.FConnect.SedMessage((byte)122, (byte)2, string.Empty);
    }

    /// <summary>
    /// Shows the largest non-zero unit of the countdown: 2 h 15 min shows hours and minutes, 0 h 15
    /// min shows minutes only, and 0 h 0 min 40 s shows seconds. With 3 or more draws remaining the
    /// text is blanked. The string is passed to UIHandle.LotteryForm.SetRemainTime.
    /// </summary>
    public void SetRemainTime()
    {
        if (null == WL.GameManager.OnlineLotteryManager)
        {
            return;
        }
        if (WL.GameManager.OnlineLotteryManager.mbyRemainNum >= 3)
        {
            UIHandle.LotteryForm.SetRemainTime(string.Empty);
            return;
        }
        if (WL.GameManager.OnlineLotteryManager.mbyRemainHours > 0)
        {
            UIHandle.LotteryForm.SetRemainTime(string.Format("倒数累计领取：{0:D}小时{1:D}分", WL.GameManager.OnlineLotteryManager.mbyRemainHours, WL.GameManager.OnlineLotteryManager.mbyRemainMins));
        }
        else
        {
            if (WL.GameManager.OnlineLotteryManager.mbyRemainMins > 0)
            {
                UIHandle.LotteryForm.SetRemainTime(string.Format("倒数累计领取：{0:D}分", WL.GameManager.OnlineLotteryManager.mbyRemainMins));
            }
            else
            {
                UIHandle.LotteryForm.SetRemainTime(string.Format("倒数累计领取：{0:D}秒", WL.GameManager.OnlineLotteryManager.mbyRemainSecs));
            }
        }
    }
    public void SetRemainTime(string strInfo)
    {
        Game.Utility.g_Func.SetLabelShow(m_Label_Timing, strInfo);
    }

    /// <summary>
    /// A positive count shows the normal gift sprite. A count of 0 shows the gray sprite only when
    /// the gift animation exists and is not playing, so it does not overwrite a running animation.
    /// Otherwise the sprite is left unchanged.
    /// </summary>
    private void SetGiftPic(byte byRemainNum)
    {
        if (byRemainNum > 0)
        {
            Game.Utility.g_Func.SetspriteName(m_Icon_Gift, C_Icon_Gift_01);
        }
        else if (null != m_Anim_Icon_Gift && false == m_Anim_Icon_Gift.isPlaying)
        {
            Game.Utility.g_Func.SetspriteName(m_Icon_Gift, C_Icon_GrayGift);
        }
    }

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// First dims all three flags, then lights the first byRemainNum of them. For example, 2 lights
    /// flag_01 and flag_02 and leaves flag_03 dark, while values above 3 stop at the last slot. The
    /// normal receive button shows when the count is positive and the gray one when it is zero.
    /// </summary>
    public void SetRemainPic(byte byRemainNum)
    {
        for (int i = 1; i < m_FlagPicList.Length; i++)
        {
            Game.Utility.g_Func.SetspriteName(m_FlagPicList[i], C_Pic_DarkFlagName);
        }
        for (int i = 1; i <= byRemainNum; i++)
        {
            if (i >= m_FlagPicList.Length)
            {
                break;
            }
            Game.Utility.g_Func.SetspriteName(m_FlagPicList[i], C_Pic_LightFlagName);
        }
        bool bActive = byRemainNum > 0;
        if (null != m_Btn_receive)
        {
            Game.Utility.g_Func.SetGOActive(m_Btn_receive.gameObject, bActive);
        }
        if (null != m_Btn_receive_Gray)
        {
            Game.Utility.g_Func.SetGOActive(m_Btn_receive_Gray.gameObject, !bActive);
        }
        this.SetGiftPic(byRemainNum);
    }
    /// <summary>
    /// 立即获得物品的动画表现。
    /// </summary>
    public void ImmediateRewardEffect()
    {
        if (this.IsInvoking(C_FuncName2))
        {
            this.CancelInvoke(C_FuncName2);
        }
        this.Invoke(C_FuncName2, C_DelayMove);
        if (null != m_RewardPic)
        {
            // Hidden until ShowRewardItem reveals it after C_DelayMove.
            Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, false);
        }
        if (null != m_Anim_Icon_Gift)
        {
            m_Anim_Icon_Gift.enabled = true;
            // Restarts from the first frame, so a new draw does not continue from where the last
            // animation paused.
            m_Anim_Icon_Gift.ResetToBeginning();
            m_Anim_Icon_Gift.Play();
        }
        if (null != m_Icon_GiftLight)
        {
            Game.Utility.g_Func.SetGOActive(m_Icon_GiftLight.gameObject, true);
        }
        if (null != m_Anim_GiftLight)
        {
            m_Anim_GiftLight.enabled = true;
            m_Anim_GiftLight.ResetToBeginning();
            m_Anim_GiftLight.Play();
        }
        if (this.IsInvoking(C_FuncName1))
        {
            this.CancelInvoke(C_FuncName1);
        }
        this.Invoke(C_FuncName1, C_GiftEffectTime);
    }
    /// <summary>
    /// Resets the gift sprite to match the current remaining count, hides the item and light, and
    /// pauses and disables the gift animation; the light animation's object is hidden but its
    /// component is not paused.
    /// </summary>
    private void CloseGiftEffect()
    {
        if (null != WL.GameManager && null != WL.GameManager.OnlineLotteryManager)
        {
            this.SetGiftPic(WL.GameManager.OnlineLotteryManager.mbyRemainNum);
        }
        if (null != m_RewardPic)
        {
            Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, false);
        }
        if (null != m_Icon_GiftLight)
        {
            Game.Utility.g_Func.SetGOActive(m_Icon_GiftLight.gameObject, false);
        }
        if (null != m_Anim_Icon_Gift)
        {
            m_Anim_Icon_Gift.Pause();
            m_Anim_Icon_Gift.enabled = false;
        }
    }
    /// <summary>
    /// Reads the item and quantity from the manager when the Invoke fires, 0.2 s after
    /// ImmediateRewardEffect. The icon is reset to its saved position before the tween, so every
    /// draw moves it from the same start to (0, 10, 0). Gold and money-point items get no text
    /// message.
    /// </summary>
    private void ShowRewardItem()
    {
        ushort wItemID = WL.GameManager.OnlineLotteryManager.mwItemID;
        byte byQuant = WL.GameManager.OnlineLotteryManager.mbyQuant;
        //更新物品图标
        this.SetRewardPic(wItemID, false);
        WL.PlaySEB(C_GetRewardSound);
        if (null != m_RewardPic)
        {
            Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, true);
            m_RewardPic.transform.localPosition = m_RewardPicOriPos;
            TweenPosition tweenTemp = TweenPosition.Begin(m_RewardPic.gameObject, C_MoveDuration, C_RewardPicToPos);
        }
        if (ItemData.IsWLGoldItem(wItemID) || ItemData.IsWLMoneyPointItem(wItemID))
        {
            return;
        }
        string strItemName = ItemData.GetName(wItemID);
        // For quantity 3 and a name N this yields "得到 3 个 N".
        string strTemp = string.Format("{0:G}{1:D}{2:G}{3:G}", "得到 ", byQuant, " 个 ", strItemName);
        UIHandle.AC_shortMsgForm.showMsg(strTemp, 1.3f);
    }

    /// <summary>
    /// Arms the cycling in FreshRandomRewardEffect, restarting the entry index, the second counter
    /// and the reference time.
    /// </summary>
    public void RandomRewardEffect()
    {
        this.m_bUseRandomRewardEffect = true;
        m_byContainSecs = 0;
        this.m_CheckTime = DateTime.Now;
        m_iRandomRewardEffectIdx = 0;
    }
    /// <summary>
    /// On every fourth frame it shows the next reward icon with a sound. When the wall-clock second
    /// has changed since m_CheckTime, it counts one, and after C_RandomRewardEffectSecs changes it
    /// ends the cycling and hands over to ImmediateRewardEffect.
    /// </summary>
    private void FreshRandomRewardEffect()
    {
        if (false == this.m_bUseRandomRewardEffect)
        {
            return;
        }
        if (null == WL.GameManager)
        {
            return;
        }
        if (null == WL.GameManager.OnlineLotteryManager)
        {
            return;
        }
        //每n次循环显示一个物品。
        if (0 != Time.frameCount % C_DivFrameCount)
        {
            return;
        }

        //更新随机物品图标。
        ushort wItemID = WL.GameManager.OnlineLotteryManager.GetRewardID(ref this.m_iRandomRewardEffectIdx);
        this.m_iRandomRewardEffectIdx++;
        // Uses the default bPlaySound, so every icon change plays the switch sound.
        this.SetRewardPic(wItemID);

        //时间限制。
        if (m_CheckTime.Second == DateTime.Now.Second)
        {
            return;
        }
        m_byContainSecs++;
        // The flag is cleared before ImmediateRewardEffect, so Update stops changing the icon that
        // ShowRewardItem will set.
        if (m_byContainSecs >= C_RandomRewardEffectSecs)
        {
            this.m_bUseRandomRewardEffect = false;
            //切换为静态图标
            ImmediateRewardEffect();
        }
        m_CheckTime = DateTime.Now;
    }

    /// <summary>
    /// Item ID 0 hides the sprite and returns. Otherwise the sprite name is the decimal form of the
    /// item's small-picture number, for example 1234 becomes "1234". The atlas is swapped only when
    /// that number is from 1000 up to but not including 8000; outside that range the current atlas
    /// is kept. MakePixelPerfect then resizes the widget to the sprite.
    /// </summary>
    public void SetRewardPic(ushort wItemID, bool bPlaySound = true)
    {
        if (null == m_RewardPic)
        {
            return;
        }

        if (0 == wItemID)
        {
            Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, false);
            if (null != m_Label_UnKnow)
            {
                Game.Utility.g_Func.SetGOActive(m_Label_UnKnow.gameObject, true);
            }
            return;
        }
        Game.Utility.g_Func.SetGOActive(m_RewardPic.gameObject, true);
        if (null != m_Label_UnKnow)
        {
            Game.Utility.g_Func.SetGOActive(m_Label_UnKnow.gameObject, false);
        }
        ushort wType = ItemData.GetItemSmallPic(wItemID);
        if ((wType < 8000) && (wType >= 1000))
        {
            m_RewardPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(m_RewardPic, wType);
        }
        m_RewardPic.spriteName = wType.ToString();
        m_RewardPic.MakePixelPerfect();

        if (bPlaySound)
        {
            WL.PlaySEB("wav1601");
        }
    }
}
