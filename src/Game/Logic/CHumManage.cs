using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Connect;
using Game.Data;
using Game.Type;
using Game.Type.Role;
using Game.Utility;

namespace Game.Logic
{
    /// <summary>
    /// 人物管理: 主角 (InGamePlayer), 同場景的其他玩家, 戰鬥中的替身 NPC,
    /// 以及角色調色盤與任務旗標的共用計算.
    /// </summary>
    public class CHumManage : MonoBehaviour
    {
        /// <summary>
        /// This stays null until LoginCallCreatePlayer runs. While it is null, most lookups here
        /// return 0, false or null.
        /// </summary>
        private Cplayer m_cInGamePlayer;

        /// <summary>其他玩家 (key: 玩家ID)</summary>
        public Dictionary<int, COtherPlayer> OtherPlayers = new Dictionary<int, COtherPlayer>();
        /// <summary>其他玩家ID, 依加入順序</summary>
        public List<int> OtherPlayersID = new List<int>();
        /// <summary>戰鬥中的替身 NPC (key: ID)</summary>
        private readonly Dictionary<int, CBasePlayer> m_tFightNpcMap = new Dictionary<int, CBasePlayer>();

        /// <summary>卸下裝備前暫存的附加屬性, 與伺服器回傳的新值比較用</summary>
        public rAttr TempAttr;

        /// <summary>練功區的場景號 (該處禁止 PK 與參戰)</summary>
        public readonly HashSet<ushort> TrainScenes = new HashSet<ushort>();

        public Cplayer GetInGamePlayer()
        {
            return m_cInGamePlayer;
        }

        public CBasePlayer Player
        {
            get { return m_cInGamePlayer; }
        }

        /// <summary>
        /// 登入時建立主角資料 (已存在則沿用)
        /// </summary>
        public void LoginCallCreatePlayer()
        {
            if (m_cInGamePlayer == null)
            {
                // The instance is created once and reused across logins. OnDestroy is what
                // destroys it.
                m_cInGamePlayer = ScriptableObject.CreateInstance<Cplayer>();
            }
        }

        #region 找人

        public CBasePlayer FindPlayer(int iID)
        {
            // The main player is checked first, so its ID resolves to it even if OtherPlayers also
            // holds that ID.
            if (m_cInGamePlayer != null && m_cInGamePlayer.ID == iID)
            {
                return m_cInGamePlayer;
            }
            COtherPlayer cOther;
            // Unity's bool conversion treats a destroyed object as false, so an entry that is
            // still mapped but destroyed gives null.
            if (OtherPlayers.TryGetValue(iID, out cOther) && cOther)
            {
                return cOther;
            }
            return null;
        }

        public CBasePlayer FindFightNPC(int iID)
        {
            CBasePlayer cNpc;
            if (m_tFightNpcMap.TryGetValue(iID, out cNpc) && cNpc)
            {
                return cNpc;
            }
            return null;
        }

        /// <summary>
        /// 登記 (或以 null 移除) 戰鬥中的替身 NPC
        /// </summary>
        public void SetFightNPC(int iID, CBasePlayer cNpc)
        {
            // Unity's == also treats a destroyed object as null, so passing one removes the ID.
            if (cNpc == null)
            {
                m_tFightNpcMap.Remove(iID);
            }
            else
            {
                m_tFightNpcMap[iID] = cNpc;
            }
        }

        /// <summary>
        /// 清掉 (並釋放) 所有替身 NPC
        /// </summary>
        public void ClearFightNPC()
        {
            // Only live objects are destroyed, but every entry is cleared, destroyed ones
            // included.
            foreach (CBasePlayer cNpc in m_tFightNpcMap.Values)
            {
                if (cNpc)
                {
                    g_Func.DestroyAndGC(cNpc);
                }
            }
            m_tFightNpcMap.Clear();
        }

        /// <summary>
        /// 以名稱找玩家ID, 找不到傳回 0
        /// </summary>
        public int NameFindID(string strName)
        {
            // 0 doubles as "not found". Names are compared ordinally and case-sensitively. The
            // main player is tried first, then the other players in dictionary order, and the
            // first match wins.
            if (string.IsNullOrEmpty(strName))
            {
                return 0;
            }
            if (m_cInGamePlayer != null && string.Equals(m_cInGamePlayer.Name, strName))
            {
                return m_cInGamePlayer.ID;
            }
            foreach (KeyValuePair<int, COtherPlayer> kv in OtherPlayers)
            {
                if (kv.Value && string.Equals(kv.Value.Name, strName))
                {
                    return kv.Key;
                }
            }
            return 0;
        }

        public bool IsInTrainScene(ushort wSceneNum)
        {
            return TrainScenes.Contains(wSceneNum);
        }

        #endregion

        #region 任務

        /// <summary>
        /// 主角任務欄中該任務的位置 (1 ~ 200), 沒有時傳回 0
        /// </summary>
        public ushort FindMission(ushort wMissionID)
        {
            if (m_cInGamePlayer == null)
            {
                return 0;
            }
            return (ushort)m_cInGamePlayer.FindMission(wMissionID);
        }

        /// <summary>
        /// 位元任務的值 (0 或 1). 編號自 1 起, 每個位元組 8 個, BitMission[0] 不用.
        /// </summary>
        public int DetectBitMission(ushort wMissionIdx)
        {
            // A null BitMission, a missing main player or index 0 all read as 0.
            if (m_cInGamePlayer == null || m_cInGamePlayer.BitMission == null || wMissionIdx == 0)
            {
                return 0;
            }
            // Bit numbers start at 1 and byte 0 is skipped. Index 1 gives iCol 1, iRow 1, which is
            // bit 0 of BitMission[1]. Index 8 gives iCol 1, iRow 8, which is bit 7. Index 9 gives
            // iCol 2, iRow 1.
            int iCol = (wMissionIdx + 7) / 8;
            int iRow = wMissionIdx - (iCol - 1) * 8;
            // An index beyond the array reads as 0 instead of throwing.
            if (iCol >= m_cInGamePlayer.BitMission.Length)
            {
                return 0;
            }
            return (m_cInGamePlayer.BitMission[iCol] >> (iRow - 1)) & 1;
        }

        /// <summary>
        /// 任務 (記號) 是否完成: 其位元任務已設定
        /// </summary>
        public bool CheckPlayerMissionFinished(ushort wMarkID)
        {
            COneMarkData cMark = DataMgrs.MarkData.FindOne(wMarkID);
            // A mark with ID 0 is treated as not found, so the mission counts as unfinished.
            if (cMark.ID == 0)
            {
                return false;
            }
            return DetectBitMission(cMark.BitID) == 1;
        }

        #endregion

        #region 調色盤

        /// <summary>
        /// 把色碼整數拆到調色盤. iPatt 以十進位三組 (百萬, 千, 個) 各三位數 A, B, C 表示;
        /// iKind 1 ~ 5 決定寫入的部位 (同 CTft_Role.SeparatePatt). byFitType 為道具的適用種類, 255 表示全部.
        /// </summary>
        public static void SeparatePatt(ref rPallet rPal, int iPatt, int iKind, byte byFitType)
        {
            // The code is split into three decimal groups of three digits. For example, 123456789
            // gives i1 123, i2 456 and i3 789, and the three switch cases then write them to three
            // parts of the palette.
            int i1 = iPatt / 1000000, i2 = iPatt / 1000 % 1000, i3 = iPatt % 1000;
            // An iKind outside 1 to 5 matches no case and leaves rPal unchanged.
            switch (iKind)
            {
                case 1:
                    Split(i1, out rPal.HatColorA, out rPal.HatColorB, out rPal.HatColorC);
                    Split(i2, out rPal.HairColorA, out rPal.HairColorB, out rPal.HairColorC);
                    Split(i3, out rPal.DermaColorA, out rPal.DermaColorB, out rPal.DermaColorC);
                    break;
                case 2:
                    Split(i1, out rPal.ClothesColorA, out rPal.ClothesColorB, out rPal.ClothesColorC);
                    Split(i2, out rPal.Orna1ColorA, out rPal.Orna1ColorB, out rPal.Orna1ColorC);
                    Split(i3, out rPal.Orna2ColorA, out rPal.Orna2ColorB, out rPal.Orna2ColorC);
                    break;
                case 3:
                    Split(i1, out rPal.Orna3ColorA, out rPal.Orna3ColorB, out rPal.Orna3ColorC);
                    Split(i2, out rPal.Orna4ColorA, out rPal.Orna4ColorB, out rPal.Orna4ColorC);
                    Split(i3, out rPal.ShoeColorA, out rPal.ShoeColorB, out rPal.ShoeColorC);
                    break;
                case 4:
                    Split(i1, out rPal.WeaponBaseColorA, out rPal.WeaponBaseColorB, out rPal.WeaponBaseColorC);
                    Split(i2, out rPal.WeaponOrna1ColorA, out rPal.WeaponOrna1ColorB, out rPal.WeaponOrna1ColorC);
                    Split(i3, out rPal.HandRingColorA, out rPal.HandRingColorB, out rPal.HandRingColorC);
                    break;
                // Kind 5 writes clothes, ornament 1 and shoes, the same three parts that
                // RevOtherPlayer decodes from its second colour code.
                case 5:
                    Split(i1, out rPal.ClothesColorA, out rPal.ClothesColorB, out rPal.ClothesColorC);
                    Split(i2, out rPal.Orna1ColorA, out rPal.Orna1ColorB, out rPal.Orna1ColorC);
                    Split(i3, out rPal.ShoeColorA, out rPal.ShoeColorB, out rPal.ShoeColorC);
                    break;
            }
        }

        /// <summary>
        /// SeparatePatt 的反向: 把調色盤的部位組回色碼整數
        /// </summary>
        public static void CombinePattToInt(rPallet rPal, ref int iPatt, int iKind)
        {
            // An iKind outside 1 to 5 leaves iPatt as it was. With digits 1,2,3 / 4,5,6 / 7,8,9
            // the result is 123*1000000 + 456*1000 + 789 = 123456789, which reverses SeparatePatt.
            switch (iKind)
            {
                case 1:
                    iPatt = Join(rPal.HatColorA, rPal.HatColorB, rPal.HatColorC) * 1000000
                          + Join(rPal.HairColorA, rPal.HairColorB, rPal.HairColorC) * 1000
                          + Join(rPal.DermaColorA, rPal.DermaColorB, rPal.DermaColorC);
                    break;
                case 2:
                    iPatt = Join(rPal.ClothesColorA, rPal.ClothesColorB, rPal.ClothesColorC) * 1000000
                          + Join(rPal.Orna1ColorA, rPal.Orna1ColorB, rPal.Orna1ColorC) * 1000
                          + Join(rPal.Orna2ColorA, rPal.Orna2ColorB, rPal.Orna2ColorC);
                    break;
                case 3:
                    iPatt = Join(rPal.Orna3ColorA, rPal.Orna3ColorB, rPal.Orna3ColorC) * 1000000
                          + Join(rPal.Orna4ColorA, rPal.Orna4ColorB, rPal.Orna4ColorC) * 1000
                          + Join(rPal.ShoeColorA, rPal.ShoeColorB, rPal.ShoeColorC);
                    break;
                case 4:
                    iPatt = Join(rPal.WeaponBaseColorA, rPal.WeaponBaseColorB, rPal.WeaponBaseColorC) * 1000000
                          + Join(rPal.WeaponOrna1ColorA, rPal.WeaponOrna1ColorB, rPal.WeaponOrna1ColorC) * 1000
                          + Join(rPal.HandRingColorA, rPal.HandRingColorB, rPal.HandRingColorC);
                    break;
                case 5:
                    iPatt = Join(rPal.ClothesColorA, rPal.ClothesColorB, rPal.ClothesColorC) * 1000000
                          + Join(rPal.Orna1ColorA, rPal.Orna1ColorB, rPal.Orna1ColorC) * 1000
                          + Join(rPal.ShoeColorA, rPal.ShoeColorB, rPal.ShoeColorC);
                    break;
            }
        }

        static void Split(int iGroup, out byte byA, out byte byB, out byte byC)
        {
            // 456 splits into 4, 5 and 6. Groups above 999 give an A of 10 or more.
            byA = (byte)(iGroup / 100);
            byB = (byte)(iGroup / 10 % 10);
            byC = (byte)(iGroup % 10);
        }

        static int Join(byte byA, byte byB, byte byC)
        {
            // The round trip with Split is exact only when each value is 0 to 9. For example,
            // Join(1, 12, 3) gives 223.
            return byA * 100 + byB * 10 + byC;
        }

        #endregion

        #region 其他玩家顯示

        /// <summary>
        /// 其他玩家是否該顯示在目前場景 (同場景同樓層, 且設定顯示其他玩家或為隊友)
        /// </summary>
        bool NeedShowInScene(COtherPlayer cOther)
        {
            // mbIaValid is set by RevOtherPlayer. Invalid entries and a missing main player are
            // never shown.
            if (!cOther || m_cInGamePlayer == null || !cOther.mbIaValid)
            {
                return false;
            }
            // Both the scene number and the floor index must equal the main player's.
            if (cOther.SceneNum != m_cInGamePlayer.SceneNum || cOther.NowFloorIdx != m_cInGamePlayer.NowFloorIdx)
            {
                return false;
            }
            // When there is no game manager, every player in the same scene and floor is shown.
            // Otherwise a player is shown only if the show-all flag is set or the player is a
            // teammate.
            return WL.GameManager == null || WL.GameManager.deveShowAllOtherPlayers || IsTeamMate(cOther.ID);
        }

        bool IsTeamMate(int iID)
        {
            if (m_cInGamePlayer == null || m_cInGamePlayer.Team.Partner == null)
            {
                return false;
            }
            foreach (var rPartner in m_cInGamePlayer.Team.Partner)
            {
                object oPartner = rPartner;
                if (oPartner != null && rPartner.ID == iID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 幫該顯示而還沒有顯示物件的其他玩家建立角色
        /// </summary>
        public void AddOtherPlayersAllToScene()
        {
            if (WL.GameManager == null || WL.GameManager.MapManage == null)
            {
                return;
            }
            foreach (COtherPlayer cOther in OtherPlayers.Values)
            {
                // Players that should not show, and players that already have a live Role, are
                // skipped, so repeated calls only fill in the missing displays.
                if (!NeedShowInScene(cOther) || cOther.Role)
                {
                    continue;
                }
                GameObject oRole = WL.InstanceGameObject("Role", WL.GameManager.MapManage.gameObject);
                if (oRole == null)
                {
                    continue;
                }
                CRoleAction cRole = oRole.GetComponent<CRoleAction>();
                if (cRole == null)
                {
                    // The component is added if the instantiated object lacks it, so the setup
                    // steps below always have a CRoleAction.
                    cRole = oRole.AddComponent<CRoleAction>();
                }
                oRole.name = "OtherPlayer_" + cOther.ID;
                // DestY is negated, so a larger server Y places the role lower on the local Y
                // axis.
                cRole.transform.localPosition = new Vector3(cOther.DestX, -cOther.DestY);
                cRole.SetSex(cOther.Sex);
                cRole.SetHair(cOther.Sex, cOther.HeadStyle);
                cRole.ClearEquip();
                // Slot 0 is skipped, matching RevOtherPlayer's use of slots 1 to 6. A nonzero
                // Modeling takes priority over ID, and empty slots are left off.
                for (int i = 1; i < cOther.Equip.Length; i++)
                {
                    ushort wID = cOther.Equip[i].Modeling > 0 ? cOther.Equip[i].Modeling : cOther.Equip[i].ID;
                    if (wID > 0)
                    {
                        cRole.SetEquip(cOther.Sex, wID);
                    }
                }
                cRole.SetMaterialChangeColor(cOther.Pallet);
                // Role is assigned only after setup is done, which marks this player as displayed
                // for later passes.
                cOther.Role = cRole;
                cRole.SetRoleName(cOther.Name, cOther.Hum_Kind);
                cRole.SetNameShow(CSystemFlagManager.ShowOthersName);
            }
        }

        /// <summary>
        /// 伺服器送來同場景的其他玩家 (加入或更新 OtherPlayers), 接著顯示該顯示的:
        /// [int ID][byte 名字長][名字][word 場景][word X][word Y][byte 性別][byte 髮型][int 色碼1][int 色碼2][6 個 word 裝備]
        /// (外觀欄位同選角色清單)
        /// </summary>
        public void RevOtherPlayer(string strPacket, ref int iPos)
        {
            // The read order must match the packet layout in the summary, because each
            // PacketReadOne advances iPos.
            int iID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
            byte byNameLen = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            byte[] aryName = (byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, byNameLen);
            COtherPlayer cOther;
            // A missing entry, or one that is mapped but destroyed, gets a fresh instance. The
            // Contains check keeps OtherPlayersID free of duplicate IDs.
            if (!OtherPlayers.TryGetValue(iID, out cOther) || !cOther)
            {
                cOther = ScriptableObject.CreateInstance<COtherPlayer>();
                OtherPlayers[iID] = cOther;
                if (!OtherPlayersID.Contains(iID)) OtherPlayersID.Add(iID);
            }
            cOther.ID = iID;
            cOther.Name = GTransWordsFunc.GetString(aryName, true);
            cOther.SceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cOther.DestX = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cOther.DestY = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            cOther.Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            cOther.HeadStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            // The first colour code is decoded as kind 1 (hat, hair, skin) and the second as kind
            // 5.
            SeparatePatt(ref cOther.Pallet, CBaseConnect.PacketReadOne<int>(strPacket, ref iPos), 1, 255);
            SeparatePatt(ref cOther.Pallet, CBaseConnect.PacketReadOne<int>(strPacket, ref iPos), 5, 255);
            for (int i = 1; i <= 6; i++)
            {
                cOther.Equip[i].ID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
            }
            // 之後可帶等級與轉生次數 (交易等的 100 等限制看它)
            if (iPos + 2 <= strPacket.Length)
            {
                // When fewer than two characters remain, Lv and Degree keep their earlier values,
                // or defaults for a new entry.
                cOther.Lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                cOther.Degree = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
            }
            // The entry is marked valid only after all of its fields are read. The display pass
            // that follows covers every entry, not just this one.
            cOther.mbIaValid = true;
            AddOtherPlayersAllToScene();
        }

        /// <summary>
        /// 移除不該顯示的其他玩家的顯示物件
        /// </summary>
        public void DestroyNoNeedOtherPlayer()
        {
            foreach (COtherPlayer cOther in OtherPlayers.Values)
            {
                // Only the display object is removed, and the data entry stays in OtherPlayers.
                if (cOther && cOther.Role && !NeedShowInScene(cOther))
                {
                    DestroyRoleOf(cOther);
                }
            }
        }

        /// <summary>
        /// 換場景時: 清掉已失效或不在新場景的其他玩家
        /// </summary>
        public void ClearAllOtherPlayersNoValidOnChangeScene()
        {
            // Keys are collected first because removing from a dictionary while enumerating it
            // throws InvalidOperationException.
            List<int> tDel = new List<int>();
            foreach (KeyValuePair<int, COtherPlayer> kv in OtherPlayers)
            {
                COtherPlayer cOther = kv.Value;
                // An entry is removed if it is destroyed, invalid or in another scene. When the
                // main player is null, every entry is removed.
                if (!cOther || !cOther.mbIaValid || m_cInGamePlayer == null || cOther.SceneNum != m_cInGamePlayer.SceneNum)
                {
                    tDel.Add(kv.Key);
                }
            }
            for (int i = 0; i < tDel.Count; i++)
            {
                RemoveOtherPlayer(tDel[i]);
            }
        }

        public void HideAllOtherPlayer()
        {
            foreach (COtherPlayer cOther in OtherPlayers.Values)
            {
                if (cOther && cOther.Role)
                {
                    g_Func.SetGOActive(cOther.Role, false);
                }
            }
        }

        public void RefreshAllTitle()
        {
            if (m_cInGamePlayer != null && m_cInGamePlayer.Role)
            {
                m_cInGamePlayer.Role.SetRoleName(m_cInGamePlayer.Name, m_cInGamePlayer.Hum_Kind);
            }
            foreach (COtherPlayer cOther in OtherPlayers.Values)
            {
                if (cOther && cOther.Role)
                {
                    cOther.Role.SetRoleName(cOther.Name, cOther.Hum_Kind);
                }
            }
        }

        /// <summary>
        /// 複製出的角色 (介面展示用) 不需要頭上的名稱, 文字與圖示
        /// </summary>
        public void DoDestroyExtraObj(CRoleAction cRole)
        {
            if (cRole == null)
            {
                return;
            }
            cRole.SetNameShow(false);
            cRole.HideAllSprite(new string[] { CBaseRoleAction.C_BodyShowContainerName });
            cRole.SetEmotionActive(false);
        }

        /// <summary>
        /// 劇本讓隊伍中的寵物離隊
        /// </summary>
        public void DownFNpcTeam()
        {
            if (m_cInGamePlayer != null)
            {
                m_cInGamePlayer.SetFNpcUnVisible();
            }
        }

        /// <summary>
        /// This destroys the role's GameObject and leaves the player data in place.
        /// </summary>
        void DestroyRoleOf(CBasePlayer cPlayer)
        {
            if (cPlayer.Role)
            {
                g_Func.DestroyAndGC(cPlayer.Role.gameObject);
            }
        }

        void RemoveOtherPlayer(int iID)
        {
            COtherPlayer cOther;
            if (OtherPlayers.TryGetValue(iID, out cOther) && cOther)
            {
                // The player object is destroyed only if it is still live, but the ID is removed
                // from both collections either way.
                g_Func.DestroyAndGC(cOther);
            }
            OtherPlayers.Remove(iID);
            OtherPlayersID.Remove(iID);
        }

        #endregion

        /// <summary>
        /// 回到登入畫面: 清掉其他玩家與替身 NPC
        /// </summary>
        public void DoReset()
        {
            // Keys are copied because RemoveOtherPlayer changes the dictionary.
            List<int> tIDs = new List<int>(OtherPlayers.Keys);
            for (int i = 0; i < tIDs.Count; i++)
            {
                RemoveOtherPlayer(tIDs[i]);
            }
            OtherPlayers.Clear();
            OtherPlayersID.Clear();
            ClearFightNPC();
            TempAttr = new rAttr();
        }

        /// <summary>
        /// This holds the frame number of the last tick; -1 lets the first frame through.
        /// </summary>
        private int m_iLastUpdateFrame = -1;

        /// <summary>
        /// 每畫格由 CGame 呼叫: 更新主角與其他玩家.
        /// 引擎也會以 Update 訊息呼叫, 同一畫格只做一次.
        /// </summary>
        public void Update()
        {
            // When CGame and Unity's Update message both call in the same frame, the second call
            // returns at once. Nothing runs until the main player exists.
            if (m_cInGamePlayer == null || m_iLastUpdateFrame == Time.frameCount)
            {
                return;
            }
            m_iLastUpdateFrame = Time.frameCount;
            m_cInGamePlayer.DoUpdate(m_cInGamePlayer);
            // IDs whose entry is missing or destroyed are skipped. Each other player receives the
            // main player as its reference.
            for (int i = 0; i < OtherPlayersID.Count; i++)
            {
                COtherPlayer cOther;
                if (OtherPlayers.TryGetValue(OtherPlayersID[i], out cOther) && cOther)
                {
                    cOther.DoUpdate(m_cInGamePlayer);
                }
            }
        }

        void OnDestroy()
        {
            // Other players and NPCs are reset before the main player is destroyed.
            DoReset();
            if (m_cInGamePlayer != null)
            {
                g_Func.DestroyAndGC(m_cInGamePlayer);
                m_cInGamePlayer = null;
            }
        }
    }
}
