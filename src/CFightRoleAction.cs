/*
 * Drives one combatant's sprites on the fight screen. SetNPCID reads a model's body picture, size,
 * color table and weapon from the NPC table, loads or downloads their atlases, and sets a name.
 * SetPose and SetPoseStep switch every body part's sprite and animation together, then reposition
 * the HP bar and info of the CFightUI unit at the same grid cell. SetEquip loads equipment
 * atlases, records downloaded files for ClearEquipAtlas, and can recolor a sprite through an HSV
 * shader driven by a packed integer. SetNPCID's pose and facing steps read the cell stored by
 * SetPosition, so setting the cell first makes them use the right one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CFightRoleAction : CRoleAction
{
    private const float C_DefaultRange = 570f;

    //該角色格子位置
    private byte m_byCol = 0;
    private byte m_byRow = 0;

    private ushort m_wNpcID;

    public ushort NpcID
    {
        get { return m_wNpcID; }
        private set { m_wNpcID = value; }
    }
    private ushort m_wPetModelingID;
    /// <summary>
    /// Returns the pet model override when it is nonzero, otherwise NpcID; SetNPCID stores the NPC
    /// ID here first, so a zero override also ends up reading the NPC ID.
    /// </summary>
    public ushort PetModelingID
    {
        get
        {
            if(m_wPetModelingID > 0)
            {
                return m_wPetModelingID;
            }
            return m_wNpcID;
        }
        private set { m_wPetModelingID = value; }
    }

    private ushort m_wBodyPicNum;

    public ushort BodyPicNum
    {
        get { return m_wBodyPicNum; }
        private set { m_wBodyPicNum = value; }
    }


    private string m_strColorTable = string.Empty;

    public string ColorTable
    {
        get { return m_strColorTable; }
        private set { m_strColorTable = value; }
    }

    private ushort m_wWeaponPicNum;
    public ushort WeaponNum
    {
        get { return m_wWeaponPicNum; }
        private set { m_wWeaponPicNum = value; }
    }

    private Game.Type.Role.E_JmaPicSize m_eJmaSize;

    public Game.Type.Role.E_JmaPicSize JmaSize
    {
        get { return m_eJmaSize; }
        private set { m_eJmaSize = value; }
    }

    /// <summary>
    /// Read by SetFightUnitSize: a value of 1 doubles the scale, and any other value v scales by 1
    /// + v/100.
    /// </summary>
    byte m_bIsHugeScale;
    public byte IsHuge
    {
        get { return m_bIsHugeScale; }
        private set { m_bIsHugeScale = value; }
    }


    UIPanel m_ParentPanel = null;
    /// <summary>
    /// Uses MyPanel's depth, or the fixed fallback 1000 when there is no panel.
    /// </summary>
    public int ShowDepth
    {
        get
        {
            return MyPanel ? MyPanel.depth : 1000;
        }
    }

    CFadeShadow m_FadeShadow = null;
    /// <summary>
    /// The component is looked up lazily and cached only once found; when it is absent the lookup
    /// repeats on each access, and the callers' null checks skip the shadow updates.
    /// </summary>
    private CFadeShadow FadeShadow
    {
        get
        {
            if (m_FadeShadow == null)
            {
                m_FadeShadow = gameObject.GetComponent<CFadeShadow>();
            }
            return m_FadeShadow;
        }
    }

    //需要的圖集做下載同時記錄，下次開戰鬥前先清除
    List<string> m_DownloadAtlasName = new List<string>();

    public void SetNPCID(int iMasterID,ushort wNPCID, ushort wPetModelingID)
    {
        // The model ID defaults to the NPC ID and is replaced by a nonzero pet model ID; every
        // table lookup below uses that model ID, while NpcID keeps the original.
        PetModelingID = wNPCID;
        if (wPetModelingID > 0)
        {
            PetModelingID = wPetModelingID;
        }
        NpcID = wNPCID; //模型表ID
        BodyPicNum = Game.Data.DataMgrs.NpcData.GetBodyPicNum(PetModelingID);
        JmaSize = Game.Data.DataMgrs.NpcData.GetBodySizeKind(PetModelingID);
        // Size kind 0 gives a 128 frame, and every other kind gives 256.
        FJmaWH = (byte)JmaSize == 0 ? 128 : 256;
        IsHuge = Game.Data.DataMgrs.NpcData.GetVisibleKind(PetModelingID);
        ColorTable = Game.Data.DataMgrs.NpcData.GetColorTable(PetModelingID);
        WeaponNum = Game.Data.DataMgrs.NpcData.GetWeaponPicNum(PetModelingID);

        SetPose(Game.Type.E_Pose.Prepare);

        //身體
        UISprite BodySprite = RoleSprite[2];

        Game.Data.COneNpcData oneNpcData = Game.Data.DataMgrs.NpcData.FindOne(PetModelingID);
        // A nonzero packed color field swaps in the fixed color table, so the atlas requested
        // below uses it; AfterAtlasDownloadDo later applies HSV values from the same field.
        if(oneNpcData.SpareInt1 != 0)
        {
            ColorTable = "444444444444444444444444444444444444";
        }

        BodySprite.atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(BodyPicNum, ColorTable);
        // When the atlas is not cached a download is started, and AfterAtlasDownloadDo runs from
        // here only on the cached path.
        if (BodySprite.atlas == null)
        {
            CBaseRoleAction.DoAtlasDownload(BodySprite, BodyPicNum, ColorTable, Game.Type.E_PrefabUseType.FightAtlas, false);
        }
        else
        {
            AfterAtlasDownloadDo();
        }

        LoadWeaponPic();

        //角色名稱
        Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iMasterID);
        // The owner is searched as a player first, then as a fight NPC; a found owner with a
        // GoFightNpc supplies the name, otherwise the model's table name is used.
        if(player == null)
        {
            player = WL.GameManager.HumManage.FindFightNPC(iMasterID);
        }
        if (player != null && player.GoFightNpc != null)
        {
            SetRoleName(player.GoFightNpc.Name, Game.Type.Role.E_HumKind.FollowNpc);
        }
        else
            SetRoleName(Game.Data.DataMgrs.NpcData.GetName(PetModelingID), Game.Type.Role.E_HumKind.FollowNpc);

        // Captures the shadow sprite's resting position after setup; AdjShadowYPos offsets from it
        // and ResetShadow returns to it, so before this the field initializer is used.
        m_OriShadowYPos = RoleSprite[1].transform.localPosition;
    }

    private void LoadWeaponPic()
    {
        // Zero means no weapon picture, so the weapon sprite is left as it is.
        if(WeaponNum <= 0)
            return;

        UISprite spUpperpart = RoleSprite[6]; 
        if (spUpperpart)
        {
            spUpperpart.atlas = WL.GameManager.AtlasManager.GetAtlas_Equip(WeaponNum, string.Empty);
            // The sprite is activated only on the cached path; a missing atlas starts a download
            // with the fixed color table instead.
            if (spUpperpart.atlas)
            {
                Game.Utility.g_Func.SetGOActive(spUpperpart.gameObject, true);
                spUpperpart.MakePixelPerfect();
            }
            else if (spUpperpart.atlas == null)
            {
                CBaseRoleAction.DoAtlasDownload(spUpperpart, WeaponNum, "444444444444444444444444444444444444", Game.Type.E_PrefabUseType.FightAtlas, false);
            }
        }
    }

    public void SetWeaponID(ushort weaponID)
    {
        // Passes the NPC's BodyKind as the sex argument of SetEquip, which uses it to pick the
        // equipment picture.
        Game.Data.COneNpcData oneNpcData = Game.Data.DataMgrs.NpcData.FindOne(PetModelingID);
        SetEquip(oneNpcData.BodyKind, weaponID);
    }

    public void ResetNameHeight()
    {
        // The offset is added to the current position, 4 units per bar beyond the first (3 bars
        // lift the label by 8), so every call moves the label again.
        if (LabelName != null)
            LabelName.transform.localPosition += new Vector3(0f, 4f * (HPBarCount - 1), 0f);

    }

    public int GetHPBarHeight(int idx)
    {
        if (LabelName == null)
            return 0;

        // The first bar sits 10 below the name and each later bar 4 lower: with the name at y 100,
        // bar 3 is at 100 - 10 - 8 = 82.
        return (int)(LabelName.transform.localPosition.y - 10f - 4f * (idx - 1));
    }

    public int GetInfoHeight()
    {
        if (LabelName == null)
            return 0;
        // The info sits 20 below the name, minus the same 4 per extra bar that ResetNameHeight
        // added, so it follows the lifted label.
        return (int)(LabelName.transform.localPosition.y - 20f - 4f * (HPBarCount - 1));
    }

    //站站走走
    public override void SetPose(Game.Type.E_Pose ePose)
    {
        Game.Data.COneNpcData oneNpcData = Game.Data.DataMgrs.NpcData.FindOne(PetModelingID);
        // Summoned pets and skill units ignore the requested pose and facing: they always stand
        // facing left.
        if(oneNpcData.NpcKind == (byte)Game.Type.Combat.E_FightNpcKind.CALL_PET || oneNpcData.NpcKind == (byte)Game.Type.Combat.E_FightNpcKind.SKILL)
        {
            Direction = (byte)Game.Type.E_Face.Left;
            ePose = Game.Type.E_Pose.Stand;
        }
        mSpriteAnimationGroup.Play();

        bool bNeedResetAndSyncPlay = false;
        string strSpriteNamePrefix = CBaseRoleAction.GetActionPicName(ePose, Direction);
        //避免reset時只有衣服換身體沒換
        string strSpriteName = strSpriteNamePrefix + "-1";
        // Each part from BODY to ELE switches to frame 1 of the new action; a part is skipped when
        // its slot, its atlas or that frame is missing.
        for (int i = (int)Game.Type.Role.E_HumPartKind.BODY; i <= (int)Game.Type.Role.E_HumPartKind.ELE; ++i)
        {
            if (null == RoleSprite[i] || null == RoleSprite[i].atlas || null == RoleSprite[i].atlas.GetSprite(strSpriteName))
            {
                continue;
            }
            RoleSprite[i].spriteName = strSpriteName;
            // Only parts whose animation prefix changes are reconfigured, and a single
            // DoResetAndSyncPlay afterwards restarts them together.
            if (SpriteAnim[i].namePrefix != strSpriteNamePrefix + "-")
            {
                CBaseRoleAction.CommSetSpriteAnim(SpriteAnim[i], ePose, Direction);
                bNeedResetAndSyncPlay = true;
            }
        }
        CurrPose = ePose;

        if (bNeedResetAndSyncPlay)
        {
            DoResetAndSyncPlay();
        }

        SetBodyPic();


        // The body may have moved in SetBodyPic, so the HP bar and info of the unit at this grid
        // cell are repositioned.
        CFightUnit fightUnit = CFightUI.Instance.GetFighter(m_byCol, m_byRow);
        if (fightUnit)
        {
            fightUnit.SetHPPosition();
            fightUnit.SetInfoPos();
        }

        if(FadeShadow)
            FadeShadow.CurrentPose = ePose;
    }
    public void SetPoseStep(int iStep)
    {
        for (int i = (int)Game.Type.Role.E_HumPartKind.BODY; i <= (int)Game.Type.Role.E_HumPartKind.ELE; ++i)
        {
            // Builds the name of frame iStep; for example, step 3 gives the action prefix followed
            // by -3.
            string strSpriteName = CBaseRoleAction.GetActionPicName(CurrPose, Direction) + "-" + iStep;
            if (null == RoleSprite[i] || null == RoleSprite[i].atlas || null == RoleSprite[i].atlas.GetSprite(strSpriteName))
            {
                continue;
            }
            RoleSprite[i].spriteName = strSpriteName;
            // The prefix becomes the full frame name and the group is paused below, which holds
            // every part on that single frame until SetPose plays the group again.
            if (SpriteAnim[i].namePrefix != strSpriteName)
            {
                SpriteAnim[i].namePrefix = strSpriteName;
            }
        }

        mSpriteAnimationGroup.Pause();

        if(FadeShadow)
            FadeShadow.CurrentStep = iStep;
    }

    //該角色格子位置
    public void SetPosition(byte byCol, byte byRow)
    {
        m_byCol = byCol;
        m_byRow = byRow;
    }

    protected override void Start()
    {
        base.Start();
        // Depth is set once here instead of being updated continuously.
        bUpdateDepth = false;
        SetDepth();
        if(mSpriteAnimationGroup != null)
            mSpriteAnimationGroup.NeedAlwaysShown = true;
    }

    void Update()
    {
        DoUpdateAsyncCollider();
    }

    void OnClick()
    {
        if (CFightUI.Instance != null)
        {
            // Clicking this unit targets its grid cell.
            CFightUI.Instance.SetTarget(m_byCol, m_byRow);
        }
    }

    //設置自己在UIPanel中的深度,Fight面板的_unitPanel下孩子的深度
    public void SetDepth()
    {
        // A more negative parent z gives a higher depth: z -5 gives 15, and z 0 gives 10.
        if(MyPanel != null)
            MyPanel.depth = (int)(transform.parent.localPosition.z * -1 + 10);
        if(m_ParentPanel == null)
        {
            m_ParentPanel = transform.parent.gameObject.GetComponent<UIPanel>();
        }

        // The parent panel copies this depth so that both draw at the same level.
        if(m_ParentPanel != null && MyPanel != null)
            m_ParentPanel.depth = MyPanel.depth;

    }



    /// <summary>
    /// Finishes body setup once its atlas is available: it applies the recolor, sets facing,
    /// reapplies the current pose and restarts the animation in sync.
    /// </summary>
    public void AfterAtlasDownloadDo()
    {
        if (NpcID > 0)
        {
            Game.Data.COneNpcData iconOneData = Game.Data.DataMgrs.NpcData.FindOne(PetModelingID);
            // Recoloring happens only when the model's packed field is nonzero and the body
            // already has an atlas; the atlas returned by DuplicateAtlasAndMat gets the new
            // shader, and its GameObject is added to CloneAtlasList.
            if(iconOneData.SpareInt1 != 0 && RoleSprite[2] != null && RoleSprite[2].atlas != null)
            {
                RoleSprite[2].atlas = CDupFunc.DuplicateAtlasAndMat(RoleSprite[2]);
                if(RoleSprite[2].material != null)
                {
                    RoleSprite[2].material.shader = Shader.Find("Unlit/Transparent Colored ChangeHSV2");
                    int anchor = 15;
                    // SpareInt1 holds eight 4-bit fields, low to high: three hue from/to pairs,
                    // then saturation and value. For example, 0x21 gives colorFrom 1, colorTo 2
                    // and zero for the rest.
                    int colorFrom = ( iconOneData.SpareInt1 >> 0 ) & anchor;
                    int colorTo   = ( iconOneData.SpareInt1 >> 4 ) & anchor;
                    int colorFrom2 = ( iconOneData.SpareInt1 >> 8 ) & anchor;
                    int colorTo2   = ( iconOneData.SpareInt1 >> 12 ) & anchor;
                    int colorFrom3 = ( iconOneData.SpareInt1 >> 16 ) & anchor;
                    int colorTo3   = ( iconOneData.SpareInt1 >> 20 ) & anchor;    
                    int sat       = ( iconOneData.SpareInt1 >> 24 ) & anchor;
                    int val       = ( iconOneData.SpareInt1 >> 28 ) & anchor;

                    RoleSprite[2].material.SetFloat("_HueFrom", colorFrom);
                    RoleSprite[2].material.SetFloat("_HueTo",   colorTo);    
                    RoleSprite[2].material.SetFloat("_HueFrom2", colorFrom2);
                    RoleSprite[2].material.SetFloat("_HueTo2",   colorTo2);
                    RoleSprite[2].material.SetFloat("_HueFrom3", colorFrom3);
                    RoleSprite[2].material.SetFloat("_HueTo3",   colorTo3);
                    // Saturation and value are nibbles divided by 10, so 10 maps to 1.0 and the
                    // largest value, 15, maps to 1.5.
                    RoleSprite[2].material.SetFloat("_SatTo",   (float)sat / 10f);
                    RoleSprite[2].material.SetFloat("_ValTo",   (float)val / 10f);
                    RoleSprite[2].gameObject.SetActive(false);
                    RoleSprite[2].gameObject.SetActive(true);
                }
                CloneAtlasList.Add(RoleSprite[2].atlas.gameObject);
            }
        }

        FaceTurnRight(m_byCol > 2);
        // The second call decides the facing: columns 0 to 2 face right and higher columns face
        // left.
        FaceTurnRight(m_byCol <= 2);
        // Reapplying the pose lets every part pick up frames from the newly available atlas.
        SetPose(CurrPose);

        CFightUnit fightUnit = CFightUI.Instance.GetFighter(m_byCol, m_byRow);
        if (fightUnit)
        {
            fightUnit.SetHPPosition();
            fightUnit.SetInfoPos();
        }
        DoResetAndSyncPlay();
    }

    public override void FaceTurnRight(bool bRight = true)
    {
        // Facing right mirrors the object with a negative x scale, and the name label takes the
        // same scale.
        float xScaie = 1f;
        if(bRight == true)
            xScaie = -1f;

        gameObject.transform.localScale = new Vector3(xScaie, 1f, 1f);
        if(LabelName != null)
            LabelName.transform.localScale = transform.localScale;

        if(FadeShadow)
            FadeShadow.CurrentFaceTurnRight = bRight;
    }

    private void SetBodyPic()
    {
        UISprite spBody = RoleSprite[(int)Game.Type.Role.E_HumPartKind.BODY];
        spBody.MakePixelPerfect();
        int yAdjBodPos = 0;
        // 256-sized bodies are moved to y -100, while 128-sized bodies keep their position.
        switch (JmaSize)
        {
            case Game.Type.Role.E_JmaPicSize._128:
                break;
            case Game.Type.Role.E_JmaPicSize._256:
                yAdjBodPos = -100;
                break;
        }

        if (yAdjBodPos != 0)
            spBody.transform.localPosition = new Vector3(spBody.transform.localPosition.x, yAdjBodPos, spBody.transform.localPosition.z);

        AdjRoleNamePos(spBody);

        if (IsHuge > 0 && LabelName != null)
        {
        }
    }

    public override void SetRoleName(string StrName, Game.Type.Role.E_HumKind eKind)
    {
        base.SetRoleName(StrName, eKind);
        // The name is repositioned against the body sprite right after it is set.
        AdjRoleNamePos(RoleSprite[(int)Game.Type.Role.E_HumPartKind.BODY]);
    }

    public override void AdjRoleNamePos(UISprite uiSprite, bool bIsAdjPos = false)
    {
        // ResetNameHeight runs after the base placement to lift the label for extra HP bars.
        base.AdjRoleNamePos(uiSprite,bIsAdjPos);

        ResetNameHeight();
    }

    public void ShowName(bool bShow)
    {
        if (LabelName != null)
        {
            Game.Utility.g_Func.SetGOActive(LabelName.gameObject, bShow);
        }
    }

    public void ChangeSpriteColor(Color spriteColor)
    {
        for (int i = (int)Game.Type.Role.E_HumPartKind.BODY; i <= (int)Game.Type.Role.E_HumPartKind.ELE; ++i)
        {
            if (RoleSprite[i] != null)
            {
                // The tint is multiplied by each part's default color, so passing white restores
                // the defaults.
                RoleSprite[i].color = spriteColor * SpriteDefaultColor[i];
            }
        }
    }

    Vector3 m_OriShadowYPos=new Vector3(0f,-36f,0f);
    /// <summary>
    /// 如果知道攻方的攻擊長度，就需要將踩在地上的位置前移至該位置
    /// 這裡只管移動y軸的陰影位置
    /// </summary>
    /// <param name="yShift"></param>
    public void AdjShadowYPos(float yShift)
    {
        // Negative shifts are clamped to 0, so the shadow only moves down from its resting
        // position: a resting y of -36 with a shift of 20 gives -56.
        if (yShift < 0)
            yShift = 0;
        UISprite shadow = RoleSprite[1];
        if (shadow == null)
            return;
        shadow.transform.localPosition = new Vector3(m_OriShadowYPos.x, m_OriShadowYPos.y - yShift, m_OriShadowYPos.z);
    }
    public void ResetShadow()
    {
        UISprite shadow = RoleSprite[1];
        if (shadow == null)
            return;
        shadow.transform.localPosition = m_OriShadowYPos;
    }

    public override void SetEquip(byte sex, ushort wItemID)
    {
        Game.Data.COneItemData oneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(wItemID);
        // An item ID of 0 from the lookup means there is nothing to equip.
        if (oneItemData.ID == 0)
            return;
        // Item animations are attached only when this unit has no NPC ID, and each item ID is
        // recorded once.
        if (NpcID == 0 && Game.Data.DataMgrs.ItemAniData.IsAniItem(wItemID))
        {
            WL.GameManager.ItemAniManager.GetItemAni(wItemID, gameObject);
            if (!m_ItemAniList.Contains(wItemID))
                m_ItemAniList.Add(wItemID);
        }
        ushort PicNum = Game.Data.DataMgrs.ItemData.GetEquipPic(sex, wItemID);
        if(PicNum == 1000)//沒有戰鬥武器就不換
            return;
        // The sprite slot is CLOTHES offset by the item's fit type.
        int spriteIdx = (int)Game.Type.Role.E_HumPartKind.CLOTHES + (int)oneItemData.FitType;
        UISprite spriteEquip = RoleSprite[spriteIdx];
        if (spriteEquip != null)
        {

            string PicColor = Game.Data.DataMgrs.ItemData.GetEquipColorTable(wItemID, sex);
            // As with the body, a nonzero packed color field forces the fixed color table before
            // the atlas is fetched.
            if(oneItemData.SpareInt1 != 0)
            {
                PicColor = "444444444444444444444444444444444444";
            }
            spriteEquip.atlas = WL.GameManager.AtlasManager.GetAtlas_Equip(PicNum, PicColor);
            if (spriteEquip.atlas == null)
            {
                //是自己而且不是NPC需要立即下載
                CBaseRoleAction.DoAtlasDownload(spriteEquip, PicNum, PicColor, Game.Type.E_PrefabUseType.RoleAtlas,
                    m_cPlayerSource != null && m_cPlayerSource.ID == WL.InGamePlayer.ID ? false : true);
                // Downloads for other units are remembered by file name so that ClearEquipAtlas
                // can release them; the local player's downloads are not recorded.
                if (!(m_cPlayerSource != null && m_cPlayerSource.ID == WL.InGamePlayer.ID))
                {
                    string strFileName = string.Empty;
                    Game.Utility.gGameRuleFunc.CombineNumAndColorToFileName(PicNum, PicColor, out strFileName);
                    if (!m_DownloadAtlasName.Contains(strFileName)) 
                        m_DownloadAtlasName.Add(strFileName);
                }
            }
            // The sprite object is renamed to the item ID.
            spriteEquip.name = wItemID.ToString();
            spriteEquip.MakePixelPerfect();
            // The default color is reset to white and replaced only when the color table has an
            // entry for this item and picture; ChangeSpriteColor multiplies by this value.
            SpriteDefaultColor[spriteIdx] = Color.white;
            //換技能特效顏色
            if (Game.Data.DataMgrs.ChangeItemColorData.DataMap.ContainsKey(wItemID) && Game.Data.DataMgrs.ChangeItemColorData.DataMap[wItemID].ContainsKey(PicNum))
            {
                SpriteDefaultColor[spriteIdx] = Game.Data.DataMgrs.ChangeItemColorData.DataMap[wItemID][PicNum];
                spriteEquip.color = SpriteDefaultColor[spriteIdx];
            }
            // The special fit-type slot gets an extra color step.
            if(spriteIdx == (int)Game.Type.Role.E_HumPartKind.CLOTHES
                + (int)Game.Type.E_FitType.SPECIAL)
            {
                SetSpecEquipChangeColor(spriteEquip);
            }

            // Uses the same 4-bit unpacking and HSV shader setup as AfterAtlasDownloadDo, taken
            // from the item's packed field.
            if(oneItemData.SpareInt1 != 0 && spriteEquip.atlas != null)
            {
                spriteEquip.atlas = CDupFunc.DuplicateAtlasAndMat(spriteEquip);
                if(spriteEquip.material != null)
                {
                    spriteEquip.material.shader = Shader.Find("Unlit/Transparent Colored ChangeHSV2");
                    int anchor = 15;
                    int colorFrom = ( oneItemData.SpareInt1 >> 0 ) & anchor;
                    int colorTo   = ( oneItemData.SpareInt1 >> 4 ) & anchor;
                    int colorFrom2 = ( oneItemData.SpareInt1 >> 8 ) & anchor;
                    int colorTo2   = ( oneItemData.SpareInt1 >> 12 ) & anchor;
                    int colorFrom3 = ( oneItemData.SpareInt1 >> 16 ) & anchor;
                    int colorTo3   = ( oneItemData.SpareInt1 >> 20 ) & anchor;    
                    int sat       = ( oneItemData.SpareInt1 >> 24 ) & anchor;
                    int val       = ( oneItemData.SpareInt1 >> 28 ) & anchor;
                    spriteEquip.material.SetFloat("_HueFrom", colorFrom);
                    spriteEquip.material.SetFloat("_HueTo",   colorTo);    
                    spriteEquip.material.SetFloat("_HueFrom2", colorFrom2);
                    spriteEquip.material.SetFloat("_HueTo2",   colorTo2);
                    spriteEquip.material.SetFloat("_HueFrom3", colorFrom3);
                    spriteEquip.material.SetFloat("_HueTo3",   colorTo3);
                    spriteEquip.material.SetFloat("_SatTo",   (float)sat / 10f);
                    spriteEquip.material.SetFloat("_ValTo",   (float)val / 10f);
                    spriteEquip.gameObject.SetActive(false);
                    spriteEquip.gameObject.SetActive(true);
                }
                CloneAtlasList.Add(spriteEquip.atlas.gameObject);
            }
        }   
    }

    public void ClearEquipAtlas(bool bNeedClear)
    {
        // The AtlasManager is asked to drop the recorded atlases only when requested, but the list
        // is emptied either way.
        if(bNeedClear && WL.GameManager.AtlasManager != null)
        {
            for(int i = 0; i < m_DownloadAtlasName.Count; ++i)
            {
                WL.GameManager.AtlasManager.ClearEquipAtlas(m_DownloadAtlasName[i]);
            }
        }
        m_DownloadAtlasName.Clear();
    }

    /// <summary>
    /// Starts at one bar; the name and info offsets grow by 4 for each bar above one.
    /// </summary>
    int m_iHPBarCount = 1;
    public int HPBarCount
    {
        get { return m_iHPBarCount; }
        set { m_iHPBarCount = value; }
    }

    void OnSelect()
    {
        // Selection and drag-over both report a hover on this unit's grid cell.
        if (CFightUI.Instance != null)
            CFightUI.Instance.HoverFightUnit(m_byCol, m_byRow);
    }

    void OnDragOver()
    {
        if (CFightUI.Instance != null)
            CFightUI.Instance.HoverFightUnit(m_byCol, m_byRow);
    }

    void OnDragOut()
    {
    }

    public void SetFightUnitSize(byte kind)
    {
        float s = 1f;
        // One specific body picture starts at 0.8 instead of 1.
        if(Game.Data.DataMgrs.NpcData.GetBodyPicNum(PetModelingID) == 1764)
        {
            s = 0.8f;
        }

        // Kind 1 multiplies by 1.5, kind 3 by 2, and kind 2 sets a flat 0.6 that ignores the base;
        // for example, a base of 0.8 with kind 1 gives 1.2.
        switch(kind)
        {
            case 1:
                s *= 1.5f;
                FShowContainer.localScale = new Vector3(s, s, 1f);
                break;
            case 2:
                s = 0.6f;
                FShowContainer.localScale = new Vector3(s, s, 1f);
                break;
            case 3:
                s *= 2f;
                FShowContainer.localScale = new Vector3(s, s, 1f);
                break;
            default:
                
                // Otherwise, IsHuge 1 doubles the scale and other values add a percentage: IsHuge
                // 50 gives 1.5, and 0 leaves the scale unchanged.
                if (IsHuge == 1)//變巨型
                {
                    s *= 2f;
                }
                else
                {
                    s *= (IsHuge * 0.01f + 1f);
                }
                FShowContainer.localScale = new Vector3(s, s, 1f);
                break;
        }
    }
}
