/*
 * Drives one pillar's visual and the owner's touch and drag input on it. Start wires press,
 * release, drag and drag-end through NGUI's UIEventTrigger to methods named by string, so renaming
 * those methods breaks the wiring. Press decides whether the pillar may be handled and, in Del
 * mode, deletes it; drag tints the target floor tile; drag end moves the pillar or, for the ghost,
 * adds one through CPillarManage. ChangeTargetFloorColor and RecoverFloorColor share
 * m_v3PreFloorPos, the last tinted tile.
 */
using System;
using Game.Logic;
using static Game.Logic.UIHandle;
using Game.Utility;
using Game.Const;
using UnityEngine;

public class CPillarUtensil : TGdUtensil {
    private UIEventTrigger m_Event;
    public UIDragDropItem cUIDragDropItem;
    private BoxCollider m_Box;
    
    private Cplayer m_Player;
    private CPillarManage m_PillarManage;
    /// <summary>
    /// Cleared by PressPillarDo when the pillar may not be dragged; DragPillarDo and
    /// DragPillarEndDo act only while it is true, and ReleasePillarDo sets it back.
    /// </summary>
    private bool m_bCanHandleFur = true;
    private Vector3 m_v3PreFloorPos = Vector3.zero;
    public bool mbCanHandleFur
    {
        get
        {
            return m_bCanHandleFur;
        }
        private set
        {
            m_bCanHandleFur = value;
        }
    }
    public BoxCollider mBox
    {
        get
        {
            return m_Box;
        }
    }
    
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
    public CPillarManage mPillarManage
    {
        get
        {
            if (m_PillarManage == null && WL.GameManager != null)
            {
                m_PillarManage = WL.GameManager.PillarManage;
            }
            return m_PillarManage;
        }
    }
    
    
    
    
    /// <summary>
    /// When isOwner is false only the trigger and collider are set up, with no drag component or
    /// handlers. The handler lists are cleared before adding, so a repeated Start does not register
    /// duplicates.
    /// </summary>
    void Start()
    {
        uiSprite = GetComponentInChildren<UISprite>();
        if(CUtensilManage.Instance.isOwner())
        {
            cUIDragDropItem = GetComponent<UIDragDropItem>();
            if(cUIDragDropItem == null)
            {
                cUIDragDropItem = gameObject.AddComponent<UIDragDropItem>();
            }
        }
		
        m_Event = GetComponent<UIEventTrigger>();
        if(m_Event == null)
        {
            m_Event = gameObject.AddComponent<UIEventTrigger>();
        }
        if((m_Event != null) && CUtensilManage.Instance.isOwner())
        {
            m_Event.onPress.Clear();
            m_Event.onRelease.Clear();
            m_Event.onDragStart.Clear();
            m_Event.onDragEnd.Clear();
            m_Event.onClick.Clear();
            m_Event.onDrag.Clear();
            m_Event.onPress.Add(new EventDelegate(this, "PressPillarDo"));
            m_Event.onRelease.Add(new EventDelegate(this, "ReleasePillarDo"));
            m_Event.onDragEnd.Add(new EventDelegate(this, "DragPillarEndDo"));
            m_Event.onDrag.Add(new EventDelegate(this, "DragPillarDo"));
        }
        m_Box = gameObject.GetComponent<BoxCollider>();
        if(m_Box == null)
        {
            m_Box = gameObject.AddComponent<BoxCollider>();
        }
    }
    
    void PressPillarDo()
    {
        if (UICamera.activeTouches.Count > 1)
        {
            // With more than one touch the drag component is handed to g_Func.DestroyAndGC;
            // ReleasePillarDo adds a new one afterwards.
            g_Func.DestroyAndGC(cUIDragDropItem, false, false);
        }

        if (mPillarManage != null)
        {
            // In Del mode a press deletes this pillar at once through its stored cell, provided
            // nothing hangs on it.
            if (mPillarManage.mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Del)
            {
                if (mPlayer != null && cUIDragDropItem != null)
                {
                    var pillar = cUIDragDropItem.GetComponent<CPillarUtensil>();
                    if (pillar != null && pillar.mHomePillar != null)
                    {
                        if (pillar.mHomePillar.FurIdx_LB == 0 && pillar.mHomePillar.FurIdx_RB == 0)
                        {
                            mPillarManage.DelOne(pillar.mHomePillar.IdxX, pillar.mHomePillar.IdxY, mPlayer.NowFloorIdx);
                        }else
                        {
                            AC_shortMsgForm.showMsg("请先将柱子上的器具取下", 2.5f);
                        }
                    }
                }
            }
            else
            {
                // In any mode other than Del, Move and Add, dragging is blocked until release.
                if (mPillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_Move
                    && mPillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_Add)
                {

                    cUIDragDropItem.interactable = false;
                    mbCanHandleFur = false;
                    return;
                }
            }
        }
        // Del mode also reaches this check, so a pillar with hung furniture is blocked from
        // dragging in every mode that gets here.
        if (cUIDragDropItem != null)
        {
            var pillar = cUIDragDropItem.GetComponent<CPillarUtensil>();
            if (pillar != null && pillar.mHomePillar != null && cUIDragDropItem != null)
            {
                if (pillar.mHomePillar.FurIdx_LB > 0 || pillar.mHomePillar.FurIdx_RB > 0)
                {
                    AC_shortMsgForm.showMsg("请先将柱子上的器具取下", 2.5f);
                    cUIDragDropItem.interactable = false;
                    mbCanHandleFur = false;
                }
            }
        }
        
    }
    
    void ReleasePillarDo()
    {
        if (cUIDragDropItem == null)
        {
            cUIDragDropItem = gameObject.GetComponent<UIDragDropItem>();
            if (cUIDragDropItem == null)
            {
                cUIDragDropItem = gameObject.AddComponent<UIDragDropItem>();
            }
        }
        if (cUIDragDropItem != null)
        {
            cUIDragDropItem.interactable = true;
        }
        mbCanHandleFur = true;
    }
    
    
    
    
    
    /// <summary>
    /// While dragging in Move or Add mode, clears the previous tint, converts the local position to
    /// a grid cell, floors both coordinates and tints the new cell green or red.
    /// </summary>
    void DragPillarDo()
    {
        if (!mbCanHandleFur
            || mPlayer == null 
            || WL.GameManager == null 
            || WL.GameManager.HouseManager == null 
            || mPillarManage == null 
            || mPillarManage.mTempPillarObj == null
            || (mPillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_Move
            && mPillarManage.mEWorkMode != E_PillarWorkMode.E_PillarWorkMode_Add) 
            || uiSprite == null
            )
            return;

        RecoverFloorColor();
        Vector3 v3GridPos = Localpos2Grid();
        v3GridPos.x = Mathf.FloorToInt(v3GridPos.x);
        v3GridPos.y = Mathf.FloorToInt(v3GridPos.y);
        ChangeTargetFloorColor(v3GridPos);
    }
    
    /// <summary>
    /// A drag blocked at press only re-enables dragging. In Move mode a blocked target snaps the
    /// pillar back to its home cell, otherwise MoveOne moves it. In Add mode the ghost's grid cell
    /// goes to AddOne, and the ghost returns to the player role's position whether that succeeds or
    /// not.
    /// </summary>
    void DragPillarEndDo()
    {
        Vector3 v3GridPos = Vector3.zero;
        if (mPillarManage == null)
        {
            return;
        }
        if (!mbCanHandleFur)
        {
            mbCanHandleFur = true;
            if (cUIDragDropItem != null)
            {
                cUIDragDropItem.interactable = true;
            }
            return;
        }
        

        if (mPlayer == null 
            || WL.GameManager == null 
            || WL.GameManager.HouseManager == null 
            || uiSprite == null)
            return;

        RecoverFloorColor();
        uiSprite.alpha = 1f;
        if (cUIDragDropItem != null)
        {
            if (mPillarManage.mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Move)
            {
                CPillarUtensil pillar = cUIDragDropItem.GetComponent<CPillarUtensil>();
                if (pillar != null && pillar.mHomePillar != null)
                {
                    v3GridPos = pillar.Localpos2Grid();
                    v3GridPos.x = Mathf.FloorToInt(v3GridPos.x);
                    v3GridPos.y = Mathf.FloorToInt(v3GridPos.y);
                    if (mPillarManage.CheckDash(mPlayer.NowFloorIdx, (int)v3GridPos.x, (int)v3GridPos.y, pillar))
                    {
                        Vector3 v3TempPos = Vector3.zero;
                        // Home cell (1,1) becomes grid (29,27) and screen (880, -272), the formula
                        // CPillarManage uses, with -680 written out for -720 + 40.
                        v3TempPos.x = pillar.mHomePillar.IdxX + 29 - 1;
                        v3TempPos.y = pillar.mHomePillar.IdxY + 27 - 1;
                        pillar.transform.localPosition = new Vector3(-680f + (v3TempPos.x * 30f) + ((50f - v3TempPos.y) * 30f), -182f + ((50f - v3TempPos.y) * 15f) - (v3TempPos.x * 15f));
                        return;
                    }
                    // The source is a pillar cell and the destination a grid cell, as MoveOne
                    // expects.
                    mPillarManage.MoveOne(pillar.mHomePillar.IdxX, pillar.mHomePillar.IdxY,
                        (int)v3GridPos.x, (int)v3GridPos.y, mPlayer.NowFloorIdx);
                }
            }else if(mPillarManage.mEWorkMode == E_PillarWorkMode.E_PillarWorkMode_Add)
            {
                if (mPillarManage.mTempPillarObj == null)
                {
                    return;
                }

                v3GridPos = mPillarManage.mTempPillarObj.Localpos2Grid();
                v3GridPos.x = Mathf.FloorToInt(v3GridPos.x);
                v3GridPos.y = Mathf.FloorToInt(v3GridPos.y);
                if (mPillarManage.CheckDash(mPlayer.NowFloorIdx, (int) v3GridPos.x, (int) v3GridPos.y,
                    mPillarManage.mTempPillarObj))
                {
                    if (WL.InGamePlayer != null && WL.InGamePlayer.Role != null)
                    {
                        mPillarManage.mTempPillarObj.SetPosition(WL.InGamePlayer.Role.transform.position);
                    }


                    return;
                }

                // Grid (29,27) becomes pillar cell (1,1); bShowMsg true shows a message when the
                // cell is blocked.
                if (mPillarManage.AddOne((Mathf.FloorToInt((float) (v3GridPos.x - 29 + 1))),
                    (Mathf.FloorToInt((float) (v3GridPos.y - 27 + 1))),
                    mPlayer.NowFloorIdx, true))
                {
                    if (WL.InGamePlayer != null && WL.InGamePlayer.Role != null)
                    {
                        mPillarManage.mTempPillarObj.SetPosition(WL.InGamePlayer.Role.transform.position);
                    }
                }else
                {
                    if (WL.InGamePlayer != null && WL.InGamePlayer.Role != null)
                    {
                        mPillarManage.mTempPillarObj.SetPosition(WL.InGamePlayer.Role.transform.position);
                    }
                }
                
                mPillarManage.mTempPillarObj.RecoverFloorColor();
            }
        }
    }

    
    /// <summary>
    /// Tints only a tile inside the floor array (index 0 excluded) and the scene's valid rect: red
    /// when CheckDash reports blocked, green otherwise. It stores the cell for RecoverFloorColor
    /// and shows this pillar at 0.75 alpha.
    /// </summary>
    public void ChangeTargetFloorColor(Vector3 v3GridPos)
    {
        if (v3GridPos.x > 0 && v3GridPos.y > 0 && (v3GridPos.x < WL.GameManager.HouseManager.Floor.GetLength(0)) &&
            (v3GridPos.y < WL.GameManager.HouseManager.Floor.GetLength(1)) &&
            CUtensilManage.Instance != null &&
            gFurConst.SizeKindToValidRect2[(int) (CUtensilManage.Instance.HomeSceneSize)].Overlaps(new Rect(v3GridPos.x,
                v3GridPos.y, 1, 1)))
        {
            Color c = Color.green;
            if (mPillarManage.CheckDash(mPlayer.NowFloorIdx, (int) v3GridPos.x, (int) v3GridPos.y, this))
            {
                c = Color.red;
            }
            if (WL.GameManager.HouseManager.Floor[(int)v3GridPos.x,(int) v3GridPos.y] != null)
                WL.GameManager.HouseManager.Floor[(int)v3GridPos.x, (int)v3GridPos.y].color = c;
            m_v3PreFloorPos = v3GridPos;
            uiSprite.alpha = 0.75f;
        } 
    }

    /// <summary>
    /// Resets the last tinted tile to Color32(0,0,0,1); the stored cell is kept, so later calls
    /// reset that same tile again.
    /// </summary>
    public void RecoverFloorColor()
    {
        if (m_v3PreFloorPos.x > 0 && m_v3PreFloorPos.y > 0 && (m_v3PreFloorPos.x < WL.GameManager.HouseManager.Floor.GetLength(0)) &&
            (m_v3PreFloorPos.y < WL.GameManager.HouseManager.Floor.GetLength(1))
            && WL.GameManager.HouseManager.Floor[(int)m_v3PreFloorPos.x, (int)m_v3PreFloorPos.y] != null)
        {
            WL.GameManager.HouseManager.Floor[(int)m_v3PreFloorPos.x, (int)m_v3PreFloorPos.y].color = new Color32(0, 0, 0, 1);
        }
    }
    
    /// <summary>
    /// CPillarManage.SetAllPillarBoxStatus calls this for every placed pillar.
    /// </summary>
    public void SetBoxStatus(bool bActive)
    {
        if (m_Box != null)
        {
            m_Box.enabled = bActive;
        }
    }
}
