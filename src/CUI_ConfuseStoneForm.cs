/*
 * Drives a UI form where the player picks a piece of equipment and a crystal from a 50-slot bag
 * grid (or an equipped item tracked by a shared CConfuseStoneManager) and then asks the server to
 * enhance it. OnCreateDo runs first: it looks up and creates all sprites, labels and click
 * handlers and caches them in m_FirePicList and m_ItemObjList, so every later method depends on
 * it. Slot clicks go to SetSelectItem, which validates the choice, writes the selected indices
 * into the manager and lights one fire sprite per enhancement level. The confirm button leads
 * through CheckClickUse to DoUse, which re-reads the manager's indices, checks them against the
 * player's data and sends a use-thing message. FreshStoneInfo and the two fire methods are public
 * so outside code can refresh the form.
 */
using UnityEngine;
using System;

public class CUI_ConfuseStoneForm : CBaseForm
{
  #region Define
  /// <summary>
  /// Picks which sprite-name prefix and position offset SetFireKind applies to a fire slot.
  /// </summary>
  public enum E_FireKind : int
  {
    Small = 0,
    Big,
  }

  /// <summary>
  /// Sprites for one fire slot; InitPos comes from that slot's anchor_1 child and is the base that
  /// SetFireKind offsets.
  /// </summary>
  public struct rFireObjs
  {
    public Vector3 InitPos;
    public UISprite FirePic;
    public UISpriteAnimation FirePicAnim;
  }

  /// <summary>
  /// Per-bag-slot widgets; InitPos is the focus sprite's local position, which ModifyItemPicPos
  /// uses as the base for the item picture.
  /// </summary>
  public struct rItemObj
  {
    public Vector3 InitPos;
    public UISprite ItemPic;
    public UISprite FocusPic;
    public UILabel Quant;
  }
  #endregion
  #region Var Define
  private const int C_iOneFireNeed = 6;
  /// <summary>
  /// SetFireKind uses these prefixes both as the first frame name (prefix + "01") and as the
  /// animation name prefix.
  /// </summary>
  private const string C_BigFirePicPrefix = "PotentialFire1_";
  private const string C_SmallFirePicPrefix = "PotentialFire2_";

  private const string C_Buttons_Close               = "Buttons/Btn_Close";
  private const string C_Buttons_Btn_Determine       = "Buttons/Btn_determine";
  /// <summary>
  /// Path templates with {0:D} are filled with the slot index through string.Format, so slot 3
  /// resolves to "convey/Parent_Fire3/FirePic".
  /// </summary>
  private const string C_Convey_FirePic              = "convey/Parent_Fire{0:D}/FirePic";
  private const string C_Convey_anchor_1             = "convey/Parent_Fire{0:D}/anchor_1";
  private const string C_EquipPicBG                  = "item";
  private const string C_Crystal                     = "crystal";
  private const string C_Label_crystalNumber         = "Label_crystalNumber";
  private const string C_parent_Items_UIGrid         = "background/parent_Items";
  private const string C_parent_Items_BG             = "background/parent_Items/parent_Item{0:D}/item_Empty";
  private const string C_parent_Items_FocusPic       = "background/parent_Items/parent_Item{0:D}/item_Focus";

  private const string C_NormalConfirmBtnName        = "btn_Model-01";
  private const string C_CantUseConfirmBtnName       = "btn_Model-Gray";

  /// <summary>
  /// Scale passed to SetItemPic for the bag, equipment and crystal pictures.
  /// </summary>
  private readonly Vector3 C_PicSize        = Vector3.one * 1.5f;
  /// <summary>
  /// Local offset of each slot's quantity label from its parent.
  /// </summary>
  private readonly Vector3 C_ItemQuantPos   = new Vector3(-17f, -15f, 0f);

  private CConfuseStoneManager m_ConfuseStoneManager;
  private Cplayer              m_Player;

  private UISprite             m_EquipPic;
  private UISprite             m_CrystalPic;
  private UILabel              m_CrystalQuant;
  private UIButton             Btn_ConFirm;

  /// <summary>
  /// Slots 1 to 16 are used; index 0 stays empty so a level number can index the array directly.
  /// </summary>
  private rFireObjs[] m_FirePicList     = new rFireObjs[17];
  /// <summary>
  /// Slots 1 to 50 match bag indices in mPlayer.Thing; index 0 is left unfilled by OnCreateDo.
  /// </summary>
  private rItemObj[]  m_ItemObjList     = new rItemObj[50 + 1];
  /// <summary>
  /// Fallback cell size, replaced in OnCreateDo by the UIGrid's own cell size when the grid is
  /// found.
  /// </summary>
  private Vector2   m_v2UIGridCellSize  = new Vector2(54, 54);
  /// <summary>
  /// Set false by SetSelectItem when the chosen equipment carries a spar that is not in the level
  /// table; while false DoUse and crystal selection are refused. DoDisappear and a later valid
  /// selection set it back to true.
  /// </summary>
  private bool m_bCanConfirm = true;

  public override string MyObjName
  {
    get { return "Form_ItemStrengthen"; }
  }

  /// <summary>
  /// Caches WL.InGamePlayer on first use; OnShowStateChange clears the cache so each show re-reads
  /// the current player.
  /// </summary>
  private Cplayer mPlayer
  {
    get
    {
      if (m_Player == null)
      {
        m_Player = WL.InGamePlayer;
      }

      return m_Player;
    }
  }
  #endregion
  #region Mono Func
  private void Start()
  {
    // Unity calls Start once before the first frame update.
    m_bCloseDestroyed = false;
  }

  /// <summary>
  /// Builds all cached widgets; any path that returns null just leaves that entry null, and the
  /// setter helpers skip nulls.
  /// </summary>
  public override void OnCreateDo()
  {
    if (FShowObj == null)
    {
      return;
    }

    // Cleared first so a missing GameManager leaves the form without a manager instead of keeping
    // an old one.
    m_ConfuseStoneManager = null;

    if (WL.GameManager != null && WL.GameManager.ConfuseStoneManager != null)
    {
      m_ConfuseStoneManager = WL.GameManager.ConfuseStoneManager;
    }

    UIButton uiBtn     = null;
    UISprite picSprite = null;

    // UIButton
    uiBtn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Close);
    if (uiBtn != null)
    {
      // Clearing before adding keeps repeated OnCreateDo calls from stacking duplicate handlers.
      uiBtn.onClick.Clear();
      uiBtn.onClick.Add(new EventDelegate(this, "DoDisappear"));
    }

    uiBtn = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Buttons_Btn_Determine);
    if (uiBtn != null)
    {
      Btn_ConFirm = uiBtn;
      uiBtn.onClick.Clear();
      uiBtn.onClick.Add(new EventDelegate(this, "CheckClickUse"));
    }

    // Starts at 1 to match the level-indexed layout of m_FirePicList; each fire is hidden until a
    // level is shown.
    for (int i = 1; i < m_FirePicList.Length; i++)
    {
      m_FirePicList[i].FirePic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_Convey_FirePic, i));
      picSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_Convey_anchor_1, i));

      if(picSprite != null)
      {
        m_FirePicList[i].InitPos  = picSprite.transform.localPosition;
      }
      m_FirePicList[i].FirePicAnim = Game.Utility.g_Func.GetChildComponent<UISpriteAnimation>(FShowObj, string.Format(C_Convey_FirePic, i));
      SetSpriteObjActive(m_FirePicList[i].FirePic, false);
    }

    picSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_EquipPicBG);
    // The equipment and crystal pictures are new sprites created next to the placeholders, so the
    // placeholders themselves stay untouched.
    m_EquipPic = AddChild(picSprite, false);
    SetSpriteObjActive(m_EquipPic, false);

    picSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_Crystal);
    m_CrystalPic = AddChild(picSprite, false);
    SetSpriteObjActive(m_CrystalPic, false);

    m_CrystalQuant = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_crystalNumber);
    // The crystal count starts empty until SetAndShowCrystalInfo fills it.
    Game.Utility.g_Func.SetLabelShow(m_CrystalQuant, string.Empty);

    #region UIGrid for Cell Size
    UIGrid uiGrid =  Game.Utility.g_Func.GetChildComponent<UIGrid>(FShowObj, C_parent_Items_UIGrid);
    if(uiGrid != null)
    {
      m_v2UIGridCellSize = new Vector2(uiGrid.cellWidth, uiGrid.cellHeight);
    }
    #endregion

    // Each bag slot gets a click handler, a focus sprite, an item picture and a quantity label,
    // all tied to index i.
    for (int i = 1; i < m_ItemObjList.Length; i++)
    {
      // Get the Empty Background
      picSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_BG, i));
      if (picSprite != null)
      {
        if (picSprite.transform.parent != null)
        {
          #region UIButton Add Listen Event
          uiBtn = Game.Utility.g_Func.GetComponent<UIButton>(picSprite.transform.parent.gameObject);
          if (uiBtn != null)
          {
            uiBtn.onClick.Clear();
            EventDelegate dg = new EventDelegate(this, "SetSelectItem");
            // Binds the slot index as SetSelectItem's argument, so clicking slot 7 calls
            // SetSelectItem(7).
            dg.parameters[0].value = i;
            uiBtn.onClick.Add(dg);
          }
          #endregion
        }


      }

      // Focus
      m_ItemObjList[i].FocusPic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_parent_Items_FocusPic, i));
      if (m_ItemObjList[i].FocusPic != null)
      {
        // Arrange the Depth
        if (picSprite != null)
        {
          // Keeps the focus frame drawn above the empty-slot background.
          m_ItemObjList[i].FocusPic.depth = picSprite.depth + 1;          
        }

        // Add to the item pic of others UISprite
        m_ItemObjList[i].ItemPic = AddChild(m_ItemObjList[i].FocusPic, false);
        SetSpriteObjActive(m_ItemObjList[i].ItemPic, false);

        // Add the Quant UILabel
        if (m_ItemObjList[i].FocusPic != null && m_ItemObjList[i].FocusPic.transform.parent != null)
        {
          // The quantity label is parented to the slot, so the C_ItemQuantPos offset below is
          // relative to the slot.
          m_ItemObjList[i].Quant           = NGUITools.AddChild<UILabel>(m_ItemObjList[i].FocusPic.transform.parent.gameObject);

          if (WL.GameManager != null)
          {
            m_ItemObjList[i].Quant.trueTypeFont = WL.GameManager.DefaultFont;
          }

          m_ItemObjList[i].Quant.color     = Color.black;
          m_ItemObjList[i].Quant.depth     = m_ItemObjList[i].FocusPic.depth + 1;
          // Stored so ModifyItemPicPos can reset the picture to this base before offsetting it.
          m_ItemObjList[i].InitPos         = m_ItemObjList[i].FocusPic.transform.localPosition;
          m_ItemObjList[i].Quant.transform.localPosition = C_ItemQuantPos;

          Game.Utility.g_Func.SetLabelShow(m_ItemObjList[i].Quant, string.Empty);
        }


        SetSpriteObjActive(m_ItemObjList[i].FocusPic, false);

      }

    }

  }

  /// <summary>
  /// Creates a new sprite under uipic's parent, copying its local position and drawing it one depth
  /// higher; returns null if uipic or its parent is null.
  /// </summary>
  private UISprite AddChild(UISprite uipic, bool bActive)
  {
    UISprite retPic = null;

    if (uipic != null && uipic.transform.parent != null)
    {
      retPic = NGUITools.AddChild<UISprite>(uipic.transform.parent.gameObject);
      if (retPic != null)
      {
        Game.Utility.g_Func.SetGOActive(retPic.gameObject, bActive);

        retPic.transform.localScale     = Vector3.one;
        retPic.depth                      = uipic.depth + 1;
        retPic.transform.localPosition    = uipic.transform.localPosition;
      }
    }

    return retPic;
  }

  public override void OnShowStateChange()
  {
    if (FShowObj == null)
    {
      return;
    }

    // Forces mPlayer to re-read WL.InGamePlayer on the next access.
    m_Player                          = null;

    if (Visible)
    {
      OnAppearDo();
    }
  }

  /// <summary>
  /// Restores the form from the manager's saved state each time it becomes visible.
  /// </summary>
  private void OnAppearDo()
  {
    // All bag slots are redrawn first, so the selection steps below work on current pictures.
    FreshAllItemInfo();

    if (m_ConfuseStoneManager != null)
    {
      SetGridFocusActive(m_ConfuseStoneManager.mbyThingGridIdx, true);
    }

    // 第一次開啟此物品欄
    if (m_ConfuseStoneManager.mbyEnhanceItemIdx == 0 &&
        m_ConfuseStoneManager.mbyEquipedGridIdx == 0)
    {
      SetSpriteObjActive(m_EquipPic, false);
      ClearAllFireEffectInActive();
    }
    else if (m_oShow != null)
    {
      // Only for these two open kinds is the selection replayed; SetSelectItem then sets
      // OpenFormKind back to None.
      if (m_ConfuseStoneManager.OpenFormKind == Game.Type.E_OpenItemStengthenKind.ByBodyEquipment ||
          m_ConfuseStoneManager.OpenFormKind == Game.Type.E_OpenItemStengthenKind.ByEquipedEquipment)
      {
        SetSelectItem(m_ConfuseStoneManager.mbyEnhanceItemIdx);
      }
    }

    // Skipped while m_bCanConfirm is false, because the crystal area then shows the equipment's
    // existing spar.
    if (m_ConfuseStoneManager != null && mPlayer != null && m_bCanConfirm)
    {
      // Get the Last Crystal Thing
      SetAndShowCrystalInfo(
        mPlayer.Thing[m_ConfuseStoneManager.mbyThingGridIdx].ID,
        mPlayer.Thing[m_ConfuseStoneManager.mbyThingGridIdx].Quant
      );
    }

  }

  #region Item Info
  /// <summary>
  /// Redraws one bag slot: the picture and count appear only when the slot holds an item with ID
  /// and quantity above zero, otherwise both are cleared.
  /// </summary>
  private void FreshOneItemInfo(byte byIdx)
  {
    if (mPlayer == null) return;
    // Index 0 and indices beyond either array are ignored, so only slots present in both the bag
    // data and the widget array are drawn.
    if (byIdx == 0 || byIdx >= mPlayer.Thing.Length) return;
    if (byIdx == 0 || byIdx >= m_ItemObjList.Length) return;

    // Check all Item in your Package
    bool bActive = (mPlayer.Thing[byIdx].ID > 0 &&
                    mPlayer.Thing[byIdx].Quant > 0);

    if (m_ItemObjList[byIdx].ItemPic != null)
    {
      SetSpriteObjActive(m_ItemObjList[byIdx].ItemPic, bActive);

      if (bActive)
      {
        Game.Utility.gGameRuleFunc.SetItemPic(m_ItemObjList[byIdx].ItemPic, mPlayer.Thing[byIdx], C_PicSize);
        ModifyItemPicPos(m_ItemObjList[byIdx], mPlayer.Thing[byIdx].ID);
      }
    }

    Game.Utility.g_Func.SetLabelShow(m_ItemObjList[byIdx].Quant, (bActive ? mPlayer.Thing[byIdx].Quant.ToString() : string.Empty));
  }

  /// <summary>
  /// Loops over the player's bag length; FreshOneItemInfo drops indices that have no widget.
  /// </summary>
  private void FreshAllItemInfo()
  {
    if (mPlayer != null)
    {
      for (int idx = 1; idx < mPlayer.Thing.Length; idx++)
      {
        FreshOneItemInfo((byte)idx);
      }
    }
  }
  #endregion

  /// <summary>
  /// Moves the fire display from byOldLv to byNewLv without clearing the rest; for example new 3
  /// and old 5 hides slot 6, sets slot 3 to Big and slot 4 to Small.
  /// </summary>
  public void FreshFireEffect(byte byNewLv, byte byOldLv)
  {
    if (byNewLv == 0 || byNewLv >= m_FirePicList.Length) return;

    if (byNewLv < byOldLv)
    {
      if (byOldLv + 1 < m_FirePicList.Length)
      {
        SetSpriteObjActive(m_FirePicList[byOldLv + 1].FirePic, false);
      }
    }

    SetFireKind(m_FirePicList[byNewLv], E_FireKind.Big);
    byNewLv++;

    if (byNewLv < m_FirePicList.Length)
    {
      SetFireKind(m_FirePicList[byNewLv], E_FireKind.Small);  
    }
  }

  /// <summary>
  /// Redraws every fire from scratch: levels 1 through byNewLv burn Big and the next slot shows
  /// Small. With byNewLv 3 that is slots 1 to 3 Big and slot 4 Small; at 16 there is no next slot,
  /// so no Small fire is shown.
  /// </summary>
  public void FreshAllFireEffect(byte byNewLv)
  {
    ClearAllFireEffectInActive();

    for (int iLv = 1; iLv < m_FirePicList.Length; iLv++)
    {
      if (iLv > byNewLv) break;
      if (m_FirePicList[iLv].FirePic == null) continue;

      SetFireKind(m_FirePicList[iLv], E_FireKind.Big);
    }

    byNewLv++;

    if (byNewLv < m_FirePicList.Length)
    {
      SetFireKind(m_FirePicList[byNewLv], E_FireKind.Small);
    }
  }

  /// <summary>
  /// Refreshes one bag slot after its contents change, also updating the crystal display when it is
  /// the selected crystal slot.
  /// </summary>
  public void FreshStoneInfo(byte byIdx)
  {

    ushort wNewQuant = 0;
    ushort wNewID = 0;

    if (mPlayer == null) return;
    if (byIdx == 0 || byIdx >= mPlayer.Thing.Length) return;

    byte byCrystalIdx = m_ConfuseStoneManager.mbyThingGridIdx;

    if (byCrystalIdx > 0 && (byCrystalIdx == byIdx))
    {
      wNewID = mPlayer.Thing[byIdx].ID;
      wNewQuant = mPlayer.Thing[byIdx].Quant;
      SetAndShowCrystalInfo(wNewID, wNewQuant);
    }

    FreshOneItemInfo(byIdx);

    // An emptied slot loses its focus frame so it no longer looks selected.
    if (mPlayer.Thing[byIdx].ID == 0 || mPlayer.Thing[byIdx].Quant == 0)
    {
      SetGridFocusActive(byIdx, false);
    }
  }

  #region UIGrid Size with v2UIGridCellSize
  /// <summary>
  /// Shifts a multi-cell item's picture by half a cell toward its other cells; with 54x54 cells a
  /// 2x2 item moves 27 right and 27 down from InitPos.
  /// </summary>
  private void ModifyItemPicPos(rItemObj itemobj, ushort wItemID)
  {
    if (itemobj.ItemPic == null) return;
    if (wItemID == 0) return;

    Game.Type.TPoint size = CTRE_ItemGrid.GetItemSize(wItemID);
    // Resetting to InitPos first stops offsets from adding up across refreshes.
    itemobj.ItemPic.transform.localPosition = itemobj.InitPos;
    Vector3 newPos = itemobj.InitPos;

    if (size.Equals(Game.Type.TPoint._1X2))
    {
      newPos.y -= (m_v2UIGridCellSize.y / 2);
    }
    else if (size.Equals(Game.Type.TPoint._2X1))
    {
      newPos.x += (m_v2UIGridCellSize.x / 2);
    }
    else if (size.Equals(Game.Type.TPoint._2X2))
    {
      newPos.y -= (m_v2UIGridCellSize.y / 2);
      newPos.x += (m_v2UIGridCellSize.x / 2);
    }

    itemobj.ItemPic.transform.localPosition = newPos;
  }
  #endregion

  private void ClearAllFireEffectInActive()
  {
    for (int iLv = 1; iLv < m_FirePicList.Length; iLv++)
    {
      SetSpriteObjActive(m_FirePicList[iLv].FirePic, false);
    }
  }

  /// <summary>
  /// The crystal picture and count appear only when both ID and quantity are nonzero; otherwise the
  /// picture is hidden and the count cleared.
  /// </summary>
  private void SetAndShowCrystalInfo (ushort wID, ushort wQuant)
  {
    bool bActive = false;
    bActive = (wID > 0 && wQuant > 0);

    SetSpriteObjActive(m_CrystalPic, bActive);
    if (bActive)
    {
      Game.Utility.gGameRuleFunc.SetItemPic(m_CrystalPic, wID, C_PicSize);
    }

    Game.Utility.g_Func.SetLabelShow(m_CrystalQuant, bActive ? wQuant.ToString() : string.Empty);
  }

  /// <summary>
  /// Index 0 and indices beyond the slot array are ignored.
  /// </summary>
  private void SetGridFocusActive(byte byIdx, bool bActive)
  {
    if (byIdx == 0 || byIdx >= m_ItemObjList.Length) return;

    SetSpriteObjActive(m_ItemObjList[byIdx].FocusPic, bActive);
  }
  #endregion

  // The EventDelegate to use 
  private void DoDisappear()
  {
    // Removes focus from the selected equipment slot before the manager is cleared.
    byte stoneIdx = m_ConfuseStoneManager.mbyEnhanceItemIdx;
    if (stoneIdx > 0 && stoneIdx < m_ItemObjList.Length)
    {
      SetSpriteObjActive(m_ItemObjList[stoneIdx].FocusPic, false);
    }

    if (m_ConfuseStoneManager != null)
    {
      SetGridFocusActive(m_ConfuseStoneManager.mbyEnhanceItemIdx, false);
      SetGridFocusActive(m_ConfuseStoneManager.mbyThingGridIdx, false);

      // Called after the focus reset, because the reset reads the indices that Clear changes.
      m_ConfuseStoneManager.Clear();
    }

    if (CMainForm.Instance != null)
    {
      CMainForm.Instance.PopInfoClose();
    }

    // Re-enables confirm so the next opening starts unblocked.
    m_bCanConfirm = true;
    Disappear();
  }

  /// <summary>
  /// Confirm handler: when the check on the selected bag index passes, a warning dialog runs DoUse
  /// only from its OK callback; otherwise DoUse runs at once.
  /// </summary>
  private void CheckClickUse()
  {
    if (m_ConfuseStoneManager == null) return;

    if (WL.GameManager.ThingManage.CheckCanTradeThingToFirstUpSet(m_ConfuseStoneManager.mbyEnhanceItemIdx))
    {
      Game.Logic.UIHandle.MainForm.PopInfoClose();
      System.Action okCallback = () =>
      {
        DoUse();
      };

      Game.Logic.UIHandle.WarningMsgForm.showMsg(okCallback, Game.Utility.g_Func.DoNothing(), "[FFFFFF]执行后该物品将变成[FFF000]不能转移[FFFFFF]，是否确定使用？");
    }
    else
    {
      DoUse();
    }
  }

  /// <summary>
  /// Checks the selection and sends the enhance request. Each failed check either shows a short
  /// message and returns or returns silently; no local state changes here.
  /// </summary>
  private void DoUse()
  {
    #region Check
    if (!m_bCanConfirm)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经镶嵌过了");
      return;
    }
    #endregion

    if (m_ConfuseStoneManager == null) return;
    if (mPlayer == null) return;

    #region Param
    ushort srItemID = 0;
    ushort srCrystalID = 0;
    ushort srCrystalQuant = 0;
    byte enhanceItemIdx = m_ConfuseStoneManager.mbyEnhanceItemIdx;
    byte crystalIdx = m_ConfuseStoneManager.mbyThingGridIdx;
    byte enhanceEquipIdx = m_ConfuseStoneManager.mbyEquipedGridIdx;
    // 0 selects mPlayer.Equip; 1 to 4 select mPlayer.Npc[n].Equips; other values leave the item ID
    // at 0, so the method returns below.
    byte enhanceFullEquipKind = m_ConfuseStoneManager.mbyEquipedFNpcIdx;

    int preLv = 0;
    int tarLv = 0;
    #endregion

    #region Error Check Zone
    if (crystalIdx == 0)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请使用混沌结晶石类的道具来进行强化");
      return;
    }

    // At least one of the bag index and the equipped index must be set.
    if (enhanceItemIdx == 0 && enhanceEquipIdx == 0)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请选择需被强化的装备");
      return;
    }
    #endregion

    CTCY_EquipImage popEquipImg = null;
    if (enhanceItemIdx > 0)
    {
      popEquipImg = Game.Logic.UIHandle.UI_ItemForm.ItemImage[enhanceItemIdx];
    }
    else
    {
      popEquipImg = Game.Logic.UIHandle.UI_ItemForm.BodyEquipImg[enhanceEquipIdx];
    }

    // The last argument is true for slots above 25.
    CMainForm.Instance.ShowPopItemInfo
    (
        true,
        popEquipImg,
        Game.Type.E_PopInfoShowkind.Enhance,
        (enhanceItemIdx > 25)
    );

    #region Param Set
    // For equipped gear the crystal quantity is fixed at 1, and for a bag item it is the crystal
    // slot's count; a count of 0 stops the request below.
    if (enhanceEquipIdx > 0 && enhanceItemIdx == 0)
    {
      if (enhanceFullEquipKind == 0)
      {
        srItemID = mPlayer.Equip[enhanceEquipIdx].ID;
        srCrystalID = mPlayer.Thing[crystalIdx].ID;
        srCrystalQuant = 1;
      }
      else if (enhanceFullEquipKind > 0 && enhanceFullEquipKind <= 4)
      {
        srItemID = mPlayer.Npc[enhanceFullEquipKind].Equips[enhanceEquipIdx].ID;
        srCrystalID = mPlayer.Thing[crystalIdx].ID;
        srCrystalQuant = 1;
      }
    }
    else if (enhanceEquipIdx == 0 && enhanceItemIdx > 0)
    {
      srItemID = mPlayer.Thing[enhanceItemIdx].ID;
      srCrystalID = mPlayer.Thing[crystalIdx].ID;
      srCrystalQuant = mPlayer.Thing[crystalIdx].Quant;
    }
    else
    {
      WL.DebugLog.AddWarningLog(string.Format("EnhanceItemIdx = {0} , BodyEquipedThingIdx = {1}", m_ConfuseStoneManager.mbyEnhanceItemIdx, m_ConfuseStoneManager.mbyEquipedGridIdx));
    }

    if (srItemID == 0)
    {
      return;
    }
    #endregion

    if (srCrystalQuant == 0)
    {
      return;
    }

    if (Game.Data.DataMgrs.ItemData.EnhanceToolKind(srCrystalID) == 0)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请使用混沌结晶石类的道具来进行强化");
      return;
    }

    // The current level is the row i (1 to 16) whose EquipAttrValueAry[i, 1] equals the item's
    // MagicSparId. No spar gives 0, and a spar missing from the table leaves -1, which is refused.
    if (enhanceEquipIdx > 0 && enhanceItemIdx == 0)
    { // Enhance Equiped Thing
      ushort wMagicSparID = 0;
      preLv = -1;

      if (enhanceFullEquipKind == 0)
      {
        wMagicSparID = mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx].MagicSparId;
      }
      else if (enhanceFullEquipKind > 0 && enhanceFullEquipKind <= 4)
      {
        wMagicSparID = mPlayer.Npc[enhanceFullEquipKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx].MagicSparId;
      }

      if (wMagicSparID == 0)
      {
        preLv = 0;
      }
      else if (wMagicSparID > 0)
      {
        for (int i = 1; i <= 16; i++)
        {
          if (wMagicSparID == Game.Const.gRoleConst.EquipAttrValueAry[i, 1])
          {
            preLv = i;
            break;
          }
        }
      }
    }
    else if (enhanceEquipIdx == 0 && enhanceItemIdx > 0)
    { // Enhance Item ,not Equiped
      preLv = GetLv(enhanceItemIdx);
    }

    if (preLv == -1)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经镶嵌过了");
      return;
    }

    // Level 16 is the last table row, so an item already at 16 is refused here.
    tarLv = preLv + 1;
    if (tarLv > 16)
    {
      Game.Logic.UIHandle.AC_shortMsgForm.showMsg("己达最大上限");
      return;
    }

    // The payload is the four selection bytes in this order; the crystal and item IDs above serve
    // only the local checks.
    string sstrMsg = Game.Connect.CBaseConnect.ByteToChar(enhanceItemIdx)
                   + Game.Connect.CBaseConnect.ByteToChar(crystalIdx)
                   + Game.Connect.CBaseConnect.ByteToChar(enhanceEquipIdx)
                   + Game.Connect.CBaseConnect.ByteToChar(enhanceFullEquipKind);

    WL.GameManager.FConnect.SedMessage((byte)Game.Connect.E_Connect.CM_PlayerThing, (byte)Game.Connect.E_Connect.CM_UseThing, sstrMsg);
  }

  /// <summary>
  /// Returns -1 for index 0 or an index past the bag, 0 when the slot has no spar, the matching
  /// table row 1 to 16 when found, and -1 when the spar is not in the table.
  /// </summary>
  private int GetLv(byte byThingGridIdx)
  {
    int iLv = -1;

    if (byThingGridIdx == 0 || byThingGridIdx >= mPlayer.Thing.Length) return iLv;

    ushort srMagicSparID = mPlayer.Thing[byThingGridIdx].MagicSparId;

    if (srMagicSparID == 0)
    {
      return 0;
    }

    for (int i = 1; i <= 16; i++)
    {
      if (srMagicSparID == Game.Const.gRoleConst.EquipAttrValueAry[i, 1])
      {
        iLv = i;
        break;
      }
    }

    return iLv;
  }

  /// <summary>
  /// Click handler for a slot (1 to 50), or 0 to re-select the equipped item recorded in the
  /// manager. A bag slot holding an enhance tool becomes the crystal; anything else is checked as
  /// enhancement target, and its level is shown as fires.
  /// </summary>
  private void SetSelectItem(int iItemIdx)
  {
    bool isEnhancePermit = false;
    bool isShowPermit = true;

    if (mPlayer == null) return;
    if (iItemIdx < 0 || iItemIdx > 50) return;
    if (m_ConfuseStoneManager == null) return;

    CTCY_EquipImage equipImg = null;

    int   preLv               = 0;
    ushort srMagicSparID      = 0;
    ushort srItemID           = 0;
    byte  byItemQuant         = 0;

    // The previous selection is saved so its focus frame can be cleared at the end.
    byte byLastEnhanceItemIdx = m_ConfuseStoneManager.mbyEnhanceItemIdx;
    byte byPreFnpcKind        = m_ConfuseStoneManager.mbyEquipedFNpcIdx;

    if (iItemIdx != 0)
    {
      srItemID          = mPlayer.Thing[iItemIdx].ID;
      byItemQuant       = mPlayer.Thing[iItemIdx].Quant;           //裝備數量
      equipImg          = Game.Logic.UIHandle.UI_ItemForm.ItemImage[iItemIdx];

      // An enhance tool in the clicked slot replaces the crystal selection and returns before any
      // equipment logic runs.
      if (Game.Data.DataMgrs.ItemData.EnhanceToolKind(srItemID) > 0)
      {
        if (!m_bCanConfirm)
        {
          Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经镶嵌过了");
          return;
        }

        SetGridFocusActive(m_ConfuseStoneManager.mbyThingGridIdx, false);
        m_ConfuseStoneManager.mbyThingGridIdx = (byte)iItemIdx;
        FreshStoneInfo(m_ConfuseStoneManager.mbyThingGridIdx);
        SetGridFocusActive(m_ConfuseStoneManager.mbyThingGridIdx, true);
        return;
      }

      // A bag item must have a nonzero ID and quantity; equipped items below only need an ID.
      isEnhancePermit     = (srItemID > 0 && byItemQuant > 0);

    }
    else
    { //選擇強化的對象包含 Body Item
      if (m_ConfuseStoneManager.mbyEquipedGridIdx > 0)
      {
        if (byPreFnpcKind == 0)
        {
          srItemID      = mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx].ID;
          byItemQuant   = mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx].Quant;
        }
        else if (byPreFnpcKind > 0 && byPreFnpcKind <= 4)
        {
          srItemID      = mPlayer.Npc[byPreFnpcKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx].ID;
          byItemQuant   = mPlayer.Npc[byPreFnpcKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx].Quant;
        }

        equipImg        = Game.Logic.UIHandle.UI_ItemForm.BodyEquipImg[m_ConfuseStoneManager.mbyEquipedGridIdx];
      }

      isEnhancePermit = (srItemID > 0);
    }

    #region isEnhancePermit == false
    // Nothing to show: the equipment picture and previous focus are hidden and the popup closed,
    // and the manager indices stay as they were.
    if (srItemID == 0)
    {
      SetSpriteObjActive(m_EquipPic, false);
      SetGridFocusActive(byLastEnhanceItemIdx, false);

      if (CMainForm.Instance != null)
      {
        CMainForm.Instance.PopInfoClose();
      }
      return;
    }
    #endregion

    CMainForm.Instance.ShowPopItemInfo
    (
        true,
        equipImg,
        Game.Type.E_PopInfoShowkind.Enhance,
        (iItemIdx > 25)
    );

    #region isEnhancePermit == true
    if (isEnhancePermit)
    { //如果該物品又鑲嵌數值的話
      SetSpriteObjActive(m_EquipPic, false);
      SetGridFocusActive(byLastEnhanceItemIdx, false);

      #region isShowPermit
      // The checks below run in order and stop at the first failure, which shows its own message
      // and blocks display.
      if (iItemIdx > 0 && isShowPermit)
      {
        if (Game.Logic.UIHandle.UI_ItemForm.ItemImage[iItemIdx].SelectedKind != Game.Const.gLockConst.SelectedKind_None)
        { // 物品欄有鎖定到功能
          Game.Logic.UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作");
          isShowPermit = false;
        }
      }

      if (iItemIdx > 0 && isShowPermit)
      {
        if (!WL.GameManager.ThingManage.ThingIsIdle(iItemIdx))
        {
          isShowPermit = false;
        }
      }

      if (isShowPermit && Game.Data.DataMgrs.ItemData.IsShopWeapon(srItemID))
      {
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此装备不可强化");
        isShowPermit = false;
      }

      if (isShowPermit && Game.Data.DataMgrs.ItemData.IsCanCompound(srItemID) > 0)
      {
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此装备不可强化");
        isShowPermit = false;
      }

      if (isShowPermit && !Game.Data.DataMgrs.ItemData.IsEquipItemId(srItemID))
      {
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("非装备类不可使用");
        isShowPermit = false;
      }

      if (isShowPermit && Game.Data.DataMgrs.ItemData.GetKind(srItemID) == (byte)Game.Type.E_WeaponKind.Gun)
      {
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("枪类不可放入");
        isShowPermit = false;
      }

      // For wrist gear only the three listed spec values pass this check.
      if (isShowPermit && Game.Data.DataMgrs.ItemData.GetFitType(srItemID) == (byte)Game.Const.gItemFitType.EquipWrist &&
          Game.Data.DataMgrs.ItemData.GetSpec(srItemID) != 142 &&
          Game.Data.DataMgrs.ItemData.GetSpec(srItemID) != 162 &&
          Game.Data.DataMgrs.ItemData.GetSpec(srItemID) != 163)
      {
        Game.Logic.UIHandle.AC_shortMsgForm.showMsg("此装备不可强化");
        isShowPermit = false;
      }

      #endregion
      // Reset to the normal sprite; the blocked-spar cases below switch it to the gray one.
      Btn_ConFirm.normalSprite = C_NormalConfirmBtnName;

      if (iItemIdx == 0 && m_ConfuseStoneManager.mbyEquipedGridIdx > 0)
      { // 強化身上裝備
        preLv = -1;

        if (byPreFnpcKind == 0)
        {
          srMagicSparID = mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx].MagicSparId;
        }
        else if (byPreFnpcKind > 0 && byPreFnpcKind <= 4)
        {
          srMagicSparID = mPlayer.Npc[byPreFnpcKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx].MagicSparId;
        }

        if (srMagicSparID == 0)
        {
          preLv = 0;
        }

        // Same table search as GetLv; preLv stays -1 only when a spar exists but matches no row.
        for (int i = 1; i <= 16; i++)
        {
          if (srMagicSparID == Game.Const.gRoleConst.EquipAttrValueAry[i, 1])
          {
            preLv = i;
            break;
          }
        }

        if (preLv == -1)
        {
          Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经镶嵌过了");

          // A spar outside the table is shown in the crystal area with count 1, the crystal slot
          // selection is dropped and confirm is disabled.
          if (srMagicSparID != 0)
          {
            if (m_ConfuseStoneManager.mbyThingGridIdx != 0)
            {
              SetSpriteObjActive(m_ItemObjList[m_ConfuseStoneManager.mbyThingGridIdx].FocusPic, false);
              m_ConfuseStoneManager.mbyThingGridIdx = 0;
            }

            SetAndShowCrystalInfo(srMagicSparID, 1);
            Btn_ConFirm.normalSprite = C_CantUseConfirmBtnName;
            m_bCanConfirm = false;
          }
        }
      }
      else
      {
        // A bag selection clears the equipped indices, so DoUse treats the request as a bag item.
        m_ConfuseStoneManager.mbyEquipedGridIdx = 0;
        m_ConfuseStoneManager.mbyEquipedFNpcIdx = 0;

        preLv = GetLv((byte)iItemIdx);

        if (isShowPermit)
        {
          if (preLv == -1)
          {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("已经镶嵌过了");

            if (mPlayer.Thing[iItemIdx].MagicSparId != 0)
            {
              if (m_ConfuseStoneManager.mbyThingGridIdx != 0)
              {
                SetSpriteObjActive(m_ItemObjList[m_ConfuseStoneManager.mbyThingGridIdx].FocusPic, false);
                m_ConfuseStoneManager.mbyThingGridIdx = 0;
              }

              SetAndShowCrystalInfo(mPlayer.Thing[iItemIdx].MagicSparId, 1);
              Btn_ConFirm.normalSprite = C_CantUseConfirmBtnName;
              m_bCanConfirm = false;
            }
          }
          else if(!m_bCanConfirm)
          {
            // A valid item lifts an earlier block; the crystal display is cleared only if no
            // crystal slot is selected.
            m_bCanConfirm = true;

            if (m_ConfuseStoneManager.mbyThingGridIdx == 0)
            {
              SetSpriteObjActive(m_CrystalPic, false);
              Game.Utility.gGameRuleFunc.SetItemPic(m_CrystalPic, (ushort)0, C_PicSize);
              Game.Utility.g_Func.SetLabelShow(m_CrystalQuant, string.Empty);
            }
          }
        }
      }

      if (isShowPermit)
      {
        if (preLv == -1)
        { // 選擇已強化過的裝備

          if (iItemIdx == 0 && m_ConfuseStoneManager.mbyEquipedGridIdx > 0)
          {
            // For a spar outside the table the fires come from its item level instead: level 9
            // gives 9 * 2 / 6 = 3 in integer division, so three fires burn.
            preLv = Game.Data.DataMgrs.ItemData.GetLevel(srMagicSparID);
            preLv = (preLv * 2 / 6);

            // 美術呈現
            if (byPreFnpcKind == 0)
            {
              Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx], C_PicSize);
            }
            else if (byPreFnpcKind > 0 && byPreFnpcKind <= 4)
            {
              Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Npc[byPreFnpcKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx], C_PicSize);
            }
          }
          else
          {
            preLv = Game.Data.DataMgrs.ItemData.GetLevel(mPlayer.Thing[iItemIdx].MagicSparId);
            preLv = preLv * 2 / 6;

            // 美術呈現
            Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Thing[iItemIdx], C_PicSize);
          }

          // The level and index are written to the manager before the fires are drawn, so the
          // manager and display stay in step.
          m_ConfuseStoneManager.mbyEnhanceItemIdx = (byte)iItemIdx;
          m_ConfuseStoneManager.SetPreLv((byte)preLv);
          FreshAllFireEffect((byte)preLv);  // 點燃強化過的

          SetSpriteObjActive(m_ItemObjList[iItemIdx].FocusPic, true);
        }
        else
        { // 可強化的裝備
          if (iItemIdx == 0 && m_ConfuseStoneManager.mbyEquipedGridIdx > 0)
          {
            if (byPreFnpcKind == 0)
            {
              Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Equip[m_ConfuseStoneManager.mbyEquipedGridIdx], C_PicSize);
            }
            else if (byPreFnpcKind > 0 && byPreFnpcKind <= 4)
            {
              Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Npc[byPreFnpcKind].Equips[m_ConfuseStoneManager.mbyEquipedGridIdx], C_PicSize);
            }
          }
          else
          {
            Game.Utility.gGameRuleFunc.SetItemPic(m_EquipPic, mPlayer.Thing[iItemIdx], C_PicSize);
          }

          m_ConfuseStoneManager.mbyEnhanceItemIdx = (byte)iItemIdx;
          m_ConfuseStoneManager.SetPreLv((byte)preLv);
          FreshAllFireEffect((byte)preLv);

          SetSpriteObjActive(m_ItemObjList[iItemIdx].FocusPic, true);
        }

      }

      else
      {
        // A failed check falls through to the reset block below.
        isEnhancePermit = false;
      }


    }
    
    #endregion
    #region isEnhancePermit == false        
    // Drops the whole enhancement selection but keeps the crystal slot selection.
    if (!isEnhancePermit)
    {
      m_ConfuseStoneManager.mbyEnhanceItemIdx = 0;
      m_ConfuseStoneManager.mbyEquipedGridIdx = 0;
      m_ConfuseStoneManager.mbyEquipedFNpcIdx = 0;

      ClearAllFireEffectInActive();

      if (m_ConfuseStoneManager.mbyThingGridIdx == 0)
      {
        SetSpriteObjActive(m_CrystalPic, false);
        Game.Utility.gGameRuleFunc.SetItemPic(m_CrystalPic, (ushort)0, C_PicSize);
        Game.Utility.g_Func.SetLabelShow(m_CrystalQuant, string.Empty);
      }
    }
    #endregion

    SetSpriteObjActive(m_EquipPic, isEnhancePermit);
    SetGridFocusActive(m_ConfuseStoneManager.mbyEnhanceItemIdx, isEnhancePermit);

    // Clears the old focus frame when a different slot was chosen.
    if (byLastEnhanceItemIdx > 0 && byLastEnhanceItemIdx != iItemIdx && byLastEnhanceItemIdx < m_ItemObjList.Length)
    {
      SetSpriteObjActive(m_ItemObjList[byLastEnhanceItemIdx].FocusPic, false);
    }

    // Reset so OnAppearDo does not replay this selection on the next show.
    m_ConfuseStoneManager.OpenFormKind = Game.Type.E_OpenItemStengthenKind.None;
  }

  private void SetSpriteObjActive(UISprite uipic, bool bActive)
  {
    if (uipic != null)
    {
      Game.Utility.g_Func.SetGOActive(uipic.gameObject, bActive);
    }
  }

  /// <summary>
  /// Shows a fire at its anchor position plus a kind-specific offset (Small: -1, 6; Big: 0, 12) and
  /// restarts its looping 5 fps animation; it does nothing if the sprite or its atlas is missing.
  /// </summary>
  private void SetFireKind(rFireObjs fireObjs, E_FireKind eFireKind)
  {
    if (fireObjs.FirePic == null)
    {
      return;
    }

    if (fireObjs.FirePic.atlas == null)
    {
      return;
    }

    Game.Utility.g_Func.SetGOActive(fireObjs.FirePic.gameObject, true);
    // Reset to InitPos first so the offsets below start from the anchor each time.
    fireObjs.FirePic.transform.localPosition = fireObjs.InitPos;

    string prefix = C_BigFirePicPrefix;
    if (eFireKind == E_FireKind.Small)
    {
      prefix = C_SmallFirePicPrefix;
      fireObjs.FirePic.transform.localPosition = fireObjs.InitPos + new Vector3(-1f, 6f, 0f);
    }
    else if(eFireKind == E_FireKind.Big)
    {
      fireObjs.FirePic.transform.localPosition = fireObjs.InitPos + new Vector3( 0f, 12f, 0f);
    }

    fireObjs.FirePic.spriteName                     = prefix + "01";
    // Fits the sprite to the first frame's pixel size before the animation starts.
    fireObjs.FirePic.MakePixelPerfect();

    fireObjs.FirePicAnim.namePrefix                 = prefix;
    fireObjs.FirePicAnim.framesPerSecond            = 5;
    fireObjs.FirePicAnim.loop                       = true;
    fireObjs.FirePicAnim.ResetToBeginning();
    fireObjs.FirePicAnim.Play();
  }

  /// <summary>
  /// Exposes the base form's Visible flag to callers outside the class.
  /// </summary>
  public bool GetVisible()
  {
    return this.Visible;
  }
}
