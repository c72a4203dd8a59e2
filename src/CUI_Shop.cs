/*
 * Shows the shop form. A category button fills up to twelve item slots from the shopping manager's
 * menu lists, and slot buy clicks go to either the normal or the bonus purchase request. Point,
 * purple, bonus and token labels are kept current through public Refresh methods that other code
 * calls. A forging section picks a bag slot (BeatIdx), shows its item and level, and opens a
 * confirm panel whose confirm asks the manager to forge; IsSmith10Times records whether the
 * ten-times button opened it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Data;
using Game.Download;
using Game.Utility;

/// <summary>
/// 商城: 分類選單(1..5 紅鑽, 6..10 紅利, 7 紫鑽)的商品格, 點數/紅利/代幣顯示, 限購與特價標示, 鍛造
/// </summary>
public class CUI_Shop : CBaseForm
{
    private const int C_SlotNum = 12;
    /// <summary>
    /// Categories above this base and up to twice it (6..10) are bonus-point menus; DoBuy and
    /// RefresBonusShop test this range.
    /// </summary>
    public const int C_BonusTypeBase = 5;               // 6..10 為紅利分類
    public const int C_PurpleType = 11;                 // 紫鑽分類

    public int CurrentShopType = 1;                     // 目前顯示分類
    /// <summary>
    /// OnShowStateChange copies this into CurrentShopType once and then resets it, so it affects a
    /// single opening.
    /// </summary>
    public int ExchangeToShop = 0;                      // 下次開啟時要顯示的分類(0 不指定)
    /// <summary>
    /// 0 means no slot is picked; values above 0 index the player's Thing array.
    /// </summary>
    public int BeatIdx = 0;                             // 鍛造選中的背包格
    public bool IsSmith10Times = false;                 // 十連鍛造

    /// <summary>
    /// Holds the visible items of the current category in slot order, at most C_SlotNum; the slot
    /// arrays and the buy indexes line up with it.
    /// </summary>
    private List<THL_rdImgShopItemInfo> m_ShowList = new List<THL_rdImgShopItemInfo>();
    private UISprite[] m_SlotPics = new UISprite[C_SlotNum];
    private UILabel[] m_SlotNames = new UILabel[C_SlotNum];
    private UILabel[] m_SlotPrices = new UILabel[C_SlotNum];
    private UIButton[] m_SlotBuyBtns = new UIButton[C_SlotNum];
    private GameObject[] m_SlotFloatMarks = new GameObject[C_SlotNum];
    private GameObject[] m_Slots = new GameObject[C_SlotNum];
    private UILabel m_LabPoint, m_LabPurple, m_LabBonus, m_LabToken;
    private UISprite m_SmithPic;
    private UILabel m_LabSmithName;
    private GameObject m_SmithCheck;

    private CShoppingManager ShopMgr
    {
        get { return WL.GameManager != null ? WL.GameManager.ShoppingManager : null; }
    }

    public override string MyObjName { get { return "Form_Shop"; } }

    /// <summary>
    /// 預先取得顯示物件(其他介面預載用)
    /// </summary>
    public new bool TryLoadShowObj(COneDownloadRec cDown)
    {
        // Hides the base member with new and only forwards to LoadShowObj, so other forms can
        // preload this display object.
        return LoadShowObj(cDown);
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Close", this, "Disappear", true, false);
        for (int ii = 0; ii < C_SlotNum; ii++)
        {
            // The slot arrays are 0-based, but the objects are named Item1..Item12.
            string strSlot = "Items/Item" + (ii + 1);
            Transform tf = m_oShow.transform.Find(strSlot);
            m_Slots[ii] = tf ? tf.gameObject : null;
            m_SlotPics[ii] = g_Func.GetChildComponent<UISprite>(m_oShow, strSlot + "/Pic");
            m_SlotNames[ii] = g_Func.GetChildComponent<UILabel>(m_oShow, strSlot + "/Lab_Name");
            m_SlotPrices[ii] = g_Func.GetChildComponent<UILabel>(m_oShow, strSlot + "/Lab_Price");
            Transform tfFloat = m_oShow.transform.Find(strSlot + "/Float");
            m_SlotFloatMarks[ii] = tfFloat ? tfFloat.gameObject : null;
            m_SlotBuyBtns[ii] = g_Func.GetChildComponent<UIButton>(m_oShow, strSlot + "/Btn_Buy");
            if (m_SlotBuyBtns[ii])
            {
                EventDelegate cDelg = new EventDelegate(this, "DoBuy");
                // The delegate carries the slot index, which DoBuy maps back into m_ShowList.
                cDelg.parameters[0].value = ii;
                m_SlotBuyBtns[ii].onClick.Add(cDelg);
            }
        }
        // Menu buttons 1..11 pass their category number to SetShowMenu; missing buttons are
        // skipped.
        for (int iType = 1; iType <= C_PurpleType; iType++)
        {
            UIButton cBtn = g_Func.GetChildComponent<UIButton>(m_oShow, "Menus/Btn_Menu" + iType);
            if (cBtn == null) continue;
            EventDelegate cDelg = new EventDelegate(this, "SetShowMenu");
            cDelg.parameters[0].value = iType;
            cBtn.onClick.Add(cDelg);
        }
        m_LabPoint = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Point");
        m_LabPurple = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Purple");
        m_LabBonus = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Bonus");
        m_LabToken = g_Func.GetChildComponent<UILabel>(m_oShow, "Lab_Token");
        m_SmithPic = g_Func.GetChildComponent<UISprite>(m_oShow, "Smith/Pic");
        m_LabSmithName = g_Func.GetChildComponent<UILabel>(m_oShow, "Smith/Lab_Name");
        Transform tfCheck = m_oShow.transform.Find("Smith/Check");
        m_SmithCheck = tfCheck ? tfCheck.gameObject : null;
        g_Func.UIBtnAddClickMethod(m_oShow, "Smith/Btn_Beat", this, "DoClickBeat", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Smith/Btn_Beat10", this, "DoClickBeat10", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Smith/Check/Btn_Confirm", this, "DoConfirmBeat", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Smith/Check/Btn_Cancel", this, "CloseSmithCheck", true, false);
        // The forging confirm panel starts hidden and opens only through OpenSmithCheck.
        g_Func.SetGOActive(m_SmithCheck, false);
    }

    public override void OnShowStateChange()
    {
        if (!Visible)
        {
            // Hiding the form also closes any open forging confirm panel.
            CloseSmithCheck();
            return;
        }
        if (ExchangeToShop > 0)
        {
            CurrentShopType = ExchangeToShop;
            ExchangeToShop = 0;
        }
        // The labels are refreshed before SetShowMenu rebuilds the slots, buy buttons and sale
        // marks for the current category.
        RefreshPoint();
        RefreshBonus();
        FreshTokenInfo();
        SetShowMenu(CurrentShopType);
        RefreshSmith();
    }

    private List<THL_rdImgShopItemInfo> GetMenu(int iType)
    {
        CShoppingManager cMgr = ShopMgr;
        if (cMgr == null) return null;
        // Types 1..5 map to the regular menus, 6..10 to the bonus menus and C_PurpleType to
        // ItemMenu7. Any other value returns null, which SetShowMenu shows as all slots hidden.
        switch (iType)
        {
            case 1: return cMgr.ItemMenu1;
            case 2: return cMgr.ItemMenu2;
            case 3: return cMgr.ItemMenu3;
            case 4: return cMgr.ItemMenu4;
            case 5: return cMgr.ItemMenu5;
            case 6: return cMgr.ItemMenuB1;
            case 7: return cMgr.ItemMenuB2;
            case 8: return cMgr.ItemMenuB3;
            case 9: return cMgr.ItemMenuB4;
            case 10: return cMgr.ItemMenuB5;
            case C_PurpleType: return cMgr.ItemMenu7;
        }
        return null;
    }

    /// <summary>
    /// 顯示某分類的可見商品
    /// </summary>
    public void SetShowMenu(int iType)
    {
        CurrentShopType = iType;
        // The list is rebuilt before the m_oShow check, so DoBuy and the button refreshers see the
        // right items even when no display object exists.
        m_ShowList.Clear();
        List<THL_rdImgShopItemInfo> cMenu = GetMenu(iType);
        if (cMenu != null)
            foreach (THL_rdImgShopItemInfo rInfo in cMenu)
                if (rInfo.bVisible && m_ShowList.Count < C_SlotNum) m_ShowList.Add(rInfo);
        if (!m_oShow) return;
        for (int ii = 0; ii < C_SlotNum; ii++)
        {
            bool bHave = ii < m_ShowList.Count;
            g_Func.SetGOActive(m_Slots[ii], bHave);
            if (!bHave) continue;
            THL_rdImgShopItemInfo rInfo = m_ShowList[ii];
            if (m_SlotPics[ii]) gGameRuleFunc.SetItemPic(m_SlotPics[ii], rInfo.Id);
            // A quantity above 1 is appended directly, e.g. Quant 5 gives the item name followed
            // by "x5".
            if (m_SlotNames[ii]) m_SlotNames[ii].text = DataMgrs.ItemData.GetName(rInfo.Id) + (rInfo.Quant > 1 ? "x" + rInfo.Quant : string.Empty);
            if (m_SlotPrices[ii]) m_SlotPrices[ii].text = rInfo.Money.ToString();
            // RefreshBuyBtn finds slots by shop index, so m_ShowList must already hold this item.
            RefreshBuyBtn(rInfo.SIdx);
        }
        CheckFloatItem();
    }

    public void RefreshShop()
    {
        SetShowMenu(CurrentShopType);
    }

    public void RefresBonusShop()
    {
        // Only a bonus category is redrawn; e.g. type 11 fails 11 <= 10, so only the bonus label
        // updates.
        if (CurrentShopType > C_BonusTypeBase && CurrentShopType <= C_BonusTypeBase * 2) SetShowMenu(CurrentShopType);
        RefreshBonus();
    }

    /// <summary>
    /// 達到限購的商品不可購買
    /// </summary>
    public void RefreshBuyBtn(ushort wShopIdx)
    {
        CShoppingManager cMgr = ShopMgr;
        for (int ii = 0; ii < m_ShowList.Count; ii++)
        {
            // Every slot whose item has this shop index is updated; slots without a buy button are
            // skipped.
            if (m_ShowList[ii].SIdx != wShopIdx || !m_SlotBuyBtns[ii]) continue;
            // With no shopping manager the button stays enabled; otherwise it is disabled once the
            // limit is reached.
            m_SlotBuyBtns[ii].isEnabled = cMgr == null || !cMgr.CheckIsReachLimit(wShopIdx);
        }
    }

    /// <summary>
    /// 紫鑽商品: 購買次數已用完不可購買
    /// </summary>
    public void RefreshPurpleBuyBtn()
    {
        if (CurrentShopType != C_PurpleType || ShopMgr == null) return;
        for (int ii = 0; ii < m_ShowList.Count; ii++)
            if (m_SlotBuyBtns[ii]) m_SlotBuyBtns[ii].isEnabled = ShopMgr.GetPurpleBuyInfo(ii + 1) != 0;
    }

    /// <summary>
    /// 今日特價商品標示
    /// </summary>
    public void CheckFloatItem()
    {
        CShoppingManager cMgr = ShopMgr;
        for (int ii = 0; ii < C_SlotNum; ii++)
            g_Func.SetGOActive(m_SlotFloatMarks[ii], cMgr != null && ii < m_ShowList.Count && cMgr.FloatItem.ContainsKey(m_ShowList[ii].SIdx));
    }

    public void RefreshPoint()
    {
        if (ShopMgr == null) return;
        if (m_LabPoint) m_LabPoint.text = ShopMgr.SavePoint.ToString();
        if (m_LabPurple) m_LabPurple.text = ShopMgr.PurplePoint.ToString();
    }

    public void RefreshBonus()
    {
        if (ShopMgr != null && m_LabBonus) m_LabBonus.text = ShopMgr.SaveShopBonus.ToString();
    }

    public void FreshTokenInfo()
    {
        CSportManage cSport = WL.GameManager != null ? WL.GameManager.SportManage : null;
        if (cSport == null || !m_LabToken) return;
        ushort wTokens = cSport.GetTokens(1);
        // 0xFFFF is shown as "0".
        m_LabToken.text = wTokens == 0xFFFF ? "0" : wTokens.ToString();
    }

    /// <summary>
    /// 連到儲值 (CUI_LinkToExchange 確認後): 打開儲值介面
    /// </summary>
    public void CheckIsMember()
    {
        if (UIHandle.UI_ExchangeForm != null) UIHandle.UI_ExchangeForm.Appear();
    }

    public bool IsInShopAtlas(string strAtlasName)
    {
        // Matches by atlas name over the slot pictures and then the forging picture; missing
        // sprites or atlases are skipped.
        for (int ii = 0; ii < C_SlotNum; ii++)
            if (m_SlotPics[ii] && m_SlotPics[ii].atlas && m_SlotPics[ii].atlas.name == strAtlasName) return true;
        if (m_SmithPic && m_SmithPic.atlas && m_SmithPic.atlas.name == strAtlasName) return true;
        return false;
    }

    private void DoBuy(int iSlot)
    {
        // Clicks on empty slots, or when there is no manager, are ignored.
        if (iSlot < 0 || iSlot >= m_ShowList.Count || ShopMgr == null) return;
        // Bonus categories 6..10 send the bonus purchase; every other category sends the regular
        // one.
        if (CurrentShopType > C_BonusTypeBase && CurrentShopType <= C_BonusTypeBase * 2)
            ShopMgr.SendBuyBonusOneItem(m_ShowList[iSlot]);
        else
            ShopMgr.SendBuyOneItem(m_ShowList[iSlot]);
    }

    #region 鍛造
    /// <summary>
    /// 背包內容變動: 鍛造選中格沒有物品就取消選取
    /// </summary>
    public void SetItemFormContents()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        // A selection that points at a now-empty bag slot resets to 0, so RefreshSmith and
        // OpenSmithCheck stop showing it.
        if (cPlayer != null && BeatIdx > 0 && BeatIdx < cPlayer.Thing.Length && cPlayer.Thing[BeatIdx].ID == 0)
            BeatIdx = 0;
        if (UIHandle.UI_ItemForm != null) UIHandle.UI_ItemForm.UpdateItemImage();
    }

    /// <summary>
    /// 顯示鍛造中的物品
    /// </summary>
    public void RefreshSmith()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        // A selection counts only when BeatIdx is inside the player's Thing array and that slot
        // holds an item (ID not 0).
        bool bHave = cPlayer != null && BeatIdx > 0 && BeatIdx < cPlayer.Thing.Length && cPlayer.Thing[BeatIdx].ID != 0;
        g_Func.SetGOActive(m_SmithPic, bHave);
        if (bHave && m_SmithPic) gGameRuleFunc.SetItemPic(m_SmithPic, cPlayer.Thing[BeatIdx].ID);
        // The label joins name and level, e.g. BeatLv 3 gives the name followed by " +3"; with no
        // item the label is cleared.
        if (m_LabSmithName) m_LabSmithName.text = bHave ? DataMgrs.ItemData.GetName(cPlayer.Thing[BeatIdx].ID) + " +" + cPlayer.Thing[BeatIdx].BeatLv : string.Empty;
    }

    private void DoClickBeat()
    {
        OpenSmithCheck(false);
    }

    private void DoClickBeat10()
    {
        OpenSmithCheck(true);
    }

    /// <summary>
    /// 未選鍛造物品時取物品欄目前操作的格子, 有物品才開確認
    /// </summary>
    private void OpenSmithCheck(bool b10Times)
    {
        // Remembers which button opened the check; the value stays set until the next
        // OpenSmithCheck.
        IsSmith10Times = b10Times;
        // With nothing picked, the item form's current slot becomes the forging slot.
        if (BeatIdx == 0 && UIHandle.UI_ItemForm != null) BeatIdx = UIHandle.UI_ItemForm.m_byUseNo;
        RefreshSmith();
        if (BeatIdx > 0) g_Func.SetGOActive(m_SmithCheck, true);
        else UIHandle.AC_shortMsgForm.showMsg("请先选择要锻造的物品", 1.5f);
    }

    private void DoConfirmBeat()
    {
        if (ShopMgr != null) ShopMgr.DoBeating();
    }

    public void CloseSmithCheck()
    {
        g_Func.SetGOActive(m_SmithCheck, false);
    }
    #endregion
}
