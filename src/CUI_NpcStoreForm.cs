/*
 * Runs an NPC store window. It lists the item IDs on sale as cloned rows, lets the player click
 * rows to fill up to ten selection slots, and sends the selection over the connection when Buy is
 * pressed. Four parallel lists hold the sale IDs, the sale rows, the selected slots and the
 * selected rows. Each keeps an unused placeholder at index 0, so a row's index is also its data
 * index, and that index is stored in the row GameObject's tag. OnCreateDo must link the sample
 * rows first, because every later row is cloned from row 1. Callers then call SetStoreKind and
 * AddItemToList, and each of those calls redraws the whole window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Game.Type;
using Game.Connect;
using Game.Data;
using Game.Utility;
using Game.Logic;

public class CUI_NpcStoreForm : CBaseForm
{
    /// <summary>
    /// One selection slot: InSaleListIdx indexes FSaleIDList, not the item ID itself, and Quant is
    /// the count bought. Quant is a byte, so any added amount must fit in 0 to 255.
    /// </summary>
    struct ROneSelectedInfo
    {
        internal byte InSaleListIdx;
        internal byte Quant;

        internal ROneSelectedInfo(byte bySaleIdx)
        {
            InSaleListIdx = bySaleIdx;
            Quant = 0;
        }
    }

    struct ROneSaleCtrl
    {
        internal GameObject FContainObj;
        internal UIButton FBtnClick;
        internal UISprite IconPic;
        internal UILabel Lab_Name;
        internal UILabel Lab_Desc;
        internal UILabel Lab_Price;

        /// <summary>
        /// Fills every field even when a part is missing, and reports success through bComplete.
        /// Callers register the row only when bComplete is true.
        /// </summary>
        internal ROneSaleCtrl(GameObject oContainer, out bool bComplete)
        {
            bComplete = false;

            FContainObj = oContainer;
            FBtnClick = oContainer.GetComponent<UIButton>();
            IconPic = g_Func.GetChildComponent<UISprite>(oContainer, "IconPic");
            Lab_Name = g_Func.GetChildComponent<UILabel>(oContainer, "Lab_Name");
            Lab_Desc = g_Func.GetChildComponent<UILabel>(oContainer, "Lab_Desc");
            Lab_Price = g_Func.GetChildComponent<UILabel>(oContainer, "Lab_Price");

            // bComplete stays false if the container's button or any of the four named children is
            // absent.
            if (!FBtnClick
                || !IconPic
                || !Lab_Name
                || !Lab_Desc
                || !Lab_Price)
            {
                return;
            }

            bComplete = true;
        }
    }

    /// <summary>
    /// Controls for one selected-slot icon in the horizontal strip. A double-click on it removes
    /// that slot.
    /// </summary>
    struct ROneSelectedCtrl
    {
        internal GameObject FContainObj;
        internal UIEventTrigger FTrigger;
        internal UISprite IconPic;
        internal UILabel Lab_Quant;

        internal ROneSelectedCtrl(GameObject oContain, out bool bComplete)
        {
            bComplete = false;

            FContainObj = oContain;
            FTrigger = oContain.GetComponent<UIEventTrigger>();
            // The icon sprite sits on the container itself, while the quantity label is the child
            // named "Quant".
            IconPic = oContain.GetComponent<UISprite>();
            Lab_Quant = g_Func.GetChildComponent<UILabel>(oContain, "Quant");

            if (!FContainObj
                || !FTrigger
                || !IconPic
                || !Lab_Quant)
            {
                return;
            }

            bComplete = true;
        }
    }

    #region UI Effects

    UISprite mPicWordSaleKind = null;
    UILabel mLabCurrentGold = null;
    UILabel mLabSumBuyGold = null;
    
    #endregion

    /// <summary>
    /// Picks the stacking rules in FindCanPutGrid, the click behaviour in FLastClick, the equip
    /// line in descriptions, and the title sprite name "StoreWord_" plus the kind's name.
    /// </summary>
    E_NpcStoreKind mStoreKind = E_NpcStoreKind.Thing;
    /// <summary>商店種類 (出售介面依此種類)</summary>
    public E_NpcStoreKind StoreKind { get { return mStoreKind; } }
    /// <summary>
    /// Item IDs on sale, in the order they are shown. Index 0 is the placeholder 0 added by
    /// SetStoreKind, and AddItemToList skips duplicate IDs.
    /// </summary>
    List<int> FSaleIDList = new List<int>();
    
    /// <summary>
    /// Selected slots. Index 0 is the default entry that OnListLeftUp adds when the list is empty,
    /// and selection fails until it exists because FindCanPutGrid would return 0.
    /// </summary>
    List<ROneSelectedInfo> FSelectedList = new List<ROneSelectedInfo>();

    /// <summary>
    /// Vertical step between cloned sale rows; the negative value places each new row below the
    /// previous one.
    /// </summary>
    const int C_SaleThingGapH = -44;
    /// <summary>
    /// Horizontal step between cloned selected icons.
    /// </summary>
    const int C_SelectGridGapW = 34;
    List<ROneSaleCtrl> mSaleShow = new List<ROneSaleCtrl>();
    const int C_MaxSaleObjCtrl = 5;

    /// <summary>
    /// Largest number of real selection slots, not counting the placeholder. OnSelectSaleThing also
    /// uses it as its loop cap.
    /// </summary>
    const int C_MaxSelectInfo = 10;
    List<ROneSelectedCtrl> mSelectShow = new List<ROneSelectedCtrl>();

    /// <summary>
    /// Consecutive clicks on the same sale row, kept in step with m_iLastClickIdx by the FLastClick
    /// setter.
    /// </summary>
    int m_iClickCount = 0;
    int m_iLastClickIdx = 0;
    /// <summary>
    /// Consecutive same-row clicks allowed before the quantity form opens.
    /// </summary>
    const int C_DetectMoreSameBuyClick = 3;
    /// <summary>
    /// Setting this records a click on a sale row and counts repeats. A new index sets the count to
    /// 1, and a repeat in a Thing store increments it. On the fourth repeat click the count passes
    /// 3, the quantity form opens for that item, and the count drops back to 0. OnListLeftUp adds
    /// one unit only while the count is above 0, so that fourth click adds nothing.
    /// </summary>
    int FLastClick
    {
        get { return m_iLastClickIdx; }
        set
        {
            // Zero clears both values, then falls into the same-index branch below. In a Thing
            // store that branch raises the count to 1; in an Equip store it stays 0.
            if (value == 0)
            {
                m_iLastClickIdx = 0;
                m_iClickCount = 0;
            }

            if (m_iLastClickIdx != value)
            {
                m_iLastClickIdx = value;
                m_iClickCount = 1;

            }
            else
            {
                // Equip stores return before incrementing, so the count stays 1 and every click on
                // the same row adds one more unit.
                if (mStoreKind == E_NpcStoreKind.Equip)
                {
                    return;
                }

                if ((++m_iClickCount) > C_DetectMoreSameBuyClick)
                {
                    if (UIHandle.UI_ThrowOrDropNumForm != null)
                    {
                        COneItemData rItemData = DataMgrs.ItemData.GetOneItem(FSaleIDList[m_iLastClickIdx]);
                        int iCanBuyNum = 0;
                        // Finds the slot a further unit of this item would go into, so the form
                        // can show that slot's current quantity. If the returned index is 0 or
                        // past the list end, the form is given 0.
                        byte byCanPutGrid = FindCanPutGrid((byte)m_iLastClickIdx, out iCanBuyNum);
                        UIHandle.UI_ThrowOrDropNumForm.LinkAppearBlackOne(E_ThrowOrDropType.NpcStore, rItemData, byCanPutGrid < FSelectedList.Count ? FSelectedList[byCanPutGrid].Quant : (byte)0);
                    }

                    m_iClickCount = 0;// Reset click count!
                }
            }
        }
    }

    #region Override Of CBaseForm
    
    public override string MyObjName { get { return "Form_NpcStore"; } }

    /// <summary>
    /// Does nothing until the form's show object exists, because LinkAllObj searches its children.
    /// </summary>
    public override void OnCreateDo()
    {
        if (!m_oShow)
        {
            return;
        }

        LinkAllObj();
    }

    /// <summary>
    /// Redraws the title sprite, gold label and both grids. It refuses to show the window when no
    /// event is in progress and hides it instead.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (!WL.GameManager.EventManage.DoingEvent)
        {
            if (Visible)
            {
                Visible = false;
            }

            return;
        }

        if (mPicWordSaleKind != null)
        {
            mPicWordSaleKind.spriteName = "StoreWord_" + mStoreKind.ToString();
        }

        if (mLabCurrentGold != null)
        {
            if (WL.InGamePlayer != null)
            {
                mLabCurrentGold.text = WL.InGamePlayer.Gold.ToString();
            }
            else
            {
                mLabCurrentGold.text = "0";
            }
        }
        
        // Sale rows are drawn first; the selected strip then reads the same FSaleIDList.
        UpdateSaleGridShow();
        UpdateSelectedShow();
    }

    /// <summary>
    /// Clears any earlier selection before the base class shows the form, so a reopened store
    /// starts with no slots chosen.
    /// </summary>
    public override void Appear()
    {
        ResetSelection();
        base.Appear();
    }

    /// <summary>
    /// Only a visible form sends the closing message and clears the interacting flag, so closing an
    /// already hidden form sends nothing.
    /// </summary>
    public override void Disappear()
    {
        if (Visible)
        {
            WL.GameManager.FConnect.SedMessage((byte)20, (byte)9, CBaseConnect.ByteToChar(40));
            WL.GameManager.EventManage.C_Interacting = false;
        }

        base.Disappear();
    }

    #endregion
    
    void Start()
    {
        m_bCloseDestroyed = true;
    }

    #region Interface of controller

    /// <summary>
    /// Switches the store kind and empties the sale list back to its placeholder. It then blanks
    /// and hides every sale row from the end down to row 1, loads the show object if needed, and
    /// redraws.
    /// </summary>
    public void SetStoreKind(E_NpcStoreKind eKind)
    {
        mStoreKind = eKind;

        FSaleIDList.Clear();
        FSaleIDList.Add(0);// First No Care!

        // Reset already show!
        if (mSaleShow.Count > 1)
        {
            // Walks backwards so that RemoveAt does not shift rows not yet visited. Row 0 is the
            // placeholder and is never touched.
            for (int i = mSaleShow.Count - 1; i >= 1; --i)
            {
                ROneSaleCtrl rOnce = mSaleShow[i];
                // A destroyed container compares equal to null in Unity, so its entry is dropped
                // instead of being reset.
                if (rOnce.FContainObj == null)
                {
                    mSaleShow.RemoveAt(i);
                    continue;// To next one!
                }

                // Reset all to empty!
                if (rOnce.IconPic != null)
                {
                    rOnce.IconPic.spriteName = "0";
                }

                if (rOnce.Lab_Name != null)
                {
                    rOnce.Lab_Name.text = string.Empty;
                }

                if (rOnce.Lab_Desc != null)
                {
                    rOnce.Lab_Desc.text = string.Empty;
                }

                if (rOnce.Lab_Price != null)
                {
                    rOnce.Lab_Price.text = "0";
                }

                g_Func.SetGOActive(rOnce.FContainObj, false);
            }
        }

        // The show object may not exist yet on the first call, and the redraw below needs it.
        if (FShowObj == null)
        {
            TryLoadShowObj();
        }

        // Now Check and show!
        OnShowStateChange();
    }

    /// <summary>
    /// Appends an item ID unless it is already listed, then redraws everything. Adding N items
    /// therefore redraws N times.
    /// </summary>
    public void AddItemToList(int iItemID)
    {
        if (!FSaleIDList.Contains(iItemID))
        {
            FSaleIDList.Add(iItemID);
        }

        OnShowStateChange();
    }

    /// <summary>
    /// Adds iQuant units of the sale row recorded by FLastClick, spread across slots by
    /// OnSelectSaleThing.
    /// </summary>
    public void DoSelectMultiNum(int iQuant)
    {
        OnSelectSaleThing((byte)FLastClick, iQuant);
    }

    #endregion

    #region Local Utility Function

    /// <summary>
    /// Builds a sale row's text from the item's attribute and value arrays. A value of 100 means no
    /// change: for example 80 gives "-20", 115 gives "+15", and 100 is left out. Attribute kinds
    /// not listed in the switch are also left out. Equip stores add a level line on a new line. If
    /// nothing was produced, the item's own Desc is returned.
    /// </summary>
    string GetSaleThingDesc(COneItemData rItem)
    {
        if (rItem.ID <= 0)
        {
            return string.Empty;
        }

        string sRealDesc = string.Empty;
        string sOneP = string.Empty;
        for (int i = 0; i < rItem.Attribute.Length; ++i)
        {
            sOneP = string.Empty;

            // Attribute and Value are read at the same index i; Value must be at least as long as
            // Attribute.
            switch ((E_AttrKind)rItem.Attribute[i])
            {
                case E_AttrKind.Hp:
                    {
                        sOneP += "Hp";
                        break;
                    }
                case E_AttrKind.Sp:
                    {
                        sOneP += "Sp";
                        break;
                    }
                case E_AttrKind.EMHp:
                    {
                        sOneP += "MaxHp";
                        break;
                    }
                case E_AttrKind.EMSp:
                    {
                        sOneP += "MaxSp";
                        break;
                    }
                case E_AttrKind.EAtk:
                    {
                        sOneP += "ATK";
                        break;
                    }
                case E_AttrKind.EDef:
                    {
                        sOneP += "DEF";
                        break;
                    }
                case E_AttrKind.ESpd:
                    {
                        sOneP += "SPD";
                        break;
                    }
                case E_AttrKind.EMAtk:
                    {
                        sOneP += "MATK";
                        break;
                    }
                case E_AttrKind.EMDef:
                    {
                        sOneP += "MDEF";
                        break;
                    }
                case E_AttrKind.DefShoot:
                    {
                        sOneP += "抗射击力";
                        break;
                    }
                default:
                    {
                        continue;
                    }
            }

            // Example: Attribute {Hp, EAtk} with Value {100, 115} skips Hp and yields "ATK: +15".
            if (rItem.Value[i] < 100)
            {
                sOneP += ": -" + (100 - rItem.Value[i]).ToString();
            }
            else if (rItem.Value[i] > 100) // View + only if more than 100!
            {
                sOneP += ": +" + (rItem.Value[i] - 100).ToString();
            }
            else
            {
                continue;
            }

            if ((E_AttrKind)rItem.Attribute[i] == E_AttrKind.Perc)
            {
                sOneP += "%";
            }

            if (string.IsNullOrEmpty(sRealDesc))
            {
                sRealDesc = sOneP;
            }
            else
            {
                sRealDesc += ", " + sOneP;
            }

        }// for

        // Equip?
        if (mStoreKind == E_NpcStoreKind.Equip
            && DataMgrs.ItemData.IsEquipItemId(rItem.ID))
        {
            // Only added when the store is an Equip store and the ID is an equip item, joined with
            // a newline instead of a comma.
            sOneP = "限制等级: " + rItem.NeedLV.ToString();

            if (string.IsNullOrEmpty(sRealDesc))
            {
                sRealDesc = sOneP;
            }
            else
            {
                sRealDesc += "\n" + sOneP;
            }
        }
        
        // Last, no attribute testing!
        if (string.IsNullOrEmpty(sRealDesc))
        {
            // Used only when neither attributes nor the level line produced text.
            sRealDesc = rItem.Desc.ToString();
        }

        return sRealDesc;
    }

    /// <summary>
    /// Draws one sale row for each ID after the placeholder, cloning row 1 whenever the IDs
    /// outnumber the rows. Rows beyond the ID count are left as they are, so SetStoreKind hides
    /// them before new IDs are shown.
    /// </summary>
    void UpdateSaleGridShow()
    {
        try
        {
            if (!m_oShow)
            {
                return;
            }

            // Row 1 must exist, because it is the template for every clone.
            if (mSaleShow == null
                || mSaleShow.Count <= 1)
            {
                return;
            }

            if (FSaleIDList == null
                || FSaleIDList.Count <= 1)
            {
                return;
            }

            // Set First must be disappear any!
            // Dup First must all not be Null!
            // When dup match align show.
            for (int i = 1; i < FSaleIDList.Count; ++i)
            {
                // Rows grow one at a time, so a missing row i always has Count equal to i.
                if (i > mSaleShow.Count - 1)
                {
                    Transform oDupParent = mSaleShow[1].FContainObj.transform;
                    // Example: creating row 3 when Count is 3 places it 44 × 2 = 88 units below
                    // row 1.
                    Vector3 vDupPos = new Vector3(oDupParent.localPosition.x, oDupParent.localPosition.y + C_SaleThingGapH * (mSaleShow.Count - 1));
                    GameObject oDupObj = CDupFunc.CloneGameObject(oDupParent.gameObject, vDupPos);
                    if (oDupObj != null)
                    {
                        HandleNewSaleShowObj(oDupObj);
                    }
                    else
                    {
                        if (WL.IsDebug)
                        {
                            WL.DebugLog.AddWarningLog("NpcStoreForm UpdateSaleGridShow 建立秀圖物件失敗!");
                        }

                        return;// Fail!
                    }
                }

                // HandleNewSaleShowObj can return without adding the clone, so this check prevents
                // indexing a row that was never added.
                if (i > mSaleShow.Count - 1)
                {
                    continue;
                }

                COneItemData rOneData = DataMgrs.ItemData.GetOneItem(FSaleIDList[i]);
                // IDs unknown to the item data are skipped, and their row keeps whatever it showed
                // before.
                if (rOneData.ID <= 0)
                {
                    continue;
                }

                ROneSaleCtrl rCtrl = mSaleShow[i];

                if (rCtrl.IconPic != null)
                {
                    rCtrl.IconPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(rCtrl.IconPic, rOneData.BoySGID);
                    rCtrl.IconPic.spriteName = rOneData.BoySGID.ToString();
                }

                if (rCtrl.Lab_Name != null)
                {
                    rCtrl.Lab_Name.text = rOneData.Name.ToString();
                }

                if (rCtrl.Lab_Desc != null)
                {
                    rCtrl.Lab_Desc.text = GetSaleThingDesc(rOneData);
                }

                if (rCtrl.Lab_Price != null)
                {
                    rCtrl.Lab_Price.text = rOneData.Price.ToString();
                }

                g_Func.SetGOActive(rCtrl.FContainObj, true);

            }// for
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }
    
    /// <summary>
    /// Updates the total price label, then draws one icon for each selected slot after the
    /// placeholder, cloning icon 1 as needed. Icons beyond the slot count are not hidden here;
    /// ClearSelectShow does that.
    /// </summary>
    void UpdateSelectedShow()
    {
        try
        {
            if (!m_oShow)
            {
                return;
            }

            // The total is refreshed before the early returns, so it stays correct even when no
            // icons are drawn.
            if (mLabSumBuyGold != null)
            {
                mLabSumBuyGold.text = CalcTotalBuyGold().ToString();
            }
            
            if (mSelectShow == null
                || mSelectShow.Count <= 1)
            {
                return;
            }

            if (FSelectedList == null
                || FSelectedList.Count <= 1)
            {
                return;
            }

            // Set First must be disappear any!
            // Dup First must all not be Null!
            // When dup match align show.
            for (int i = 1; i < FSelectedList.Count; ++i)
            {
                if (i > mSelectShow.Count - 1)
                {
                    Transform oDupParent = mSelectShow[1].FContainObj.transform;
                    // Example: creating icon 4 when Count is 4 places it 34 × 3 = 102 units to the
                    // right of icon 1.
                    Vector3 vDupPos = new Vector3(oDupParent.localPosition.x + C_SelectGridGapW * (mSelectShow.Count - 1), oDupParent.localPosition.y);
                    GameObject oDupObj = CDupFunc.CloneGameObject(oDupParent.gameObject, vDupPos);
                    if (oDupObj != null)
                    {
                        HandleNewSelectShowObj(oDupObj);
                    }
                    else
                    {
                        if (WL.IsDebug)
                        {
                            WL.DebugLog.AddWarningLog("NpcStoreForm UpdateSelectedShow 建立秀圖物件失敗!");
                        }

                        return;// Fail!
                    }
                }

                if (i > mSelectShow.Count - 1)
                {
                    continue;
                }

                // A slot whose sale index falls outside FSaleIDList is skipped rather than read
                // out of range.
                int iDataIdx = FSelectedList[i].InSaleListIdx;
                if (iDataIdx > FSaleIDList.Count - 1)
                {
                    continue;
                }

                COneItemData rOneData = DataMgrs.ItemData.GetOneItem(FSaleIDList[iDataIdx]);
                if (rOneData.ID <= 0)
                {
                    continue;
                }

                ROneSelectedCtrl rCtrl = mSelectShow[i];

                if (rCtrl.IconPic != null)
                {
                    rCtrl.IconPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(rCtrl.IconPic, rOneData.BoySGID);
                    rCtrl.IconPic.spriteName = rOneData.BoySGID.ToString();
                }

                if (rCtrl.Lab_Quant != null)
                {
                    rCtrl.Lab_Quant.text = FSelectedList[i].Quant.ToString();
                }

                g_Func.SetGOActive(rCtrl.FContainObj, true);

            }// for
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    /// <summary>
    /// Registers a sale row container. It wires its click to OnListLeftUp, appends it to mSaleShow,
    /// and names and tags it with its index, then hides it. An incomplete container is logged and
    /// not added.
    /// </summary>
    void HandleNewSaleShowObj(GameObject oContainer)
    {
        if (!oContainer)
        {
            return;
        }

        try
        {
            bool bComplete = false;
            ROneSaleCtrl rNew = new ROneSaleCtrl(oContainer, out bComplete);
            if (!bComplete)
            {
                if (WL.IsDebug)
                {
                    WL.DebugLog.AddWarningLog(oContainer.name + "取內容物件失敗!");
                }
                return;
            }

            if (rNew.FBtnClick != null)
            {
                // The button itself is passed as the event parameter, so OnListLeftUp can read its
                // tag to learn the row index.
                EventDelegate oNewEvent = new EventDelegate(this, "OnListLeftUp");
                oNewEvent.parameters[0] = new EventDelegate.Parameter(rNew.FBtnClick, "UIButton");
                rNew.FBtnClick.onClick.Clear();
                rNew.FBtnClick.onClick.Add(oNewEvent);
            }

            // Adjust Show List Size!
            if (mSaleShow.Count <= 0)
            {
                // The first registration also inserts the empty placeholder, so the sample row
                // becomes index 1.
                mSaleShow.Add(new ROneSaleCtrl());
            }

            mSaleShow.Add(rNew);

            // Mark UIIndex!
            int iCurrIdx = mSaleShow.IndexOf(rNew);
            oContainer.name = "SaleThingGrid_" + iCurrIdx.ToString();
            // OnListLeftUp parses this tag back into a byte, which assumes the index stays below
            // 256.
            oContainer.tag = "" + iCurrIdx;

            // Default as not appear!
            g_Func.SetGOActive(oContainer, false);
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }
    
    /// <summary>
    /// Same as HandleNewSaleShowObj but for selected-slot icons: a double-click calls
    /// OnSelectedItemDoubleTagUp, which reads the tag to find the slot.
    /// </summary>
    void HandleNewSelectShowObj(GameObject oContainer)
    {
        try
        {
            if (!oContainer)
            {
                return;
            }

            bool bComplete = false;
            ROneSelectedCtrl rNew = new ROneSelectedCtrl(oContainer, out bComplete);
            if (!bComplete)
            {
                if (WL.IsDebug) { WL.DebugLog.AddWarningLog(oContainer.name + "取內容物件失敗!"); }

                return;
            }

            if (rNew.FTrigger != null)
            {
                EventDelegate oNewEvent = new EventDelegate(this, "OnSelectedItemDoubleTagUp");
                oNewEvent.parameters[0] = new EventDelegate.Parameter(rNew.FTrigger, "UIEventTrigger");
                rNew.FTrigger.onDoubleClick.Clear();
                rNew.FTrigger.onDoubleClick.Add(oNewEvent);
            }

            // Adjust Show List Size!
            if (mSelectShow.Count <= 0)
            {
                // The placeholder keeps icon indices aligned with FSelectedList, where index 0 is
                // also unused.
                mSelectShow.Add(new ROneSelectedCtrl());
            }

            mSelectShow.Add(rNew);

            // Mark UIIndex!
            int iCurrIdx = mSelectShow.IndexOf(rNew);
            oContainer.name = "SelectedThing_" + iCurrIdx.ToString();
            oContainer.tag = "" + iCurrIdx;

            // Default as not appear!
            g_Func.SetGOActive(oContainer, false);
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    /// <summary>
    /// Caches the title sprite and gold labels under "Go_SetActive" and wires the Buy and both
    /// Close buttons. It registers the sample sale row and sample selected icon as the row 1
    /// templates for later clones, then hides the whole form.
    /// </summary>
    void LinkAllObj()
    {
        if (!m_oShow)
        {
            return;
        }

        // 購買商品
        Transform oWorker = m_oShow.transform.FindChild("Go_SetActive");
        if (!oWorker)
        {
            return;
        }

        mPicWordSaleKind = g_Func.GetChildComponent<UISprite>(oWorker.gameObject, "Pic_SaleKind");
        mLabCurrentGold = g_Func.GetChildComponent<UILabel>(oWorker.gameObject, "Lab_CurrentGold");
        mLabSumBuyGold = g_Func.GetChildComponent<UILabel>(oWorker.gameObject, "Lab_TotalBuyGold");

        // Buy
        g_Func.UIBtnAddClickMethod(oWorker.gameObject, "Btn_Buy", this, "OnClickBuy");

        // Close
        g_Func.UIBtnAddClickMethod(oWorker.gameObject, "Btn_Close", this, "Disappear");
        // Both close buttons call Disappear, which also sends the closing message.
        g_Func.UIBtnAddClickMethod(oWorker.gameObject, "Btn_Close_s", this, "Disappear");

        // 销售清单 - Save sample container
        Transform oSample = oWorker.FindChild("Container_Sale/SaleThing");
        // Without this sample there is no row 1, and UpdateSaleGridShow returns before drawing
        // anything.
        if (oSample != null)
        {
            HandleNewSaleShowObj(oSample.gameObject);
        }

        // 选购清单 - Save sample container
        oSample = oWorker.FindChild("Container_Selected/Thing");
        if (oSample != null)
        {
            HandleNewSelectShowObj(oSample.gameObject);
        }

        // Default as not appear!
        g_Func.SetGOActive(m_oShow, false);
    }

    /// <summary>
    /// Blanks and hides every selected icon after the placeholder, removing entries whose
    /// containers were destroyed. It walks backwards so removals do not skip entries.
    /// </summary>
    void ClearSelectShow()
    {
        if (mSelectShow.Count > 1)
        {
            // Clear Selected Show.
            for (int i = mSelectShow.Count - 1; i >= 1; --i)
            {
                ROneSelectedCtrl rOnce = mSelectShow[i];
                if (rOnce.FContainObj == null)
                {
                    mSelectShow.RemoveAt(i);// Can not be null, remove!
                    continue;// To next one!
                }

                if (rOnce.IconPic != null)
                {
                    rOnce.IconPic.spriteName = "0";
                }

                if (rOnce.Lab_Quant != null)
                {
                    rOnce.Lab_Quant.text = "0";
                }

                g_Func.SetGOActive(rOnce.FContainObj, false);

            }// for
        }
    }

    /// <summary>
    /// Empties the whole selection, including the placeholder, so the next row click re-adds it. It
    /// also clears the icons and shows a total of 0.
    /// </summary>
    void ResetSelection()
    {
        // Going through the setter resets the last-clicked row and its click count.
        FLastClick = 0;
        FSelectedList.Clear();

        ClearSelectShow();

        if (mLabSumBuyGold != null)
        {
            mLabSumBuyGold.text = "0";
        }
    }

    /// <summary>
    /// Sums price × quantity over the real slots. For example, 5 units at 12 plus 50 units at 3
    /// gives 210. Slots with an out-of-range sale index or an unknown item add nothing.
    /// </summary>
    int CalcTotalBuyGold()
    {
        if (FSelectedList.Count <= 1)
        {
            return 0;
        }

        int iTotalMoney = 0;

        try
        {
            for (int i = 1; i < FSelectedList.Count; ++i)
            {
                // To avoid index overflow.
                int iShowIdx = FSelectedList[i].InSaleListIdx;
                if (iShowIdx > FSaleIDList.Count - 1)
                {
                    continue;
                }

                COneItemData rOneItem = DataMgrs.ItemData.GetOneItem(FSaleIDList[iShowIdx]);
                if (rOneItem.ID <= 0)
                {
                    continue;
                }

                iTotalMoney += rOneItem.Price * FSelectedList[i].Quant;
            }// for
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }

        return iTotalMoney;
    }

    /// <summary>
    /// Chooses the slot for more units of a sale row and reports through iOfferNum how many fit
    /// there; 0 means no slot. Equip stores always open a new slot holding 1. Thing stores top up
    /// an existing slot of the same row that holds fewer than 50, otherwise open a new slot holding
    /// up to 50. Store kinds not handled in the switch always get 0.
    /// </summary>
    byte FindCanPutGrid(byte bySaleThingIdx, out int iOfferNum)
    {
        iOfferNum = 0;

        // Index 0 is the sale list placeholder, so it can never be bought.
        if (bySaleThingIdx <= 0)
        {
            return 0;// Fail when Null thing idx!
        }

        try
        {
            byte byFirstEmptyIdx = 0;

            switch (mStoreKind)
            {
                case E_NpcStoreKind.Equip:
                    {
                        // Equip items never stack, so each unit needs its own slot while fewer
                        // than 10 are in use.
                        if ((FSelectedList.Count - 1) < C_MaxSelectInfo)
                        {
                            byFirstEmptyIdx = (byte)FSelectedList.Count;
                            iOfferNum = 1;
                        }
                        break;
                    }
                case E_NpcStoreKind.Thing:
                    {
                        int cMaxCntIdx = FSelectedList.Count - 1;
                        if (cMaxCntIdx > 0)
                        {
                            // If several slots of the same row are under 50, the last one found
                            // wins. Example: a slot with 45 gives back its index and an offer of
                            // 5.
                            for (int i = 1; i <= cMaxCntIdx; ++i)
                            {
                                ROneSelectedInfo rDataOne = FSelectedList[i];
                                if (rDataOne.InSaleListIdx == bySaleThingIdx)
                                {
                                    if (FSelectedList[i].Quant < 50)
                                    {
                                        byFirstEmptyIdx = (byte)i;
                                        iOfferNum = Mathf.Max(0, 50 - FSelectedList[i].Quant);
                                    }
                                }
                            }
                        }

                        // New Add one!
                        if (byFirstEmptyIdx == 0
                            && ((FSelectedList.Count - 1) < C_MaxSelectInfo))
                        {
                            // The new slot's index equals the current Count, so the caller appends
                            // rather than overwrites.
                            byFirstEmptyIdx = (byte)FSelectedList.Count;
                            iOfferNum = 50;
                        }

                        break;
                    }
            }

            return byFirstEmptyIdx;
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
            return 0;
        }
    }

    /// <summary>
    /// Adds iQuant units of a sale row, filling slots in turn through FindCanPutGrid. Example: in
    /// an empty Thing store, 120 units become slots of 50, 50 and 20. It stops when the amount is
    /// used up, no slot fits, or after 10 rounds, so any amount left over is silently dropped. The
    /// strip is redrawn at the end.
    /// </summary>
    void OnSelectSaleThing(byte bySaleThingIdx, int iQuant)
    {
        try
        {
            // Min for protect endless loop!
            int iDetectEndLoopCnt = 0;
            byte byFirstEmptyGridIdx = 0;
            while (iQuant > 0)
            {
                if ((++iDetectEndLoopCnt) > C_MaxSelectInfo)
                {
                    break;// Cnt more than!
                }

                int iMaxOfferNum = 0;

                // When can put gird and offer num, put now!
                byFirstEmptyGridIdx = FindCanPutGrid(bySaleThingIdx, out iMaxOfferNum);
                // Also rejects slot indices beyond 10, keeping the list within the icon limit.
                if (byFirstEmptyGridIdx <= 0
                    || byFirstEmptyGridIdx > C_MaxSelectInfo
                    || iMaxOfferNum <= 0)
                {
                    break;// Can Not Put In!
                }

                // Init one!
                ROneSelectedInfo rData;

                // An index equal to Count means FindCanPutGrid offered a new slot.
                if (byFirstEmptyGridIdx == (byte)FSelectedList.Count)
                {
                    rData = new ROneSelectedInfo(bySaleThingIdx);
                    rData.Quant = Convert.ToByte(Mathf.Min(iMaxOfferNum, iQuant));

                    FSelectedList.Add(rData);

                    // Sub.
                    iQuant -= rData.Quant;
                }
                else
                {
                    // Neither the offer nor the added amount exceeds 50 here, so the byte
                    // conversion cannot overflow.
                    byte byIncNum = Convert.ToByte(Mathf.Min(iMaxOfferNum, iQuant));

                    // Just add to grid.
                    rData = FSelectedList[byFirstEmptyGridIdx];
                    rData.Quant += byIncNum;
                    FSelectedList[byFirstEmptyGridIdx] = rData;
                    
                    // Sub.
                    iQuant -= byIncNum;
                }
            }// while

            // Update Show!
            UpdateSelectedShow();

        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
        }
    }

    #endregion

    #region Game Click

    /// <summary>
    /// Handles a left click on a sale row: reads the row index from the button's tag, then records
    /// the click through FLastClick. One unit is added only while the click count is above 0, which
    /// excludes the click that opens the quantity form.
    /// </summary>
    void OnListLeftUp(UIButton cBtn)
    {
        if (cBtn == null)
        {
            return;
        }

        byte idx = 0;
        if (!byte.TryParse(cBtn.gameObject.tag, out idx))
        {
            return;
        }
        
        // If null, first init same count with sale list.
        if (FSelectedList.Count <= 0)
        {
            // Adds the default placeholder at index 0 so that slot indices line up with icon
            // indices.
            FSelectedList.Add(new ROneSelectedInfo());// To align!
        }

        FLastClick = idx;

        // Can handle one!
        if (m_iClickCount > 0)
        {
            OnSelectSaleThing(idx, 1);// Select one!
        }
    }

    /// <summary>
    /// Handles a double-click on a selected icon: removes the slot with the icon's tagged index,
    /// then hides all icons and redraws the remaining ones so none are left over.
    /// </summary>
    void OnSelectedItemDoubleTagUp(UIEventTrigger cTrig)
    {
        if (!cTrig)
        {
            return;
        }

        byte idx = 0;
        if (!byte.TryParse(cTrig.gameObject.tag, out idx))
        {
            return;
        }

        // Rmeove Double Clicked Item!
        FSelectedList.RemoveAt(idx);
        // Clearing first is needed because UpdateSelectedShow never hides icons past the new,
        // shorter list.
        ClearSelectShow();
        UpdateSelectedShow();
    }

    /// <summary>
    /// Checks that the player has enough gold, halving the total when the item in Equip slot 6
    /// qualifies, then sends every slot's sale index and quantity and clears the selection.
    /// </summary>
    void OnClickBuy()
    {
        // Check Over Count!
        byte byListCount = Convert.ToByte(Mathf.Max(0, FSelectedList.Count - 1));
        
        // The count excludes the placeholder and is clamped at 0, so an empty or placeholder-only
        // list sends nothing.
        if (byListCount < 1)
        {
            return;
        }

        Cplayer p = WL.InGamePlayer;
        if (p == null)
        {
            return;
        }

        // Only the item in Equip slot 6 decides the half price.
        int iAvailableCTID = p.Equip[6].ID;
        bool bCanHalf = DataMgrs.ItemData.IsHalfStorePriceItem(iAvailableCTID);

        int iTotalGold = CalcTotalBuyGold();
        // The division is integer division, so an odd total rounds down: 101 becomes 50.
        if (bCanHalf)
        {
            // 一半!
            iTotalGold = Mathf.RoundToInt(iTotalGold / 2);
        }

        // Not enough gold!
        if (p.Gold < iTotalGold)
        {
            UIHandle.AC_shortMsgForm.showMsg("身上现金不够", 2.0f);
            return;// gold not enough!
        }

        // Check Available CT and message!
        if (bCanHalf)
        {
            UIHandle.AC_shortMsgForm.showMsg("你亮出"+DataMgrs.ItemData.GetName(iAvailableCTID)+"大肆采购", 2.0f);
        }

        // The message starts with the slot count, then one pair per slot of the sale list index
        // and the quantity. Example: slots (3, 5) and (1, 50) send 2, 3, 5, 1, 50, each converted
        // by ByteToChar.
        string sSend = CBaseConnect.ByteToChar(byListCount);
        for (int i = 1; i <= byListCount; ++i)
        {
            sSend += CBaseConnect.ByteToChar(FSelectedList[i].InSaleListIdx) + CBaseConnect.ByteToChar(FSelectedList[i].Quant);
        }
        
        // The half price is applied only in the gold check and message here; the sent data carries
        // no price.
        WL.GameManager.FConnect.SedMessage((byte)M_PRO.B_C_IT_PLAYER, (byte)M_SubA.SO_NPCDOSell, sSend);
        ResetSelection();//重置所有选择内容
    }
    #endregion
}
