/*
 * Shows a player character on the map by stacking separate part sprites (shadow, body, hair and
 * equipment slots), each taken from a named child and given a role or equipment atlas chosen by
 * sex, style or item number. Sex, hair style, equipment item IDs and the palette are kept in
 * fields. A transformation can then hide every part but the body, and ClearBodyOff can rebuild all
 * parts from that stored state. Palette digits become tint colours, multiplied with each part's
 * default colour. Other methods switch named children over the head, set depth and transparency
 * from position, and shift the display for mounts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Utility;

/// <summary>
/// 地圖上玩家角色的顯示物件: 性別, 髮型, 裝備與變身的圖, 調色, 跟隨目標與交通工具,
/// 以及頭上的各種提示 (擺攤, PK 等待, 公會名稱 ...).
/// 各部位的圖在 CBaseRoleAction.C_ShowObjNameAry 所列的子物件上.
/// </summary>
public class CRoleAction : CBaseRoleAction
{
    /// <summary>角色圖集編號: 每個性別一段 1000 號 (性別 0 為 1000 起), 身體為段首, 髮型 +100, 頭像 +600</summary>
    public const int C_RoleAtlasSexBlock = 1000;
    /// <summary>
    /// Worked numbers: the sex 0 body is atlas (0+1)*1000 = 1000. Sex 1 with hair style 3 is
    /// 2000+100+3 = 2103.
    /// </summary>
    public const int C_RoleAtlasHairOffset = 100;
    /// <summary>
    /// Head pictures follow the same scheme. For example, GetHeadPic with sex 0 and head style 5
    /// asks for atlas 1000+600+5 = 1605.
    /// </summary>
    public const int C_RoleAtlasHeadOffset = 600;

    /// <summary>頭上擺攤看板 / PK 等待 / 吸塵器 / 自動採集特效的子物件名稱</summary>
    public const string C_VenderPicName = "VenderPic";
    /// <summary>
    /// These names are looked up as children of this transform by SetChildActive, so they must
    /// match the child objects exactly; a missing child is silently ignored.
    /// </summary>
    public const string C_WaitPKMsgName = "WaitPKMsg";
    public const string C_VacuumName = "Vacuum";
    public const string C_AutoGatherEffectName = "AutoGatherEffect";
    public const string C_FishingRodName = "FishingRod";
    public const string C_OpenBoxName = "OpenBox";

    /// <summary>
    /// Sex and hair style are remembered even while transformed, so ClearBodyOff can redraw the
    /// body and hair from them.
    /// </summary>
    protected byte m_bySex;
    protected byte m_byHairStyle;
    /// <summary>各部位 (E_PlayerShowPart) 的裝備道具ID</summary>
    protected readonly ushort[] m_aryPartItemID = new ushort[(int)E_PlayerShowPart.Max + 1];
    /// <summary>
    /// Nonzero while transformed; in that state SetSex, SetHair and SetEquip only record their
    /// values and leave the sprites alone.
    /// </summary>
    protected ushort m_wBodyOffID;
    /// <summary>
    /// The last palette applied; ChangeColorRegion edits it in place and reapplies it, and its
    /// Orna4 triple tints the Equip_Spec part.
    /// </summary>
    protected rPallet m_rPallet;
    /// <summary>
    /// Compared by ID with WL.InGamePlayer to tell whether this is the player's own character.
    /// </summary>
    protected CBasePlayer m_cPlayerSource;
    /// <summary>複製出來的圖集 (需在銷毀時一起釋放)</summary>
    protected List<GameObject> CloneAtlasList = new List<GameObject>();
    /// <summary>身上有動畫特效的道具</summary>
    protected List<ushort> m_ItemAniList = new List<ushort>();
    /// <summary>
    /// Found in Awake, and looked up again in DoResetAndSyncPlay if it was still null.
    /// </summary>
    protected CSpriteAnimationGroup mSpriteAnimationGroup;
    /// <summary>各部位圖的預設顏色 (換色時相乘)</summary>
    protected Color[] SpriteDefaultColor = new Color[(int)E_PlayerShowPart.Max + 1];
    /// <summary>
    /// The offset most recently added to FShowContainer, kept so ModifyHumShowOffset can apply only
    /// the change.
    /// </summary>
    protected Vector2 m_v2ShowOffset;
    private UIPanel m_PanelThisObj;

    /// <summary>
    /// FollowTarget, FollowType and LeaderRoleAction are reset together by ClearFollowTarget.
    /// </summary>
    public GameObject FollowTarget;
    public E_FollowType FollowType;
    public CRoleAction LeaderRoleAction;
    public UISprite TrafficSprite;
    public UISprite TrafficCoverSprite;
    public bool IsShowFightSmoke;
    public ProcOfVoid OnWalkToDo;
    public ProcOfVoid OnStartWalkDo;
    public ProcOfVoid OnEndWalkDo;

    /// <summary>資料來源的玩家</summary>
    public CBasePlayer SrcPlayerInfo { get { return m_cPlayerSource; } set { m_cPlayerSource = value; } }

    private UISprite[] m_aryRoleSprite;
    /// <summary>各部位的圖, 以 E_PlayerShowPart 為索引 (1 影子, 2 身體 ...)</summary>
    protected new UISprite[] RoleSprite
    {
        get
        {
            // Built once, on first access, and never rebuilt, so later changes to the children are
            // not picked up.
            if (m_aryRoleSprite == null)
            {
                m_aryRoleSprite = new UISprite[C_ShowObjNameAry.Length];
                // The loop starts at 1, so index 0 stays null and the array lines up with the
                // 1-based E_PlayerShowPart values.
                for (int i = 1; i < C_ShowObjNameAry.Length; i++)
                {
                    Transform tr = transform.FindChild(C_ShowObjNameAry[i]);
                    // A missing child leaves a null entry, which is why the callers check each
                    // sprite for null.
                    m_aryRoleSprite[i] = tr != null ? tr.GetComponent<UISprite>() : null;
                }
            }
            return m_aryRoleSprite;
        }
    }

    private UISpriteAnimation[] m_arySpriteAnim;
    /// <summary>各部位圖上的動畫, 以 E_PlayerShowPart 為索引 (與 RoleSprite 對應)</summary>
    protected new UISpriteAnimation[] SpriteAnim
    {
        get
        {
            if (m_arySpriteAnim == null)
            {
                // Sized from RoleSprite so both arrays share the same part indices; an entry is
                // null where the sprite is missing or has no animation.
                m_arySpriteAnim = new UISpriteAnimation[RoleSprite.Length];
                for (int i = 1; i < RoleSprite.Length; i++)
                {
                    m_arySpriteAnim[i] = RoleSprite[i] != null ? RoleSprite[i].GetComponent<UISpriteAnimation>() : null;
                }
            }
            return m_arySpriteAnim;
        }
    }

    /// <summary>圖換了之後, 點擊範圍跟著重算</summary>
    protected void DoUpdateAsyncCollider()
    {
        CRoleTriggerCtrl cTrigger = GetComponentInChildren<CRoleTriggerCtrl>();
        if (cTrigger != null)
        {
            // The collider centre is recalculated after a picture change so the click area follows
            // the new image.
            cTrigger.DoCalcColliderCenter(true);
        }
    }

    /// <summary>依身體圖調整名稱位置</summary>
    public void AdjRoleNamePos(bool bIsAdjPos)
    {
        AdjRoleNamePos(RoleSprite[(int)E_PlayerShowPart.Body], bIsAdjPos);
    }

    /// <summary>依位置決定前後: 越下方 (y 越小) 越前面</summary>
    public void SetShowOrder()
    {
        // Lower on screen gives a larger depth: localPosition.y of -120.4 gives 120, and y of 50
        // gives -50.
        CurrDepth = Mathf.RoundToInt(-transform.localPosition.y);
    }

    /// <summary>可否被點選 (開關點擊範圍)</summary>
    public void SetTouch(bool bTouch)
    {
        // Both the collider and the UIEventTrigger are switched, so input is fully turned off or
        // on.
        Collider cColl = GetComponent<Collider>();
        if (cColl != null)
        {
            cColl.enabled = bTouch;
        }
        UIEventTrigger cTrigger = GetComponent<UIEventTrigger>();
        if (cTrigger != null)
        {
            cTrigger.enabled = bTouch;
        }
    }

    public UIPanel PanelThisObj
    {
        get
        {
            if (m_PanelThisObj == null)
            {
                // Cached after the first successful lookup; while no UIPanel exists, the lookup is
                // repeated on every access.
                m_PanelThisObj = GetComponent<UIPanel>();
            }
            return m_PanelThisObj;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Every default colour starts as white, so multiplying by it in SetPartColor leaves the
        // palette tint unchanged.
        for (int i = 0; i < SpriteDefaultColor.Length; i++)
        {
            SpriteDefaultColor[i] = Color.white;
        }
        mSpriteAnimationGroup = GetComponentInChildren<CSpriteAnimationGroup>();
    }

    protected override void OnDestroy()
    {
        // Cloned atlases are destroyed before the list is cleared, and the player reference is
        // dropped before the base teardown runs.
        for (int i = 0; i < CloneAtlasList.Count; i++)
        {
            g_Func.DestroyAndGC(CloneAtlasList[i]);
        }
        CloneAtlasList.Clear();
        m_cPlayerSource = null;
        base.OnDestroy();
    }

    public void SetDataSource(CBasePlayer cPlayer)
    {
        m_cPlayerSource = cPlayer;
    }

    #region 部位的圖

    protected UISprite PartSprite(E_PlayerShowPart ePart)
    {
        // No bounds check is made; ePart must lie within the RoleSprite array.
        return RoleSprite[(int)ePart];
    }

    protected static E_PlayerShowPart FitTypeToPart(byte byFitType)
    {
        // Fit type 1 maps to Equip_Head and each higher type to the next part. A result outside
        // Equip_Head..Equip_Spec falls back to Equip_Spec; fit type 0, for example, gives
        // Equip_Head-1, which becomes Equip_Spec.
        int iPart = (int)E_PlayerShowPart.Equip_Head + byFitType - 1;
        if (iPart < (int)E_PlayerShowPart.Equip_Head || iPart > (int)E_PlayerShowPart.Equip_Spec)
        {
            return E_PlayerShowPart.Equip_Spec;
        }
        return (E_PlayerShowPart)iPart;
    }

    void SetPartAtlas(UISprite cSp, int iPicNum, string strColor, bool bEquip)
    {
        if (cSp == null)
        {
            return;
        }
        UIAtlas cAtlas = null;
        if (WL.GameManager != null && WL.GameManager.AtlasManager != null)
        {
            // Equipment atlases depend on the picture number and a colour table; role atlases
            // depend only on the number.
            cAtlas = bEquip ? WL.GameManager.AtlasManager.GetAtlas_Equip(iPicNum, strColor) : WL.GameManager.AtlasManager.GetAtlas_Role(iPicNum);
        }
        // The atlas is assigned even when null, so the old picture is cleared while a download is
        // pending.
        cSp.atlas = cAtlas;
        // A download is requested only for a positive picture number; 0 means the part has no
        // picture.
        if (cAtlas == null && iPicNum > 0)
        {
            // 自己的圖要立即下載, 其他人的可等記憶體檢查
            bool bMine = m_cPlayerSource != null && WL.InGamePlayer != null && m_cPlayerSource.ID == WL.InGamePlayer.ID;
            DoAtlasDownload(cSp, (ushort)iPicNum, strColor, E_PrefabUseType.RoleAtlas, !bMine);
        }
        // Visibility follows only iPicNum > 0, so the sprite is shown even when its atlas is still
        // downloading.
        g_Func.SetGOActive(cSp, iPicNum > 0);
    }

    public static UIAtlas GetHeadPic(byte bySex, byte byHeadStyle)
    {
        if (WL.GameManager == null || WL.GameManager.AtlasManager == null)
        {
            return null;
        }
        // Example: sex 1 with head style 2 gives (1+1)*1000+600+2 = 2602.
        return WL.GameManager.AtlasManager.GetAtlas_Role((bySex + 1) * C_RoleAtlasSexBlock + C_RoleAtlasHeadOffset + byHeadStyle);
    }

    public void SetSex(byte bySex)
    {
        m_bySex = bySex;
        // While transformed, only the sex is stored; the body sprite keeps the transformation
        // picture.
        if (m_wBodyOffID == 0)
        {
            SetPartAtlas(PartSprite(E_PlayerShowPart.Body), (bySex + 1) * C_RoleAtlasSexBlock, string.Empty, false);
        }
    }

    public void SetHair(byte bySex, byte byHairStyle)
    {
        m_bySex = bySex;
        m_byHairStyle = byHairStyle;
        if (m_wBodyOffID == 0)
        {
            // Example: sex 0 with hair style 7 gives 1000+100+7 = 1107.
            SetPartAtlas(PartSprite(E_PlayerShowPart.Hair), (bySex + 1) * C_RoleAtlasSexBlock + C_RoleAtlasHairOffset + byHairStyle, string.Empty, false);
        }
    }

    public void ClearHair()
    {
        // Resets the stored style as well as hiding the sprite.
        m_byHairStyle = 0;
        UISprite cSp = PartSprite(E_PlayerShowPart.Hair);
        if (cSp != null)
        {
            cSp.atlas = null;
            g_Func.SetGOActive(cSp, false);
        }
    }

    /// <summary>
    /// 穿上裝備: 依道具的適用部位換該部位的圖
    /// </summary>
    public virtual void SetEquip(byte bySex, ushort wItemID)
    {
        // Item 0, or item data that isn't loaded, returns before anything is recorded.
        if (wItemID == 0 || Game.Data.DataMgrs.ItemData == null)
        {
            return;
        }
        Game.Data.COneItemData cItem = Game.Data.DataMgrs.ItemData.GetOneItem(wItemID);
        // An item record with ID 0 is treated as unknown and ignored.
        if (cItem.ID == 0)
        {
            return;
        }
        E_PlayerShowPart ePart = FitTypeToPart((byte)cItem.FitType);
        // The item is recorded before the transformation check, so ClearBodyOff can apply it again
        // later.
        m_aryPartItemID[(int)ePart] = wItemID;
        if (m_wBodyOffID != 0)
        {
            return;
        }
        // Picture number and colour table both depend on sex, so the same item can look different
        // on each sex.
        ushort wPicNum = Game.Data.DataMgrs.ItemData.GetEquipPic(bySex, wItemID);
        string strColor = Game.Data.DataMgrs.ItemData.GetEquipColorTable(wItemID, bySex);
        UISprite cSp = PartSprite(ePart);
        SetPartAtlas(cSp, wPicNum, strColor, true);
        if (cSp != null)
        {
            // The part's colour goes back to its default here, replacing any palette tint; only
            // Equip_Spec is tinted again straight away.
            cSp.color = SpriteDefaultColor[(int)ePart];
            if (ePart == E_PlayerShowPart.Equip_Spec)
            {
                SetSpecEquipChangeColor(cSp);
            }
        }
        // An animated item is added once, with duplicates skipped; the list is emptied only by
        // ClearEquip.
        if (Game.Data.DataMgrs.ItemAniData != null && Game.Data.DataMgrs.ItemAniData.IsAniItem(wItemID) && !m_ItemAniList.Contains(wItemID))
        {
            m_ItemAniList.Add(wItemID);
        }
    }

    public void ClearEquip()
    {
        // Assumes the equipment parts form one contiguous range from Equip_Head to Equip_Spec; the
        // stored item IDs are cleared along with the pictures.
        for (int i = (int)E_PlayerShowPart.Equip_Head; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
        {
            m_aryPartItemID[i] = 0;
            UISprite cSp = PartSprite((E_PlayerShowPart)i);
            if (cSp != null)
            {
                cSp.atlas = null;
                g_Func.SetGOActive(cSp, false);
            }
        }
        m_ItemAniList.Clear();
    }

    /// <summary>介面展示用: 不顯示任何裝備 (保留記錄)</summary>
    public void SetEquipShowNone()
    {
        // Only hides the sprites, so the recorded items remain and a later ClearBodyOff can show
        // them again.
        for (int i = (int)E_PlayerShowPart.Equip_Head; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
        {
            g_Func.SetGOActive(PartSprite((E_PlayerShowPart)i), false);
        }
    }

    public void SetWeaponActive()
    {
        // The weapon is shown only when a hand item is recorded and no transformation is active.
        g_Func.SetGOActive(PartSprite(E_PlayerShowPart.Equip_Hand), m_aryPartItemID[(int)E_PlayerShowPart.Equip_Hand] != 0 && m_wBodyOffID == 0);
    }

    /// <summary>變身: 以整張變身圖取代身體, 髮型與裝備</summary>
    public void SetBodyOff(ushort wBodyOffID)
    {
        // Stored before the zero check, so ClearBodyOff sees 0 and its setters are not skipped.
        m_wBodyOffID = wBodyOffID;
        if (wBodyOffID == 0)
        {
            ClearBodyOff();
            return;
        }
        // Hair through Equip_Spec are hidden; the body sprite is reused for the transformation
        // picture.
        for (int i = (int)E_PlayerShowPart.Hair; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
        {
            g_Func.SetGOActive(PartSprite((E_PlayerShowPart)i), false);
        }
        // The transformation ID is used directly as the role atlas number.
        SetPartAtlas(PartSprite(E_PlayerShowPart.Body), wBodyOffID, string.Empty, false);
    }

    /// <summary>解除變身: 恢復身體, 髮型與裝備的圖</summary>
    public void ClearBodyOff()
    {
        m_wBodyOffID = 0;
        // The body and hair are redrawn first from the stored sex and style, then each recorded
        // equipment item is applied again.
        SetSex(m_bySex);
        SetHair(m_bySex, m_byHairStyle);
        for (int i = (int)E_PlayerShowPart.Equip_Head; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
        {
            if (m_aryPartItemID[i] != 0)
            {
                // SetEquip sends each item back to the slot chosen by its fit type and resets that
                // part's colour.
                SetEquip(m_bySex, m_aryPartItemID[i]);
            }
        }
    }

    /// <summary>變身圖下載完成後: 變身中則再隱藏其他部位</summary>
    public void AfterBodyOffAtlasChangeDo()
    {
        // Only while transformed; it hides the same range as SetBodyOff, so the parts stay hidden
        // after the download.
        if (m_wBodyOffID != 0)
        {
            for (int i = (int)E_PlayerShowPart.Hair; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
            {
                g_Func.SetGOActive(PartSprite((E_PlayerShowPart)i), false);
            }
        }
    }

    /// <summary>特殊圖集 (變身或大型裝備) 的圖需重新貼齊像素</summary>
    public void CheckSpecialAtlas(UISprite cSp)
    {
        if (cSp != null && cSp.atlas != null)
        {
            cSp.MakePixelPerfect();
        }
    }

    /// <summary>重新從第一格同步播放所有部位的動畫</summary>
    public void DoResetAndSyncPlay()
    {
        if (mSpriteAnimationGroup == null)
        {
            mSpriteAnimationGroup = GetComponentInChildren<CSpriteAnimationGroup>();
        }
        if (mSpriteAnimationGroup != null)
        {
            mSpriteAnimationGroup.ResetAndSyncPlay();
        }
    }

    /// <summary>特殊裝備 (背部) 依調色盤的裝飾色上色</summary>
    protected void SetSpecEquipChangeColor(UISprite cSp)
    {
        if (cSp != null)
        {
            // The Orna4 triple is the one ChangeColorRegion writes for E_ColorRegion.Misc4.
            cSp.color = PalletColor(m_rPallet.Orna4ColorA, m_rPallet.Orna4ColorB, m_rPallet.Orna4ColorC);
        }
    }

    #endregion

    #region 調色

    /// <summary>一位數色碼 (0 ~ 9) 轉成顏色, 4 (預設色) 與以上為原色, 越小越暗</summary>
    static Color PalletColor(byte byA, byte byB, byte byC)
    {
        // All three zero means no tint. Otherwise each digit is divided by 4 and capped at 1:
        // (4,2,0) gives (1,0.5,0), and (9,9,9) gives white.
        if (byA == 0 && byB == 0 && byC == 0)
        {
            return Color.white;
        }
        return new Color(Mathf.Clamp01(byA / 4f), Mathf.Clamp01(byB / 4f), Mathf.Clamp01(byC / 4f), 1f);
    }

    public void SetMaterialChangeColor(rPallet rPal)
    {
        // Stored so that ChangeColorRegion and SetSpecEquipChangeColor can read it later.
        m_rPallet = rPal;
        SetPartColor(E_PlayerShowPart.Hair, PalletColor(rPal.HairColorA, rPal.HairColorB, rPal.HairColorC));
        SetPartColor(E_PlayerShowPart.Body, PalletColor(rPal.DermaColorA, rPal.DermaColorB, rPal.DermaColorC));
        SetPartColor(E_PlayerShowPart.Equip_Head, PalletColor(rPal.HatColorA, rPal.HatColorB, rPal.HatColorC));
        SetPartColor(E_PlayerShowPart.Equip_Body, PalletColor(rPal.ClothesColorA, rPal.ClothesColorB, rPal.ClothesColorC));
        SetPartColor(E_PlayerShowPart.Equip_Hand, PalletColor(rPal.WeaponBaseColorA, rPal.WeaponBaseColorB, rPal.WeaponBaseColorC));
        SetPartColor(E_PlayerShowPart.Equip_Wrist, PalletColor(rPal.HandRingColorA, rPal.HandRingColorB, rPal.HandRingColorC));
        SetPartColor(E_PlayerShowPart.Equip_Boot, PalletColor(rPal.ShoeColorA, rPal.ShoeColorB, rPal.ShoeColorC));
        // The special part receives its palette colour directly, without the default-colour
        // multiply that SetPartColor applies.
        SetSpecEquipChangeColor(PartSprite(E_PlayerShowPart.Equip_Spec));
    }

    void SetPartColor(E_PlayerShowPart ePart, Color cColor)
    {
        UISprite cSp = PartSprite(ePart);
        if (cSp != null)
        {
            // The tint is multiplied with the part's default colour, which is white from Awake
            // unless it has been changed.
            cSp.color = cColor * SpriteDefaultColor[(int)ePart];
        }
    }

    /// <summary>換色介面: strColor 為三位數色碼字串 (例 "425")</summary>
    public void ChangeColorRegion(E_ColorRegion eRegion, string strColor)
    {
        // Strings shorter than three characters are ignored, and characters after the third are
        // not read.
        if (string.IsNullOrEmpty(strColor) || strColor.Length < 3)
        {
            return;
        }
        // Each character minus '0' gives its digit. For example, "425" gives 4,2,5, which
        // PalletColor turns into (1,0.5,1).
        byte byA = (byte)(strColor[0] - '0'), byB = (byte)(strColor[1] - '0'), byC = (byte)(strColor[2] - '0');
        // A region not listed leaves the palette unchanged, but it is still reapplied below.
        switch (eRegion)
        {
            case E_ColorRegion.Hat: m_rPallet.HatColorA = byA; m_rPallet.HatColorB = byB; m_rPallet.HatColorC = byC; break;
            case E_ColorRegion.Hair: m_rPallet.HairColorA = byA; m_rPallet.HairColorB = byB; m_rPallet.HairColorC = byC; break;
            case E_ColorRegion.Skin: m_rPallet.DermaColorA = byA; m_rPallet.DermaColorB = byB; m_rPallet.DermaColorC = byC; break;
            case E_ColorRegion.Clothes: m_rPallet.ClothesColorA = byA; m_rPallet.ClothesColorB = byB; m_rPallet.ClothesColorC = byC; break;
            case E_ColorRegion.Misc1: m_rPallet.Orna1ColorA = byA; m_rPallet.Orna1ColorB = byB; m_rPallet.Orna1ColorC = byC; break;
            case E_ColorRegion.Misc2: m_rPallet.Orna2ColorA = byA; m_rPallet.Orna2ColorB = byB; m_rPallet.Orna2ColorC = byC; break;
            case E_ColorRegion.Misc3: m_rPallet.Orna3ColorA = byA; m_rPallet.Orna3ColorB = byB; m_rPallet.Orna3ColorC = byC; break;
            case E_ColorRegion.Misc4: m_rPallet.Orna4ColorA = byA; m_rPallet.Orna4ColorB = byB; m_rPallet.Orna4ColorC = byC; break;
            case E_ColorRegion.Shoes: m_rPallet.ShoeColorA = byA; m_rPallet.ShoeColorB = byB; m_rPallet.ShoeColorC = byC; break;
            case E_ColorRegion.Weapon: m_rPallet.WeaponBaseColorA = byA; m_rPallet.WeaponBaseColorB = byB; m_rPallet.WeaponBaseColorC = byC; break;
        }
        // The whole palette is reapplied, so every tinted part is refreshed, not only the edited
        // region.
        SetMaterialChangeColor(m_rPallet);
    }

    #endregion

    #region 溫泉, 淋浴

    /// <summary>溫泉: 只露出頭 (身體與裝備隱藏)</summary>
    public void ChangeToSpringPic()
    {
        // Body through Equip_Spec are hidden except Hair; this relies on Hair sitting inside that
        // range.
        for (int i = (int)E_PlayerShowPart.Body; i <= (int)E_PlayerShowPart.Equip_Spec; i++)
        {
            if (i != (int)E_PlayerShowPart.Hair)
            {
                g_Func.SetGOActive(PartSprite((E_PlayerShowPart)i), false);
            }
        }
        SetShadowActive(false);
    }

    /// <summary>淋浴: 不顯示裝備</summary>
    public void ChangeToShowerPic()
    {
        SetEquipShowNone();
    }

    /// <summary>恢復一般的圖並擺出 ePose</summary>
    public void ChangeToNormalPic(E_Pose ePose)
    {
        // The body is activated first. Then the transformation is reapplied, or ClearBodyOff
        // redraws the body, hair and recorded equipment.
        g_Func.SetGOActive(PartSprite(E_PlayerShowPart.Body), true);
        if (m_wBodyOffID != 0)
        {
            SetBodyOff(m_wBodyOffID);
        }
        else
        {
            ClearBodyOff();
        }
        SetShadowActive(true);
        // The pose is set last, after the pictures are back.
        SetPose(ePose);
    }

    /// <summary>劇情 (海底): 不顯示影子與交通工具</summary>
    public void ForMovieRoleUnderSeaDo1()
    {
        SetShadowActive(false);
        if (TrafficSprite != null)
        {
            g_Func.SetGOActive(TrafficSprite, false);
        }
    }

    #endregion

    #region 頭上提示與小物件

    void SetChildActive(string strName, bool bActive)
    {
        // Without a slash in the name, FindChild only searches the direct children.
        Transform tr = transform.FindChild(strName);
        if (tr != null)
        {
            g_Func.SetGOActive(tr.gameObject, bActive);
        }
    }

    public void SetVenderPicActive(bool bActive, string strVenderName)
    {
        SetChildActive(C_VenderPicName, bActive);
        if (bActive)
        {
            // A text label on the head, keyed by the same name, shows the stall name; it is
            // removed when the board is hidden.
            UILabel cLab = AddOneTextOnHead(C_VenderPicName, gameObject);
            if (cLab != null)
            {
                // A null stall name is shown as empty text.
                cLab.text = strVenderName ?? string.Empty;
            }
        }
        else
        {
            DelOneTextOnHead(C_VenderPicName);
        }
    }

    public void SetWaittingPKMsg(bool bShow)
    {
        SetChildActive(C_WaitPKMsgName, bShow);
    }

    public void OnChangeRolePKSign()
    {
        // PK 配對標記只屬於主角
        bool bMine = m_cPlayerSource != null && WL.InGamePlayer != null && m_cPlayerSource.ID == WL.InGamePlayer.ID;
        // The marker shows only for the player's own character and only while the current PK flag
        // is not None.
        SetWaittingPKMsg(bMine && CActivityManage.CurrPKFlag != E_PKSign.None);
    }

    public void SetUpGuildName()
    {
        // Nothing changes when no source player is set.
        if (m_cPlayerSource != null)
        {
            SetRoleName(m_cPlayerSource.Name, m_cPlayerSource.Hum_Kind);
        }
    }

    public void SetIniOpenBox(bool bShow)
    {
        SetChildActive(C_OpenBoxName, bShow);
    }

    public void UpdVacuumShow(bool bShow)
    {
        SetChildActive(C_VacuumName, bShow);
    }

    /// <summary>吸塵器圖下載完成: 重新顯示主角的吸塵器</summary>
    public static void OnVacuumAtlasDownloadDo()
    {
        // Skipped when there is no in-game player or its Role tests false.
        if (WL.InGamePlayer != null && WL.InGamePlayer.Role)
        {
            WL.InGamePlayer.Role.UpdVacuumShow(WL.InGamePlayer.isAutoGather);
        }
    }

    public void CreateAndShowAutoGatherEffect(bool bShow)
    {
        SetChildActive(C_AutoGatherEffectName, bShow);
    }

    public void SetFishingRodActive(CBasePlayer cPlayer, bool bActive)
    {
        // A null cPlayer hides the rod regardless of bActive.
        SetChildActive(C_FishingRodName, bActive && cPlayer != null);
    }

    /// <summary>身上動畫道具跟著角色位置</summary>
    public void UpdateItemAniPos()
    {
        if (WL.GameManager == null || WL.GameManager.ItemAniManager == null)
        {
            return;
        }
        for (int i = 0; i < m_ItemAniList.Count; i++)
        {
            // Each registered animated item is requested for this gameObject; an empty list does
            // nothing.
            WL.GameManager.ItemAniManager.GetItemAni(m_ItemAniList[i], gameObject);
        }
    }

    #endregion

    #region 位置與顯示

    public Vector3 GetPos()
    {
        // Returns the local position, not the world position.
        return transform.localPosition;
    }

    /// <summary>坐騎等造成的顯示位移</summary>
    public void ModifyHumShowOffset(float fOffX, float fOffY)
    {
        if (FShowContainer == null)
        {
            return;
        }
        Vector3 v3 = FShowContainer.localPosition;
        // Only the difference from the previous offset is applied. Going from (0,10) to (5,30)
        // moves the container by (5,20), and repeating (5,30) moves it by 0.
        v3.x += fOffX - m_v2ShowOffset.x;
        v3.y += fOffY - m_v2ShowOffset.y;
        FShowContainer.localPosition = v3;
        // Remembered so the next call, including a return to (0,0), can undo this offset exactly.
        m_v2ShowOffset = new Vector2(fOffX, fOffY);
    }

    public void ClearFollowTarget()
    {
        FollowTarget = null;
        FollowType = E_FollowType.None;
        LeaderRoleAction = null;
    }

    /// <summary>與 v3Target (主角位置) 重疊時半透明, 以免擋住主角; 傳回是否完全不透明</summary>
    public bool DoCheckPlayerSeen(Vector3 v3Target)
    {
        if (PanelThisObj == null)
        {
            // Without a panel the role cannot be faded, so it counts as fully visible.
            return true;
        }
        Vector3 v3 = transform.position;
        // Uses world positions, so v3Target must be in world space. Both axes must be under 40: a
        // gap of 30 in x and 10 in y overlaps and gives alpha 0.5.
        bool bOverlap = Mathf.Abs(v3.x - v3Target.x) < C_OverlapRange && Mathf.Abs(v3.y - v3Target.y) < C_OverlapRange;
        PanelThisObj.alpha = bOverlap ? 0.5f : 1f;
        return PanelThisObj.alpha == 1f;
    }

    /// <summary>視為與主角重疊的距離</summary>
    public const float C_OverlapRange = 40f;

    /// <summary>依可見範圍決定是否顯示 (bForceHide 時一律隱藏)</summary>
    public void DoCheckShow(Rect rcView, bool bForceHide)
    {
        Vector3 v3 = transform.localPosition;
        // y is negated before the test; localPosition (100,-200) is checked as (100,200) against
        // rcView.
        bool bShow = !bForceHide && rcView.Contains(new Vector2(v3.x, -v3.y));
        if (FShowContainer != null)
        {
            g_Func.SetGOActive(FShowContainer.gameObject, bShow);
        }
        // The name is shown only when the role is visible and the system flag for showing others'
        // names is on.
        SetNameShow(bShow && CSystemFlagManager.ShowOthersName);
    }

    #endregion
}
