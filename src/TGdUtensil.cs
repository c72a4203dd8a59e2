/*
 * Drives one piece of furniture in the home scene: it draws the item's sprite and mask, keeps its
 * panel depth ordered by screen height, and lets the house owner drag, drop and mirror it, while
 * other players can only click to use it. During a drag, bCheckPlace maps the transform's local
 * position to floor cells through Localpos2Grid. It then tests bounds, walls, pillars and stacking
 * and fills m_TargetFloor, which ChangeTargetFloorColor tints and DragEndDo commits. Occupancy
 * lives in the shared HouseManager.FloorUtensilIdx grid and the ground's temporary block map.
 * SetIdxToFloor(0) frees this item's cells before a new spot is tested, and SetIdxToFloor(Index)
 * writes them back; accepted moves and turns reach the server through MoveFurniture.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using Game.Data;

public class TGdUtensil : MonoBehaviour
{
    /// <summary>
    /// Placement record read throughout: grid X and Y, stacking layer Z, and Direction 0 or 1,
    /// where 1 swaps the footprint's width and height and shows the right picture or a mirrored
    /// left one.
    /// </summary>
    public rdRE_Furniture rdFur;

    /// <summary>
    /// Item ID used for pictures and pillar checks; bCheckPlace and the wall test in DragDo read
    /// item data through rdFur.ID instead.
    /// </summary>
    public ushort ID;

    /// <summary>
    /// Value written into FloorUtensilIdx for this item's cells; bCheckPlace skips cells holding it
    /// so the item never blocks itself, and any other value found there indexes
    /// CUtensilManage.UtensilAry.
    /// </summary>
    public int Index;

    public int MapX;
    public int MapY;

    /// <summary>
    /// Sent to the server by MoveFurniture and compared with the player's bath and sitting indexes
    /// to lock an item that is in use.
    /// </summary>
    public ushort FurIdx = 0;                       //家里家具的idx；

    /// <summary>
    /// Item ID of the furniture this one would rest on, set by bCheckPlace and 0 on bare floor;
    /// SetSprite and ChangeTargetFloorColor offset the sprite by that item's adjust point.
    /// </summary>
    public ushort DnFurID = 0;

    /// <summary>
    /// Facing before the current drag, kept so a refused drop can restore the flip and so pillar
    /// hanging is cleared under the old facing.
    /// </summary>
    public byte PreDirection = 0;

    public byte[] FurStallItemary = new byte[11];

    public bool bHangOnPillar = false;

    /// <summary>
    /// Panel depth that Update uses instead of the height-based depth while bHangOnPillar is set.
    /// </summary>
    public int iHangOnPillarDepth = 0;
    public THomePillar mHomePillar = null;

    public UIScrollBar mSportExpBar = null;
    public UISprite SportWeightHandBar = null;  /// 运动器具上用来控制砝码升降的按钮
    public UISprite SportWeightItem = null;     /// 运动器具上的砝码图片
    public TweenPosition MoveSportWeightHandBar = null; //砝码按钮升降的动画
    public TweenPosition MoveSportWeightItem = null;    //砝码升降的动画

    //data
    private UIEventTrigger m_Event;
    private UIDragDropItem cUIDragDropItem;

    private UISprite m_Sprite;
    private UISprite m_Mask;
    private UIPanel m_MaskPanel;
    private UIPanel m_Panel;
    private BoxCollider m_BoxCollider;

    /// <summary>
    /// Cells covered at the last bCheckPlace as (x, y, layer), holding only cells inside the valid
    /// rectangle; every check rebuilds the list.
    /// </summary>
    private List<Vector3> m_TargetFloor = new List<Vector3>();
    /// <summary>
    /// Only slots 1 and 2 are used, by SetShelfSellItemPic and OnDestroy; slot 0 is never read
    /// here.
    /// </summary>
    public UISprite[] ShelfSellItemPicList = new UISprite[3];     ////   货架上展示物品用
    /// <summary>
    /// Name last passed to SetSpriteName, which SetSprite applies to the sprite and mask.
    /// </summary>
    private string m_spriteName = string.Empty;

    /// <summary>
    /// PressDo clears this when the item is in use, so DragDo and DragEndDo leave the item where it
    /// is until release.
    /// </summary>
    private bool m_bCanHandleFur = true;

    #region property

    public UIScrollBar SportExpBar
    {
        get
        {
            // Built lazily from CHouseForm's TimeBar template as a sibling of the furniture
            // sprite; while the form, template or sprite is missing it returns null and tries
            // again on the next read.
            if (mSportExpBar == null && CHouseForm.Instance && CHouseForm.Instance.TimeBar && uiSprite)
            {
                GameObject go = NGUITools.AddChild(uiSprite.transform.parent.gameObject, CHouseForm.Instance.TimeBar.gameObject);
                if (go)
                {
                    UIScrollBar fri = Game.Utility.g_Func.GetComponent<UIScrollBar>(go);
                    UISprite uispri = Game.Utility.g_Func.GetChildComponent<UISprite>(go, "Background");
                    if (uispri)
                    {
                        // Background and foreground sit one and two depths above the furniture
                        // sprite so the bar draws over it.
                        uispri.depth = uiSprite.depth + 1;
                    }
                    uispri = Game.Utility.g_Func.GetChildComponent<UISprite>(go, "Foreground");
                    if (uispri)
                    {
                        uispri.depth = uiSprite.depth + 2;
                    }
                    if (fri)
                    {
                        fri.fillDirection = UIProgressBar.FillDirection.LeftToRight;
                        mSportExpBar = fri;
                    }
                }
            }
            return mSportExpBar;
        }
    }

    public bool mbCanHandleFur
    {
        set { m_bCanHandleFur = value; }
        get { return m_bCanHandleFur; }
    }

    public UISprite uiSprite
    {
        get
        {
            // Cached after the first successful find; if there is no Pic child it stays null and
            // is searched again on each read.
            if (m_Sprite == null)
            {
                Transform Pic = transform.Find("Pic");
                if (Pic != null)
                {
                    m_Sprite = Pic.GetComponent<UISprite>();
                }
            }
            return m_Sprite;
        }
        set { m_Sprite = value; }
    }

    public UISprite Mask
    {
        get
        {
            if (m_Mask == null)
            {
                Transform Mask = transform.Find("Pic/Mask/Pic");
                if (Mask != null)
                {
                    m_Mask = Mask.GetComponent<UISprite>();
                }
            }
            return m_Mask;
        }
        set { m_Mask = value; }
    }

    public UIPanel MaskPanel
    {
        get
        {
            // Looks up Pic/Mask on every read, so a stored value is returned unchanged only when
            // that child is missing.
            Transform Mask = transform.Find("Pic/Mask");
            if (Mask != null)
            {
                m_MaskPanel = Mask.GetComponent<UIPanel>();
            }
            return m_MaskPanel;
        }
        set { m_MaskPanel = value; }
    }

    public UIPanel uiPanel
    {
        get
        {
            if (m_Panel == null)
            {
                m_Panel = GetComponent<UIPanel>();
            }
            return m_Panel;
        }
        set { m_Panel = value; }
    }

    BoxCollider cBoxCollider
    {
        get
        {
            // Never returns null: a BoxCollider is added when the object has none.
            if (m_BoxCollider == null)
            {
                m_BoxCollider = GetComponent<BoxCollider>();
            }
            if (m_BoxCollider == null)
            {
                m_BoxCollider = gameObject.AddComponent<BoxCollider>();
            }
            return m_BoxCollider;
        }

        set { m_BoxCollider = value; }
    }

    #endregion

    #region Mono
    // Use this for initialization
    void Start()
    {
        // Takes the first UISprite under the object, which later reads of uiSprite reuse.
        m_Sprite = GetComponentInChildren<UISprite>();
        // Only the owner gets drag support and the press, release and drag handlers; visitors get
        // just the click handler.
        if (CUtensilManage.Instance.isOwner())
        {
            cUIDragDropItem = GetComponent<UIDragDropItem>();
            if (cUIDragDropItem == null)
            {
                cUIDragDropItem = gameObject.AddComponent<UIDragDropItem>();
            }
        }
        m_Event = GetComponent<UIEventTrigger>();
        if (m_Event == null)
        {
            m_Event = gameObject.AddComponent<UIEventTrigger>();
        }

        if (CUtensilManage.Instance.isOwner())
        {
            // NGUI EventDelegate binds by method name, so renaming these private handlers silently
            // unbinds them.
            m_Event.onPress.Add(new EventDelegate(this, "PressDo"));
            m_Event.onRelease.Add(new EventDelegate(this, "ReleaseDo"));
            m_Event.onDragStart.Add(new EventDelegate(this, "DragStartDo"));
            m_Event.onDragEnd.Add(new EventDelegate(this, "DragEndDo"));
            m_Event.onDrag.Add(new EventDelegate(this, "DragDo"));
        }
        m_Event.onClick.Add(new EventDelegate(this, "ClickDo"));

    }

    void OnDestroy()
    {
        m_Event = null;
        cUIDragDropItem = null;
        m_Sprite = null;
        m_Mask = null;
        m_MaskPanel = null;
        m_Panel = null;
        m_BoxCollider = null;
        m_TargetFloor = null;
        FurStallItemary = null;
        m_spriteName = null;
        mSportExpBar = null;
        SportWeightHandBar = null;
        SportWeightItem = null;
        MoveSportWeightHandBar = null;
        MoveSportWeightItem = null;
        mHomePillar = null;

        // Destroys slots 1 and 2, the range SetShelfSellItemPic fills.
        for (int i = 1; i <= 2; i++)
        {
            if (ShelfSellItemPicList[i] != null)
            {
                Destroy(ShelfSellItemPicList[i]);
            }
        }
        ShelfSellItemPicList = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Skips depth updates while a 300 by 300 box centred on the item is off screen.
        Rect rect = new Rect(transform.localPosition.x - 150f, transform.localPosition.y - 150f, 300f, 300f);
        if (!WL.isInScreen(rect))
            return;

        if (!bHangOnPillar)
        {
            // Lower items get higher depth so they draw in front, raised by layer. The cast
            // applies before the negation, so y = -200.7 with Z = 2 gives 200 + 2 - 1 = 201.
            uiPanel.depth = (int)transform.localPosition.y * (-1) + rdFur.Z - 1;
        }
        else
        {
            uiPanel.depth = iHangOnPillarDepth;
        }
        // The mask panel stays two depths above the item panel.
        MaskPanel.depth = uiPanel.depth + 2;
    }

    private void ClickDo()
    {
        // Clicks are ignored while the pillar manager is in any work mode.
        if (WL.GameManager != null && WL.GameManager.PillarManage != null && WL.GameManager.PillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_None)
        {
            return;
        }

        // A visitor selects the item and uses it at once; the owner's click goes to the house
        // manager and records the item as the player's selection.
        if (!CUtensilManage.Instance.isOwner())
        {
            WL.GameManager.HouseManager.SelectFurniture = this;
            CFurnitureForm.Instance.UseFurniture();
        }
        else
        {            
            WL.GameManager.HouseManager.ClickFurniture(this);
            WL.InGamePlayer.SelectFurIdx = FurIdx;
        }
    }

    /// <summary>
    /// With more than one touch, the collider is turned off and the drag component destroyed so a
    /// pinch cannot move the item; ReleaseDo restores both. An item the player is bathing in or
    /// sitting on is locked by clearing interactable and mbCanHandleFur.
    /// </summary>
    private void PressDo()
    {
        //记录当前同时按下的手指数量
        if (UICamera.activeTouches.Count > 1)
        {
            //不止一根手指按着着屏幕
            cBoxCollider.enabled = false;
            Game.Utility.g_Func.DestroyAndGC(cUIDragDropItem, false);
        }

        if (cUIDragDropItem != null)
        {
            if (FurIdx > 0)
            {
                //锁住器具的移动情况
                if (FurIdx == WL.InGamePlayer.isBathFuridx || FurIdx == WL.InGamePlayer.SitHomeIdx)
                {
                    cUIDragDropItem.interactable = false;
                    mbCanHandleFur = false;
                }
            }
        }
    }

    /// <summary>
    /// Undoes every lock PressDo set: re-adds the drag component if it was destroyed, re-enables
    /// the collider and allows handling again.
    /// </summary>
    private void ReleaseDo()
    {
        if (cUIDragDropItem == null)
        {
            cUIDragDropItem = gameObject.AddComponent<UIDragDropItem>();
        }
        cBoxCollider.enabled = true;
        if (cUIDragDropItem != null)
        {
            cUIDragDropItem.interactable = true;
        }
        mbCanHandleFur = true;
    }

    /// <summary>
    /// Frees this item's cells before it moves, so its old footprint does not count as an obstacle
    /// while dragging.
    /// </summary>
    private void DragStartDo()
    {
        SetIdxToFloor(0);
        // Remembered so DragEndDo can restore the facing if the drop is refused.
        PreDirection = rdFur.Direction;
    }

    /// <summary>
    /// Each drag step picks a facing for wall items and retints the target cells. A wall item whose
    /// grid y equals the valid rectangle's y faces 0 and one whose x equals its x faces 1;
    /// otherwise the pillar side checks decide, and with no match the facing stays unchanged.
    /// </summary>
    private void DragDo()
    {
        if (!mbCanHandleFur)
        {
            return;
        }
        COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(rdFur.ID);

        //设置行走地
        Vector2 frontPos = Localpos2Grid();
        int iPicLeftRight = 1;                          //器具朝向本身有的时候显示不一样

        Transform trans;
        COneItemData OneItemData1 = DataMgrs.ItemData.GetOneItem(ID);
        SetSpriteName(OneItemData1.PicLeftId.ToString());
        // Bit 4 of FurPutKind takes the wall path; other items keep their facing while dragged.
        if ((OneItemData.FurPutKind & 4) != 0)
        {
            if ((int)frontPos.y == (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].y)
            {
                rdFur.Direction = 0;
                iPicLeftRight = 1;
            }
            else if ((int)frontPos.x == (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].x)
            {
                rdFur.Direction = 1;
                // With no right-side picture, direction 1 mirrors the left picture through a
                // negative x scale.
                if (DataMgrs.ItemData.GetOneItem(ID).PicRightId == 0)
                {
                    iPicLeftRight = -1;
                }
                else
                {
                    COneItemData OneItemData2 = DataMgrs.ItemData.GetOneItem(ID);
                    SetSpriteName(OneItemData2.PicRightId.ToString());
                }
            }
            else if (WL.GameManager != null && WL.GameManager.PillarManage != null)
            {
                if (WL.GameManager.PillarManage.CheckPillarLB((int)frontPos.x, (int)frontPos.y, ID))
                {
                    rdFur.Direction = 0;
                    iPicLeftRight = 1;
                }
                else if (WL.GameManager.PillarManage.CheckPillarRB((int)frontPos.x, (int)frontPos.y, ID))
                {
                    rdFur.Direction = 1;
                    if (DataMgrs.ItemData.GetOneItem(ID).PicRightId == 0)
                    {
                        iPicLeftRight = -1;
                    }
                    else
                    {
                        COneItemData OneItemData2 = DataMgrs.ItemData.GetOneItem(ID);
                        SetSpriteName(OneItemData2.PicRightId.ToString());
                    }
                }
            }
            trans = uiSprite.transform;
            // Scale and collider centre take the sign of iPicLeftRight on their absolute values,
            // so repeating this on every drag step never toggles the flip back and forth.
            uiSprite.transform.localScale = new Vector3(Mathf.Abs(trans.localScale.x) * iPicLeftRight, trans.localScale.y);

            cBoxCollider.center = new Vector3(Mathf.Abs(cBoxCollider.center.x) * iPicLeftRight, cBoxCollider.center.y, cBoxCollider.center.z);
        }

        ChangeTargetFloorColor();
    }

    /// <summary>
    /// Commits a drop. The old tint is cleared and the drop cell tested; a refused spot, or items
    /// stacked on this one, send it back to rdFur's stored X, Y and Z. The transform is snapped to
    /// the chosen cell before SetIdxToFloor, which reads the grid from the transform, then
    /// MoveFurniture reports the result.
    /// </summary>
    private void DragEndDo()
    {
        // A locked item is unlocked and the method returns without placing it.
        if (!mbCanHandleFur)
        {
            mbCanHandleFur = true;
            cUIDragDropItem.interactable = true;
            return;
        }

        if (m_TargetFloor.Count != 0)
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                // Color32 alpha 1 is 1/255, leaving the cell almost transparent.
                WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = new Color32(0, 0, 0, 1);
            }
        }

        m_TargetFloor.Clear();

        m_Sprite.alpha = 1.0f;

        Vector3 v3Grid = Localpos2Grid();



        // The flip is rebuilt from PreDirection: direction 0 needs a positive scale, and direction
        // 1 without a right picture needs a negative one; the collider centre takes the same sign.
        if (!bCheckPlace(v3Grid, rdFur.Direction))
        {
            //不能放置
            v3Grid.Set(rdFur.X, rdFur.Y, rdFur.Z);
            float spriteIconScaleParamX = uiSprite.transform.localScale.x;
            float boxColliderCenterParamX = cBoxCollider.center.x;

            if (PreDirection == 0 && spriteIconScaleParamX < 0f)
            {
                spriteIconScaleParamX = -spriteIconScaleParamX;
                boxColliderCenterParamX = -boxColliderCenterParamX;
            }
            else if (PreDirection == 1)
            {
                if (DataMgrs.ItemData.GetOneItem(ID).PicRightId == 0 && spriteIconScaleParamX > 0f)
                {
                    spriteIconScaleParamX = -spriteIconScaleParamX;
                    boxColliderCenterParamX = -boxColliderCenterParamX;
                }
            }
            uiSprite.transform.localScale = new Vector3(spriteIconScaleParamX, uiSprite.transform.localScale.y, uiSprite.transform.localScale.z);
            cBoxCollider.center = new Vector3(boxColliderCenterParamX, cBoxCollider.center.y, cBoxCollider.center.z);
            rdFur.Direction = PreDirection;
            m_TargetFloor.Clear();
        }
        else if (m_TargetFloor.Count != 0)
        {
            // The item takes the layer of its first target cell, which bCheckPlace has required to
            // match every other cell.
            v3Grid.z = (int)m_TargetFloor[0].z;
        }

        //判断上下家具。
        if (CUtensilManage.Instance.CheckHaveAboveFur(FurIdx))
        {
            //拿起搬动器具时检查上面是否有用器具，如果有就提示玩家，并复原操作
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先将上面的器具取下", 2f);
            v3Grid.Set(rdFur.X, rdFur.Y, rdFur.Z);
        }
        else if (m_TargetFloor.Count != 0)
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                // The first target cell with a layer 1 occupant hands this item to that utensil
                // through DropUtensilToUtensil.
                if (WL.GameManager.HouseManager.FloorUtensilIdx[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y, 1] != 0)
                {
                    CUtensilManage.Instance.DropUtensilToUtensil(this, WL.GameManager.HouseManager.FloorUtensilIdx[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y, 1]);
                    break;
                }
            }
        }

        // Snapping must come before SetIdxToFloor, which derives the grid from the transform's
        // local position.
        transform.localPosition = new Vector3(WL.GameManager.HouseManager.Floor[(int)v3Grid.x, (int)v3Grid.y].transform.localPosition.x, WL.GameManager.HouseManager.Floor[(int)v3Grid.x, (int)v3Grid.y].transform.localPosition.y);
        rdRE_Furniture FurBackup = rdFur;
        // ClearHangOnPillar runs while Direction holds the pre-drag value, and the new X, Y and Z
        // are written only after it and before SetHangOnPillar.
        rdFur.Direction = PreDirection;


        WL.GameManager.PillarManage.ClearHangOnPillar(this);//柱子关联的器具先处理旋转前对应的设定

        rdFur = FurBackup;
        rdFur.X = (int)v3Grid.x;
        rdFur.Y = (int)v3Grid.y;
        rdFur.Z = (int)v3Grid.z;

        WL.GameManager.PillarManage.SetHangOnPillar(this);//柱子关联的器具处理旋转后对应的设定

        // The accepted facing becomes the base for the next drag.
        PreDirection = rdFur.Direction;

        SetIdxToFloor(Index);

        MoveFurniture(rdFur);
        WL.GameManager.MapManage.RefreshMap();
    }

    /// <summary>
    /// Does nothing unless both the handle sprite and a tween already exist. Otherwise it puts the
    /// handle at its start position and plays a half-second ping-pong tween to v3To, keeping the
    /// returned tween in the field.
    /// </summary>
    public void DoMoveSportWeightHandBar(Vector3 v3To)
    {
        if (SportWeightHandBar == null)
        {
            return;
        }

        if (MoveSportWeightHandBar == null)
        {
            return;
        }

        SportWeightHandBar.transform.localPosition = new Vector3(CUtensilManage.C_SportWeightHandBarStartPos.x, CUtensilManage.C_SportWeightHandBarStartPos.y,
            CUtensilManage.C_SportWeightHandBarStartPos.z);
        MoveSportWeightHandBar = TweenPosition.Begin(SportWeightHandBar.gameObject, 0.5f, v3To);
        MoveSportWeightHandBar.style = UITweener.Style.PingPong;
    }

    /// <summary>
    /// Same sequence as DoMoveSportWeightHandBar, applied to the weight sprite from
    /// C_SportWeightItemStartPos.
    /// </summary>
    public void DoMoveSportWeightItem(Vector3 v3To)
    {
        if (SportWeightItem == null)
        {
            return;
        }

        if (MoveSportWeightItem == null)
        {
            return;
        }

        SportWeightItem.transform.localPosition = new Vector3(CUtensilManage.C_SportWeightItemStartPos.x, CUtensilManage.C_SportWeightItemStartPos.y,
            CUtensilManage.C_SportWeightItemStartPos.z);
        MoveSportWeightItem = TweenPosition.Begin(SportWeightItem.gameObject, 0.5f, v3To);
        MoveSportWeightItem.style = UITweener.Style.PingPong;
    }

    #endregion

    #region 转换坐标

    /// <summary>
    /// Inverse of the mapping in SetIdxToFloor, where one step in x moves the position by (30,
    /// -15), one step in y by (-30, -15), and cell (0, 50) sits at (-680, -182). Local (-650, -197)
    /// gives x = (30 + 680 - 650) / 60 = 1 and y = (30 - 680 + 650) / 60 + 50 = 50. Results can be
    /// fractional, and z always starts at layer 1.
    /// </summary>
    public Vector3 Localpos2Grid()
    {
        Vector3 v3reslut = new Vector3(0, 0, 1);

        v3reslut.x = ((-182f - transform.localPosition.y) * 2f - -680f + transform.localPosition.x) / 60f;
        v3reslut.y = ((-182f - transform.localPosition.y) * 2f + -680f - transform.localPosition.x) / 60f + 50f;

        return v3reslut;
    }
    #endregion

    #region private
    /// <summary>
    /// Retints the footprint after each drag step: the old cells return to the near-transparent
    /// colour, bCheckPlace rebuilds m_TargetFloor, and the new cells turn green or red. Cells
    /// outside the valid rectangle are never in the list, so they are never tinted.
    /// </summary>
    public void ChangeTargetFloorColor()
    {
        if (m_TargetFloor.Count != 0)
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = new Color32(0, 0, 0, 1);
            }
        }

        m_TargetFloor.Clear();

        Vector2 v2temp = Localpos2Grid();

        Color cTemp;
        if (bCheckPlace(v2temp, rdFur.Direction))
        {
            cTemp = Color.green;
            if (m_TargetFloor.Count != 0)
            {
                Vector2 v2AdjustPoint = new Vector2(0f, 0f);
                if (DnFurID != 0)
                {
                    v2AdjustPoint = CUtensilManage.GetFurAdjPointUp(DnFurID);
                }
                // While dragging, the sprite sits 30 higher than SetSprite places it: layer 2 on
                // an item with adjust point (0, 10) gives y = 30 - 10 + 30 = 50.
                uiSprite.transform.localPosition = new Vector3(v2AdjustPoint.x, ((int)m_TargetFloor[0].z - 1) * 30 - v2AdjustPoint.y + 30f, 0);
            }
            else
            {
                uiSprite.transform.localPosition = new Vector3(0, 0);
            }
        }
        else
        {
            // A refused spot keeps the sprite position that the SetSprite call inside bCheckPlace
            // gave it.
            cTemp = Color.red;
        }


        for (int i = 0; i < m_TargetFloor.Count; ++i)
        {
            WL.GameManager.HouseManager.Floor[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y].color = cTemp;
        }

        // The sprite is partly see-through while dragging, and DragEndDo sets it back to 1.
        m_Sprite.alpha = 0.75f;
    }

    public void SetPosition(Vector3 vWorldPos)
    {
        transform.position = vWorldPos;
    }

    /// <summary>
    /// The atlas is chosen by the first two characters, so picture 1234 asks AtlasManager for
    /// S_1200 for both sprite and mask. "0" or an empty name only updates the stored name.
    /// SetSprite is passed as the atlas callback, and weight sprites with no atlas share the
    /// item's.
    /// </summary>
    public void SetSpriteName(string SpriteName)
    {
        m_spriteName = SpriteName;
        if (SpriteName != "0" && SpriteName != string.Empty && SpriteName != string.Empty)
        {
            Mask.atlas = WL.GameManager.AtlasManager.GetAtlas_Item2(uiSprite, "S_" + SpriteName.Substring(0, 2) + "00");
            uiSprite.atlas = WL.GameManager.AtlasManager.GetAtlas_Item2(uiSprite, "S_" + SpriteName.Substring(0, 2) + "00", SetSprite);
            if (SportWeightHandBar != null && SportWeightHandBar.atlas == null)
            {
                SportWeightHandBar.atlas = uiSprite.atlas;
                SportWeightHandBar.MakePixelPerfect();
            }
            if (SportWeightItem != null && SportWeightItem.atlas == null)
            {
                SportWeightItem.atlas = uiSprite.atlas;
                SportWeightItem.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Applies the stored name, then places and sizes the sprite and collider. The mask takes the
    /// name plus _a, except the piano sprite, which uses the plain name. The sprite rises 30 per
    /// layer above 1 and shifts by the adjust point of the item below; SetSpriteName is then called
    /// for the left picture, or the right one under direction 1.
    /// </summary>
    public void SetSprite(UISprite uipic = null)
    {
        if (uiSprite.spriteName != m_spriteName)
        {
            uiSprite.spriteName = m_spriteName;
            if (uiSprite.spriteName == Game.Const.gSpecialItem.PianoSprNum)
            {
                Mask.spriteName = m_spriteName;
            }
            else
            {
                Mask.spriteName = m_spriteName + "_a";
            }
            uiSprite.MakePixelPerfect();
            Mask.MakePixelPerfect();
        }
        // Sprite data is read before the names are reset, so the collider follows the sprite
        // currently shown.
        UISpriteData TempSpriteData = uiSprite.GetAtlasSprite();
        Vector2 v2AdjustPoint = new Vector2(0f, 0f);
        if (DnFurID != 0)
        {
            v2AdjustPoint = CUtensilManage.GetFurAdjPointUp(DnFurID);
        }
        uiSprite.transform.localPosition = new Vector3(v2AdjustPoint.x, (rdFur.Z - 1) * 30 - v2AdjustPoint.y, 0);
        int iPicLeftRight = 1;
        COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(ID);
        SetSpriteName(OneItemData.PicLeftId.ToString());
        if (rdFur.Direction == 1)
        {
            if (DataMgrs.ItemData.GetOneItem(ID).PicRightId == 0)
            {
                iPicLeftRight = -1;
            }
            else
            {
                COneItemData OneItemData1 = DataMgrs.ItemData.GetOneItem(ID);
                SetSpriteName(OneItemData1.PicRightId.ToString());
            }
        }
        if (TempSpriteData != null)
        {
            // The collider centre sits at half the padding difference, mirrored with the picture:
            // paddingLeft 10 and paddingRight 3 give (10 - 3) / 2 = 3 in integer arithmetic, or -3
            // when flipped.
            cBoxCollider.center = new Vector3(((TempSpriteData.paddingLeft - TempSpriteData.paddingRight) / 2) * iPicLeftRight + v2AdjustPoint.x,
                (TempSpriteData.paddingBottom - TempSpriteData.paddingTop) / 2 + (rdFur.Z - 1) * 30 - v2AdjustPoint.y);
        }

        if (TempSpriteData != null)
        {
            // The collider covers two thirds of the sprite in integer arithmetic, so 90 by 45
            // gives 60 by 30.
            cBoxCollider.size = new Vector3(TempSpriteData.width * 2 / 3, TempSpriteData.height * 2 / 3);
        }
    }

    /// <summary>
    /// Turns the item to its other facing unless it hangs on a pillar, has something on top or is
    /// in use; the in-use test reads the house manager's selected furniture rather than this item.
    /// </summary>
    public void SwitchMirror()
    {
        Cplayer player = WL.InGamePlayer;
        if (player == null)//场景不对，没有玩家对象。
            return;

        if (bHangOnPillar)//柱子上的家具不能上镜像
            return;

        if (CUtensilManage.Instance.CheckHaveAboveFur(FurIdx))
        {
            //拿起搬动器具时检查上面是否有用器具，如果有就提示玩家，并复原操作
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请先将上面的器具取下", 2f);
            return;
        }

        ushort idx = CHouseManager.Instance.SelectFurniture.FurIdx;
        if (idx > 0)
        {
            if (player.SitHomeIdx == idx || player.isBathFuridx == idx)
            {
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg("使用中，取消动作", 2f);
                return;
            }
        }

        // 1 - Direction toggles between 0 and 1. A refused turn leaves this item's cells freed by
        // SetDirection, so they are written back with Index.
        if (SetDirection((byte)(1 - rdFur.Direction), true))
            MoveFurniture(rdFur);
        else
            SetIdxToFloor(Index);
    }

    /// <summary>
    /// With bCheck, the item's cells are freed and the new facing tested at the current spot; a
    /// refusal returns false with the cells still freed, so the caller must restore them. Without
    /// bCheck there is no test and the floor grid is untouched. On success the picture, flip and
    /// collider follow the new facing and the sport weights go back to their start positions.
    /// </summary>
    public bool SetDirection(byte byDirection = 0, bool bCheck = true)
    {
        Vector2 v2 = Localpos2Grid();
        if (bCheck)
        {
            SetIdxToFloor(0);

            if (!bCheckPlace(v2, byDirection))
            {
                return false;
            }
        }

        int iPicLeftRight = 1;

        Transform trans;
        COneItemData OneItemData = DataMgrs.ItemData.GetOneItem(ID);
        SetSpriteName(OneItemData.PicLeftId.ToString());
        trans = uiSprite.transform;
        if (byDirection == 1)
        {
            if (DataMgrs.ItemData.GetOneItem(ID).PicRightId == 0)
            {
                iPicLeftRight = -1;
            }
            else
            {
                COneItemData OneItemData1 = DataMgrs.ItemData.GetOneItem(ID);
                SetSpriteName(OneItemData1.PicRightId.ToString());
            }
        }
        rdFur.Direction = byDirection;
        trans.localScale = new Vector3(Mathf.Abs(trans.localScale.x) * iPicLeftRight, trans.localScale.y);

        cBoxCollider.center = new Vector3(Mathf.Abs(cBoxCollider.center.x) * iPicLeftRight, cBoxCollider.center.y, cBoxCollider.center.z);


        if (bCheck)
        {
            // Re-registers the cells under the new facing's footprint.
            SetIdxToFloor(Index);
        }
        if (SportWeightHandBar != null)
        {
            DoMoveSportWeightHandBar(CUtensilManage.C_SportWeightHandBarStartPos);
        }
        if (SportWeightItem != null)
        {
            DoMoveSportWeightItem(CUtensilManage.C_SportWeightItemStartPos);
        }
        return true;
    }


    /// <summary>
    /// Tests whether the footprint fits at vGrid with facing iFurDir and records each covered cell
    /// with the layer it would sit on. Direction 1 swaps width and height, so SizeW 2, SizeH 3
    /// covers x to x+2 and y to y+1. It also resets DnFurID, refreshes the sprite through
    /// SetSprite, and leaves m_TargetFloor filled even when returning false.
    /// </summary>
    bool bCheckPlace(Vector3 vGrid, int iFurDir)
    {
        DnFurID = 0;
        int iFloorUtensilIdx = 0;
        int i = 1;

        bool bBur = true;                                   //是否能放置
        bool bObstruction = false;                          //是否有障碍物
        m_TargetFloor.Clear();                              //脚下地面
        COneItemData OneItem = DataMgrs.ItemData.GetOneItem(rdFur.ID);

        COneItemData DnOneItem;

        Vector2 vSize = iFurDir == 1 ? new Vector2(OneItem.SizeH, OneItem.SizeW) : new Vector2(OneItem.SizeW, OneItem.SizeH);
        // The loops use int counters; cells outside the valid rect are rejected before indexing.
        for (int m = (int)vGrid.x; m <= (int)vGrid.x + vSize.x - 1; m++)
        {
            for (int n = (int)vGrid.y; n <= (int)vGrid.y + vSize.y - 1; n++)
            {
                iFloorUtensilIdx = 0;
                i = 1;
                if (!Game.Const.gFurConst.SizeKindToValidRect2[(int)CUtensilManage.Instance.HomeSceneSize].Overlaps(new Rect(m, n, 1f, 1f)))
                {
                    bBur = false;
                }
                else if (WL.GameManager.HouseManager != null)
                {
                    if ((OneItem.FurPutKind & 4) != 0)
                    {
                        if (iFurDir == 0)
                        {
                            // A wall item facing 0 may not reach past the rectangle's y edge, and
                            // one facing 1 not past its x edge.
                            if (n > (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].y)
                            {
                                bBur = false;
                            }
                        }
                        else if (iFurDir == 1)
                        {
                            if (m > (int)Game.Const.gFurConst.SizeKindToValidRect[(int)CUtensilManage.Instance.HomeSceneSize].x)
                            {
                                bBur = false;
                            }
                        }
                    }
                    else
                    {
                        // Other items are refused on pillar cells, looked up at m - 28 and n - 26
                        // on the player's current floor.
                        if (WL.GameManager.PillarManage.IsPillarDash(WL.InGamePlayer.NowFloorIdx, m - 29 + 1, n - 27 + 1))
                        {
                            bBur = false;
                        }
                    }

                    // Layers 1 to 4 are scanned, and the highest one holding another item is the
                    // one kept.
                    for (byte f = 1; f <= 4; f++)
                    {
                        if (WL.GameManager.HouseManager.FloorUtensilIdx[m, n, f] > 0 &&
                            WL.GameManager.HouseManager.FloorUtensilIdx[m, n, f] != Index)
                        {
                            iFloorUtensilIdx = WL.GameManager.HouseManager.FloorUtensilIdx[m, n, f];
                        }
                    }
                    // Another item on the cell counts as an obstruction. Stacking needs bit 2 on
                    // this item, bit 1 on the lower one, and a stack ending at layer 4 or below:
                    // lower Z 1 with SizeL 2 under an item of SizeL 1 gives 1 + 2 + 1 - 1 = 3, so
                    // this item sits at layer 3.
                    if (iFloorUtensilIdx != 0 && iFloorUtensilIdx != Index)
                    {
                        bObstruction = true;

                        //如果是放上去的就新建，不是就不能放置
                        if ((OneItem.FurPutKind & 2) != 0)         //可以放上去的
                        {
                            DnOneItem = DataMgrs.ItemData.GetOneItem(CUtensilManage.Instance.UtensilAry[iFloorUtensilIdx].ID);
                            if ((DnOneItem.FurPutKind & 1) != 0)   //可以放在下面的，放在上面
                            {
                                //可以放置
                                if (CUtensilManage.Instance.UtensilAry[iFloorUtensilIdx].rdFur.Z + DnOneItem.SizeL + OneItem.SizeL - 1 <= 4)
                                {
                                    i = CUtensilManage.Instance.UtensilAry[iFloorUtensilIdx].rdFur.Z + DnOneItem.SizeL;
                                    DnFurID = (ushort)DnOneItem.ID;
                                }
                                else
                                {
                                    bBur = false;
                                }
                            }
                            else
                            {
                                bBur = false;
                            }
                        }
                        else  //不是放上去的物件了
                        {
                            bBur = false;
                        }
                    }

                    // Cells inside the rectangle are recorded even when refused, so
                    // ChangeTargetFloorColor can tint them red.
                    m_TargetFloor.Add(new Vector3(m, n, i));
                }
            }
        }
        //计算物品是否跨层，是否跨柱子，让这些无障碍物的物件可以正常摆放
        //是否是墙物件
        if (!bBur && !bObstruction && (OneItem.FurPutKind & 4) != 0)
        {
            // A wall item refused without any obstruction is still accepted when either pillar
            // side check passes at the origin cell.
            if (WL.GameManager != null && WL.GameManager.PillarManage != null)
            {
                if (WL.GameManager.PillarManage.CheckPillarLB((int)vGrid.x, (int)vGrid.y, ID)
                    || WL.GameManager.PillarManage.CheckPillarRB((int)vGrid.x, (int)vGrid.y, ID))
                {
                    bBur = true;
                }
            }
        }

        // Every cell must share one layer, so an item cannot straddle surfaces of different
        // heights.
        if (m_TargetFloor.Count > 1)
        {
            for (byte f = 0; f <= m_TargetFloor.Count - 2; f++)
            {
                if (m_TargetFloor[f].z != m_TargetFloor[f + 1].z)
                {
                    bBur = false;
                    break;
                }
            }
        }
        // Refreshes the sprite with the DnFurID just computed.
        SetSprite();
        return bBur;
    }

    /// <summary>
    /// Writes iNewIndex into this item's cells and updates the walk-block map, but only when
    /// bCheckPlace accepts the current transform position; otherwise nothing changes. Passing 0
    /// frees the cells.
    /// </summary>
    public void SetIdxToFloor(int iNewIndex)
    {
        if (WL.GameManager.HouseManager == null)
        {
            return;
        }

        Vector3 v = Localpos2Grid();

        if (bCheckPlace(v, rdFur.Direction))
        {
            for (int i = 0; i < m_TargetFloor.Count; ++i)
            {
                // Occupancy is written at layer rdFur.Z, not at the layer bCheckPlace computed for
                // the cell.
                WL.GameManager.HouseManager.FloorUtensilIdx[(int)m_TargetFloor[i].x, (int)m_TargetFloor[i].y, rdFur.Z] = iNewIndex;

                //重要！！修改行走地
                Vector3 v3Pos = Game.Utility.gGameRuleFunc.MapToBlockPos(-680 + (int)m_TargetFloor[i].x * 30 + (50 - (int)m_TargetFloor[i].y) * 30, -182 + (50 - (int)m_TargetFloor[i].y) * 15 - (int)m_TargetFloor[i].x * 15);
                // Each cell is turned back into a local position with the inverse of
                // Localpos2Grid, then into a block; it covers that block and the one to its right,
                // plus the one to its left when x + y is odd. Occupancy is already written, so a
                // missing ground or a carpet skips only the walk-block update, and carpets never
                // block walking.
                if (Game.Logic.NowScene.CurrMap.CurrentGround == null) continue;
                if (DataMgrs.ItemData.IsCarpet(ID)) continue;
                // Clearing resets only value 2, the mark furniture sets, and placing never
                // overwrites value 1, so other blocks survive furniture moves.
                if (iNewIndex == 0)  //1清空
                {
                    if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x, (int)v3Pos.y] == 2)
                    {
                        Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x, (int)v3Pos.y] = 0;
                    }
                    if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x + 1, (int)v3Pos.y] == 2)
                    {
                        Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x + 1, (int)v3Pos.y] = 0;
                    }
                    if ((((int)m_TargetFloor[i].x + (int)m_TargetFloor[i].y) % 2) != 0)
                    {
                        if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x - 1, (int)v3Pos.y] == 2)
                        {
                            Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x - 1, (int)v3Pos.y] = 0;
                        }
                    }
                }
                else  //2放置
                {
                    if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x, (int)v3Pos.y] != 1)
                    {
                        Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x, (int)v3Pos.y] = 2;
                    }
                    if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x + 1, (int)v3Pos.y] != 1)
                    {
                        Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x + 1, (int)v3Pos.y] = 2;
                    }
                    if ((((int)m_TargetFloor[i].x + (int)m_TargetFloor[i].y) % 2) != 0)
                    {
                        if (Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x - 1, (int)v3Pos.y] != 1)
                        {
                            Game.Logic.NowScene.CurrMap.CurrentGround.arybyTempBlock[(int)v3Pos.x - 1, (int)v3Pos.y] = 2;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Sends message 62/3 with FurIdx, X, Y, depth and direction; a wall item sends GetDefaultFurL
    /// for its item instead of its layer Z.
    /// </summary>
    void MoveFurniture(rdRE_Furniture Fur)
    {
        int iFurDepth = Fur.Z;
        if ((DataMgrs.ItemData.GetOneItem(Fur.ID).FurPutKind & 4) != 0)
        {
            iFurDepth = DataMgrs.ItemData.GetDefaultFurL(Fur.ID);
        }
        WL.GameManager.FConnect.SedMessage(
            (byte)62,
            (byte)3,
            Game.Connect.CBaseConnect.WordToChar(FurIdx)
                    + Game.Connect.CBaseConnect.IntToChar(Fur.X) + Game.Connect.CBaseConnect.IntToChar(Fur.Y)
                    + Game.Connect.CBaseConnect.IntToChar(iFurDepth) + Game.Connect.CBaseConnect.ByteToChar(Fur.Direction));
    }

    /// <summary>
    /// Floors the grid first, which differs from bCheckPlace's own int casts only for negative
    /// values, and returns true when the item cannot stand where it is.
    /// </summary>
    public bool IsDash()
    {
        bool bRes = true;
        Vector3 v = Localpos2Grid();
        v.x = Mathf.FloorToInt(v.x);
        v.y = Mathf.FloorToInt(v.y);
        if (bCheckPlace(v, rdFur.Direction))
            bRes = false;

        return bRes;
    }

    //设置摆摊用摊位物品图片
    public void SetShelfSellItemPic(int iIdx, CStallInFurItem StallInFurItem)
    {
        // Only slots 1 and 2 that already hold a sprite are updated. Item ID 0 empties the slot
        // and removes its atlas from the apron list. Otherwise the item picture is set and placed
        // at the stall item's MapX and MapY, one depth above the furniture, and its Atlas_Item_
        // name is added. The sprite is made active in both cases.
        if (StallInFurItem == null)
        {
            return;
        }

        if (ShelfSellItemPicList == null)
        {
            return;
        }

        ushort Id = (ushort)StallInFurItem.ID;
        if (iIdx <= 0 || iIdx > 2)
        {
            return;
        }

        UISprite tempPic = ShelfSellItemPicList[iIdx];
        if (tempPic == null)
        {
            return;
        }
        if (Id == 0)
        {
            if (CUtensilManage.Instance != null && tempPic != null && tempPic.atlas != null)
            {
                CUtensilManage.Instance.DelAtlasInApronAtlasList(tempPic.atlas.name);
            }
            tempPic.atlas = null;
            tempPic.spriteName = string.Empty;
        }
        else
        {
            DataMgrs.ItemData.SetSkillPic(Id, tempPic);
            if (tempPic != null)
            {
                tempPic.transform.localScale = Vector3.one;
                tempPic.transform.localPosition = new Vector3(StallInFurItem.MapX, StallInFurItem.MapY);
                tempPic.depth = uiSprite.depth + 1;

                if (CUtensilManage.Instance != null)
                {
                    ushort picIdx = DataMgrs.ItemData.GetItemSmallPic(Id);
                    string atlasName = "Atlas_Item_" + picIdx.ToString();
                    CUtensilManage.Instance.AddAtlasInApronAtlasList(atlasName);
                }
            }
        }
        Game.Utility.g_Func.SetGOActive(tempPic, true);
    }
    #endregion
}
