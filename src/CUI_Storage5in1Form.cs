/*
 * Shows the contents of several storage containers as item grids and turns clicks and drags into
 * move requests to the server. Each nested form derives from the abstract grid form at the end.
 * Each one supplies its backing CBaseThing array through FRefThingAry and a slot count, and
 * UpdateItemImage rebuilds its ItemGrid from slots 1 to N of that array. FirstGridInitDelg wires
 * the grid's UIEventTrigger to handlers by name, so a click toggles a slot's highlight and its
 * StorageVal flag and opens an info popup. The 50-slot form also checks moves between storage and
 * the item bar and sends them as type 62 messages tagged with m_UseFurIdx.
 */
using UnityEngine;
using System;
using Game.Type;
using Game.Type.Thing;

/// <summary>
/// Groups the storage grid variants; it has no members of its own besides the nested classes.
/// </summary>
public class CUI_Storage5in1Form
{
    /// <summary>
    /// Fifty-slot storage grid backed by the player's Storage50Space. Besides display, it handles
    /// drags and builds move requests, and it keeps ItemGrid alive from Awake until OnDestroy.
    /// </summary>
    public class CUI_StorageGrid50Form : CUI_StorageGridForm
    {
        //公用仓库使用物品索引
        public UInt16 m_UseFurIdx;

        #region 基类特性

        /// <summary>
        /// Returns null when there is no in-game player. Otherwise slot i of the returned array
        /// matches grid slot i, and UpdateItemImage never reads slot 0.
        /// </summary>
        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                if (WL.InGamePlayer != null)
                {
                    return WL.InGamePlayer.Storage50Space;
                }

                return null;
            }
        }

        /// <summary>
        /// Origin used to lay out the slot images; this form starts at -37.5 on Y while the smaller
        /// forms use -35.5.
        /// </summary>
        public override float C_GridStartX
        {
            get
            {
                return -354.0f;
            }
        }

        public override float C_GridStartY
        {
            get
            {
                return -37.5f;
            }
        }

        /// <summary>
        /// All four storage grids report this same object name.
        /// </summary>
        public override string MyObjName
        {
            get
            {
                return "Form_Storage";
            }
        }

        /// <summary>
        /// The lifecycle hooks are left empty, so showing, hiding or creating this grid runs no
        /// code of its own here.
        /// </summary>
        public override void TriggerAppear()
        {

        }


        public override void Appear()
        {

        }

        public override void Disappear()
        {

        }

        public override void OnCreateDo()
        {
        }

        public override void OnShowStateChange()
        {
        }

        #endregion

        /// <summary>
        /// Creates the 50-slot grid up front so the handlers and AddGarageItem have an ItemGrid
        /// before UpdateItemImage first runs; an existing grid is kept.
        /// </summary>
        void Awake()
        {
            if( !ItemGrid )
                ItemGrid = CTRE_ItemGrid.Create( 50, 50 );
        }

        public override void OnDestroy()
        {
            // The grid is released and the reference cleared before the base teardown, so a later
            // UpdateItemImage would create a new grid rather than reuse a destroyed one.
            Game.Utility.g_Func.DestroyAndGC( ItemGrid, false, false, false );
            ItemGrid = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Binds click, drag end and drag start on the grid object to handlers looked up by method
        /// name strings, so renaming SelectItem, onDragEnd or OnDragBegin breaks the binding
        /// without a compile error. Only this form hooks drags.
        /// </summary>
        public void FirstGridInitDelg()
        {
            UIEventTrigger eventTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (eventTrigger != null)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "SelectItem");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onClick.Add(eventDelegate);

                eventDelegate = new EventDelegate(this, "onDragEnd");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onDragEnd.Add(eventDelegate);

                eventDelegate = new EventDelegate(this, "OnDragBegin");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onDragStart.Add(eventDelegate);
            }

          

            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Storage;
        }
       

        /// <summary>
        /// Rebuilds the display from the backing array: an existing grid is reset to 50 slots
        /// rather than recreated. Each slot 1 to 50 with a non-null entry and a non-zero ID is then
        /// added at that same index, and SetGridContents pushes the result to the images. Empty
        /// slots stay empty.
        /// </summary>
        public override void UpdateItemImage()
       {
           if (!ItemGrid)
               ItemGrid = CTRE_ItemGrid.Create(50, 50);
           else
               ItemGrid.DoReset(50);

           for (int i = 1; i <= 50; i++)
               if (FRefThingAry[i] != null && FRefThingAry[i].ID != 0)
               {
                   // AddItemInto takes the index by ref and may change it, so a fresh copy per
                   // slot keeps the loop counter untouched.
                   byte idx = (byte)i;

                   ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref idx);
               }

           SetGridContents();
        }
        /// <summary> 开始拖动时根据仓库界面大小设置拖动缩放 </summary>
        /// <param 道具>  
        void OnDragBegin( GameObject go )
        {
            CustomDragDropItem cddi = go.GetComponent<CustomDragDropItem>();
            if (cddi != null)
            {
                // The scale is chosen before onDragStart runs so the drag starts at the size of
                // the current layout: 0.7 in the small layout, 1.0 otherwise. Objects without
                // CustomDragDropItem skip scaling but still start the drag.
                if (Game.Logic.UIHandle.UI_StorageForm.BorS == Game.Type.E_BigOrSmall.small)
                {
                    cddi.m_fScale = 0.7f;
                }
                else
                {
                    cddi.m_fScale = 1.0f;
                }
            }

            onDragStart( go );
        }


        /// <summary> 删除仓库物品 </summary>
        /// <param 删除的位置索引>  
        /// <param 删除的数量>  
        public void DelGarageItemIdx( byte byDelIdx, byte byQuant )
        {
            // Display and data change in step: the grid loses byQuant at byDelIdx, then the
            // backing slot at the same index drops the same count. Nothing is sent to the server
            // here.
            ItemGrid.RemoveItem( byDelIdx, byQuant );

            FRefThingAry[(int)byDelIdx].DelItem( byQuant );

        }
        /// <summary> 发送把仓库中具备位置的物品移动到物品栏,基本用在拖动情况下</summary>
        /// <param name="bySrcIdx">仓库原位置</param>
        ///  <param name="byDestIdx">道具栏目标位置</param>
        ///  <param name="byQuant">几个物品</param>
        public bool SendMoveGarageToItem( byte bySrcIdx, byte byDestIdx, byte byQuant, bool bFindNearPos = false )
        {
            Cplayer thePlayer = WL.InGamePlayer;
            byte toPosIdx = 0;
            bool bFind = false;
            // Capacity is checked on the item bar's grid, not this one, using the ID in storage
            // slot bySrcIdx. A move counts as possible only if CanMoveItemTo accepts the full
            // byQuant; a partial fit is treated like no fit.
            if( Game.Logic.UIHandle.UI_ItemForm.ItemGrid.CanMoveItemTo( byDestIdx, thePlayer.Storage50Space[(int)bySrcIdx].ID, byQuant, 0 ) != byQuant )
            {
                if( !bFindNearPos )
                    return false;
                // 从目标位置的第一圈找起
                for( int i = 1; i <= 9; ++i )
                {
                    // Up to nine neighbours of the requested slot are tried in order. Indices
                    // outside 1 to 50 and the requested slot itself are skipped, and the first one
                    // that takes the full quantity replaces byDestIdx. Example: if slot 12 cannot
                    // take the items and GetNearIdx gives 13 for i = 1, and 13 fits, then 13 is
                    // the slot sent.
                    toPosIdx = Game.Utility.gGameRuleFunc.GetNearIdx( byDestIdx, 10, 5, (byte)i );
                    if( toPosIdx < 1 || toPosIdx > 50 ) // 越界
                        continue;
                    if( toPosIdx == byDestIdx ) // 跳过原始点
                        continue;
                    if( Game.Logic.UIHandle.UI_ItemForm.ItemGrid.CanMoveItemTo( toPosIdx, thePlayer.Storage50Space[(int)bySrcIdx].ID, byQuant, 0 ) == byQuant )
                    {
                        byDestIdx = toPosIdx;
                        bFind = true;
                        break;
                    }
                }
                // False means no request was sent, both when bFindNearPos is off and when no
                // neighbour fits.
                if( !bFind )
                    return false;
            }
            // Sub-code 9 of message 62 carries the source slot, the final destination slot and the
            // quantity as one byte each, plus m_UseFurIdx as a word. Local arrays are not changed
            // here, so true only means the request went out.
            WL.GameManager.FConnect.SedMessage( 62, 9,
                                                    Game.Connect.CBaseConnect.ByteToChar( bySrcIdx ) + //原来位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byDestIdx ) + //要放的位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byQuant ) +  //搬动的数量
                                                    Game.Connect.CBaseConnect.WordToChar( m_UseFurIdx) //公共仓库索引 
                                                    );

            return true;
        }
        /// <summary>  发送把物品栏中具备位置的物品移动到仓库,基本用在拖动情况下 </summary>
        /// <param name="bySrcIdx">物品栏原位置</param>
        /// <param name="byDestIdx">要放的位置<仓库>   </param>
        /// <param name="byQuant">搬动的数量  </param>
        /// <param name="bFindNearPos">是否自动寻找最近的点，默认false</param>
        public bool SendMoveItemToGarage( byte bySrcIdx, byte byDestIdx, byte byQuant, bool bFindNearPos = false )
        {
            Cplayer thePlayer = WL.InGamePlayer;
            byte toPosIdx = 0;
            bool bFind = false;
            // Same flow as SendMoveGarageToItem with the sides swapped: the item ID comes from the
            // player's Thing array and capacity is checked on this storage grid.
            if( ItemGrid.CanMoveItemTo( byDestIdx, thePlayer.Thing[(int)bySrcIdx].ID, byQuant, 0 ) != byQuant )
            {
                if( !bFindNearPos )
                    return false;
                // 从目标位置的第一圈找起
                for( int i = 1; i <= 9; ++i )
                {
                    toPosIdx = Game.Utility.gGameRuleFunc.GetNearIdx( byDestIdx, 10, 5, (byte)i );
                    if( toPosIdx < 1 || toPosIdx > 50 ) // 越界
                        continue;
                    if( toPosIdx == byDestIdx ) // 跳过原始点
                        continue;
                    if( ItemGrid.CanMoveItemTo( toPosIdx, thePlayer.Thing[(int)bySrcIdx].ID, byQuant, 0 ) == byQuant )
                    {
                        byDestIdx = toPosIdx;
                        bFind = true;
                        break;
                    }
                }
                if( !bFind )
                    return false;
            }

            // Sub-code 7 is used for item bar to storage; the payload layout matches the other two
            // senders.
            WL.GameManager.FConnect.SedMessage( 62, 7,
                                                    Game.Connect.CBaseConnect.ByteToChar( bySrcIdx ) + //原来位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byDestIdx ) + //要放的位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byQuant ) +  //搬动的数量
                                                    Game.Connect.CBaseConnect.WordToChar( m_UseFurIdx) //公共仓库索引 
                                                    );

            return true;
        }

        /// <summary> 发送把仓库中的物品移动到仓库中的其它位置，基本用在拖动情况下</summary>
        /// <param name="bySrcIdx">道具在仓库栏原位置</param>
        /// <param name="byDestIdx">道具仓库栏目标位置</param>
        /// <param name="byQuant">几个物品</param>
        /// <param name="bFindNearPos">是否需要找附近空位</param>
        public bool SendMoveGarageItem( byte bySrcIdx, byte byDestIdx, byte byQuant, bool bFindNearPos = false )
        {
            Cplayer thePlayer = WL.InGamePlayer;
            byte toPosIdx = 0;
            bool bFind = false;
            // Unlike the two cross-grid senders, the source index is passed as the last argument
            // of CanMoveItemTo instead of 0, since source and destination lie in the same grid.
            if( ItemGrid.CanMoveItemTo( byDestIdx, thePlayer.Storage50Space[(int)bySrcIdx].ID, byQuant, bySrcIdx ) != byQuant )
            {
                if( !bFindNearPos )
                    return false;
                for( int i = 1; i <= 9; ++i )
                {
                    // The neighbour search mirrors the other senders: nine candidates, bounds 1 to
                    // 50, the requested slot skipped, and the first fit wins.
                    toPosIdx = Game.Utility.gGameRuleFunc.GetNearIdx( byDestIdx, 10, 5, (byte)i );
                    if( toPosIdx < 1 || toPosIdx > 50 )
                        continue;
                    if( toPosIdx == byDestIdx )
                        continue;
                    if( ItemGrid.CanMoveItemTo( toPosIdx, thePlayer.Storage50Space[(int)bySrcIdx].ID, byQuant, bySrcIdx ) == byQuant )
                    {
                        byDestIdx = toPosIdx;
                        bFind = true;
                        break;
                    }
                }
                if( !bFind )
                    return false;
            }
            // Sub-code 8 is used for a move within storage, with the same payload order.
            WL.GameManager.FConnect.SedMessage( 62, 8,
                                                    Game.Connect.CBaseConnect.ByteToChar( bySrcIdx ) + //原来位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byDestIdx ) + //要放的位置
                                                    Game.Connect.CBaseConnect.ByteToChar( byQuant ) +  //搬动的数量
                                                    Game.Connect.CBaseConnect.WordToChar( m_UseFurIdx) //公共仓库索引     
                                                    );

            return true;
        }

        /// <summary>
        /// Writes an item into the backing array. An index of 0 means any slot: FindEmpty is asked
        /// for one by item ID, and if that also gives 0 the item is dropped silently with no
        /// message. Only the data array is written; the grid images change on the next
        /// UpdateItemImage.
        /// </summary>
        public void AddGarageItem( UInt16 aId, byte aQuant, byte aDamage, byte aElm, byte aElmValue, int aDurable, UInt16 aFiring, byte aIdx, 
                                  UInt16 aMagicSparId, double aAvailTime, byte aBeatLv, byte aDiffer, UInt16 aModeling, byte bySaddleBeatLv, 
                                  UInt16 aGetItemID, byte aMsgKind, UInt16 wEnhanceLv )
        {
            string strTemp = string.Empty;
            if( aIdx == 0 )
                aIdx = ItemGrid.FindEmpty( aId );

            if( aIdx == 0 )
            {
                return;
            }

            FRefThingAry[(int)aIdx].AddItem
                ( aId, aQuant, aDamage, aElm, aElmValue, aMagicSparId, aAvailTime, aDurable, aFiring, aBeatLv, aDiffer, 
                  aModeling, bySaddleBeatLv, aGetItemID, wEnhanceLv);
            // Only message kind 1 shows a pickup notice, built from the quantity and the item's
            // name and passed 1.5f as the display argument. Other kinds add the item silently.
            if( aMsgKind == 1 )
            {
                strTemp = "得到 " + aQuant.ToString() + " 个 " + Game.Data.DataMgrs.ItemData.GetName( aId );
                Game.Logic.UIHandle.AC_shortMsgForm.showMsg( strTemp, 1.5f );
            }
        }


    }

    /// <summary>
    /// Ten-slot grid whose backing array depends on the storage manager's current kind, so one form
    /// can show several containers.
    /// </summary>
    public class CUI_StorageGrid10Form : CUI_StorageGridForm
    {
        #region 基类特性

        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                // The kind is read on every access, so changing it between calls changes which
                // array later slot reads use. S10 and any unlisted kind both give CupBoardItem,
                // and the box kinds read arrays from the in-game player.
                switch (
                    WL.GameManager.StorageManager.m_eStorageKind
                    )
                {
                    case E_StorageKind.S10:
                        return WL.GameManager.StorageManager.CupBoardItem;
                    case E_StorageKind.StoreBox:
                        return WL.InGamePlayer.StoreBoxSpace;
                    case E_StorageKind.PotionBox:
                        return WL.InGamePlayer.PotionBoxSpace;
                    case E_StorageKind.MedicalBox:
                        return WL.InGamePlayer.MedicalBoxSpace;
                    case E_StorageKind.ExpBox:
                        return WL.InGamePlayer.ExpBoxSpace;

                    default:
                        return WL.GameManager.StorageManager.CupBoardItem;
                }
            }
        }

        public override float C_GridStartX
        {
            get
            {
                return -354.0f;
            }
        }

        public override float C_GridStartY
        {
            get
            {
                return -35.5f;
            }
        }

        public override string MyObjName
        {
            get
            {
                return "Form_Storage";
            }
        }

        public override void TriggerAppear()
        {

        }


        public override void Appear()
        {

        }

        public override void Disappear()
        {

        }

        public override void OnCreateDo()
        {
        }

        public override void OnShowStateChange()
        {
        }

        #endregion

        /// <summary>
        /// Same rebuild as the 50-slot form, but reset to 10 slots and filled from slots 1 to 10.
        /// The first Create argument stays 50 as in the other forms.
        /// </summary>
        public override void UpdateItemImage()
        {
            if( !ItemGrid )
                ItemGrid = CTRE_ItemGrid.Create( 50, 10 );
            else
                ItemGrid.DoReset( 10 );

            for( int i = 1; i <= 10; i++ )
                if( FRefThingAry[i] != null && FRefThingAry[i].ID != 0 )
                {
                    byte idx = (byte)i;

                    ItemGrid.AddItemInto( FRefThingAry[i].ID, FRefThingAry[i].Quant, ref idx );
                }

            SetGridContents();
        }
        /// <summary>
        /// Only clicks are bound here; this grid registers no drag handlers on the trigger.
        /// </summary>
        public void FirstGridInitDelg()
        {
            UIEventTrigger eventTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (eventTrigger != null)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "SelectItem");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onClick.Add(eventDelegate);
            }
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Storage;
        }


    }


    /// <summary>
    /// Five-slot grid that always shows the first five cupboard slots, whatever the storage kind.
    /// </summary>
    public class CUI_StorageGrid5Form : CUI_StorageGridForm
    {
        #region 基类特性

        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                return WL.GameManager.StorageManager.CupBoardItem;
            }
        }

        public override float C_GridStartX
        {
            get
            {
                return -354.0f;
            }
        }

        public override float C_GridStartY
        {
            get
            {
                return -35.5f;
            }
        }

        public override string MyObjName
        {
            get
            {
                return "Form_Storage";
            }
        }

        public override void TriggerAppear()
        {

        }


        public override void Appear()
        {

        }

        public override void Disappear()
        {

        }

        public override void OnCreateDo()
        {
        }

        public override void OnShowStateChange()
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds as the other forms do, with five slots read from slots 1 to 5.
        /// </summary>
        public override void UpdateItemImage()
        {
            if (!ItemGrid)
                ItemGrid = CTRE_ItemGrid.Create( 50, 5 );
            else
                ItemGrid.DoReset( 5 );

            for (int i = 1; i <= 5; i++)
                if (FRefThingAry[i] != null && FRefThingAry[i].ID != 0)
                {
                    byte idx = (byte)i;

                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref idx);
                }

            SetGridContents();
        }
        /// <summary>
        /// Click-only binding, as in the 10-slot form.
        /// </summary>
        public void FirstGridInitDelg()
        {
            UIEventTrigger eventTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (eventTrigger != null)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "SelectItem");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onClick.Add(eventDelegate);
            }
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Storage;
        }
    }

    /// <summary>
    /// Four-slot grid backed by CarCaseItem. Its slots 3 and 4 can be shown locked, and it uses its
    /// own click handler with a different highlight value.
    /// </summary>
    public class CUI_StorageGrid4Form : CUI_StorageGridForm
    {
        public UInt16 m_UseFurIdx;        //查看使用的家具索引
        #region 基类特性

        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                return WL.GameManager.StorageManager.CarCaseItem;
            }
        }

        public override float C_GridStartX
        {
            get
            {
                return -354.0f;
            }
        }

        public override float C_GridStartY
        {
            get
            {
                return -35.5f;
            }
        }

        public override string MyObjName
        {
            get
            {
                return "Form_Storage";
            }
        }

        public override void TriggerAppear()
        {

        }


        public override void Appear()
        {

        }

        public override void Disappear()
        {

        }

        public override void OnCreateDo()
        {
        }

        public override void OnShowStateChange()
        {
        }

        #endregion

        public override void UpdateItemImage()
        {
            if (!ItemGrid)
                ItemGrid = CTRE_ItemGrid.Create(50, 4);
            else
                ItemGrid.DoReset(4);

            for (int i = 1; i <= 4; i++)
                if (FRefThingAry[i] != null && FRefThingAry[i].ID != 0)
                {
                    byte idx = (byte)i;

                    ItemGrid.AddItemInto(FRefThingAry[i].ID, FRefThingAry[i].Quant, ref idx);
                }

            SetGridContents();

            // After the images are filled, slots 3 and 4 get their gray lock picture when the
            // storage form's byFormType is 1 and lose it otherwise. Depth 6 is set on each
            // rebuild.
            if (ItemImage != null)
            {
                ItemImage[3].SetGrayLockPicActive(Game.Logic.UIHandle.UI_StorageForm.byFormType == 1);
                ItemImage[3].mGrayLockPic.depth = 6;
                ItemImage[4].SetGrayLockPicActive(Game.Logic.UIHandle.UI_StorageForm.byFormType == 1);
                ItemImage[4].mGrayLockPic.depth = 6;
            }
        }
        /// <summary>
        /// Clicks go to SelectCarcaseItem rather than SelectItem, bound by its name string.
        /// </summary>
        public void FirstGridInitDelg()
        {
            UIEventTrigger eventTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (eventTrigger != null)
            {
                EventDelegate eventDelegate = new EventDelegate(this, "SelectCarcaseItem");
                eventDelegate.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject"); //单位与自身坐标无法直接传值
                eventTrigger.onClick.Add(eventDelegate);
            }
            ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Storage;
        }
        /// <summary>
        /// Works like SelectItem, with an extra early exit for empty slots 3 and 4 when byFormType
        /// is 1. It toggles SelectedKind between 0 and 35 instead of 31.
        /// </summary>
        private void SelectCarcaseItem(GameObject go_itemGridIdx)
        {

            Cplayer thePlayer = WL.InGamePlayer;
            if (!thePlayer)
                return;

            if (!Game.Logic.UIHandle.UI_StorageForm.FShowObj)
            {
                return;
            }
            string ItemImageName = go_itemGridIdx.name;
            int ItemindexInt;
            bool isNum = int.TryParse(ItemImageName, out ItemindexInt);
            if (!isNum)
            {
                WL.DebugLog.AddLog("无效索引值");
                return;
            }
            if (Game.Logic.UIHandle.UI_StorageForm.byFormType == 1)//防止点到上锁箱子时，物品显示
            {
                if (ItemindexInt == 3 || ItemindexInt == 4)
                {
                    if (ItemImage[ItemindexInt].ID == 0)
                    {
                        return;
                    }
                }
            }
            if (ItemImage[ItemindexInt].ID == 0)
            {
                return;
            }

            if (Game.Logic.UIHandle.UI_StorageForm.BorS == Game.Type.E_BigOrSmall.small)
            {
                CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankSmall, false);
            }
            else
            {
                if (ItemindexInt <= 25)
                {
                    CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankBig, true);
                }
                else
                {
                    CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankBig);

                }
            }
            // Each click flips the value: 0 becomes 35 and sets StorageVal, and 35 goes back to 0
            // and clears it. Any other value, and its flag, is left as it is.
            if (ItemImage[ItemindexInt].SelectedKind == 0)            //SelectedKind是蓝框显示
            {
                ItemImage[ItemindexInt].SelectedKind = 35;
                StorageVal[ItemindexInt] = true;
            }
            else if (ItemImage[ItemindexInt].SelectedKind == 35)
            {
                ItemImage[ItemindexInt].SelectedKind = 0;
                StorageVal[ItemindexInt] = false;
            }
        }
    }



/// <summary>
/// Shared base for the storage grids. It adds the 51 per-slot StorageVal flags, indexed 1 to 50
/// like the slots, and the SelectItem click handler that derived forms bind by name.
/// </summary>
public abstract class CUI_StorageGridForm : CUI_ItemGridForm
{
    /// <summary> 仓库物品显示遮罩 </summary>
    public bool[] StorageVal = new bool[51];

    /// <summary> 根据道具选中索引来取得道具Image信息，显示信息窗 </summary>
    /// <param 道具索引>  
    private void SelectItem(GameObject go_itemGridIdx) //UIEventListener.VoidDelegate call back   
    {
        // Does nothing when there is no in-game player or the storage form is not shown.
        Cplayer thePlayer = WL.InGamePlayer;
        if (!thePlayer)
            return;

        if (!Game.Logic.UIHandle.UI_StorageForm.FShowObj)
        {
            return;
        }
        // The clicked object's name must parse as an integer, which is then used directly as the
        // ItemImage and StorageVal index. A non-numeric name is logged and ignored, and an empty
        // slot (ID 0) opens nothing.
        string ItemImageName = go_itemGridIdx.name;
        int ItemindexInt;
        bool isNum = int.TryParse(ItemImageName, out ItemindexInt);
        if (!isNum)
        {
            WL.DebugLog.AddLog("无效索引值");
            return;
        }

        if (ItemImage[ItemindexInt].ID == 0)
        {
            return;
        }

        // The small layout always uses the BankSmall popup with false. The big layout uses
        // BankBig, passing true for slots up to 25 and leaving the last argument at its default
        // for higher slots. Example: slot 30 in the big layout takes the second BankBig call.
        if (Game.Logic.UIHandle.UI_StorageForm.BorS == Game.Type.E_BigOrSmall.small)
        {
            CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankSmall, false);
        }
        else
        {
            if (ItemindexInt <= 25)
            {
                CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankBig, true);
            }
            else
            {
                CMainForm.Instance.ShowPopItemInfo(true, ItemImage[ItemindexInt], Game.Type.E_PopInfoShowkind.BankBig);

            }
        }

        // Each click flips the slot between 0 and 31 and mirrors the state in StorageVal; any
        // other SelectedKind value is left unchanged.
        if (ItemImage[ItemindexInt].SelectedKind == 0)            //SelectedKind是蓝框显示
        {
            ItemImage[ItemindexInt].SelectedKind = 31;
            StorageVal[ItemindexInt] = true;
        }
        else if (ItemImage[ItemindexInt].SelectedKind == 31)
        {
            ItemImage[ItemindexInt].SelectedKind = 0;
            StorageVal[ItemindexInt] = false;
        }


    }
}
}
