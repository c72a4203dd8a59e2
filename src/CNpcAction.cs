/*
 * Builds and drives the on-map display object for an NPC or pet. A static factory reuses a named
 * child or instantiates the prefab, attaches this component, and BeforeStartSet loads the body,
 * colour and weapon data that the atlas methods then draw. Body and weapon sprites take their
 * atlas from the atlas manager when it has one; otherwise a download starts, and its callbacks
 * reapply pixel size, weapon colour and pose. Movement fills a one-based node array either from a
 * script or from random points around MotionX/MotionY, and FinishDo applies the arrive effect when
 * the base class reports a finished walk. Clicks, from the player or OutCallClickDo, run the
 * script event at the NPC's array index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Type.Events;
using Game.Utility;
using Game.Data;

/// <summary>
/// NPC 到達目的地後的處理 (CNpcAction.ArriveEffectType)
/// </summary>
public static class E_Npc_ArriveEffectType
{
    /// <summary>
    /// FinishDo acts only on HideWhenArrive and DestroyWhenArrive, so None and StayWhenArrive both
    /// just mark arrival.
    /// </summary>
    public const byte None = 0;
    /// <summary>到達後停在原地</summary>
    public const byte StayWhenArrive = 1;
    /// <summary>到達後隱藏</summary>
    public const byte HideWhenArrive = 2;
    /// <summary>到達後銷毀 (例: 送貨的 NPC)</summary>
    public const byte DestroyWhenArrive = 3;
}

/// <summary>
/// 地圖 NPC / 寵物的顯示物件: 依 NPC 資料的身體圖, 顏色表, 武器圖顯示,
/// 並處理劇本指定的移動路徑 (PathMed) 與隨機巡走.
/// </summary>
public class CNpcAction : CBaseRoleAction
{
    public enum E_Emotion
    {
        None = 0,
        one = 1,
        two = 2,
        three = 3,
        happy = 4,
    }

    /// <summary>NPC 顯示物件的 Prefab 名稱 (Resources/Prefabs/Npc)</summary>
    public const string C_NpcPrefabName = "Npc";

    /// <summary>路徑節點數上限 (索引 1 起)</summary>
    public const int C_MaxPathNode = 50;

    public TBaseNpc Owner;
    /// <summary>
    /// Index passed to EventManage.RunEvent when the NPC is clicked; it is read at click time.
    /// </summary>
    public int InAryIndex;
    public ushort NpcID;
    /// <summary>
    /// Key for every NpcData lookup. It falls back to NpcID when no model is given.
    /// </summary>
    public ushort ModelingID;
    public int BodyPicNum;
    public string ColorTable = string.Empty;
    public int WeaponNum;
    public byte IsHuge;
    public E_JmaPicSize JmaSize;
    public E_ShowState ShowStatus = E_ShowState.None;
    public byte FBeginDirection;
    /// <summary>腳底到圖中心的高度</summary>
    public float FeeLocalHeight;
    /// <summary>當坐騎時, 騎乘者的位移</summary>
    public float FRidWidth;
    public float FRidHeight;

    #region 移動
    public float MapX;
    public float MapY;
    /// <summary>出生點 (劇本原始位置)</summary>
    public float ObjX;
    public float ObjY;
    /// <summary>
    /// Cleared by Movement and set again by FinishDo.
    /// </summary>
    public bool IsArrive = true;
    public bool isStopMove;
    public byte ArriveEffectType;
    public byte MotionType;
    public byte MotionBack;
    public ushort MotionSuspendMs;
    public int MotionX;
    public int MotionY;
    public int MotionWidth;
    public int MotionHeight;
    /// <summary>
    /// Sized C_MaxPathNode + 1 so nodes sit at indices 1..50. Neither filler writes slot 0.
    /// </summary>
    public TPoint[] PathMed = new TPoint[C_MaxPathNode + 1];
    /// <summary>
    /// 0 means no path; SetEventMove sets it to 1 when it starts toward the first node.
    /// </summary>
    public int PathMedIndex;
    public float[] PathWaitTime = new float[C_MaxPathNode + 1];
    public float NeedWaitTime;
    #endregion

    private Color m_cDefaultWeaponColor = Color.white;
    private bool m_bWeaponShow = true;
    private System.Random m_Rnd = new System.Random();

    public UISprite BodySprite
    {
        // Looked up again on every access rather than cached.
        get { return ChildSprite("Body"); }
    }

    public UISprite Shadow
    {
        get { return ChildSprite(C_RoleShadowObjName); }
    }

    UISprite WeaponSprite
    {
        get { return ChildSprite("Weapon"); }
    }

    /// <summary>劇本觸發範圍</summary>
    public CRoleTriggerCtrl FEveTrigger
    {
        get { return GetComponent<CRoleTriggerCtrl>(); }
    }

    UISprite ChildSprite(string strName)
    {
        // Searches direct children first, then the show container.
        Transform tr = transform.FindChild(strName);
        if (tr == null && FShowContainer != null)
        {
            tr = FShowContainer.FindChild(strName);
        }
        return tr != null ? tr.GetComponent<UISprite>() : null;
    }

    #region 建立

    /// <summary>
    /// 建立 (或取用同名的) NPC 顯示物件, 放在 cParent 底下
    /// </summary>
    public static CNpcAction GetShowNpc(TBaseNpc cOwner, long lAryIndex, int iNpcID, int iModelingID, Component cParent,
        bool bUseEvent, string strObjName, string strShowName = null)
    {
        GameObject oParent = cParent != null ? cParent.gameObject : null;
        GameObject oNpc = null;
        // Reusing an existing child with the same name stops repeated calls from stacking
        // duplicate objects.
        if (oParent != null && !string.IsNullOrEmpty(strObjName))
        {
            Transform trOld = oParent.transform.FindChild(strObjName);
            if (trOld != null)
            {
                oNpc = trOld.gameObject;
            }
        }
        if (oNpc == null)
        {
            oNpc = WL.InstanceGameObject(C_NpcPrefabName, oParent);
        }
        // If instantiation yields nothing, a bare object still receives the component.
        if (oNpc == null)
        {
            // 沒有 Prefab 時建立空物件 (身體等子物件由圖集載入後才有)
            oNpc = new GameObject(C_NpcPrefabName);
            if (oParent != null)
            {
                oNpc.transform.SetParent(oParent.transform, false);
            }
        }
        if (!string.IsNullOrEmpty(strObjName))
        {
            oNpc.name = strObjName;
        }
        CNpcAction cAct = oNpc.GetComponent<CNpcAction>();
        if (cAct == null)
        {
            cAct = oNpc.AddComponent<CNpcAction>();
        }
        // The long index is narrowed to int here.
        cAct.BeforeStartSet(cOwner, (int)lAryIndex, iNpcID, iModelingID, bUseEvent, strShowName);
        return cAct;
    }

    /// <summary>
    /// 開始顯示前: 記下擁有者與 NPC 資料 (模型ID 為 0 時用 NPC ID), 設定名稱
    /// </summary>
    public void BeforeStartSet(TBaseNpc cOwner, int iAryIndex, int iNpcID, int iModelingID = 0, bool bUseEvent = false, string strShowName = null)
    {
        Owner = cOwner;
        InAryIndex = iAryIndex;
        NpcID = (ushort)iNpcID;
        // For example, NPC 120 with model 0 uses model 120, and with model 340 uses 340.
        ModelingID = (ushort)(iModelingID > 0 ? iModelingID : iNpcID);
        LoadNpcData();
        CRoleTriggerCtrl cTrigger = FEveTrigger;
        // A trigger is added only when events are wanted. An existing one is reused and enabled or
        // disabled by bUseEvent.
        if (cTrigger == null && bUseEvent)
        {
            // 劇本 NPC 的觸發範圍綁在身體圖上 (同 CIdleFNpcAIInHouse.SetClickFuncionName)
            cTrigger = gameObject.AddComponent<CRoleTriggerCtrl>();
            cTrigger.MainSprite = BodySprite;
        }
        if (cTrigger != null)
        {
            cTrigger.enabled = bUseEvent;
            // 點了劇本 NPC: 以它在事件 NPC 表的索引開始對話
            UIEventTrigger cEventTrigger = cTrigger.GetComponent<UIEventTrigger>();
            if (cEventTrigger == null)
            {
                cEventTrigger = gameObject.AddComponent<UIEventTrigger>();   // CRoleTriggerCtrl 的 RequireComponent
            }
            // EventDelegate.Set replaces earlier handlers, so calling BeforeStartSet again does
            // not stack clicks. The handler checks the trigger's enabled state at click time.
            EventDelegate.Set(cEventTrigger.onClick, delegate
            {
                if (cTrigger.enabled && WL.GameManager != null && WL.GameManager.EventManage != null)
                {
                    WL.GameManager.EventManage.RunEvent(InAryIndex);
                }
            });
        }
        if (strShowName != null)
        {
            // The name is set only when one is given; the kind defaults to MapNpc without an
            // owner.
            SetRoleName(strShowName, cOwner != null ? cOwner.Hum_Kind : E_HumKind.MapNpc);
        }
    }

    void LoadNpcData()
    {
        // Without the data table or a model, the previously loaded values stay.
        if (DataMgrs.NpcData == null || ModelingID == 0)
        {
            return;
        }
        BodyPicNum = DataMgrs.NpcData.GetBodyPicNum(ModelingID);
        JmaSize = DataMgrs.NpcData.GetBodySizeKind(ModelingID);
        // Size kind _128 gives 128; every other kind gives 256.
        FJmaWH = JmaSize == E_JmaPicSize._128 ? 128 : 256;
        IsHuge = DataMgrs.NpcData.GetVisibleKind(ModelingID);
        ColorTable = DataMgrs.NpcData.GetColorTable(ModelingID);
        WeaponNum = DataMgrs.NpcData.GetWeaponPicNum(ModelingID);
        ManualCheckBodySprite();
    }

    /// <summary>寵物資料改變 (模型, 武器圖, 顏色)</summary>
    public void UpdateFNPCInfo(int iNpcID, int iModelingID, ushort wWeaponPic, string strColor)
    {
        NpcID = (ushort)iNpcID;
        ModelingID = (ushort)(iModelingID > 0 ? iModelingID : iNpcID);
        LoadNpcData();
        // A weapon or colour from the caller overrides the table values only when present. The
        // body is then redrawn, because LoadNpcData already drew it with the table colour.
        if (wWeaponPic > 0)
        {
            WeaponNum = wWeaponPic;
        }
        if (!string.IsNullOrEmpty(strColor))
        {
            ColorTable = strColor;
        }
        ManualCheckBodySprite();
        NpcWeaponShowStatus(m_bWeaponShow);
    }

    public void SetColorTable(int iNpcID)
    {
        if (DataMgrs.NpcData != null)
        {
            ColorTable = DataMgrs.NpcData.GetColorTable(iNpcID);
            ManualCheckBodySprite();
        }
    }

    /// <summary>身體圖集: 已有則套用, 沒有則下載</summary>
    public void ManualCheckBodySprite()
    {
        UISprite cBody = BodySprite;
        // No body child or no picture number means nothing to draw.
        if (cBody == null || BodyPicNum <= 0)
        {
            return;
        }
        UIAtlas cAtlas = WL.GameManager != null && WL.GameManager.AtlasManager != null
            ? WL.GameManager.AtlasManager.GetAtlas_Npc(BodyPicNum, ColorTable) : null;
        if (cAtlas != null)
        {
            cBody.atlas = cAtlas;
            // Reapplies the current pose so the body uses the new atlas.
            SetPose(CurrPose);
        }
        else
        {
            DoAtlasDownload(cBody, (ushort)BodyPicNum, ColorTable, E_PrefabUseType.NpcAtlas);
        }
    }

    /// <summary>圖集下載完成: 換上新圖集</summary>
    public void OnAtlasChangeDo(UISprite cSp, E_PrefabUseType eType)
    {
        if (cSp == null)
        {
            return;
        }
        // The weapon gets its default colour and visibility here, because NpcWeaponShowStatus may
        // have run before the atlas arrived.
        if (eType == E_PrefabUseType.NpcWeapon)
        {
            cSp.color = m_cDefaultWeaponColor;
            g_Func.SetGOActive(cSp, m_bWeaponShow);
        }
        cSp.MakePixelPerfect();
    }

    /// <summary>身體圖下載完成後重新擺一次目前的姿勢</summary>
    public void OnDownloadCheckAndSetPoseAgain(E_PrefabUseType eType)
    {
        // Only body downloads re-pose; weapon downloads are handled in OnAtlasChangeDo.
        if (eType == E_PrefabUseType.NpcAtlas)
        {
            SetPose(CurrPose);
        }
    }

    public void CloneBodySpriteTo(ref UISprite cTarget)
    {
        UISprite cBody = BodySprite;
        if (cTarget == null || cBody == null)
        {
            return;
        }
        // Copies the atlas and frame, then resizes the target to the frame's native pixel size.
        cTarget.atlas = cBody.atlas;
        cTarget.spriteName = cBody.spriteName;
        cTarget.MakePixelPerfect();
    }

    public void NpcWeaponShowStatus(bool bShow)
    {
        // The flag is stored even without a weapon child, so OnAtlasChangeDo and UpdateFNPCInfo
        // can reuse it later.
        m_bWeaponShow = bShow;
        UISprite cWeapon = WeaponSprite;
        if (cWeapon == null)
        {
            return;
        }
        // An atlas is fetched only when showing, a weapon number exists and none is assigned; an
        // already assigned atlas is kept.
        if (bShow && WeaponNum > 0 && cWeapon.atlas == null)
        {
            UIAtlas cAtlas = WL.GameManager != null && WL.GameManager.AtlasManager != null
                ? WL.GameManager.AtlasManager.GetAtlas_Npc(WeaponNum, ColorTable) : null;
            if (cAtlas != null)
            {
                cWeapon.atlas = cAtlas;
            }
            else
            {
                DoAtlasDownload(cWeapon, (ushort)WeaponNum, ColorTable, E_PrefabUseType.NpcWeapon);
            }
        }
        // A WeaponNum of 0 keeps the weapon hidden whatever bShow says.
        g_Func.SetGOActive(cWeapon, bShow && WeaponNum > 0);
    }

    public void SetDefaultWeaponColor(Color cColor)
    {
        // Also stored so that a later weapon download gets this colour in OnAtlasChangeDo.
        m_cDefaultWeaponColor = cColor;
        if (WeaponSprite != null)
        {
            WeaponSprite.color = cColor;
        }
    }

    public void SetBaseOffSetY(int iOffsetY)
    {
        BaseOffSetY = iOffsetY;
    }

    /// <summary>劇情用: 顯示並擺出站姿</summary>
    public void MovieNpcShow()
    {
        g_Func.SetGOActive(gameObject, true);
        ShowStatus = E_ShowState.Visible;
        SetPose(E_Pose.Stand);
    }

    public void DoDestroy()
    {
        g_Func.DestroyAndGC(gameObject);
    }

    #endregion

    #region 顯示範圍

    public void DoCheckShow(Rect rcView, bool bForceHide)
    {
        // Hidden when forced, when the state is Hide or TimeHide, or when the map position lies
        // outside the view rectangle.
        bool bShow = !bForceHide && ShowStatus != E_ShowState.Hide && ShowStatus != E_ShowState.TimeHide
            && rcView.Contains(new Vector2(MapX, MapY));
        if (FShowContainer != null)
        {
            g_Func.SetGOActive(FShowContainer.gameObject, bShow);
        }
        SetNameShow(bShow);
    }

    /// <summary>寵物跟隨主人: 與主人同場景才顯示</summary>
    public void FollowNpcCheckShow()
    {
        // Shown in every case except when the owner is a follow pet that is not visible; no owner
        // or no player means shown.
        bool bShow = Owner == null || WL.InGamePlayer == null || !(Owner is CFollowNpc)
            || ((CFollowNpc)Owner).Visible;
        if (FShowContainer != null)
        {
            g_Func.SetGOActive(FShowContainer.gameObject, bShow);
        }
    }

    #endregion

    #region 移動

    public override void SetPosition(float fMapX, float fMapY)
    {
        MapX = fMapX;
        MapY = fMapY;
        // Keeps MapX/MapY in step before the base class places the object.
        base.SetPosition(fMapX, fMapY);
    }

    /// <summary>以 iSpeed (每秒地圖單位) 走到 (fMapX, fMapY)</summary>
    public void Movement(float fMapX, float fMapY, int iSpeed)
    {
        // A speed of 0 or less keeps the current speed. MapX/MapY hold the target from here on,
        // not the current spot.
        if (iSpeed > 0)
        {
            MoveSpeed = iSpeed;
        }
        IsArrive = false;
        MapX = fMapX;
        MapY = fMapY;
        WalkTo_MapPt(fMapX, fMapY);
    }

    protected override void FinishDo()
    {
        base.FinishDo();
        // Arrival is marked before the effect, which may hide or destroy this object.
        IsArrive = true;
        switch (ArriveEffectType)
        {
            case E_Npc_ArriveEffectType.HideWhenArrive:
                ShowStatus = E_ShowState.Hide;
                g_Func.SetGOActive(gameObject, false);
                break;
            case E_Npc_ArriveEffectType.DestroyWhenArrive:
                DoDestroy();
                break;
        }
    }

    /// <summary>
    /// 劇本指定的移動: 依序走過節點 (Position 1 ~ PosNum), 到達後依 byArriveEffectType 處理
    /// </summary>
    public void SetEventMove(rd_ReParaNode rMoveInfo, byte byArriveEffectType)
    {
        ArriveEffectType = byArriveEffectType;
        PathMedIndex = 0;
        // The count is capped at the array length minus one, because index 0 is unused. For
        // example, PosNum 5 with a 4-element array gives 3 nodes; nodes past 50 are dropped by the
        // loop.
        int iNum = Math.Min(rMoveInfo.PosNum, (byte)(rMoveInfo.Position == null ? 0 : rMoveInfo.Position.Length - 1));
        for (int i = 1; i <= C_MaxPathNode; i++)
        {
            // Slots past the count are zeroed and all wait times cleared, so nothing from an
            // earlier path survives.
            PathMed[i] = i <= iNum ? rMoveInfo.Position[i] : TPoint.zero;
            PathWaitTime[i] = 0;
        }
        if (iNum > 0)
        {
            PathMedIndex = 1;
            // Script speed is scaled by 10; a speed of 0 keeps the current speed.
            Movement(PathMed[1].x, PathMed[1].y, rMoveInfo.Speed > 0 ? rMoveInfo.Speed * 10 : 0);
        }
    }

    /// <summary>
    /// 在出生點附近 (MotionWidth x MotionHeight 範圍內) 隨機產生巡走節點
    /// </summary>
    public void PathRandom()
    {
        // Fills indices 2..50 and leaves node 1 untouched. Next's upper bound is exclusive, hence
        // the +1: MotionX 100 with width 20 gives 80..120 inclusive. The wait converts
        // milliseconds to seconds, so 1500 gives 1.5.
        for (int i = 2; i <= C_MaxPathNode; i++)
        {
            int iX = MotionX + (MotionWidth > 0 ? m_Rnd.Next(-MotionWidth, MotionWidth + 1) : 0);
            int iY = MotionY + (MotionHeight > 0 ? m_Rnd.Next(-MotionHeight, MotionHeight + 1) : 0);
            PathMed[i] = new TPoint(iX, iY);
            PathWaitTime[i] = MotionSuspendMs / 1000f;
        }
    }

    public void HorseStartWalk()
    {
        SetPose(E_Pose.Walk);
    }

    public void HorseStopWalk()
    {
        SetPose(E_Pose.Stand);
    }

    #endregion

    /// <summary>外部要求點擊這個 NPC (等同玩家點了它)</summary>
    public void OutCallClickDo()
    {
        // 點擊事件登記在觸發範圍物件的 UIEventTrigger 上
        UIEventTrigger cTrigger = FEveTrigger != null ? FEveTrigger.GetComponent<UIEventTrigger>() : null;
        // Runs the same handlers as a real click, so a disabled trigger makes the handler from
        // BeforeStartSet do nothing.
        if (cTrigger != null)
        {
            EventDelegate.Execute(cTrigger.onClick);
        }
    }
}
