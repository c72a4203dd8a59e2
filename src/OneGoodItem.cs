/*
 * Runs on a ground item shown in the scene. Each frame it hides the sprite while the item's bounds
 * lie off screen, and otherwise sets the panel depth from the item's Y position. A click checks
 * distance, bag space and special door items before sending a pickup request with the item's array
 * index. It does nothing until Parent_Obj is set, and Update then also needs SpriteGood and
 * GoodPanel assigned.
 */
using UnityEngine;
using Game.Logic;
using Game.Connect;

public class OneGoodItem : MonoBehaviour
{
    GameObject ParentObj;
    public GameObject Parent_Obj
    {
        get
        {
            return ParentObj;
        }
        set
        {
            ParentObj = value;
        }
    }

    UIPanel m_Good;
    public UIPanel GoodPanel
    {
        get
        {
            return m_Good;
        }
        set
        {
            m_Good = value;
        }
    }
    UISprite uiSpriteGood;
    public UISprite SpriteGood
    {
        get
        {
            return uiSpriteGood;
        }
        set
        {
            uiSpriteGood = value;
        }
    }
    int iAryIdx;
    public int EveAryIdx
    {
        get
        {
            return iAryIdx;
        }
        set
        {
            iAryIdx = value;
        }
    }
    int iBaseOffSetY;
    public int BaseOffSetY
    {
        get
        {
            return iBaseOffSetY;
        }
        set
        {
            iBaseOffSetY = value;
        }
    }
    ushort uDBID;
    public ushort DBID
    {
        get {
            return uDBID;
        }
        set {
            uDBID=value;
        }
    }
    void Update()
    {
        if (Parent_Obj == null) { 
            return;
        }
        
        // Builds a rect centred on the local position with the sprite's size. For example, at
        // (100, 40) with a 30×20 sprite it spans x 85–115 and y 30–50.
        Rect screenSize = new Rect(transform.localPosition.x - SpriteGood.width / 2, transform.localPosition.y - SpriteGood.height / 2, SpriteGood.width, SpriteGood.height);

        if (!WL.isInScreen(screenSize))
        {
            if (SpriteGood.enabled)
            {
                SpriteGood.enabled = false;
            }
           
            return;
        }
        else
        {
            if (!SpriteGood.enabled)
            {
                SpriteGood.enabled = true;
            }
        }
        
        // Lower items get a higher depth. With BaseOffSetY 1000, y 40 gives depth 960 and y -40
        // gives 1040.
        m_Good.depth = -(int)transform.localPosition.y + BaseOffSetY;
    }
    public void OnClickMe() 
    {

        // Refuses when the player's role is more than 170 units away in local coordinates.
        if (Vector3.Distance(transform.localPosition, WL.InGamePlayer.Role.transform.localPosition) > 170)
        {
            UIHandle.AC_shortMsgForm.showMsg("距离太远",1f);
            return;
        }
        // A FindEmpty result of 0 is treated as no free slot for this item's DBID.
        if (WL.GameManager.ThingManage.FindEmpty(DBID) == 0)
        {
            UIHandle.AC_shortMsgForm.showMsg("物品栏位已满", 1f); 
            return;
        }
        // On ground and underground floors two door-item indices are special. OtherSpecDoorItemIdx
        // can be picked up only by the utensil owner. SpecDoorItemIdx sends a utensil system reply
        // instead of the normal request.
        if (WL.InGamePlayer.NowFloorIdx == CStage.E_FloorIdx.GROUND || WL.InGamePlayer.NowFloorIdx == CStage.E_FloorIdx.UNDERGROUND)
        {
            if (iAryIdx == WL.GameManager.GoodManager.OtherSpecDoorItemIdx)
            {
                if(WL.GameManager.UtensilManage.OwnerId!=WL.InGamePlayer.ID){
                    UIHandle.AC_shortMsgForm.showMsg("非屋主不能捡", 1f);
                    return;
                }
            }
            if (iAryIdx == WL.GameManager.GoodManager.SpecDoorItemIdx)
            {
                if (WL.GameManager.ThingManage.FindEmpty(WL.GameManager.GoodManager.SpecDoorItem) == 0)
                {
                    UIHandle.AC_shortMsgForm.showMsg("物品栏位已满", 1f);
                    return;
                }
                WL.GameManager.FConnect.SedMessage((byte)(E_Proc.eProc_SYSTEM_UTENSIL), (byte)(E_Sub.eSubRespon), string.Empty);
                return;
            }
        }
        // Sends the normal pickup as message 23, sub 2, with the array index converted by
        // IntToChar.
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)2, Game.Connect.CBaseConnect.IntToChar(iAryIdx));
    }
}
