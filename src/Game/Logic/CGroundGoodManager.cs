/*
 * Keeps the ground items of a scene as clones of a template panel under the "Goods" object,
 * tracked in a 256-entry CGdThing array where slot 0 means "none". Packet handlers read fields in
 * order from a string packet through a shared position cursor. A scene-init packet only buffers
 * kind-3 entries, and Update builds them one second later once the panel exists and the player is
 * in game; single add and delete packets go straight to AddItem and DelItem. A second group keeps
 * one special door item for the local player and one for another player, with its position taken
 * from two tables by floor and cell, and CheckSpecDoorItem rebuilds the sprite when its slot no
 * longer holds that item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Connect;
using Game.Data;
using Game.Type;

namespace Game.Logic
{
    public class CGroundGoodManager : MonoBehaviour
    {
        /// <summary>
        /// Position tables indexed [floor, cell]; the handlers return before using floor 0 or cell
        /// 0, so only rows 1-2 and cells 1-3 are read, and a floor above 2 or cell above 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        ushort[,] PositionX = new ushort[,]{{0,0,0,0},
                                            {0, 622, 702, 542},
                                            {0, 422, 502, 422 }};
        ushort[,] PositionY = new ushort[,]{{0,0,0,0},
                                            { 0, 575, 605, 615 }, 
                                            { 0, 635, 635, 635 }};

        /// <summary>
        /// Seconds Update waits after RevInitSceneThing before building the buffered items.
        /// </summary>
        private const float C_CheckCDTime = 1.0f;
        /// <summary>
        /// Item id of the local player's special door item, 0 when there is none; the X and Y below
        /// come from the position tables.
        /// </summary>
        ushort wSpecDoorItem = 0;
        ushort wSpecDoorItemX = 0;
        ushort wSpecDoorItemY = 0;
        public ushort SpecDoorItem
        {
            get { return wSpecDoorItem; }
        }
        /// <summary>
        /// GdThing slot holding that item's sprite, 0 when it is not shown.
        /// </summary>
        ushort wSpecDoorItemIdx = 0;
        public ushort SpecDoorItemIdx
        {
            get { return wSpecDoorItemIdx; }
        }

        /// <summary>
        /// Same record for the other player's special door item.
        /// </summary>
        ushort wOtherSpecDoorItem = 0;
        ushort wOtherSpecDoorItemX = 0;
        ushort wOtherSpecDoorItemY = 0;
        ushort wOtherSpecDoorItemIdx = 0;
        public ushort OtherSpecDoorItemIdx
        {
            get { return wOtherSpecDoorItemIdx; }
        }

        GameObject ParentObj = null;
        /// <summary>
        /// Looked up lazily and cached; a null result is not cached, so the lookup is repeated on
        /// the next access.
        /// </summary>
        public GameObject Parent_Good
        {
            get
            {
                if (ParentObj == null)
                {
                    ParentObj = Game.Utility.g_Func.FindGameObj("Goods");

                }
                return ParentObj;
            }
        }

        UIPanel m_Good = null;
        /// <summary>
        /// Template panel every ground item is cloned from; stays null, and is looked up again,
        /// while Parent_Good is missing.
        /// </summary>
        public UIPanel Pn_Good
        {
            get 
            { 
                if(m_Good == null && Parent_Good != null)
                {
                    m_Good = this.Parent_Good.GetComponentInChildren<UIPanel>();
                }
                return m_Good;
            }
        }

        /// <summary>
        /// Entries buffered by RevInitSceneThing until CreateAllGroundGood builds them.
        /// </summary>
        System.Collections.Generic.List<Game.Logic.TOneGoodItemInfo> m_GdInfo = new List<TOneGoodItemInfo>();
        //地上物件
        CGdThing[] m_GdThing = null;
        /// <summary>
        /// Created on first access with 256 entries, so any ushort index 0-255 is valid; AddItem
        /// never hands out slot 0, and an index above 255 throws.
        /// </summary>
        public CGdThing[] GdThing
        {
            get
            {
                if (m_GdThing == null)
                {
                    m_GdThing = new CGdThing[256];
                }
                return m_GdThing;
            }
            private set { m_GdThing = value; }
        }

        /// <summary>
        /// Drops only the array reference, so existing game objects stay in the scene; the getter
        /// makes a fresh empty array on the next access.
        /// </summary>
        public void ClearGdThing()
        {
            this.GdThing = null;
        }

        /// <summary>
        /// Builds one clickable sprite for item iID in slot wIdx. It returns early when the slot
        /// already holds the same item id, when the item data has ID 0, or when the template panel
        /// is missing; exceptions are logged and not rethrown, so one bad entry does not stop the
        /// loop in CreateAllGroundGood.
        /// </summary>
        private void SetOneGoodObj(int iID, ushort wIdx, ushort wX, ushort wY ,int iBaseOffSetY)
        {
            try
            {
                if (this.GdThing != null && this.GdThing[wIdx] != null && this.GdThing[wIdx].ID == iID)
                    return;

                // The slot is kept in a field and used below for both the click component and the
                // array store.
                m_iAryIdx = wIdx;

                COneItemData Item = DataMgrs.ItemData.GetOneItem(iID);
                if (Item.ID == 0)
                    return;

                //EX001 for TW版，點選被打破的木箱有時會無法進入遊戲，導致因為Pn_Good為null而發生錯誤。
                if (!Pn_Good) return;

                UIPanel panel_clone = CDupFunc.CloneGameObject<UIPanel>(Pn_Good.gameObject, Vector3.zero);
                //Panel on
                UISprite uiGoodSprite = panel_clone.GetComponentInChildren<UISprite>();
                // AdjBoxCollider is handed to the atlas lookup; when called with this sprite it
                // resizes the collider on the sprite's parent to the sprite's current size.
                ProcOfVoidWihtSprite procDelegate = AdjBoxCollider;
                UIAtlas newAtlas = WL.GameManager.AtlasManager.GetAtlas_Item(uiGoodSprite
                    , Item.BoySGID, procDelegate);

                if (uiGoodSprite == null)
                    return;

                uiGoodSprite.atlas = newAtlas;
                uiGoodSprite.spriteName = Item.BoySGID.ToString();
                uiGoodSprite.MakePixelPerfect();

                // Y is negated, so a larger packet Y places the item lower on screen.
                panel_clone.transform.localPosition = new Vector3(wX, -wY);
                panel_clone.transform.parent = this.Parent_Good.transform;


                // The component gets its slot and offset; clicks on the collider reach its
                // OnClickMe through the UIEventTrigger added below.
                OneGoodItem coneGood = panel_clone.gameObject.AddComponent<OneGoodItem>();
                coneGood.Parent_Obj = this.Parent_Good;
                coneGood.GoodPanel = panel_clone;
                coneGood.SpriteGood = uiGoodSprite;
                coneGood.EveAryIdx = m_iAryIdx;
                coneGood.BaseOffSetY = iBaseOffSetY;

                BoxCollider box = panel_clone.gameObject.AddComponent<BoxCollider>();
                // Sized to the sprite so the clickable area matches what is drawn.
                box.size = new Vector3(uiGoodSprite.width, uiGoodSprite.height);

                //取得Agent-UI 控制物件
                UIEventTrigger mEventTrigger = panel_clone.gameObject.AddComponent<UIEventTrigger>();
                mEventTrigger.onClick.Add(new EventDelegate(coneGood, "OnClickMe"));

                // This local shadows the GdThing property; the store below goes through
                // this.GdThing to reach the array.
                CGdThing GdThing = new CGdThing();
                
                GdThing.AddItem(panel_clone.gameObject, iID, m_iAryIdx);
                this.GdThing[m_iAryIdx] = GdThing;

            }
            catch (System.Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }

        }

        /// <summary>
        /// Finds the collider on the sprite's parent, which is the panel clone when the sprite is
        /// its direct child, as SetOneGoodObj adds the collider there.
        /// </summary>
        private void AdjBoxCollider(UISprite uiGoodSprite)
        {
            if (uiGoodSprite == null)
                return;

            BoxCollider box = uiGoodSprite.transform.parent.gameObject.GetComponent<BoxCollider>();
            if (box != null)
            {
                box.size = new Vector3(uiGoodSprite.width, uiGoodSprite.height);
            }
        }

        /// <summary>
        /// Reads one slot index; 0 is ignored because no item lives there.
        /// </summary>
        public void RevDelGdThing(string strPacket, ref int iPos)
        {
            ushort iThingItemIdx = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);

            if (iThingItemIdx == 0)
                return;

            this.DelItem(iThingItemIdx);
        }

        /// <summary>
        /// The first field is an item id, not a slot: AddItem places it in the first free slot.
        /// </summary>
        public void RevThrowThingToScene(string strPacket, ref int iPos )
        {
            ushort wObjIdx = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            ushort x = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            ushort y = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            int iBaseOffSetY = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

            // When the packet length is not 11 a trailing byte follows; reading it moves iPos past
            // it.
            if (strPacket.Length != 11)
            {
                byte bResult = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            }

            this.AddItem(wObjIdx, x, y, iBaseOffSetY);
        }

        /// <summary>
        /// Replaces the buffer and resets the timer, so Update waits a full second again. Records
        /// are read until iPos reaches the packet end, each as kind, slot, item id, X, Y and
        /// offset, and only kind 3 is kept.
        /// </summary>
        public void RevInitSceneThing(string strPacket, ref int iPos)
        {
            this.m_GdInfo.Clear();
            this.m_fCheckTime = 0;
            while (strPacket.Length > iPos)
            {
                TOneGoodItemInfo eveInfo = new TOneGoodItemInfo();
                eveInfo.Kind      = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                eveInfo.Idx       = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                eveInfo.ItemID    = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                eveInfo.X         = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                eveInfo.Y         = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
                eveInfo.BaseOffSetY = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
                if (eveInfo.Kind == 3)
                {
                    this.m_GdInfo.Add(eveInfo);
                }
            }
        }

        /// <summary>
        /// Builds each buffered entry at the slot given by the packet, then empties the buffer;
        /// when not in game it returns without clearing, so Update can retry.
        /// </summary>
        public void CreateAllGroundGood()
        {
            if (!WL.IsInGame) return;

            for (int i = 0; i < m_GdInfo.Count; i++)
            {
                SetOneGoodObj(m_GdInfo[i].ItemID, m_GdInfo[i].Idx, m_GdInfo[i].X, m_GdInfo[i].Y, m_GdInfo[i].BaseOffSetY);
            }
            this.m_GdInfo.Clear();
        }

        float m_fCheckTime = 0;
        int m_iAryIdx = 0;
   
        /// <summary>
        /// Example with deltaTime 0.4: the timer reads 0.4, 0.8, then 1.2 and the items are built
        /// on the third frame; once built the buffer is empty and Update stops at the first check.
        /// </summary>
        void Update()
        {
            if (m_GdInfo == null || m_GdInfo.Count <= 0)
                return;

            if (m_fCheckTime <= C_CheckCDTime)
            {
                m_fCheckTime += Time.deltaTime;
                if (m_fCheckTime >= C_CheckCDTime)
                {
                    if (Pn_Good != null && WL.IsInGame)
                    {
                        this.CreateAllGroundGood();
                    }
                    else
                    {
                        // The timer restarts while the panel is missing or the player is not in
                        // game, so creation is retried every second.
                        m_fCheckTime = 0;
                    }
                }

            }
        }

        /// <summary>
        /// The CGdThing object stays in the array after its object is destroyed; FindGdThingEmpty
        /// reuses a non-null slot only when its ID is 0.
        /// </summary>
        void DelItem(ushort wIdx)
        {
            if (wIdx == 0)
                return;
            if (this.GdThing[wIdx] != null)
            {
                if (this.GdThing[wIdx].GroundThing != null)
                {
                    Game.Utility.g_Func.DestroyAndGC(this.GdThing[wIdx].GroundThing);
                }
                this.GdThing[wIdx].DelItem();
            }
        }

        /// <summary>
        /// Returns the slot chosen, or 0 when slots 1-255 are all taken; the slot is returned even
        /// if SetOneGoodObj returned early without building anything.
        /// </summary>
        ushort AddItem(int iItemID, ushort wX, ushort wY, int iBaseOffSetY)
        {
            ushort wAddIdx = this.FindGdThingEmpty();

            if (wAddIdx != 0)
            {
                SetOneGoodObj(iItemID, wAddIdx, wX, wY, iBaseOffSetY);
            }

            return wAddIdx;
        }

        /// <summary>
        /// Returns the lowest slot from 1 that is null or has ID 0; with slot 1 holding ID 5 and
        /// slot 2 null it returns 2.
        /// </summary>
        ushort FindGdThingEmpty()
        {
            for (ushort ii = 1; ii <= 255; ii++)
            {
                CGdThing EveItem = this.GdThing[ii];
                if (EveItem != null)
                {
                    if (EveItem.ID == 0)
                    {
                        return ii;
                    }
                }
                else
                {
                    return ii;
                }
            }

            return 0;
        }

        /// <summary>
        /// True when any occupied slot's item has a sprite id whose atlas name matches; BoySGID
        /// 1203 gives "Atlas_Item_1203".
        /// </summary>
        public bool IsInGoodThingAtlas(string atalsName)
        {
            for (ushort ii = 1; ii <= 255; ii++)
            {
                if (this.GdThing[ii] == null)
                    continue;
                if (this.GdThing[ii].ID == 0)
                    continue;
                COneItemData Item = DataMgrs.ItemData.GetOneItem(this.GdThing[ii].ID);

                if (atalsName == "Atlas_Item_" + Item.BoySGID)
                {
                    return true;
                }
            }
            return false;
        }

        #region 特任務物件處裡

        /// <summary>
        /// Field order is floor, item id, cell, player id. The local player's record is always
        /// stored; another player's is stored only when that player is known and its NowFloorIdx
        /// equals bFloorIdx + 1, so floor 1 needs that player on floor 2. A sprite is then created
        /// only when the local player is on floor 2 or 3.
        /// </summary>
        public void RevGrowInSpecFloor(string strPacket, ref int iPos)
        {
            byte bFloorIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            ushort wDoorItod = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            byte bCell = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

            if (bFloorIdx == 0 || bCell == 0) return;

            if(iPlayerID == WL.InGamePlayer.ID)
            {
                this.wSpecDoorItem = wDoorItod;
                this.wSpecDoorItemX = this.PositionX[bFloorIdx, bCell];
                this.wSpecDoorItemY = this.PositionY[bFloorIdx, bCell];
            }
            else
            {
                COtherPlayer oPlayer = null;

                //檢查角色再不再
                if (WL.GameManager.HumManage.OtherPlayers.ContainsKey(iPlayerID))
                {
                    oPlayer = WL.GameManager.HumManage.OtherPlayers[iPlayerID];
                }
                if(oPlayer == null)
                {
                    return;
                }

                if (oPlayer.NowFloorIdx != bFloorIdx + 1)
                {
                    return;
                }
                this.wOtherSpecDoorItem = wDoorItod;
                this.wOtherSpecDoorItemX = this.PositionX[bFloorIdx, bCell];
                this.wOtherSpecDoorItemY = this.PositionY[bFloorIdx, bCell];
            }

            // The returned slot is recorded here, so the Clear methods can remove this sprite.
            if (WL.InGamePlayer.NowFloorIdx == 2 || WL.InGamePlayer.NowFloorIdx == 3)
            {
                ushort wAddIdx = AddItem(wDoorItod, this.PositionX[bFloorIdx, bCell], this.PositionY[bFloorIdx, bCell], 0);
                if (iPlayerID == WL.InGamePlayer.ID)
                    this.wSpecDoorItemIdx = wAddIdx;
                else
                    this.wOtherSpecDoorItemIdx = wAddIdx;
            }
        }

        /// <summary>
        /// Forgets the item; the sprite is destroyed only on floors 2 and 3, where
        /// RevGrowInSpecFloor creates it, and the slot is reset to 0 either way.
        /// </summary>
        public void ClearSpecDoorItem()
        {
            this.wSpecDoorItem = 0;
            if (this.wSpecDoorItemIdx != 0)
            {
                if (WL.InGamePlayer.NowFloorIdx == 2 || WL.InGamePlayer.NowFloorIdx == 3)
                {
                    this.DelItem(this.wSpecDoorItemIdx);
                }
            }
            this.wSpecDoorItemIdx = 0;
        }

        public void ClearOtherSpecDoorItem()
        {
            this.wOtherSpecDoorItem = 0;
            if (this.wOtherSpecDoorItemIdx != 0)
            {
                if (WL.InGamePlayer.NowFloorIdx == 2 || WL.InGamePlayer.NowFloorIdx == 3)
                {
                    this.DelItem(this.wOtherSpecDoorItemIdx);
                }
            }
            this.wOtherSpecDoorItemIdx = 0;
        }

        /// <summary>
        /// The record checked depends on whether UtensilManage.OwnerId is the local player. The
        /// sprite is rebuilt unless its slot already holds that item id, for example after
        /// ClearGdThing replaced the array; no floor check is made here.
        /// </summary>
        public void CheckSpecDoorItem()
        {
            if (WL.GameManager.UtensilManage.OwnerId == WL.InGamePlayer.ID)
            {
                if (this.wSpecDoorItem == 0) return;
                if (this.wSpecDoorItemIdx != 0 && this.GdThing[this.wSpecDoorItemIdx] != null && this.GdThing[this.wSpecDoorItemIdx].ID == this.wSpecDoorItem) return;

                this.wSpecDoorItemIdx = AddItem(wSpecDoorItem, this.wSpecDoorItemX, this.wSpecDoorItemY, 0);
            }
            else
            {
                if (this.wOtherSpecDoorItem == 0) return;
                if (this.wOtherSpecDoorItemIdx != 0 && this.GdThing[this.wOtherSpecDoorItemIdx] != null && this.GdThing[this.wOtherSpecDoorItemIdx].ID == this.wOtherSpecDoorItem) return;

                this.wOtherSpecDoorItemIdx = AddItem(wOtherSpecDoorItem, this.wOtherSpecDoorItemX, this.wOtherSpecDoorItemY, 0);
            }
        }
        #endregion

        #region 作為新進入角色看其他角色特任務道具情況

        /// <summary>
        /// Field order here is floor, cell, item id, player id, show flag. Any flag other than 1
        /// clears the other player's item; after that only 0 stops, and the new id and position are
        /// stored without creating a sprite, which CheckSpecDoorItem can do later.
        /// </summary>
        public void RevSetShowAndItemID(string strPacket, ref int iPos)
        {
            byte bFloorIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte bCell = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            ushort wDoorItod = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte bIsShow = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            if (bIsShow == 1)
            {
                //丟東西不移除
            }
            else
            {
                ClearOtherSpecDoorItem();
            }

            if (bIsShow == 0) return;
            if (bFloorIdx == 0) return;
            if (bCell == 0) return;
            
            this.wOtherSpecDoorItem = wDoorItod;
            this.wOtherSpecDoorItemX = this.PositionX[bFloorIdx, bCell];
            this.wOtherSpecDoorItemY = this.PositionY[bFloorIdx, bCell];
        }
        #endregion

    }

}
