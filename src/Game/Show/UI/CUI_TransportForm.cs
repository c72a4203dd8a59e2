/*
 * Runs the express form, where the player picks up to four bag items, names a recipient and sends
 * them through the following NPC. A click on a bag cell reaches SetUseItem, which runs a chain of
 * restriction checks. If they pass, it records the bag index in a TempExpress slot, marks the item
 * selected in the item form and copies it into CUI_TransportGridForm. DoExpress validates the
 * player, recipient and levels, then sends a deliver request. The server's replies arrive in
 * RevDeliverMode, which calls DoStartExpress on acceptance and RevDoStop on stop. TempExpress,
 * selectVal and the item form's SelectedKind and isLockKind flags are updated together on each of
 * these paths.
 */
using System;
using UnityEngine;
using Game;
using Game.Type;
using Game.Connect;
using Game.Type.Thing;
using Game.Logic;
using Game.Utility;
using DataMgrs = Game.Data.DataMgrs;

namespace Game.Show.UI
{
    public class CUI_TransportForm: CUI_ItemGridForm
    {
        GameObject gObj_BG;
        Transform tf_ExpressItems;
        Transform tf_Pet;

        UIButton Btn_Close;
        UIButton Btn_Transport;
        UIButton Btn_Stop;
        UILabel uiLabel_Name;

        /// <summary>
        /// Indexed by bag position starting at 1, hence the +1. An entry is true while that bag
        /// item is staged for delivery.
        /// </summary>
        bool[] selectVal = new bool[(ushort)(CConst.FormUseItemContainerMaxCnt) +1];

        /// <summary>
        /// Set by DoStop so the stop reply can tell a user cancel from a normal end. Every
        /// deliver-mode reply resets it.
        /// </summary>
        private bool IsCancel=false;
        CFollowNpc cFNpc;
        /// <summary>
        /// Display actor for the following NPC. TryLoadFNpcRole creates it and then reuses it while
        /// its NpcID matches.
        /// </summary>
        CNpcAction cNpcAct;

        public CUI_TransportGridForm UI_TransportGirdForm
        {
            get { return UIHandle.TransportGridForm; }
        }

        public CFollowNpc FNpc 
        {
            get { return cFNpc;}
            set { cFNpc = value;}
        }

        /// <summary>
        /// Gives the depth of the form's UIPanel so the NPC actor can be drawn one layer above it.
        /// Falls back to 20006 when the show object or panel is missing.
        /// </summary>
        private int FGoActiveDepth 
        {
            get
            {
                if (FShowObj)
                {
                    UIPanel tUIPanel = FShowObj.GetComponent<UIPanel>();
                    if (tUIPanel)
                    {   return tUIPanel.depth;
                    }
                }
                return 20006;
            }
        }
        /// <summary>
        /// The left grid is backed by the player's bag (Thing array), while the right grid uses
        /// ExpressSpace.
        /// </summary>
        protected override CBaseThing[] FRefThingAry
        {
            get
            {
                if (WL.InGamePlayer != null)
                { return WL.InGamePlayer.Thing;
                }
                else
                {   return null;
                }
            }
        }

        /// <summary>
        /// Each entry holds a bag index, with 0 meaning the slot is empty.
        /// </summary>
        public int[] TempExpress = new int[5];//右边展示可以快递的物品，不超过4个,为了方便0从不使用
        private Cplayer cPlayer = null;
        /// <summary>
        /// Falls back to the in-game player, cast to Cplayer, while cPlayer is null.
        /// </summary>
        public Cplayer Player
        {
            get
            {
                if ((cPlayer == null) && (WL.InGamePlayer != null))
                {   return (Cplayer)WL.InGamePlayer;
                }
                else
                {   return cPlayer;
                }
            }
        }

		public override float C_GridStartX 
		{ 
			get { return -367f; }
		}

		public override float C_GridStartY 
		{ 
			get { return 130f; }
		}

        public override string MyObjName
        {
            get { return "Form_Transport"; }
        }

        /// <summary>
        /// Bag index of the item most recently staged by SetUseItem.
        /// </summary>
        public byte m_byUseNo = 0;
        /// <summary>
        /// Controls and grids can only be wired once the show object exists.
        /// </summary>
        public override void OnCreateDo() 
        {
            if (!FShowObj)
            {   return;
            }

            LinkAllObjs();
        }

        public override void OnShowStateChange() 
        {
            if (!FShowObj)
            {   return;
            }

            // Each time the form becomes visible, the grids are refreshed and earlier staging is
            // dropped.
            if (Visible)
            {   OnAppearDo();
            }
        }

        /// <summary>
        /// The follower NPC portrait is loaded or refreshed after every show-state change.
        /// </summary>
        public override void AfterShowStateChange() 
        {
            TryLoadFNpcRole();
        }

        /// <summary>
        /// Close-button handler. It releases staged items, closes the right grid and any item
        /// popup, then hides the form.
        /// </summary>
        void DoDisappear()
        {//关闭
            ClearUseItem();//物件回归原位
            UIHandle.TransportGridForm.Disappear();
            if (UIHandle.MainForm != null)
            { UIHandle.MainForm.PopInfoClose();}
            Disappear();
        }

        /// <summary>
        /// Redraws both grids, then drops staging left from an earlier opening. ClearUseItem
        /// returns early while a delivery runs, so that staging survives a reopen.
        /// </summary>
        void OnAppearDo() 
        {
            UpdateItemImage();
            ClearUseItem();
        }
        
        public bool GetVisible() 
        {   return Visible;
        }

        /// <summary>
        /// Does nothing without the show object. The base call draws the bag grid, and the right
        /// grid is then rebuilt from ExpressSpace.
        /// </summary>
        public override void UpdateItemImage()
        {
            if (!FShowObj)
            {   return;
            }
            base.UpdateItemImage();
            UI_TransportGirdForm.UpdateItemImage();//右边展示要寄送的物品
        }

        public override void Appear()
        {
            base.Appear();
        }

        /// <summary>
        /// Passed to DoCreateGrids as the left grid's init callback. It adds a click delegate that
        /// hands go_ItemGrid to SetUseItem, which parses the object's name as the bag index.
        /// </summary>
        void FirstGridInitDelg() 
        {
            UIEventTrigger ui_loatTrigger = go_ItemGrid.GetComponent<UIEventTrigger>();
            if (ui_loatTrigger != null)
            {
                EventDelegate tParmsDel = new EventDelegate(this, "SetUseItem");
                tParmsDel.parameters[0] = new EventDelegate.Parameter(go_ItemGrid, "gameObject");
                ui_loatTrigger.onClick.Add(tParmsDel);

                ItemImage[1].GroupedToggle.group = Game.Const.gFormConst.C_UIGrp_Equip;
            }
        }

        /// <summary>
        /// Finds children of the show object by name and skips any that are missing. The right 2x2
        /// grid is built with its own init callback before the left 10x5 bag grid.
        /// </summary>
        void LinkAllObjs() 
        {
            if (!FShowObj)
            {   return;
            }

            Transform tTrans = FShowObj.transform.Find("background");
            if (tTrans != null)
            {
                gObj_BG = tTrans.gameObject;

                tTrans = gObj_BG.transform.FindChild("Name_Input");
                if (tTrans != null)
                {
                    uiLabel_Name = tTrans.GetComponentInChildren<UILabel>();
                    UIInput tInput = tTrans.GetComponent<UIInput>();
                    if (tInput != null)
                    {
                        tInput.defaultText = "请输入玩家名称";
                    }
                }

                tf_Pet = gObj_BG.transform.FindChild("pet");
                if (tf_Pet != null)
                {
                    tf_Pet.gameObject.SetActive(true);
                }

                tf_ExpressItems = gObj_BG.transform.FindChild("ExpressItems");
                if (tf_ExpressItems != null)
                {
                    UI_TransportGirdForm.DoCreateGrids(tf_ExpressItems.gameObject, UI_TransportGirdForm.FirstGridInitDelg,
                                    E_FormType.Express, E_Itemkind.Express, 0f, 0f, 2, 2,
                                    false, false, 1.3f, 1.3f);
                }//右边小格的初始化，是为了给服裝比左边看起来大而设置为1.3
                DoCreateGrids(gObj_BG, FirstGridInitDelg,
                                            E_FormType.Express, E_Itemkind.Body, 0f, 0f, 10, 5,
                                            false, true, 1f, 1f);//左边小格的初始化
            }

            tTrans = FShowObj.transform.Find("Btn_Close");
            if (tTrans != null)
            {
                Btn_Close = tTrans.GetComponent<UIButton>();
                if (Btn_Close != null)
                {   Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
                }
            }
            tTrans = FShowObj.transform.Find("Btn_Transport");
            if (tTrans != null)
            {
                Btn_Transport = tTrans.GetComponent<UIButton>();
                if (Btn_Transport != null)
                {   Btn_Transport.onClick.Add(new EventDelegate(this, "DoExpress"));
                }
            }
            tTrans = FShowObj.transform.Find("Btn_STOP");
            if (tTrans != null)
            {
                Btn_Stop = tTrans.GetComponent<UIButton>();
                if (Btn_Stop != null)
                {   Btn_Stop.onClick.Add(new EventDelegate(this, "DoStop"));
                }
            }

            // Starts in the idle state with Transport shown and Stop hidden. DoStartExpress and
            // RevDoStop swap the two buttons.
            g_Func.SetGOActive(Btn_Stop.gameObject, false);
            g_Func.SetGOActive(Btn_Transport.gameObject, true);
        }

        /// <summary>
        /// The checks run in order, and each failure returns before any staging state changes. Some
        /// failures show a message and others return silently.
        /// </summary>
        void SetUseItem(GameObject go_itemGridIdx) 
        {
            string resultStr = go_itemGridIdx.name;
            int parseResult;
            System.Boolean parseSucceedYN = int.TryParse(resultStr, out parseResult);

            // Clicking an empty cell closes the item popup instead of staging anything.
            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].ID == 0)
            {
                CMainForm.Instance.ShowPopItemInfo(false, null, E_PopInfoShowkind.None, true, true);
                return;
            }

            // The popup is shown before the checks, so a refused item still has its info
            // displayed.
            ShowPopInfo((Int32)parseResult);

            //不可快递物件
            if ((DataMgrs.ItemData.GetOneItem(UIHandle.UI_ItemForm.ItemImage[(int)parseResult].ID).Restrict & (UInt32)E_ItemRestrictKind.Assets) == (UInt32)E_ItemRestrictKind.Assets)
            {
                // Restrict is a bit mask, and an item with the Assets bit set is refused.
                UIHandle.AC_shortMsgForm.showMsg("此物品不可快递", 2f);
                return;
            }

            //判断式你想要快递的是不是可乘骑道具。如果是的话，就看看你有没有在使用。只要在使用就无法快递。
            if (DataMgrs.ItemData.IsTrafficTool(Player.Thing[(int)parseResult].ID)
                || DataMgrs.ItemData.IsTrafficOrgTool(Player.Thing[(int)parseResult].ID))
            {
                // A mount counts as in use whenever isUsed differs from None.
                if (Player.Thing[(int)parseResult].isUsed != (byte)E_TrafficUse.None)
                {
                    UIHandle.AC_shortMsgForm.showMsg("交通工具使用中，无法执行这个动作", 2f);
                    return;
                }
            }

            // New staging is refused silently while a delivery runs.
            if (Player.isDeliver)
            {   return;}

            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].BeatLv != (ushort)S_BeatLvKind.BeatLvKindNull)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].Modeling != (ushort)S_ModelingKind.MKindNull)
            {
                UIHandle.AC_shortMsgForm.showMsg("造型物品无法快递", 2f);
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].MagicSparId != 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].SaddleBeatLv != (ushort)S_BeatLvKind.BeatLvKindNull)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].EnhanceLv != 0)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不得转让", 2f);
                return;
            }

            // A non-zero lock result refuses silently, unlike the idle check below, which shows a
            // message.
            System.Byte ThingIsLockVal = WL.GameManager.ThingManage.IsClientLockCheck((int)parseResult, true, 6);
            if (ThingIsLockVal != (System.Byte)0)
            {   return;}

            if (!WL.GameManager.ThingManage.ThingIsIdle((Int32)parseResult))
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
                return;
            }

            if (UIHandle.UI_ItemForm.ItemImage[(Int32)parseResult].ID == (System.Int32)EKeyItem.Key_RecordBook)
            {
                UIHandle.AC_shortMsgForm.showMsg("此物品不可快递", 2f);
                return;
            }

            // Only unselected items get staged. Clicking an already staged cell changes nothing
            // here; cancelling goes through the right grid.
            if (UIHandle.UI_ItemForm.ItemImage[(int)parseResult].SelectedKind == 0)
            {
                // FindEmpty returns the lowest free slot from 1 to 4, or 0 when all four are
                // taken.
                int ExpressBlank = FindEmpty();
                if (ExpressBlank == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("东西太多了，无法快递过去", 2f);
                    return;
                }
                // For example, staging bag cell 12 into free slot 2 sets TempExpress[2] to 12 and
                // selectVal[12] to true. It also flags item 12 as express-selected and copies
                // Thing[12] into ExpressSpace[2].
                TempExpress[ExpressBlank] = (int)parseResult;
                UIHandle.UI_ItemForm.ItemImage[(int)parseResult].SelectedKind = (byte)Game.Const.gLockConst.SelectedKind_Express;
                selectVal[(int)parseResult] = true;
                m_byUseNo = (byte)parseResult;
                ItemImage[(int)parseResult].DoSwitchSelectionShow(true);
                UIHandle.TransportGridForm.SetUseItem((int)parseResult, (int)ExpressBlank);
            }
        }

        /// <summary>
        /// Returns early while a delivery is running. Otherwise it clears selectVal and resets the
        /// item form flags for each staged bag index, then empties TempExpress. ExpressSpace is not
        /// touched here.
        /// </summary>
        void ClearUseItem() 
        {
            if (Player.isDeliver)
            {   return;
            }
            for (System.UInt16 i = 1; i <= CConst.FormUseItemContainerMaxCnt; i++) 
            {
                selectVal[i] = false;
            }
            for (System.UInt16 i = 1; i <= 4; i++)
            {
                if (TempExpress[i] == 0)
                {   continue;}
                UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].SelectedKind = 0;
                UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].isLockKind = 0;
                TempExpress[i] = 0;
            }

            if (uiLabel_Name != null)
            {
                uiLabel_Name.text = "请输入玩家名称";
            }
        }

        int FindEmpty() 
        {
            for (System.UInt16 i = 1; i <= 4; i++)
            {
                if (TempExpress[i] == 0)
                {   return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Called from the right grid with a slot number. It reverts the bag cell's selection and
        /// frees the slot; the caller clears the ExpressSpace copy and redraws afterwards.
        /// </summary>
        public void CancelUseItem(int iNo) 
        {
            if (iNo == 0 || iNo > 4)
            {   return;
            }

            if (!WL.GameManager.ThingManage.ThingIsIdle((int)(TempExpress[iNo])))
            {
                UIHandle.AC_shortMsgForm.showMsg("物品锁定中,无法执行操作", 2f);
                return;
            }

            ShowPopInfo(TempExpress[iNo]);
            ItemImage[TempExpress[iNo]].DoSwitchSelectionShow(true);
            selectVal[TempExpress[iNo]] = false;
            UIHandle.UI_ItemForm.ItemImage[TempExpress[iNo]].SelectedKind = 0;
            UIHandle.UI_ItemForm.ItemImage[TempExpress[iNo]].isLockKind = 0;
            TempExpress[iNo] = 0;
        }

        /// <summary>
        /// If the actor already shows this NPC, it is only flagged to refresh its sprite. Otherwise
        /// nothing happens for NPC ID 0, and a new actor is built under the pet node.
        /// </summary>
        private void TryLoadFNpcRole()
        {
            if ((cNpcAct) && (cNpcAct.NpcID == (UInt16)FNpc.ID))
            {//设置Update该Form后NPC的顯示
                cNpcAct.IsFreshSpriteAni = true;
                return;
            }
            if (FNpc.ID == 0)
            {   return;
            }

            string tstrName = "FNpc_";
            UInt16 tNPCID=0;
            UInt16 tMoldID=0;
            if ((Player.BodyOffId>0)&&((byte)(Player.Sex) == (byte)(RoleSex.Role_Girl)))
            {//玩家为女性随从，且身上带有角(BodyOff)，则随从形象为相应的角的NPCID
                tNPCID = Player.BodyOffId;
            }
            else
            {   tNPCID = (UInt16)FNpc.ID;
                tMoldID = FNpc.ModelingID;
            }
            if (tf_Pet == null)
            {   return;
            }
            // The actor sits at unit scale with no offset under the pet node, faces right and
            // stands. It draws one depth above the form, with its own depth updates, name and
            // shadow turned off.
            cNpcAct = CNpcAction.GetShowNpc(null, 0, tNPCID, tMoldID,
                                                tf_Pet, false, tstrName, null);
            cNpcAct.UpdateFNPCInfo(tNPCID,tMoldID,0,string.Empty);
            
            if (cNpcAct.transform != null)
            {   cNpcAct.transform.localScale = Vector3.one;
                cNpcAct.transform.localPosition = Vector3.zero;
            }
            cNpcAct.SetShowDirection((byte)(E_Face.Right), null);
            cNpcAct.SetPose(E_Pose.Stand);
            UIPanel tui_bg_panel = cNpcAct.gameObject.GetComponent<UIPanel>();
            if (tui_bg_panel != null)
            {   tui_bg_panel.depth = FGoActiveDepth + 1;
            }
            cNpcAct.bUpdateDepth = false;
            cNpcAct.SetNameShow(false);
            cNpcAct.SetShadowActive(false);
            g_Func.SetGOActive(cNpcAct, true);
        }

        /// <summary>
        /// Checks run in order: the follower is not the fighting NPC, no delivery is running, own
        /// true level, recipient name, recipient present in OtherPlayers, and recipient true level.
        /// Any failure returns before anything is sent, and exceptions are logged.
        /// </summary>
        void DoExpress() 
        {
            try
            {
                //如果随身伙伴正在跟随寄送需判断出战随从是否等于欲快递随从
                if (Player.GoFightNpc != null && FNpc != null && Player.GoFightNpc.ID == FNpc.ID)
                {
                    UIHandle.AC_shortMsgForm.showMsg("出战宠物无法快递", 1200);
                    return;
                }

                if (Player.isDeliver)
                {   return;
                }

                // CalcTrueLv combines level and degree, and both sender and recipient must reach
                // 100.
                int tlv = gGameRuleFunc.CalcTrueLv(Player.Lv, Player.Degree);
                if (tlv < 100)
                {   UIHandle.AC_shortMsgForm.showMsg("等级未达100等无法进行快递", 1500);
                    return;
                }
                if (uiLabel_Name.text == string.Empty)
                {   
                    UIHandle.AC_shortMsgForm.showMsg("没输入要送给谁，无法快递过去", 2000);
                    return;
                }
                int tPlayerID;
                String tstrPlayerName = uiLabel_Name.text;
                // The recipient must resolve by name to a positive ID and also be present in
                // OtherPlayers with a non-zero ID.
                tPlayerID = WL.GameManager.HumManage.NameFindID(tstrPlayerName);
                COtherPlayer tCOP = null;
                if (tPlayerID <= 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("无此玩家或对方现在不在线上，无法快递过去", 2000);
                    return;
                }
                else
                {
                    if (WL.GameManager.HumManage.OtherPlayers.ContainsKey(tPlayerID))
                    { WL.GameManager.HumManage.OtherPlayers.TryGetValue(tPlayerID, out tCOP); }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg("无此玩家或对方现在不在线上，无法快递过去", 2000);
                        return;
                    }

                    if ((tCOP == null) || (tCOP.ID == 0))//不知道ID==0是如何为CotherPlayer一个Key
                    {
                        UIHandle.AC_shortMsgForm.showMsg("无此玩家或对方现在不在线上，无法快递过去", 2000);
                        return;
                    }

                    tlv = gGameRuleFunc.CalcTrueLv(tCOP.Lv, tCOP.Degree);
                    if (tlv < 100)
                    {   UIHandle.AC_shortMsgForm.showMsg("快递对象未达100等无法进行快递", 1500);
                        return;
                    }
                }

                // The payload is the follower NPC ID and then the recipient ID, each encoded by
                // IntToChar. Each used slot then appends a byte pair of bag index and quantity.
                // Quantity is cast to byte, so only its low 8 bits are sent.
                String tstrDeliverNpcAndPlayerID = CBaseConnect.IntToChar(FNpc.ID) + CBaseConnect.IntToChar(tCOP.ID);
                for (System.UInt16 i = 1; i <= 4; i++)
                {
                    if (TempExpress[i] != 0)
                    {
                        // Staged items are locked before the request goes out.
                        UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].SelectedKind = (byte)Game.Const.gLockConst.SelectedKind_Express;
                        UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].isLockKind = 2;
                        System.Byte ThingSitu = (byte)(TempExpress[i]);
                        tstrDeliverNpcAndPlayerID += CBaseConnect.ByteToChar(ThingSitu) + CBaseConnect.ByteToChar((byte)Player.Thing[TempExpress[i]].Quant);
                    }
                }
                WL.GameManager.FConnect.SedMessage((byte)(E_SendPackageSort.eServer_Deliver), 
                                                (byte)(E_Deliver.eDelReqH), tstrDeliverNpcAndPlayerID);
            }
            catch (Exception e)
            {   WL.DebugLog.AddErrLog(this, e);
            }
        }

        /// <summary>
        /// Runs when the server accepts. It re-applies the lock to each staged item, swaps
        /// Transport for Stop and sets the NPC walking.
        /// </summary>
        public void DoStartExpress() 
        {
            for (UInt16 i = 1; i <= 4; i++)
            {
                if (selectVal[TempExpress[i]])
                {
                    UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].SelectedKind = (byte)Game.Const.gLockConst.SelectedKind_Express;
                    UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].isLockKind = 2;
                }
            }

            g_Func.SetGOActive(Btn_Transport.gameObject, false);
            g_Func.SetGOActive(Btn_Stop.gameObject, true);
            cNpcAct.SetPose(E_Pose.Walk);
        }

        /// <summary>
        /// Only sends the cancel request and sets IsCancel. The UI is restored when the server's
        /// stop reply reaches RevDeliverMode.
        /// </summary>
        public void DoStop() 
        {
            IsCancel = true;
            WL.GameManager.FConnect.SedMessage((byte)(E_SendPackageSort.eServer_Deliver),
                                                (byte)(E_Deliver.eDelCancleReq), string.Empty);
        }

        /// <summary>
        /// Resets all four slots, clearing item form flags, selectVal and the right grid's copies.
        /// It then swaps the buttons back and stands the NPC.
        /// </summary>
        public void RevDoStop()
        {
            for (UInt16 i = 1; i <= 4; i++)
            {
                UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].SelectedKind = 0;
                UIHandle.UI_ItemForm.ItemImage[TempExpress[i]].isLockKind = 0;
                selectVal[TempExpress[i]] = false;
                TempExpress[i] = 0;
                UI_TransportGirdForm.ClearOneItem(i);
            }

            g_Func.SetGOActive(Btn_Stop.gameObject, false);
            g_Func.SetGOActive(Btn_Transport.gameObject, true);

            cNpcAct.SetPose(E_Pose.Stand);
        }

        /// <summary>
        /// Reads the NPC ID and then a result byte, advancing iPos. If the NPC is not one of the
        /// player's followers, the reply is dropped before the result byte is read.
        /// </summary>
        public void RevDeliverMode(string strPacket, ref Int32 iPos)
        {
            System.Int32 tRevNpcID = (Int32)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            Int32 tRevFNPCIdx = Player.FindIDFollowNPC(tRevNpcID);
            if (tRevFNPCIdx == 0)
            {           //找不到该NpcID的跟随NPC
                return;
            }
            System.Byte DeliverResult = 0;
            DeliverResult = (System.Byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            switch (DeliverResult)
            {
                // On acceptance, the player is marked as delivering and the carrying follower's
                // index is stored.
                case (byte)(E_Deliver.eDelAccl) ://开始快递
                    Player.isDeliver = true;
                    Player.DeliverFNpcIdx = (System.Byte)tRevFNPCIdx;
                    UIHandle.AC_shortMsgForm.showMsg(Player.Npc[tRevFNPCIdx].Name + " 开始进行快递", 1500);
                    IsCancel = false;
                    DoStartExpress();
                    break;
                // On stop, IsCancel, which only DoStop sets, chooses between the stopped and
                // finished messages.
                case (byte)(E_Deliver.eDelStop)://快递停止
                    Player.isDeliver = false;
                    Player.DeliverFNpcIdx = 0;
                    //还原快递内容物品的SelectKind
                    if (IsCancel)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(Player.Npc[tRevFNPCIdx].Name + " 停止快递", 1500);
                    }
                    else
                    {
                        UIHandle.AC_shortMsgForm.showMsg(Player.Npc[tRevFNPCIdx].Name + " 快递结束", 1500);
                    }
                    IsCancel = false;
                    RevDoStop();
                    break;

            }
        }

        //快递消息处理
        public void RevDeliverMsg(string strPacket, ref System.Int32 iPos)
        {
            System.UInt16 tItemID;
            System.Byte DeliverResult = 0;
            
            // Shows the failure message matching the result code. Only the short-quantity case
            // reads an extra word, the item ID, and unknown codes show nothing.
            DeliverResult = (System.Byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

            switch (DeliverResult)
            {
                case (byte)(E_DeliverMsg.eDelMsgNumLack)://数量不足
                    tItemID = (System.UInt16)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
                    UIHandle.AC_shortMsgForm.showMsg(DataMgrs.ItemData.GetName(tItemID) + "数量不足,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgNotOnLine)://对方不在线
                    UIHandle.AC_shortMsgForm.showMsg("对方不在线上,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgRecListFull)://对方空间满了
                    UIHandle.AC_shortMsgForm.showMsg("对方物品空间不足,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgRecInDugeon)://对方在地牢进行中
                    UIHandle.AC_shortMsgForm.showMsg("对方在地牢中,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgSourInDugeon)://我在地牢进行中
                    UIHandle.AC_shortMsgForm.showMsg("在地牢中,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgDataCompareErr)://物件资料有错误
                    UIHandle.AC_shortMsgForm.showMsg("比对资料有异常,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgInGame)://对方在小游戏中
                    UIHandle.AC_shortMsgForm.showMsg("对方在小游戏中,取消快递", 1500);
                    break;
                case (byte)(E_DeliverMsg.eDelMsgInBlacklist)://对方的黑名单
                    UIHandle.AC_shortMsgForm.showMsg("您已经在对方的黑名单中，无法快递", 1500);
                    break;
            }
        }

        //快递信息处理
        public void RevDeliverInfo(string strPacket, ref System.Int32 iPos)
        {
            // Reads the direction byte, other player's ID, item ID and count before any check.
            // iPos therefore moves past the whole record even when the record is ignored.
            System.Byte IsToMe = (System.Byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            System.Int32 MsgPlayerID = (System.Int32)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
            System.UInt16 ItemID = (System.UInt16)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);
            System.Byte GiveNum = (System.Byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            
            COtherPlayer tMsgPlayer = null;
            // Only players present in OtherPlayers with a non-zero ID get a notice; any other
            // record is dropped silently.
            if (WL.GameManager.HumManage.OtherPlayers.ContainsKey(MsgPlayerID))
            { WL.GameManager.HumManage.OtherPlayers.TryGetValue(MsgPlayerID, out tMsgPlayer); }
            else
            {   return;
            }

            if ((tMsgPlayer == null) || (tMsgPlayer.ID == 0))
            {
                return;
            }

            String strMsg;
            switch (IsToMe)
            {
                // Both directions show a short message and add the same text to that player's
                // chat.
                case (byte)(E_DeliverInfo.eDelInfoToMe)://别人寄给自己
                    strMsg = tMsgPlayer.Name + " 送来 " + DataMgrs.ItemData.GetName(ItemID) + GiveNum.ToString() + " 个";
                    UIHandle.AC_shortMsgForm.showMsg(strMsg, 1200);
                    UIHandle.ChatMsgFormAdd(MsgPlayerID, strMsg, 0);
                    break;
                case (byte)(E_DeliverInfo.eDelInfoFromMe)://送给别人
                    strMsg = "已成功快递给 " + tMsgPlayer.Name + " " + DataMgrs.ItemData.GetName(ItemID) + GiveNum.ToString() + " 个";
                    UIHandle.AC_shortMsgForm.showMsg(strMsg, 1200);
                    UIHandle.ChatMsgFormAdd(MsgPlayerID, strMsg, 0);
                    break;
            }
            
        }

        /// <summary>
        /// Frees one slot here and its copy in the right grid. The bag item's flags and selectVal
        /// are left unchanged.
        /// </summary>
        public void ClearOneItem(int iIdx) 
        {
            if (iIdx == 0 || iIdx > 4)
            {
                return;
            }
            TempExpress[iIdx] = 0;
            UI_TransportGirdForm.ClearOneItem(iIdx);
        }

        /// <summary>
        /// Opens the popup only for bag indexes from 1 to FormUseItemContainerMaxCnt. The fourth
        /// argument is true only for indexes below 25.
        /// </summary>
        private void ShowPopInfo(Int32 iNo) 
        {
            if (iNo > 0 && iNo <= CConst.FormUseItemContainerMaxCnt)
            {
                CMainForm.Instance.ShowPopItemInfo((bool)true, UIHandle.UI_ItemForm.ItemImage[(int)iNo],
                    E_PopInfoShowkind.Express, (bool)((int)iNo < 25), false);
            }
        }
    }
}
