/*
 * Loads role and NPC sprite atlases on demand, and shows an NGUI map character: its pose, facing,
 * walk tween, draw depth, name label, head icons and texts, emotion and speech bubble. The static
 * part keeps one shared map from a waiting UISprite to the atlas file it needs. DoAtlasDownload
 * fills that map and requests the file. OnCompleteDownloadAtlas resolves the finished file to an
 * atlas by use kind, gives it to every sprite waiting on that file, and then OnRoleChangeAtlasDo
 * refreshes the owning role, NPC, vehicle or form. Each instance finds its children by fixed names
 * (Body, Shadow, Emotion, Label, ShowBodyContainer) and caches them. Pose and facing are turned
 * into a sprite-name prefix for the body animation, and LateUpdate sets the panel depth from the
 * on-screen y and repeats the emotion animation.
 */
#region Usings

using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;

using UnityEngine;

using Game.Logic;
using Game.Type.Role;
using Game.Const;
using Game.Data;
using Game.Type;
using static Game.Data.DataMgrs;
using Game.Utility;
using Game.Download;

#endregion

/// <summary>
/// Expects a UIPanel on the same GameObject (read in Awake) and the named children directly under
/// it. Subclasses such as CRoleAction, CNpcAction and CFightRoleAction are told apart at runtime by
/// the static download callbacks.
/// </summary>
public class CBaseRoleAction : MonoBehaviour
{    
    #region New add of 2010-05-11

    #region Member

    #region const

    /// <summary>
    /// 移動長度
    /// </summary>
    private const float C_FollowMoveSpeed = 0.15f;

    /// <summary>
    /// 身體顯示父物件名稱
    /// </summary>
    public const string C_BodyShowContainerName = "ShowBodyContainer";

    /// <summary>
    /// 影子物件名稱
    /// </summary>
    public const string C_RoleShadowObjName = "Shadow";

    /// <summary>
    /// 情緒物件名稱
    /// </summary>
    public const string C_EmotionObjName = "Emotion";

    /// <summary>
    /// 場景特效Sprite名稱
    /// </summary>
    public const string C_SceneEffectSpriteName = "EffectSprite";

    /// <summary>
    /// 軌跡
    /// </summary>
    public const string C_ShowTraffic = "ShowTraffic";

    #endregion

    #region Download

    /// <summary>
    /// 下載紀錄 
    /// </summary>
    protected static Dictionary<UISprite, string> FDownloadingMap = new Dictionary<UISprite, string>();

    /// <summary>
    /// 下載完成的圖集
    /// </summary>
    private static UIAtlas m_uiAtlas;

    /// <summary>
    /// 下載完成的圖號
    /// </summary>
    private static int m_iPicNum;

    /// <summary>
    /// m_strPicNum, m_iPicNum, m_strColor and m_uiAtlas are static scratch values for
    /// OnCompleteDownloadAtlas and are overwritten on every call; m_uiAtlas is set back to null
    /// once the atlas it found has been handed out.
    /// </summary>
    private static string m_strPicNum;

    /// <summary>
    /// 下載完成的色表
    /// </summary>
    private static string m_strColor;

    #endregion

    #endregion

    #endregion

    #region Download

    /// <summary>
    /// 動態取得圖集名稱並呼叫下載
    /// </summary>
    /// <param name="cSp"></param>
    /// <param name="wPicNum"></param>
    /// <param name="strColorTable"></param>
    /// <param name="eType"></param>
    public static void DoAtlasDownload(UISprite cSp, ushort wPicNum, string strColorTable, E_PrefabUseType eType,
        bool NeedCheckRam = true)
    {
        // wPicNum is a ushort, so this only rejects picture number 0; nothing is recorded or
        // requested for it.
        if (0 >= wPicNum) return;

        string tAtlasFileName = string.Empty;
        gGameRuleFunc.CombineNumAndColorToFileName(wPicNum, strColorTable, out tAtlasFileName);
        // The 11-character "Atlas_Role_" prefix is what OnCompleteDownloadAtlas strips with
        // Substring(11) to read the picture number back.
        tAtlasFileName = "Atlas_Role_" + tAtlasFileName;

        // The map has one entry per sprite. If this sprite is already waiting, its recorded file
        // name stays as it was and only the download call below is made again.
        if (false == FDownloadingMap.ContainsKey(cSp))
        {
            // The memory check applies only to RoleAtlas requests with NeedCheckRam set and a
            // memory manager present; a refused sprite is neither recorded nor requested, because
            // of this early return.
            if (eType == E_PrefabUseType.RoleAtlas && NeedCheckRam
                && WL.GameManager.MemoryManager != null &&
                false == WL.GameManager.MemoryManager.CanDownloadRoleAtlas())
            {
                //正常顯示就不應該有這情形發生了
                return;
            }

            FDownloadingMap.Add(cSp, tAtlasFileName);
        }

        //有需要時就馬上抓...
        WL.CallDownload(tAtlasFileName, @"Role/", (int)eType);
    }

    /// <summary>
    /// Runs once per waiting sprite after OnCompleteDownloadAtlas has given it the new atlas;
    /// iUseKind is the same E_PrefabUseType value that was passed to WL.CallDownload, so the switch
    /// picks the matching refresh.
    /// </summary>
    public static void OnRoleChangeAtlasDo(int iUseKind, UISprite cSp)
    {
        E_PrefabUseType eUseType = (E_PrefabUseType)iUseKind;
        switch (eUseType)
        {
            case E_PrefabUseType.RoleAtlas:
                // Role body parts sit two levels below the role object (for example
                // ShowBodyContainer/Body in C_ShowObjNameAry), so the grandparent is the one that
                // carries CRoleAction.
                CRoleAction roleBase = cSp.transform.parent.parent.GetComponent<CRoleAction>();
                if (null != roleBase && !(roleBase is CFightRoleAction))
                {
                    //頭套下載且上色完後的補救...
                    roleBase.FaceTurnRight();
                    roleBase.FaceTurnRight(false);
                    roleBase.AdjRoleNamePos(cSp);
                    roleBase.CheckSpecialAtlas(cSp);

                    roleBase.AfterBodyOffAtlasChangeDo();

                    roleBase.DoResetAndSyncPlay();
                }

                // Fight roles are excluded from the block above and get their own refresh here,
                // looked up on the same grandparent.
                CFightRoleAction fightAction =
                    cSp.transform.parent.parent.gameObject.GetComponent<CFightRoleAction>();
                if (fightAction)
                {
                    fightAction.AfterAtlasDownloadDo();
                }

                break;

            case E_PrefabUseType.NpcAtlas:
            case E_PrefabUseType.NpcWeapon:
                // NPC parts sit directly under the NPC object, so the parent is queried here; the
                // grandparent is still checked afterwards in case the sprite belongs to a role.
                CNpcAction cAct = cSp.transform.parent.GetComponent<CNpcAction>();
                if (cAct)
                {
                    cAct.OnAtlasChangeDo(cSp, eUseType);
                    cAct.OnDownloadCheckAndSetPoseAgain(eUseType);
                }

                CRoleTriggerCtrl roleTri = cSp.transform.parent.GetComponent<CRoleTriggerCtrl>();
                if (roleTri)
                {
                    roleTri.OnChangeSpriteAtlasDo(cSp);
                }

                roleBase = cSp.transform.parent.parent.GetComponent<CRoleAction>();
                if (null != roleBase && !(roleBase is CFightRoleAction))
                {
                    //武器下載且上色完後的補救...
                    roleBase.FaceTurnRight();
                    roleBase.FaceTurnRight(false);
                    roleBase.AdjRoleNamePos(cSp);
                    roleBase.CheckSpecialAtlas(cSp);

                    roleBase.AfterBodyOffAtlasChangeDo();

                    roleBase.DoResetAndSyncPlay();
                }

                fightAction = cSp.transform.parent.parent.gameObject.GetComponent<CFightRoleAction>();
                if (fightAction)
                {
                    fightAction.AfterAtlasDownloadDo();
                }
                break;

            case E_PrefabUseType.NpcHeadAtlas:
                // Head icons are switched to the fixed sprite name "00-1" and resized before the
                // group form and the main form are told about the change.
                cSp.spriteName = "00-1";
                cSp.MakePixelPerfect();

                if (UIHandle.UI_GroupForm)
                {
                    UIHandle.UI_GroupForm.AfterDownloadChange(cSp);
                }

                if (UIHandle.MainForm)
                {
                    UIHandle.MainForm.AfterDownloadFNPCHeadChange(cSp);
                }
                break;

            case E_PrefabUseType.FightAtlas:
                fightAction = cSp.transform.parent.parent.gameObject.GetComponent<CFightRoleAction>();
                if (fightAction)
                {
                    fightAction.AfterAtlasDownloadDo();
                }
				break;

            case E_PrefabUseType.TrafficAtlas:
                CRoleAction ownerAction =
                    cSp.transform.parent.parent.gameObject.GetComponent<CRoleAction>();
                // The vehicle is reached through the owner's player info; ChangParent is handed
                // the sprite before the facing refresh.
                if (ownerAction != null && ownerAction.SrcPlayerInfo.Traffic != null)
                {
                    CTrafficAction cTA = ownerAction.SrcPlayerInfo.Traffic.FTrafficShow as CTrafficAction;
                    if (cTA)
                    {
                        cTA.ChangParent(cSp);
                        cTA.FaceTurnRight();
                        cTA.FaceTurnRight(false);
                    }
                }

                // The vehicle sprite is resized to its new frame and then set back to the origin
                // of its parent.
                cSp.MakePixelPerfect();
                cSp.transform.localPosition = new Vector3(0, 0, 0);
                break;

            // Home apron vehicles need nothing after the atlas is assigned.
            case E_PrefabUseType.TrafficAtlasForHomeApron:
                break;

            case E_PrefabUseType.TrafficDesignDraw:
                // The design form is only updated while it exists and is visible.
                if (UIHandle.TrafficDesignDrawingForm != null && UIHandle.TrafficDesignDrawingForm.GetVisible())
                {
                    UIHandle.TrafficDesignDrawingForm.AfterRoleAtlasDownloadDo(cSp);
                }
                break;
        }

    }

    /// <summary>
    /// Download-finished callback. It reads the picture number and colour table from the file name,
    /// picks an atlas lookup by use kind, gives the atlas to every sprite recorded for that exact
    /// file, and removes those sprites from the map.
    /// </summary>
    public static void OnCompleteDownloadAtlas(COneDownloadRec cDown)
    {
        // The map is created where it is declared, so this guard only matters if something sets it
        // to null.
        if (null == FDownloadingMap) return;

        string sFileName = string.Empty;
        // Any exception from parsing, atlas lookup or the per-sprite callbacks is logged together
        // with the file name and not rethrown; an exception inside the loop stops it before the
        // removal step, so sprites already matched stay in the map.
        try
        {
            if (cDown == null) return;
            sFileName = cDown.DownloadFileName;

            m_iPicNum = 0;
            // Takes the picture number right after the 11-character "Atlas_Role_" prefix added in
            // DoAtlasDownload, up to the "_" before the colour table (1, 2000, 48001 ...).
            m_strPicNum = sFileName.Substring(11).Split('_')[0];
            // When the parse fails, m_iPicNum stays 0 because it was reset just above.
            int.TryParse(m_strPicNum, out m_iPicNum);

            // The colour table is taken to be the last 36 characters, and only when the name is
            // longer than that; a shorter name leaves it empty.
            if (sFileName.Length > 36)
            {
                m_strColor = sFileName.Substring(sFileName.Length - 36);
            }
            else
            {
                m_strColor = string.Empty;
            }

            //讀取圖集
            switch ((E_PrefabUseType)cDown.UseKind)
            {
                case E_PrefabUseType.RoleAtlas:

                    // An empty colour or this one fixed 36-character value first tries the plain
                    // role atlas by number. Any other colour, or a miss, falls through to the
                    // equipment atlas and then to the NPC atlas, both with the colour.
                    if (m_strColor == "444444444444444444444444444444444444" ||
                        m_strColor == string.Empty)
                    {
                        m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Role(m_iPicNum);
                    }

                    if (m_uiAtlas == null)
                    {
                        m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Equip(m_iPicNum, m_strColor);
                    }


                    if (m_uiAtlas == null)
                    {
                        //圖集在Role只是為了換個番茄臉武器扇子那種東西才下的，而這部來是運用Npc的圖集
                        //所以一定要查兩個資料夾
                        m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Npc(m_iPicNum, m_strColor);
                    }
                    break;

                case E_PrefabUseType.NpcAtlas:
                case E_PrefabUseType.NpcHeadAtlas:
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Npc(m_iPicNum, m_strColor);
                    break;

                case E_PrefabUseType.NpcWeapon:
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Equip(m_iPicNum, m_strColor);
                    break;

                // Fight atlases try the NPC folder first and the equipment folder second.
                case E_PrefabUseType.FightAtlas:
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Npc(m_iPicNum, m_strColor);
                    if (m_uiAtlas == null) m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Equip(m_iPicNum, m_strColor);
                    break;

                case E_PrefabUseType.TrafficAtlasForHomeApron:
                case E_PrefabUseType.TrafficAtlas:
                    // Vehicle kinds look up the role atlas by number only, so the colour table is
                    // ignored.
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Role(m_iPicNum); //套裝
                    break;

                case E_PrefabUseType.MiniMapObj:
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Npc(m_iPicNum, m_strColor);
                    break;

                case E_PrefabUseType.TrafficDesignDraw:
                    m_uiAtlas = WL.GameManager.AtlasManager.GetAtlas_Role(m_iPicNum); //套裝
                    break;

                // Unknown kinds give no atlas, so the block below is skipped and their sprites
                // stay in the map.
                default:
                    m_uiAtlas = null;
                    break;
            }


            // When no atlas was found, the waiting sprites stay recorded and can be served by a
            // later completion of the same file name.
            if (m_uiAtlas != null)
            {
                List<UISprite> waitingRemove = new List<UISprite>();
                // Several sprites can wait on the same file; each one whose recorded name matches
                // exactly gets the atlas.
                foreach (var pair in FDownloadingMap)
                {
                    string FileName = pair.Value;
                    if (string.Equals(FileName, cDown.DownloadFileName))
                    {
                        UISprite cSp = pair.Key;
                        // Destroyed sprites (Unity's overloaded null) and sprites named "0" are
                        // not given the atlas, but they are still collected for removal.
                        if (cSp != null && cSp.name != "0")
                        {
                            cSp.atlas = m_uiAtlas;
                            cSp.MakePixelPerfect();

                            OnRoleChangeAtlasDo(cDown.UseKind, cSp);
                        }

                        // Matches are removed after the foreach ends, because removing entries
                        // from a Dictionary while enumerating it throws InvalidOperationException.
                        if (false == waitingRemove.Contains(cSp))
                        {
                            waitingRemove.Add(cSp);
                        }
                    }
                }
                if (waitingRemove.Count > 0)
                {
                    for (int i = 0; i < waitingRemove.Count; i++)
                    {
                        FDownloadingMap.Remove(waitingRemove[i]);
                    }
                }
                waitingRemove.Clear();
                waitingRemove = null;

                //在小地圖小
                if ( UIHandle.UI_MiniMapForm != null)
                {
                    // The mini map gets the file name and atlas after every successful lookup,
                    // whatever the use kind.
                    UIHandle.UI_MiniMapForm.ShowMNpcObjOnMiniMap(cDown.DownloadFileName, m_uiAtlas);
                }

                // Cleared so that the next call's RoleAtlas branch starts from null before its
                // chained null checks.
                m_uiAtlas = null;
            }
        }
        catch (Exception eError)
        {
            WL.DebugLog.AddErrLog("CBaseRoleAction.OnCompleteDownloadAtlas " +
                sFileName + " ERR: " + eError.ToString() + "trace: " + eError.StackTrace);
        }
    }

    /// <summary>
    /// 取消下載中的card
    /// 這個比較像是附贈的功能，因為LookManager也要下載圖集(一般而言有預先就下好了)，如果
    /// 沒有抓到圖集Card還是會顯示圖集內的樣子(可以用spriteName抓圖)，所以ObjectPool對圖集下
    /// 載的控制就顯得支離破碎，也可能不太重要
    /// </summary>
    /// <param name="sprite"></param>
    public static void CancelDownload(UISprite sprite)
    {
        if (sprite == null)
        {
            return;
        }

        // Only the map entry is removed, so a later completion skips this sprite; the request
        // already sent by DoAtlasDownload is left as it is.
        if (FDownloadingMap.ContainsKey(sprite))
        {
            FDownloadingMap.Remove(sprite);
        }
    }

    /// <summary>
    /// 設定貼圖動畫
    /// </summary>
    /// <param name="cSprAni"></param>
    protected static void CommSetSpriteAnim(UISpriteAnimation cSprAni,
        E_Pose ePose, byte byDirection)
    {
        // UISpriteAnimation collects the sprites whose names start with this prefix, so a pose
        // picture name of "10" plays "10-1", "10-2" and so on at 5 frames a second; only Lie plays
        // once and holds.
        cSprAni.namePrefix = GetActionPicName(ePose, byDirection) + "-";
        cSprAni.framesPerSecond = 5;
        cSprAni.loop = E_Pose.Lie == ePose ? false : true;
        cSprAni.ResetToBeginning();
        cSprAni.Play();
    }

    private static void SetEmotionAnim(int iEmotion, UISpriteAnimation cSprAni, bool bLoop = false)
    {
        // The emotion number is formatted in plain decimal, so 112 gives the prefix "E112".
        cSprAni.namePrefix = String.Format("E{0:D}", iEmotion);
        cSprAni.framesPerSecond = 5;
        cSprAni.loop = bLoop;
        cSprAni.ResetToBeginning();
        cSprAni.Play();
    }

    /// <summary>
    /// 取得動作與方向對應的圖片名稱
    /// </summary>
    /// <param name="eAction"></param>
    /// <param name="byDirection"></param>
    /// <returns></returns>
    protected static string GetActionPicName(E_Pose eAction, byte byDirection)
    {
        string strPicName;
        switch (eAction)
        {
            case E_Pose.Walk:
            case E_Pose.Stand:
            case E_Pose.Riding:
            case E_Pose.Sit:
            case E_Pose.Wave:
            case E_Pose.Bath:
                // Eight-way poses add the facing folded by C_8Way (0,1,2,3,4,3,2,1), so directions
                // 5 to 7 reuse the pictures of 3 to 1 and SetShowDirection mirrors them. For a
                // pose value of 8 and direction 6 this gives 8+2 = "10". byDirection must be 0 to
                // 7, or the table index throws.
                strPicName = string.Format("{0:D2}", (byte)eAction + C_8Way[byDirection]);
                break;

            default:
                // Other poses have a single picture set, named by the pose value alone, for
                // example "26".
                strPicName = string.Format("{0:D2}", (byte)eAction);
                break;
        }
        return strPicName;
    }

    /// <summary>
    /// 取得動作與方向對應的編號
    /// </summary>
    /// <param name="eAction"></param>
    /// <param name="byDirection"></param>
    /// <returns></returns>
    public static byte GetRj(E_Pose eAction, byte byDirection)
    {
        byte byRj;
        switch (eAction)
        {
            case E_Pose.Walk:
            case E_Pose.Stand:
            case E_Pose.Riding:
            case E_Pose.Sit:
            case E_Pose.Wave:
                // Unlike the picture name, the raw direction 0 to 7 is added without folding, so a
                // pose value of 18 with direction 3 gives 21. Bath is not in this list and takes
                // the two-way branch.
                byRj = (byte)((byte)eAction + byDirection);
                break;

            default:
                // Two-way poses use the pose value for directions 0 to 3 and the value plus 1 for
                // 4 to 7; a pose value of 26 with direction 5 gives 27.
                if (byDirection >= 4)
                {
                    byRj = (byte)((int)eAction + 1);
                }
                else
                {
                    byRj = (byte)eAction;
                }
                break;
        }
        return byRj;
    }

    /// <summary>
    /// 是否為只有兩個方向的姿勢
    /// </summary>
    /// <param name="eAction"></param>
    /// <returns></returns>
    public static bool is2WayPose(E_Pose eAction)
    {
        // The five eight-way poses here are the same as in GetRj, so Bath counts as two-way.
        bool bRslt;
        switch (eAction)
        {
            case E_Pose.Walk:
            case E_Pose.Stand:
            case E_Pose.Riding:
            case E_Pose.Sit:
            case E_Pose.Wave:
                bRslt = false;
                break;

            default:
                bRslt = true;
                break;
        }
        return bRslt;
    }

    /// <summary>
    /// 由編號取得姿勢
    /// </summary>
    /// <param name="byRj"></param>
    /// <returns></returns>
    public static E_Pose GetPose(byte byRj)
    {
        // Reverses GetRj by range: 21 falls in 18 to 25 and gives Riding, 27 gives Lie. The ranges
        // do not overlap, so the out-of-order tests do not change the result; every value from 0
        // to 73 is covered, and anything above 73 keeps the Stand default.
        E_Pose ePose = E_Pose.Stand;
        if (byRj <= 7)
        {
            ePose = E_Pose.Walk;
        }
        else if (byRj >= 8 && byRj <= 15)
        {
            ePose = E_Pose.Stand;
        }
        else if (byRj >= 16 && byRj <= 17)
        {
            ePose = E_Pose.Prepare;
        }
        else if (byRj >= 18 && byRj <= 25)
        {
            ePose = E_Pose.Riding;
        }
        else if (byRj >= 26 && byRj <= 27)
        {
            ePose = E_Pose.Lie;
        }
        else if (byRj >= 28 && byRj <= 29)
        {
            ePose = E_Pose.Defend;
        }
        else if (byRj >= 30 && byRj <= 31)
        {
            ePose = E_Pose.Hit;
        }
        else if (byRj >= 36 && byRj <= 37)
        {
            ePose = E_Pose.Jump;
        }
        else if (byRj >= 34 && byRj <= 35)
        {
            ePose = E_Pose.Short;
        }
        else if (byRj >= 32 && byRj <= 33)
        {
            ePose = E_Pose.Long;
        }
        else if (byRj >= 38 && byRj <= 39)
        {
            ePose = E_Pose.ShortSpec;
        }
        else if (byRj >= 40 && byRj <= 41)
        {
            ePose = E_Pose.LongSpec;
        }
        else if (byRj >= 42 && byRj <= 43)
        {
            ePose = E_Pose.Magic;
        }
        else if (byRj >= 44 && byRj <= 45)
        {
            ePose = E_Pose.Archery;
        }
        else if (byRj >= 46 && byRj <= 53)
        {
            ePose = E_Pose.Sit;
        }
        else if (byRj >= 54 && byRj <= 61)
        {
            ePose = E_Pose.Wave;
        }
        else if (byRj >= 66 && byRj <= 73)
        {
            ePose = E_Pose.Bath;
        }
        else if (byRj >= 62 && byRj <= 63)
        {
            ePose = E_Pose.shoot;
        }
        else if (byRj >= 64 && byRj <= 65)
        {
            ePose = E_Pose.Run;
        }
        return ePose;
    }
    #endregion

    #region Modify for Image file

    #region Member

    #region enum

    /// <summary>
    /// 部件show在那個Object底下
    /// </summary>
    public enum E_PlayerShowPart
    {
        /// <summary>
        /// The values are indexes into C_ShowObjNameAry; Max is also 9, the same as Equip_Spec.
        /// </summary>
        Shadow = 1,
        Body,
        Hair,
        Equip_Head,
        Equip_Body,
        Equip_Hand,
        Equip_Wrist,
        Equip_Boot,
        Equip_Spec,
        Max = 9
    }

    #endregion

    #region field

    /// <summary>
    /// Indexed by E_PlayerShowPart. Slot 0 is empty because the enum starts at 1. Paths are
    /// relative to the role transform, and all body layers except the shadow sit under
    /// ShowBodyContainer.
    /// </summary>
    public static readonly string[] C_ShowObjNameAry =
    {
        string.Empty,
        "Shadow",
        "ShowBodyContainer/Body",
        "ShowBodyContainer/Hair",
        "ShowBodyContainer/Equip_Head",
        "ShowBodyContainer/Equip_Body",
        "ShowBodyContainer/Equip_Hand",
        "ShowBodyContainer/Equip_Wrist",
        "ShowBodyContainer/Equip_Boot",
        "ShowBodyContainer/Equip_Spec"
    };
    #region Picture - Role

    /// <summary>
    /// 用此角色的idx2使用哪種膚色(其實是毛皮)
    /// </summary>
    private ushort mUseFurIdx;

    /// <summary>
    /// 區域圖的8way方向轉換
    /// </summary>
    private static readonly byte[] C_8Way = { 0, 1, 2, 3, 4, 3, 2, 1 };

    /// <summary>
    /// Passed to CalcSitInHomeDepth from the depth update on every LateUpdate while bSitHome is
    /// set.
    /// </summary>
    public ushort UseFurIdx { get { return mUseFurIdx; } set { mUseFurIdx = value; } }

    #endregion

    #endregion

    #region property

    private Transform m_trShowContainer = null;
    /// <summary>
    /// 顯示父物件
    /// </summary>
    public Transform FShowContainer
    {
        get
        {
            if (m_trShowContainer == null)
            {
                // FindChild with a plain name searches only direct children. The cached Transform
                // compares equal to null once destroyed, which triggers a new search.
                m_trShowContainer = this.transform.FindChild(C_BodyShowContainerName);
            }
            return m_trShowContainer;
        }
    }

    private Transform m_trShowTraffic = null;
    /// <summary>
    /// 顯示軌跡
    /// </summary>
    public Transform FShowTraffic
    {
        get
        {
            if (m_trShowTraffic == null)
            {
                // Same lazy direct-child lookup, using the C_ShowTraffic name.
                m_trShowTraffic = this.transform.FindChild(C_ShowTraffic);
            }
            return m_trShowTraffic;
        }
    }

    #endregion

    #endregion
    #endregion

    #region Base

    /// <summary>
    /// Start applies this initial Stand pose; afterwards only SetPose writes it, through the
    /// CurrPose setter or directly.
    /// </summary>
    private Game.Type.E_Pose m_ePose = E_Pose.Stand;
    // 新增人物面向
    private byte m_byFaceTo = 4;
    /// <summary>
    /// Exposed only through CurrStep; nothing else in this class reads it.
    /// </summary>
    byte m_Step = 1;

    /// <summary>
    /// 全身圖片寬高
    /// </summary>
    protected int FJmaWH = 128;
    /// <summary>
    /// Rebuilt by DoUpdateDrawRC only when the local position changes; DoUpdateNGUIDepth uses it
    /// for the visibility test.
    /// </summary>
    UnityEngine.Rect m_rcDraw = new Rect();
    
    // 人物要顯示氣泡窗

    #region New add of 2010-05-11

    /// <summary>
    /// 對話框上的文字
    /// </summary>
    private Dictionary<string, UILabel> m_TextOnHead = new Dictionary<string, UILabel>();
    /// <summary>
    /// Keyed by the GameObject name of each label. ModifyLabelPosOnHead stacks the entries in
    /// enumeration order above the name label.
    /// </summary>
    public Dictionary<string, UILabel> TextOnHead
    {
        get { return m_TextOnHead; }
    }

    /// <summary>
    /// 對話框上的圖片
    /// </summary>
    private Dictionary<string, UISprite> m_PicOnHead = new Dictionary<string, UISprite>();
    public Dictionary<string, UISprite> PicOnHead
    {
        get { return m_PicOnHead; }
    }

    /// <summary>
    /// 目前的位置和大小
    /// </summary>
    protected Rect CurrDrawRC
    {
        get { return m_rcDraw; }
    }

    /// <summary>
    /// 隱藏Sprite的不Hide list
    /// </summary>
    private ArrayList m_ListExceptName = new ArrayList();
    /// <summary>
    /// HideAllSprite replaces this list with its exclusions and UnHideAllHidedSprite clears it.
    /// </summary>
    public ArrayList ListExceptName
    {
        get { return m_ListExceptName; }
        set { m_ListExceptName = value; }
    }

    #region Member

    /// <summary>
    /// 不更新depth
    /// </summary>
    public bool bUpdateDepth = true;

    /// <summary>
    /// 讓spriteAnimation每次動作基只要換成武功就重播
    /// </summary>
    public virtual bool IsFreshSpriteAni
    {
        get;
        set;
    }

    /// <summary>
    /// 對角色強制規定姿勢
    /// </summary>
    public virtual byte ForceStep
    {
        get;
        set;
    }

    /// <summary>
    /// None means no override; any other value replaces the pose in every SetPose call.
    /// </summary>
    private Game.Type.E_Pose m_eNowForcePose = E_Pose.None;

    /// <summary>
    /// 隱藏上身圖集，需要修正
    /// </summary>
    private List<UISprite> FHideSpriteList = new List<UISprite>();

    /// <summary>
    /// 角色的UIPanel
    /// </summary>
    protected UIPanel m_Panel;

    /// <summary>
    /// 自身的Transform
    /// </summary>
    protected Transform mMyTrans;

    #endregion

    #region Property

    /// <summary>
    /// The base version returns the panel cached in Awake.
    /// </summary>
    protected virtual UIPanel MyPanel
    {
        get
        {
            return m_Panel;
        }
        set
        {
            m_Panel = value;
        }
    }

    /// <summary>
    /// 角色的UIPanel
    /// </summary>
    public int CurrDepth
    {
        get
        {
            // Reads 0 and ignores writes when there is no panel.
            return MyPanel ? MyPanel.depth : 0;
        }
        protected set
        {
            if (MyPanel != null)
            {
                MyPanel.depth = value;
            }
        }
    }

    private UISprite m_RoleBodySprite = null;
    /// <summary>
    /// 角色的UISprite
    /// </summary>
    protected virtual UISprite RoleSprite
    {
        get
        {
            if (m_RoleBodySprite == null)
            {
                // The body sprite is a direct child named Body. On the first lookup its sprite
                // name and atlas are cleared, so nothing is drawn until a downloaded atlas is
                // assigned; later reads return the cached sprite until it is destroyed.
                Transform trBody = mMyTrans.FindChild("Body");
                if (trBody != null)
                {
                    m_RoleBodySprite = trBody.GetComponent<UISprite>();
                    if (m_RoleBodySprite != null)
                    {
                        //リセットspriteNameとatlas
                        m_RoleBodySprite.spriteName = string.Empty;
                        m_RoleBodySprite.atlas = null; 
                    }
                }
            }
            return m_RoleBodySprite;
        }
        set
        {
            m_RoleBodySprite = value;
        }
    }

    private UISpriteAnimation m_BodySpriteAnim = null;
    /// <summary>
    /// 角色的UISpriteAnimation
    /// </summary>
    protected UISpriteAnimation SpriteAnim
    {
        get
        {
            // When the body has no UISpriteAnimation, one is added at 5 frames a second, so
            // SetPose always has something to drive once Body exists.
            if (!m_BodySpriteAnim && this.RoleSprite != null)
            {
                m_BodySpriteAnim = RoleSprite.gameObject.GetComponent<UISpriteAnimation>();
                if (m_BodySpriteAnim == null)
                {
                    m_BodySpriteAnim = RoleSprite.gameObject.AddComponent<UISpriteAnimation>();
                    m_BodySpriteAnim.framesPerSecond = 5;
                }
            }
            return m_BodySpriteAnim;
        }
        set { m_BodySpriteAnim = value; }
    }

    private UISprite m_ShadowSprite = null;
    /// <summary>
    /// 影子
    /// </summary>
    protected UISprite ShadowSprite
    {
        get
        {
            if (m_ShadowSprite == null)
            {
                // Returns null when there is no Shadow child; callers such as SetShadowKind need
                // one to exist.
                Transform tran = mMyTrans.FindChild(C_RoleShadowObjName);
                if (tran != null)
                {
                    m_ShadowSprite = tran.GetComponent<UISprite>();
                }
            }
            return m_ShadowSprite;
        }
        set{ m_ShadowSprite = value; }
    }

    private UISprite m_EmotionPic = null;
    /// <summary>
    /// 情緒貼圖
    /// </summary>
    private UISprite EmotionPic
    {
        get
        {
            if (m_EmotionPic == null)
            {
                Transform tran = mMyTrans.FindChild(C_EmotionObjName);
                if (tran != null)
                {
                    m_EmotionPic = tran.GetComponent<UISprite>();
                }
                else
                {
                    // A missing Emotion child is created here: inactive, at the role's origin,
                    // with a fixed atlas from Resources at depth 12, so SetEmotion always has a
                    // sprite to animate.
                    GameObject go = new GameObject();
                    tran = go.transform;
                    tran.parent = mMyTrans;
                    tran.localPosition = Vector3.zero;
                    tran.localScale = Vector3.one;
                    go.SetActive(false);
                    go.name = C_EmotionObjName;
                    //atlas can not be null of EmotionPic,and just want the object can be load,
                    //so set the atlas is fix
                    m_EmotionPic = go.AddComponent<UISprite>();
                    m_EmotionPic.atlas = Resources.Load("Atlas/Emotions/Atlas_Emotion", typeof(UIAtlas)) as UIAtlas;
                    m_EmotionPic.depth = 12;
                    m_EmotionPic.MakePixelPerfect();
                }
            }
            return m_EmotionPic;
        }
        set
        {
            m_EmotionPic = value;
        }
    }

    private UISpriteAnimation m_AnimEmotion = null;
    /// <summary>
    /// 情緒貼圖的Animation
    /// </summary>
    private UISpriteAnimation AnimEmotion
    {
        get
        {
            if (m_AnimEmotion == null && this.EmotionPic != null)
            {
                // Adds a UISpriteAnimation to the emotion sprite when it has none.
                m_AnimEmotion = g_Func.GetComponent<UISpriteAnimation>(EmotionPic.gameObject);
                if (m_AnimEmotion == null)
                {
                    m_AnimEmotion = EmotionPic.gameObject.AddComponent<UISpriteAnimation>();
                }
            }
            return m_AnimEmotion;
        }
    }

    /// <summary>
    /// tween元件
    /// </summary>
    public TweenPosition SprTweenPos
    {
        get
        {
            // Queries the component on every read and adds a TweenPosition if it is missing, so
            // even StopMove creates one; IsWalking reads the field instead and never adds it.
            m_SprTweenPos = this.GetComponent<TweenPosition>();
            if (m_SprTweenPos == null)
            {
                m_SprTweenPos = this.gameObject.AddComponent<TweenPosition>();
            }
            return m_SprTweenPos;
        }
        set { m_SprTweenPos = value; }
    }

    private TweenPosition m_SprTweenPos = null;

    public bool IsWalking
    {
        //因為skill run也會做這個function,所以要檢查是否已經結束
        get { return (m_SprTweenPos != null) ? m_SprTweenPos.enabled : false;  }
    }

    /// <summary>
    /// 目前是什麼姿態
    /// </summary>
    public Game.Type.E_Pose CurrPose
    {
        get
        {
            return m_ePose;
        }
        protected set
        {
            m_ePose = value;
        }
    }

    /// <summary>
    /// 目前第幾步
    /// </summary>
    protected byte CurrStep
    {
        get
        {
            return m_Step;
        }
        set
        {
            m_Step = value;
        }
    }

    private float m_fMoveSpeed = 0.7f;
    public float MoveSpeed
    {
        get { return m_fMoveSpeed; }
        set
        {
            m_fMoveSpeed = value;
            // Zero is replaced by 0.7 so that the WalkTo duration (distance / MoveSpeed) never
            // divides by zero; a walk of 1.4 units at 0.7 lasts 2 seconds.
            if (m_fMoveSpeed == 0f)
            {
                //目前是Lpfont速度
                m_fMoveSpeed = 0.7f;
            }
        }
    }

    /// <summary>
    /// Added to the panel depth in DoUpdateNGUIDepth, so it separates roles that stand at the same
    /// y.
    /// </summary>
    private int m_iBaseOffSetY;
    /// <summary>
    /// 深度錯開
    /// </summary>
    public int BaseOffSetY
    {
        get { return m_iBaseOffSetY; }
        set { m_iBaseOffSetY = value; }
    }

    private UILabel m_LabelName = null;
    /// <summary>
    /// 顯示姓名的label
    /// </summary>
    protected UILabel LabelName
    {
        get
        {
            if (m_LabelName == null)
            {
                Transform tran = null;

                if (mMyTrans != null)
                {
                    // Only a direct child named Label is used. When it is found, the texts above
                    // the head are given its horizontal scale.
                    tran = mMyTrans.FindChild("Label");
                }

                if (tran != null)
                {
                    m_LabelName = tran.GetComponent<UILabel>();
                    if (m_LabelName != null)
                    {
                        ModifyOnHeadMsgDirection();
                    }
                }
            }
            return m_LabelName;
        }
        set { m_LabelName = value; }
    }

    public Game.Type.E_Pose NowForcePose
    {
        get
        {
            return m_eNowForcePose;
        }
        set
        {
            if (m_eNowForcePose != value)
            {
                // Replacing one non-None force pose with a different one only logs a warning, and
                // only in debug builds; the new value is stored anyway.
                if (value != E_Pose.None &&
                    m_eNowForcePose != E_Pose.None &&
                    WL.IsDebug)
                {
                    WL.DebugLog.AddWarningLog("已經有不同的ForcePose! 原:" + m_eNowForcePose.ToString() +
                        ", 新:" + value.ToString());
                }
                m_eNowForcePose = value;
            }
        }
    }

    #endregion

    #region MonoBehaviour functions

    protected virtual void Awake()
    {
        // Caches the transform and panel before any lazy getter or Start reads them.
        mMyTrans = this.transform;
        m_Panel = GetComponent<UIPanel>();
    }

    protected virtual void Start()
    {
        // Applies the stored pose so the sprite name and animation match the initial facing.
        SetPose(m_ePose);
    }

    protected virtual void OnDestroy()
    {
        m_Panel = null;
        // Destroys the tween component and drops the cached child references, so nothing holds on
        // to destroyed objects.
        MakeSureTweenPosNOTExist();
        m_RoleBodySprite = null;
        m_BodySpriteAnim = null;
        m_ShadowSprite = null;
        m_EmotionPic = null;
        m_AnimEmotion = null;
        m_LabelName = null;
    }

    protected virtual void Update()
    {
    }

    protected virtual void LateUpdate()
    {
        // Depth is updated before the emotion check; both run after Update, so they see this
        // frame's movement.
        DoUpdateNGUIDepth();

        UpdateCheckEmotionPlay();
    }

    /// <summary>
    /// 更新繪圖的位置與大小
    /// </summary>
    private void DoUpdateDrawRC()
    {
        // Re-caches the transform in case this runs before Awake.
        if (!mMyTrans)
        {
            mMyTrans = this.transform;
        }

        // Exact comparison: an unmoved role keeps its cached rectangle.
        if (mMyTrans.localPosition.x.Equals(mfRolePosX) && mMyTrans.localPosition.y.Equals(mfRolePosY))
        {
            return;
        }

        mfRolePosX = mMyTrans.localPosition.x;
        mfRolePosY = mMyTrans.localPosition.y;

        // The rectangle is 128 wide and centred on x: a role at (300, -200) gives (236, -200, 128,
        // 128).
        m_rcDraw = new Rect(
            mfRolePosX - 64f,
            mfRolePosY,
            FJmaWH, FJmaWH);
    }

    /// <summary>
    /// 更新角色Panel的Depth
    /// </summary>
    private void DoUpdateNGUIDepth()
    {
        if (!bUpdateDepth) return;

        if (!MyPanel) return;

        DoUpdateDrawRC();
        // Roles whose rectangle is outside the player's view keep their old depth until they come
        // back into view.
        if (!CMap.PlayerSeenRect.Overlaps(m_rcDraw)) return;

        // Lower on screen means higher depth, drawn in front: y = -200 with BaseOffSetY 5 gives
        // 205. A role on a flying vehicle adds 600 plus the screen height, for example 1320 on a
        // 720-pixel screen.
        int iNewDepth = -(int)mMyTrans.localPosition.y + BaseOffSetY + iMovieDepthFix +
            (FFlyTrafficUsing ? 600 + Screen.height : 0);

        // Bathing adds 26. Sitting stores a depth in UseFurDepth through CalcSitInHomeDepth
        // instead of changing iNewDepth.
        if (bBathInHome)
        {
            iNewDepth += 26;
        }
        else if (bSitHome)
        {
            CalcSitInHomeDepth(UseFurIdx);
        }

        // A nonzero UseFurDepth replaces the whole computed value, bath bonus included; nothing in
        // this class sets it back to 0.
        if (UseFurDepth != 0)
        {
            iNewDepth = UseFurDepth;
        }

        // The panel is only written when the depth actually changes.
        if (MyPanel.depth != iNewDepth)
        {
            MyPanel.depth = iNewDepth;
        }
    }

    #endregion

    #region Walk function

    /// <summary>
    /// 確定SprTweenPos被移除掉
    /// </summary>
    public void MakeSureTweenPosNOTExist()
    {
        // Only the cached tween is destroyed; a TweenPosition added elsewhere and not yet read
        // through SprTweenPos is left as it is.
        if (m_SprTweenPos != null)
        {
            g_Func.DestroyAndGC(m_SprTweenPos, false, false, false);
        }
        m_SprTweenPos = null;
    }

    public void WalkTo_MapPt(float fMapX, float fMapY)
    {
        // Map points are converted through the parent, so a role without a parent cannot walk.
        if (!mMyTrans.parent)
        {
            return;
        }

        //tween position的位置 是要顛倒的value
        if (fMapY > 0f) fMapY = -fMapY;

        // TransformVector applies the parent's rotation and scale but not its position before
        // WalkTo treats the result as a world point.
        WalkTo(mMyTrans.parent.TransformVector(new Vector3(fMapX, fMapY)));
    }

    /// <summary>
    /// 通过tween position移动
    /// </summary>
    /// <param name="vPos"></param>
    public virtual void WalkTo(Vector3 vPos)
    {
        // WalkTo works in world positions, which matches the worldSpace flag set in
        // SetOnWalkFinished.
        if (null == mMyTrans) return;
        if (null == SprTweenPos) return;

        Direction = GetFace(mMyTrans.position, vPos);
        // Direction is set from the start and end points before the tween runs, and the duration
        // is distance over speed.
        SprTweenPos.duration = GetDistance(mMyTrans.position, vPos) / MoveSpeed;
        SprTweenPos.from = mMyTrans.position;
        SprTweenPos.to = vPos;
        SprTweenPos.ResetToBeginning();
        SprTweenPos.enabled = true;

        // Computed again from the same two points after the tween is set up; the result is the
        // same facing.
        Direction = GetFace(mMyTrans.position, vPos);

        if (m_ePose != E_Pose.Walk)
        {
            SetPose(E_Pose.Walk);
        }
        // The root's x scale is made positive; mirroring for directions 4 to 7 stays on
        // FShowContainer when that exists.
        mMyTrans.localScale = new Vector2(Mathf.Abs(mMyTrans.localScale.x), mMyTrans.localScale.y);
    }

    /// <summary>
    /// [通过tween position移动 => Related Fixed Move Time]
    /// Attension: Related to [FixTweenSpriteTime] in CFight.cs
    /// </summary>
    /// <param name="vPos"></param>
    public virtual void FollowTargetWalkTo(Vector3 vPos)
    {
        if (mMyTrans == null) return;
        if (SprTweenPos == null) return;

        Direction = GetFace(mMyTrans.position, vPos);
        // Here the distance is the divisor: 0.3 units gives 0.15 / 0.3 = 0.5 seconds. A zero
        // distance gives positive infinity, since float division does not throw.
        SprTweenPos.duration = C_FollowMoveSpeed / GetDistance(mMyTrans.position, vPos);
        SprTweenPos.from = mMyTrans.position;
        SprTweenPos.to = vPos;
        SprTweenPos.ResetToBeginning();
        SprTweenPos.enabled = true;

        Direction = GetFace(mMyTrans.position, vPos);

        if (m_ePose != E_Pose.Walk)
        {
            SetPose(E_Pose.Walk);
        }
        mMyTrans.localScale = new Vector2(Mathf.Abs(mMyTrans.localScale.x), mMyTrans.localScale.y);
    }

    /// <summary>
    /// 停止移動
    /// </summary>
    public virtual void StopMove()
    {
        // Only pauses the tween; the pose is left unchanged.
        if (SprTweenPos != null)
        {
            SprTweenPos.enabled = false;
        }
    }

    /// <summary>
    /// 設定TweenPos的OnFinished函式
    /// </summary>
    /// <param name="target"></param>
    /// <param name="methodName"></param>
    public void SetOnWalkFinished(MonoBehaviour target, string methodName)
    {
        // The finish callback is bound by method name. The tween is left disabled until WalkTo
        // enables it.
        SprTweenPos.SetOnFinished(new EventDelegate(target, methodName));
        SprTweenPos.worldSpace = true;
        SprTweenPos.enabled = false;
    }

    /// <summary>
    /// Move走到目的地完成後所做的事情 (繼承、覆寫用)
    /// </summary>
    protected virtual void FinishDo()
    {
        // Subclasses override this to run their own finish logic.
        SetPose(E_Pose.Stand); //CRoleAction 設定Stand狀態
    }

    #endregion
    
    #region Get Direction And Distance

    private float GetDistance(Vector3 vStart, Vector3 vEnd)
    {
        // Only x and y count; z is ignored.
        return Mathf.Pow((
            Mathf.Pow(vEnd.x - vStart.x, 2) + Mathf.Pow(vEnd.y - vStart.y, 2)), 0.5f);
    }

    public byte GetFace(Vector3 vStart, Vector3 vEnd)
    {
        const float fOffSet = 22f;
        // The atan2 angle is turned to degrees and rotated by -90 so that straight up is 0. The
        // 22-degree offset centres each 45-degree sector on its direction before the division by
        // 45.
        float steptoRad = ((float)Math.Atan2(vEnd.y - vStart.y,
            vEnd.x - vStart.x) / (float)Math.PI * 180) - 90;
        steptoRad = (steptoRad + (360 + fOffSet)) % 360;
        steptoRad = steptoRad / 45;
        // Examples from (0,0): to (0,1) gives (0+382)%360/45 = 0.49, so 0; to (-1,0) gives 112/45,
        // so 2; to (0,-1) gives 202/45, so 4; to (1,0) gives 292/45, so 6.
        return (byte)steptoRad;
    }


    #endregion

    #region Modify Sprite
    //把Body Sprite 改成我要的 姿勢
    //某些動作沒有8方向

    //方向是上下左右
    /// <summary>
    /// 面對下一張圖
    /// </summary>
    public virtual void FaceTurnRight(bool bRight = true)
    {
        // The byte arithmetic wraps: 0 - 1 gives 255 and 7 + 1 gives 8, and SetShowDirection turns
        // both back into the range 0 to 7.
        Direction = bRight ? (byte)(Direction + 1) : (byte)(Direction - 1);
        // Called again even when SetShowDirection already ran SetPose, so the picture is refreshed
        // whatever the facing was before.
        SetPose(m_ePose);
    }

    /// <summary>
    /// 「設定角色」的Posi姿勢
    /// </summary>
    /// <param name="ePose"></param>
    public virtual void SetPose(E_Pose ePose)
    {
        if (NowForcePose != E_Pose.None)
        {
            ePose = NowForcePose;
        }

        string PicName = GetActionPicName(ePose, Direction) + "-"; //"02-";
        // Non-walk poses show their first frame "-1" at once; the walk frames come only from the
        // animation.
        if (ePose != E_Pose.Walk)
        {
            RoleSprite.spriteName = PicName + "1";
        }

        if (SpriteAnim)
        {
            // The animation is restarted only when an atlas is present and the prefix changes. A
            // list with no frames is rebuilt first so the new prefix finds its sprites.
            if (RoleSprite.atlas != null && SpriteAnim.namePrefix != PicName)
            {
                if (SpriteAnim.frames == 0)
                {
                    SpriteAnim.RebuildSpriteList();
                }
                CommSetSpriteAnim(SpriteAnim, ePose, Direction);
            }
            // The flag forces a restart even when the prefix is unchanged, and it is reset below,
            // so it lasts for one call.
            if (IsFreshSpriteAni)
            {
                CommSetSpriteAnim(SpriteAnim, ePose, Direction);
            }
        }

        IsFreshSpriteAni = false;
        m_ePose = ePose;

        // The name height follows the newly chosen frame.
        AdjRoleNamePos(m_RoleBodySprite);
    }

    /// <summary>
    /// 設定模型的朝向，並保持在0~7的範圍
    /// </summary>
    /// <param name="iVal"></param>
    public virtual void SetShowDirection(int iVal, Transform trTarget = null)
    {
        try
        {
            byte byBefer = m_byFaceTo;
            // Any int is wrapped into 0 to 7: -1 gives 7 and 255 gives (8+255)%8 = 7.
            m_byFaceTo = (byte)((8 + iVal) % 8);
            if (trTarget == null)
            {
                trTarget = FShowContainer;
            }
            if (trTarget == null)
            {
                trTarget = mMyTrans;
            }
            // The scale is made positive first and then negated for directions 4 to 7, so repeated
            // calls never flip it twice.
            trTarget.localScale = new Vector2(Mathf.Abs(trTarget.localScale.x), trTarget.localScale.y);
            if (m_byFaceTo >= 4)
            {
                trTarget.localScale = new Vector2(trTarget.localScale.x * -1,
                                                               trTarget.localScale.y);
            }

            // When the root itself is mirrored, the child name label gets the same negative x
            // scale; the two flips cancel, so the name is not drawn mirrored.
            if (LabelName != null && trTarget == mMyTrans)
            {
                DoSetNameLabelScale(trTarget.localScale);
            }

            // SetPose runs only when the facing actually changed.
            if (byBefer != m_byFaceTo)
            {
                SetPose(this.CurrPose);
            }
        }
        catch (Exception e)
        {
            WL.DebugLog.AddErrLog(this, e);
        }
    }

    public virtual byte Direction
    {
        get
        {
            // Values up to 8 are returned as they are; SetShowDirection only ever stores 0 to 7.
            if (m_byFaceTo > 8)
            {
                m_byFaceTo = (byte)((8 + m_byFaceTo) % 8);
            }
            return m_byFaceTo;
        }
        set
        {
            SetShowDirection(value);
        }
    }

    /// <summary>
    /// 設定影子要active或是deActive
    /// </summary>
    /// <param name="bShow">動作的名稱及方向</param>
    public virtual void SetShadowActive(bool bShow = true)
    {
        if (ShadowSprite == null)
        {
            return;
        }

        // The shadow is resized to its sprite before its active state is set.
        ShadowSprite.MakePixelPerfect();
        g_Func.SetGOActive(ShadowSprite.gameObject, bShow);
    }

    /// <summary>
    /// 設定遊戲中的位置x,y
    /// </summary>
    /// <param name="Mapx"></param>
    /// <param name="Mapy"></param>
    public virtual void SetPosition(float fMapX, float fMapY)
    {
        // Map y grows downward, so it is stored as a negative local y.
        mMyTrans.localPosition = new Vector3(fMapX, -fMapY);
    }

    /// <summary>
    /// 把行走物件Sprite隱藏
    /// </summary>
    public void HideAllSprite(string[] aryExceptName)
    {
        if (MyPanel == null) return;

        // Inactive children are included in the search but skipped below, so only sprites that are
        // visible now get recorded.
        UISprite[] childSp = MyPanel.GetComponentsInChildren<UISprite>(true);
        if (childSp.Length <= 0) return;

        this.ListExceptName.Clear();
        // new ArrayList throws ArgumentNullException on a null array, so callers must pass an
        // array, even an empty one.
        this.ListExceptName = new ArrayList(aryExceptName);

        for (int i = 0; i < childSp.Length; ++i)
        {
            if (childSp[i] == null) continue;
            //若Sprite的物件名稱，存在exceptList內就跳過
            if (ListExceptName.Contains(childSp[i].gameObject.name)) continue;
            //若Sprite在一開始If就是deactivce，那就不用把它呼叫下來
            if (!childSp[i].gameObject.activeSelf) continue;
            // A sprite that is already recorded is not added twice, so repeated calls still
            // restore each sprite once.
            if (FHideSpriteList.Contains(childSp[i])) continue;

            FHideSpriteList.Add(childSp[i]);
            g_Func.SetGOActive(childSp[i].gameObject, false);
        }
    }

    /// <summary>
    /// 將全身Sprite隱藏的unhide
    /// </summary>
    public void UnHideAllHidedSprite()
    {
        if (FHideSpriteList == null) return;
        if (FHideSpriteList.Count <= 0) return;

        // Only sprites still inactive are switched back on; both lists are emptied afterwards,
        // ready for the next HideAllSprite.
        for (int i = FHideSpriteList.Count - 1; i >= 0; --i)
        {
            if (FHideSpriteList[i] == null) continue;

            //若future已經activcewho丟
            if (FHideSpriteList[i].gameObject.activeSelf) continue;

            g_Func.SetGOActive(FHideSpriteList[i].gameObject, true);
        }

        this.FHideSpriteList.Clear();
        this.ListExceptName.Clear();
    }

    #endregion

    #region Function region

    /// <summary>
    /// 設定角色名稱(以前是和LabelName有關，但這時候還沒指定Parent，LabelName根本不存在)
    /// </summary>
    /// <param name="StrName"></param>
    public virtual void SetRoleName(string StrName, E_HumKind eKind)
    {
        if (!LabelName)
        {
            return;
        }

        LabelName.text = StrName;

        if (eKind == E_HumKind.Player)
        {
            // An NGUI colour tag is put in front of the name for Player and Players; other kinds
            // keep the plain text.
            LabelName.text = "[FFFF00FF]" + LabelName.text;
        }
        else if (eKind == E_HumKind.Players)
        {
            LabelName.text = "[00FFFFFF]" + LabelName.text;

        }

        LabelName.MakePixelPerfect();

        if (LabelName.transform.parent != null)
        {
            // Copies the parent's x scale onto the label, so a mirrored parent (-1) gives a -1
            // label and the text reads the right way round.
            DoSetNameLabelScale(new Vector3(LabelName.transform.parent.localScale.x,
                                                          LabelName.transform.localScale.y,
                                                          LabelName.transform.localScale.z));
        }
    }

    /// <summary>
    /// 調整玩家的顯示高度。ReconnectionForm有在用而已！
    /// </summary>
    /// <param name="uiSprite"></param>
    /// <param name="bIsAdjPos">是否立即呼叫Reset position</param>
    public virtual void AdjRoleNamePos(UISprite uiSprite, bool bIsAdjPos = false)
    {
        if (LabelName == null) return;
        if (uiSprite == null) return;

        float fValue = 0;

        UISpriteData spData = uiSprite.GetAtlasSprite();
        if (spData == null)
        {
            return;
        }

        // The full frame height, padding included, picks the offset. For height 100 with padding
        // 10 and 20 the frame is 130, which is over 128, so the offset is -76; with scale 1, no
        // flight and padding bottom 20 the name sits at 100+20-76 = 44.
        int iSpDataHeight = spData.height + spData.paddingTop + spData.paddingBottom;
        byte byIsHuge = 0;
        if (this is CNpcAction)
        {
            byIsHuge = (this as CNpcAction).IsHuge;
        }

        float fSvrScale = 1f;
        if (this.FShowContainer != null)
        {
            fSvrScale = FShowContainer.localScale.y;
        }

        // Huge NPCs with a 256-pixel frame use the same -76 offset as any frame taller than 128.
        if (iSpDataHeight == 256 && byIsHuge > 0)
        {
            fValue = spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 76 != fTempNamePos ?
                spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 76 : fTempNamePos;
        }
        else if (iSpDataHeight > 128)
        {
            fValue = spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 76 != fTempNamePos ?
                spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 76 : fTempNamePos;
        }
        else
        {
            // Frames of 128 pixels or less use -21: height 110 with padding bottom 10 gives
            // 110+10-21 = 99.
            fValue = spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 21 != fTempNamePos ?
                spData.height * uiSprite.transform.localScale.y * fSvrScale +
                iFlyHight + spData.paddingBottom - 21 : fTempNamePos;
        }

        fTempNamePos = fValue;

        //高度沒有變就不必往下做了
        if (fValue == LabelName.transform.localPosition.y)
        {
            // The label is not moved, and the texts and bubble are not restacked, when the height
            // is unchanged.
            return;
        }

        LabelName.transform.localPosition = new Vector3(LabelName.transform.localPosition.x,
            fValue, LabelName.transform.localPosition.z);
        // Moving the name moves everything stacked on it: the head texts (which then place the
        // icons) and the bubble.
        ModifyLabelPosOnHead();
        ModifyBubbleObjHeight();
    }

    /// <summary>
    /// 設定人物顯示與否(姓名)
    /// </summary>
    /// <param name="bVis"></param>
    public virtual void SetNameShow(bool bVis)
    {
        if (LabelName == null)
        {
            return;
        }

        g_Func.SetGOActive(LabelName.gameObject, bVis);
    }

    /// <summary>
    /// 設定Depth貼緊飛行軌跡
    /// </summary>
    public void SetFlyTrafficDepth()
    {
        // DoUpdateNGUIDepth adds 600 plus the screen height while this flag is set.
        FFlyTrafficUsing = true;
    }

    /// <summary>
    /// 取消Depth貼緊飛行軌跡
    /// </summary>
    public void DisFlyTrafficDepth()
    {
        FFlyTrafficUsing = false;
    }

    #region UISprite Of Head

    /// <summary>
    /// 新增人物對話框上的一張圖片，如果圖片存在則返回該圖片
    /// </summary>
    /// <param name="strObjName">圖片object名稱</param>
    /// <param name="tParent">父結點</param>
    /// <returns></returns>
    public UISprite AddOnePicOnHead(string strObjName, GameObject tParent, bool bCreateObj = false)
    {
        UISprite cSp = null;
        GameObject go = null;
        if (String.IsNullOrEmpty(strObjName))
        {
            return cSp;
        }

        if (PicOnHead == null)
        {
            return cSp;
        }

        // A destroyed cached sprite compares equal to null, so its entry is dropped and the sprite
        // is looked up again.
        if (PicOnHead.TryGetValue(strObjName, out cSp))
        {
            if (cSp == null)
            {
                //圖片不存在，移除dictionary裡的這筆資料
                PicOnHead.Remove(strObjName);
            }
            else
            {
                //對於重複的Key不再Add，直接返回相對應的物件
                return cSp;
            }
        }

        if (tParent == null)
        {
            return cSp;
        }

        // A matching child that already exists is returned without being added to PicOnHead, so
        // ModifyPicPosOnHead does not place it.
        cSp = g_Func.GetChildComponent<UISprite>(tParent, strObjName);
        if (!cSp)
        {
            go = WL.InstanceGameObject(strObjName, tParent);
            if (go)
            {
                cSp = go.GetComponent<UISprite>();

                //[2011/1/5] 圖示都應該是靠左中心
                if (cSp.pivot != UIWidget.Pivot.Left)
                {
                    cSp.pivot = UIWidget.Pivot.Left;
                    cSp.transform.localPosition = Vector3.zero;
                }

                // Stored under the instance's own name, which is also the key that GetPicOnHead
                // and DelOnePicOnHead must use.
                PicOnHead.Add(cSp.name, cSp);
            }
        }

        if (cSp == null && bCreateObj)
        {
            // The fallback sprite is a bare child and is not recorded in PicOnHead.
            cSp = NGUITools.AddChild<UISprite>(tParent);
        }

        return cSp;
    }

    /// <summary>
    /// 刪除人物對話框上的一張圖片
    /// </summary>
    /// <param name="strObjName">圖片object名稱</param>
    public void DelOnePicOnHead(string strObjName)
    {
        if (String.IsNullOrEmpty(strObjName))
        {
            return;
        }

        if (PicOnHead == null)
        {
            return;
        }

        // Only forgets the entry; the GameObject is neither destroyed nor hidden here.
        PicOnHead.Remove(strObjName);
    }

    /// <summary>
    /// 根據名稱獲得UISprite類型的頭頂圖片
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public UISprite GetPicOnHead(string strName)
    {
        UISprite cSp = null;
        if (String.IsNullOrEmpty(strName))
        {
            return cSp;
        }

        if (PicOnHead == null)
        {
            return cSp;
        }

        PicOnHead.TryGetValue(strName, out cSp);

        return cSp;
    }

    /// <summary>
    /// 對話框上的圖片在名字Label的nameH *1.2位置
    /// </summary>
    public void ModifyPicPosOnHead()
    {
        if (LabelName == null)
        {
            return;
        }

        if (PicOnHead.Count <= 0)
        {
            return;
        }

        UISprite cSp = null;
        UISpriteData spData = null;
        float fTotalWidth = 0f;
        float fStartPicX = 0f;

        //名字底Y座標取名稱底與NPC上字的位置
        Vector3 v3 = new Vector3(
            LabelName.transform.localPosition.x,
            LabelName.transform.localPosition.y + LabelName.fontSize / 2f,
            LabelName.transform.localPosition.z);

        if (TextOnHead != null && TextOnHead.Count > 0)
        {
            //先找第一個文字物件(就是NPC的功能字)
            UILabel cLabel = null;
            var iter = TextOnHead.GetEnumerator();
            while (iter.MoveNext())
            {
                cLabel = iter.Current.Value;

                if (cLabel == null)
                {
                    continue;
                }

                if (!cLabel.gameObject.activeSelf)
                {
                    continue;
                }

                //目前只比較Y座標即可
                if (cLabel.transform.localPosition.y + cLabel.fontSize > v3.y)
                {
                    v3 = cLabel.transform.localPosition + cLabel.fontSize * Vector3.up;
                }
            }
        }

        /**算出總長度**/
        var enumerator = PicOnHead.GetEnumerator();
        while (enumerator.MoveNext())
        {
            cSp = enumerator.Current.Value;

            if (cSp == null)
            {
                continue;
            }

            if (!cSp.gameObject.activeSelf)
            {
                continue;
            }

            spData = cSp.GetAtlasSprite();
            if (spData == null)
            {
                continue;
            }

            fTotalWidth += spData.width;
        }

        // The icon row is centred on the base x: widths 20 and 30 give a total of 50, start x -25,
        // so the icons are placed at -25 and -5.
        fStartPicX = v3.x - (fTotalWidth / 2);

        enumerator = PicOnHead.GetEnumerator();

        while (enumerator.MoveNext())
        {
            cSp = enumerator.Current.Value;

            if (cSp == null)
            {
                continue;
            }

            if (!cSp.gameObject.activeSelf)
            {
                continue;
            }

            spData = cSp.GetAtlasSprite();
            if (spData == null)
            {
                continue;
            }

            //被NGUI box包起來所以中心不用算
            cSp.transform.localPosition = new Vector3(fStartPicX,
                v3.y + (spData.height / 2f), v3.z);

            fStartPicX += spData.width;
        }
    }

    #endregion

    #region UILabel of Head

    /// <summary>
    /// 新增人物對話框上的一個文字Label，如果Label存在則返回該Lable
    /// UILabel & UI Box
    /// </summary>
    /// <param name="strLabelName">文字物件名稱</param>
    /// <param name="tParent">父結點</param>
    /// <returns></returns>
    public UILabel AddOneTextOnHead(string strLabelName, GameObject tParent, bool bCreateObj = false)
    {
        UILabel cLabel = null;
        GameObject go = null;
        if (String.IsNullOrEmpty(strLabelName))
        {
            return cLabel;
        }

        if (TextOnHead == null)
        {
            return cLabel;
        }

        if (TextOnHead.TryGetValue(strLabelName, out cLabel))
        {
            if (cLabel == null)
            {
                //Label不存在，移除dictionary裡的這筆資料
                TextOnHead.Remove(strLabelName);
            }
            else
            {
                //對於重複的Key不再Add，直接返回相對應的物件
                return cLabel;
            }
        }

        if (tParent == null)
        {
            return cLabel;
        }

        // Unlike the icon version, an existing child with this name is also recorded in
        // TextOnHead.
        cLabel = g_Func.GetChildComponent<UILabel>(tParent, strLabelName);
        if (!cLabel)
        {
            go = WL.InstanceGameObject(strLabelName, tParent);
            if (go)
            {
                cLabel = go.GetComponent<UILabel>();
                TextOnHead.Add(cLabel.name, cLabel);
            }
        }
        else if(!TextOnHead.ContainsKey(cLabel.name))
        {
            TextOnHead.Add(cLabel.name, cLabel);
        }

        if (cLabel == null && bCreateObj)
        {
            // The fallback label is not recorded in TextOnHead.
            cLabel = NGUITools.AddChild<UILabel>(tParent);
        }

        // New labels get the name label's mirroring before they are returned.
        ModifyOnHeadMsgDirection();     //修正字串訊息的方向
        return cLabel;
    }

    /// <summary>
    /// 刪除人物對話框上的一個文字Label
    /// </summary>
    /// <param name="strLabelName">文字物件名稱</param>
    public void DelOneTextOnHead(string strLabelName)
    {
        if (String.IsNullOrEmpty(strLabelName))
        {
            return;
        }

        if (TextOnHead == null)
        {
            return;
        }

        // Only the entry is forgotten; the label object itself is not destroyed.
        TextOnHead.Remove(strLabelName);

        ModifyOnHeadMsgDirection();     //修正字串訊息的方向
    }

    /// <summary>
    /// 根據名稱返回對話框裡的UILabel對象
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    public UILabel GetLabelOnHead(string strName)
    {
        UILabel cLabel = null;
        if (String.IsNullOrEmpty(strName))
        {
            return cLabel;
        }

        if (TextOnHead == null)
        {
            return cLabel;
        }

        TextOnHead.TryGetValue(strName, out cLabel);
        return cLabel;
    }

    /// <summary>
    /// 設定物件上字串的大小，並修正字串位置
    /// </summary>
    /// <param name="v3Scale"></param>
    private void DoSetNameLabelScale(Vector3 v3Scale)
    {
        if (!LabelName)
        {
            return;
        }

        // Each new name scale is passed on to the head texts and the bubble message so that all of
        // them mirror together.
        LabelName.transform.localScale = v3Scale;
        ModifyOnHeadMsgDirection();
        ModifyBubbleMsgDirect();
    }

    /// <summary>
    /// 修正頭頂訊息上的物件的方向性
    /// </summary>
    private void ModifyOnHeadMsgDirection()
    {
        if (!LabelName)
        {
            return;
        }

        if (TextOnHead.Count <= 0)
        {
            return;
        }

        UILabel cLabel = null;
        var iter =  TextOnHead.GetEnumerator();
        while (iter.MoveNext())
        {
            cLabel = iter.Current.Value;

            if (cLabel == null)
            {
                continue;
            }

            if (!cLabel.gameObject.activeSelf)
            {
                continue;
            }

            if (string.IsNullOrEmpty(cLabel.text))
            {
                continue;
            }

            // Only the x scale is copied; labels that are hidden or have no text keep theirs.
            if (cLabel.transform.localScale.x != LabelName.transform.localScale.x)
            {
                cLabel.transform.localScale = new Vector3(LabelName.transform.localScale.x,
                                                          cLabel.transform.localScale.y,
                                                          cLabel.transform.localScale.z);
            }
        }
    }

    /// <summary>
    /// 修正對話框上文字物件的位置
    /// </summary>
    public void ModifyLabelPosOnHead()
    {
        if (LabelName == null)
        {
            return;
        }

        if (TextOnHead.Count <= 0)
        {
            return;
        }

        UILabel cLabel = null;
        UILabel cPreLabel = null;
        int iFontSize = 0;

        // Stacking starts from the name label, and each placed label becomes the base for the next
        // one.
        cPreLabel = LabelName;

        UISprite cSp = null;
        Transform tSprite = null;

        var iter = TextOnHead.GetEnumerator();
        while (iter.MoveNext())
        {
            cLabel = iter.Current.Value;

            if (cLabel == null)
            {
                continue;
            }

            if (!cLabel.gameObject.activeSelf)
            {
                continue;
            }

            if (!string.IsNullOrEmpty(cLabel.text))
            {
                iFontSize = cLabel.fontSize;
                //Y = 名稱Y + LabelSize + LabelSize/10
                cLabel.transform.localPosition = new Vector3(cPreLabel.transform.localPosition.x,
                                                                                 cPreLabel.transform.localPosition.y + (iFontSize + iFontSize / 10 * 2),
                                                                                 cPreLabel.transform.localPosition.z);
                cLabel.transform.localScale = new Vector3(LabelName.transform.localScale.x,
                                                          cLabel.transform.localScale.y,
                                                          cLabel.transform.localScale.z);
                cPreLabel = cLabel;
                //修正對話框上是圖的時候取其高。NPC右上角OnHead消失。
            }
            else
            {
                // An empty label with a child sprite named Sprite is stacked by that sprite's
                // height; an empty label without one is skipped and does not become the base.
                tSprite = cLabel.transform.Find("Sprite");
                if (tSprite != null)
                {
                    cSp = tSprite.GetComponent<UISprite>();
                    if (cSp != null)
                    {
                        cLabel.transform.localPosition = new Vector3(cPreLabel.transform.localPosition.x,
                                                                 cPreLabel.transform.localPosition.y + cSp.height,
                                                                 cPreLabel.transform.localPosition.z);
                        cLabel.transform.localScale = new Vector3(LabelName.transform.localScale.x,
                                                          cLabel.transform.localScale.y,
                                                          cLabel.transform.localScale.z);
                        cPreLabel = cLabel;
                    }
                }
            }
        }

        // Icons are placed after the texts because their base line depends on the highest text.
        ModifyPicPosOnHead();
    }

    #endregion

    #region Emotion

    private void UpdateCheckEmotionPlay()
    {
        if (!m_bEmotionIsPlaying)
        {
            return;
        }

        if (this.AnimEmotion == null)
        {
            return;
        }

        if (this.EmotionPic == null)
        {
            return;
        }

        // Waits until the current run of the emotion animation has finished.
        if (this.AnimEmotion.isPlaying)
        {
            return;
        }

        // The counter goes 0 to 1 to 2 across replays, so an emotion plays three times in all and
        // is then hidden.
        if (m_byEmotionRepeatCount < 2)
        {
            m_byEmotionRepeatCount++;

            this.AnimEmotion.ResetToBeginning();
            this.AnimEmotion.Play();

            return;
        }
            
        m_bEmotionIsPlaying = false;
        m_byEmotionRepeatCount = 0;

        this.SetEmotionActive(false);
    }

    private bool m_bEmotionIsPlaying;
    private byte m_byEmotionRepeatCount;

    /// <summary>
    /// 以播放XX次(0~XX)來區分
    /// </summary>
    /// <param name="iEmotion"></param>
    public void SetEmotion(int iEmotion)
    {
        if (EmotionPic != null && AnimEmotion != null)
        {
            // The counter is reset before the animation is set, so a new emotion always gets its
            // full three plays.
            m_byEmotionRepeatCount = 0;
            SetEmotionPos(iEmotion);
            SetEmotionAnim(iEmotion, AnimEmotion, false);
            //播放前需先顯示該物件才會撥放動畫
            SetEmotionActive(AnimEmotion.frames > 0);

            // Stays false when the animation did not start, so UpdateCheckEmotionPlay does nothing
            // for it.
            m_bEmotionIsPlaying = AnimEmotion.isPlaying;

            //播第一次
            m_byEmotionRepeatCount = 0;
        }
    }

    /// <summary>
    /// 設定Emotion的位置
    /// </summary>
    /// <param name="iEmotion"></param>
    private void SetEmotionPos(int iEmotion)
    {
        float fEmotionPosX = 28;
        float fEmotionPosY = 87;

        //13特殊情緒不需偏移
        if (iEmotion >= 117 && iEmotion <= 119)
        {
            // Emotions 117 to 119 are centred with no x offset.
            fEmotionPosX = 0;
        }

        if (LabelName != null)
        {
            // The height follows the name label when there is one, otherwise 87.
            fEmotionPosY = LabelName.transform.localPosition.y;
        }

        //[2011/1/20] 12生氣13無言各向中間偏移20，把X的位置除2偏移到人物上
        if (iEmotion == 112 || iEmotion == 113 || iEmotion == 116)
        {
            // Emotion 113 with the name at y 100 ends at (14, 80).
            fEmotionPosX /= 2;
            fEmotionPosY -= 20;
        }

        EmotionPic.transform.localPosition = new Vector3(fEmotionPosX, fEmotionPosY, EmotionPic.transform.localPosition.z);
    }

    /// <summary>
    /// 顯示情緒圖片
    /// </summary>
    /// <param name="bActive"></param>
    public void SetEmotionActive(bool bActive)
    {
        if (EmotionPic != null)
        {
            g_Func.SetGOActive(EmotionPic.gameObject, bActive);
        }
    }

    #endregion
    #endregion

    #region private field region
    UISpriteData m_uiSpriteData;
    string m_strOrgSprName;
    List<UISpriteData> m_lisUISpriteData = null;

    public int iMovieDepthFix = 0; //用於結盟告別式等「有動態遮蔽的劇情」，使站在旁邊觀賞的NPC和玩家有正確的NGUI Depth顯示

    /// <summary>
    /// Set and cleared by SetFlyTrafficDepth and DisFlyTrafficDepth.
    /// </summary>
    private bool FFlyTrafficUsing = false;

    /// <summary>
    /// Nonzero values override the computed panel depth.
    /// </summary>
    public int UseFurDepth = 0;

    /// <summary>
    /// 飛行高度
    /// </summary>
    private int iFlyHight;

    /// <summary>
    /// 上次計算的名稱高度
    /// </summary>
    private float fTempNamePos;

    /// <summary>
    /// 在家中洗澡
    /// </summary>
    public bool bBathInHome;

    /// <summary>
    /// 在家中坐著
    /// </summary>
    public bool bSitHome;

    private float mfRolePosX;
    private float mfRolePosY;
    #endregion

    /// <summary>
    /// 有些姿勢沒有右side
    /// </summary>
    /// <param name="ePose"></param>
    /// <param name="byDirection"></param>
    public bool CheckCanChangePose(E_Pose ePose, byte byDirection)
    {
        bool bRslt = false;
        // A pose is usable for a facing only if its first frame "-1" exists in the body atlas; a
        // missing body or atlas counts as unusable.
        string PicName = GetActionPicName(ePose, byDirection) + "-1";

        //若沒有東西或找不到反應回應false
        if (RoleSprite == null || RoleSprite.atlas == null ||
            RoleSprite.atlas.GetSprite(PicName) == null)
        {
            return bRslt;
        }

        bRslt = true;
        return bRslt;
    }

    /// <summary>
    /// 若是在mapdatapath上，不される陰影的大小
    /// </summary>
    public void SetShadowKind(bool bIsBig)
    {
        //陰影位置與大小
        if (bIsBig)
        {
            // Needs a Shadow child; ShadowSprite returns null without one.
            ShadowSprite.transform.localScale = gRoleConst.C_V3Scale_BigShadow;
            ShadowSprite.transform.localPosition = gRoleConst.C_V3Pos_BigShadow;
        }
        else
        {
            ShadowSprite.transform.localScale = Vector3.one;
            ShadowSprite.transform.localPosition = gRoleConst.C_V3Pos_Orig;
        }
    }

    /// <summary>
    /// 把在打座的人物，用NGUI Depth調到正確位置(桌子之後 / NPC之後 / 空氣桌椅之前)
    /// </summary>
    /// <param name="aidx"></param>
    public void CalcSitInHomeDepth(ushort aidx2)
    {
        // Index 0 and indexes above 130 are ignored before UtensilAry is indexed.
        if (aidx2 == 0 || aidx2 > 130)
        {
            return;
        }

        if (CUtensilManage.Instance == null) return;
        if (CUtensilManage.Instance.UtensilAry == null) return;

        TGdUtensil utensil = CUtensilManage.Instance.UtensilAry[aidx2];

        if (utensil == null)
        {
            return;
        }

        if (utensil.ID == 0)
        {
            return;
        }

        if (utensil.uiPanel == null)
        {
            return;
        }

        ushort iUserIdx = utensil.ID;
        int iPanelDepth = utensil.uiPanel.depth;
        // Sofas, cushions, commodes, pianos and weights draw the role one step in front of the
        // furniture panel; octopus items one step behind. The octopus test comes second, so it
        // decides when both match.
        if (ItemData.isSofa(iUserIdx) != 0
                || ItemData.IsCushion(iUserIdx) != 0
                || ItemData.iscommode(iUserIdx) != 0
                || ItemData.IsPiano(iUserIdx) != 0
                || ItemData.IsSportWeight(iUserIdx))
        {
            UseFurDepth = iPanelDepth + 1;
        }
        if (ItemData.IsOctopus(iUserIdx) != 0)
        {
            UseFurDepth = iPanelDepth - 1;
        }
    }

    #region Bubble MSG

    private Transform m_Parent_BubbleBox;
    /// <summary>
    /// 對話框父物件
    /// </summary>
    public Transform mParent_BubbleBox
    {
        get { return m_Parent_BubbleBox; }
        set { m_Parent_BubbleBox = value; }
    }

    private UILabel m_BubbleMsg;
    /// <summary>
    /// 對話框上的文字
    /// </summary>
    private UILabel mBubbleMsg
    {
        get
        {
            // The message label is the child Msg of the bubble parent, found once and cached.
            if (m_BubbleMsg == null && m_Parent_BubbleBox)
            {
                m_BubbleMsg = g_Func.GetChildComponent<UILabel>(m_Parent_BubbleBox.gameObject, "Msg");
            }
            return m_BubbleMsg;
        }
    }

    private UISprite m_BubbleBox;
    /// <summary>
    /// 對話框背景
    /// </summary>
    private UISprite mBubbleBox
    {
        get
        {
            if (m_BubbleBox == null && m_Parent_BubbleBox)
            {
                m_BubbleBox = g_Func.GetChildComponent<UISprite>(m_Parent_BubbleBox.gameObject, "Background");
            }
            return m_BubbleBox;
        }
    }

    /// <summary>
    /// 隱藏整個bubble物件
    /// </summary>
    public void HideBubbleMsg()
    {
        // Hides the whole bubble, background and message together.
        g_Func.SetGOActive(mParent_BubbleBox, false);
    }

    /// <summary>
    /// 顯示頭上的訊息，不會被訊息蓋過
    /// </summary>
    public void ShowMsgOnBubbleBox(string msg)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        if (mParent_BubbleBox == null)
        {
            return;
        }

        if (mBubbleMsg == null)
        {
            return;
        }

        // The bubble is activated before the text is set, and the background is resized from the
        // new message.
        g_Func.SetGOActive(mParent_BubbleBox, true);
        g_Func.SetLabelShow(mBubbleMsg, msg);

        if (mBubbleBox != null)
        {
            UIWidget widget = g_Func.GetComponent<UIWidget>(mBubbleBox.gameObject);

            if (widget != null)
            {
                //修正大小為適合的(原為200,160)
                UIWidget msgBoard = g_Func.GetComponent<UIWidget>(mBubbleMsg.gameObject);
                if (msgBoard != null)
                {
                    // The background is 20 pixels taller than the message: a 60-pixel message
                    // gives an 80-pixel box.
                    widget.height = (msgBoard.height + 20);
                }
            }
        }
    }

    /// <summary>
    /// 設定物件上字串的大小，並修正字串位置
    /// </summary>
    /// <param name="v3Scale"></param>
    public void ModifyBubbleMsgDirect()
    {
        if (mParent_BubbleBox == null)
        {
            return;
        }

        if (!mParent_BubbleBox.gameObject.activeSelf)
        {
            return;
        }

        if (mBubbleMsg == null)
        {
            return;
        }

        if (LabelName == null)
        {
            return;
        }

        // Only the x scale is mirrored, and only while the bubble is shown.
        if (mBubbleMsg.transform.localScale.x != LabelName.transform.localScale.x)
        {
            mBubbleMsg.transform.localScale = new Vector3(LabelName.transform.localScale.x,
                                                          mBubbleMsg.transform.localScale.y,
                                                          mBubbleMsg.transform.localScale.z);
        }
    }

    /// <summary>
    /// 修改對話框的高度
    /// </summary>
    public void ModifyBubbleObjHeight()
    {
        if (mParent_BubbleBox == null)
        {
            return;
        }

        if (!mParent_BubbleBox.gameObject.activeSelf)
        {
            return;
        }

        if (LabelName == null)
        {
            return;
        }

        if (mBubbleBox == null)
        {
            return;
        }

        UIWidget widget = g_Func.GetComponent<UIWidget>(mBubbleBox.gameObject);

        if (widget == null)
        {
            return;
        }

        int iFontSize = LabelName.fontSize;

        // The box is centred so that its bottom edge meets the top of the name text: name at y
        // 100, font 20 and height 80 give 100 + 10 + 40 = 150.
        mParent_BubbleBox.transform.localPosition = new Vector3(
            LabelName.transform.localPosition.x,
            LabelName.transform.localPosition.y + iFontSize / 2f + widget.height / 2f,
            LabelName.transform.localPosition.z);
    }

    /// <summary>
    /// 看看Label是否存在
    /// ReconnectionForm在使用
    /// </summary>
    /// <returns></returns>
    public bool LabelNameExists()
    {
        bool bLabelNameExists = LabelName != null;
        return bLabelNameExists;
    }

    /// <summary>
    /// 取得LabelNmae的Local Pos，準備做玩家離開世界後，訊息顯示的安插
    /// </summary>
    /// <returns></returns>
    public Vector3 GetLabelNamePos()
    {
        Vector3 v3Rtn = Vector3.zero;
        // A role without a name label gives Vector3.zero.
        if (LabelNameExists())
        {
            v3Rtn = LabelName.transform.localPosition;
        }

        return v3Rtn;
    }

    #endregion

    #region Download speed up

    /// <summary>
    /// 拿一個圖來把全身圖做大小校正
    /// </summary>
    public virtual void GetOneSpriteToMakePixelPerfect()
    {
        if (RoleSprite == null) return;
        if (RoleSprite.atlas == null) return;

        // When the current sprite name exists in the atlas, the body is simply resized to it.
        m_uiSpriteData = RoleSprite.GetAtlasSprite();
        if (m_uiSpriteData != null)
        {
            RoleSprite.MakePixelPerfect();
            return;
        }

        m_strOrgSprName = RoleSprite.spriteName;

        //現在說兩顆套裝里都會是自己與top的本體包，身體圖在下載身體圖集的RTn
        m_lisUISpriteData = RoleSprite.atlas.spriteList;

        // Otherwise the widget is sized from the first sprite in the atlas and the original name
        // is put back, so the body gets a size while its own frame is not yet in the atlas.
        if (m_lisUISpriteData.Count == 0) return;
        m_uiSpriteData = m_lisUISpriteData[0];

        RoleSprite.spriteName = m_uiSpriteData.name;
        RoleSprite.MakePixelPerfect();
        RoleSprite.spriteName = m_strOrgSprName;
    }

    #endregion
    #endregion
    #endregion
}
