/*
 * Keeps a six-slot quick-use bar for each of five character indexes. Saved entries are loaded
 * lazily from PlayerPrefs under keys that include the logged-in player's ID and the character
 * index. Reads and writes of the slots call LoadHotKeys first, which reads every character's
 * entries once per login and then sets m_bLoaded. Clicking a usable slot puts the bar in a
 * choosing state. ClickPlayer then ends that state, finds the item in the player's bag and sends a
 * use request for the shown character. The bar can be reparented under the battle base and
 * restored to its recorded parent and position.
 */
using System;
using UnityEngine;
using Game.Type;
using Game.Logic;
using Game.Utility;

/// <summary>
/// 快捷欄: 每個角色(0 主角, 1..4 寵物)各 6 格物品/技能快捷, 設定存在本機(依角色ID).
/// 物品快捷按下後進入選擇目標狀態, 點選角色時使用.
/// </summary>
public class CUI_HotKeyForm : CBaseForm
{
    public const int C_HotKeyNum = 6;
    private const int C_HumNum = 5;
    private const string C_SaveKeyFmt = "HotKey_{0}_{1}";

    /// <summary>
    /// Slot index 0 is never used, so slots are addressed 1..6 directly.
    /// </summary>
    private THotKey[,] m_HotKeys = new THotKey[C_HumNum, C_HotKeyNum + 1];  // [角色, 格 1..6]
    private UISprite[] m_HotPics = new UISprite[C_HotKeyNum + 1];
    private int m_iShowHum = 0;                     // 顯示中的角色
    public int iTempFightFIndex = 0;                // 戰鬥中控制中的角色
    public E_HotKeyState HotKeyState = E_HotKeyState.None;
    public int HotKey_Kind = 0;                     // 選擇目標中的快捷格
    private Transform m_tfDefaultParent = null;
    private Vector3 m_v3DefaultPos = Vector3.zero;
    private bool m_bLoaded = false;

    public override string MyObjName { get { return "Form_HotKey"; } }

    void Start()
    {
        Appear();   // 快捷欄常駐
    }

    public override void OnCreateDo()
    {
        if (!m_oShow) return;
        mbShowOnTopOnTouch = false;
        m_tfDefaultParent = m_oShow.transform.parent;
        m_v3DefaultPos = m_oShow.transform.localPosition;
        for (int ii = 1; ii <= C_HotKeyNum; ii++)
        {
            m_HotPics[ii] = g_Func.GetChildComponent<UISprite>(m_oShow, "HotKey" + ii + "/Pic");
            UIButton cBtn = g_Func.GetChildComponent<UIButton>(m_oShow, "HotKey" + ii);
            if (cBtn == null) continue;
            EventDelegate cDelg = new EventDelegate(this, "DoClickHotKey");
            // Each button's delegate carries its own slot number, which becomes DoClickHotKey's
            // iSlot.
            cDelg.parameters[0].value = ii;
            cBtn.onClick.Add(cDelg);
        }
        Visible = true;
        RefresHotImg();
    }

    public override void OnShowStateChange()
    {
        if (Visible) RefresHotImg();
    }

    private int HumIdx(int iHum)
    {
        // Out-of-range character indexes fall back to the main character; for example, 7 or -1
        // become 0.
        return (iHum < 0 || iHum >= C_HumNum) ? 0 : iHum;
    }

    public THotKey GetHotKeyAry(byte bySlot)
    {
        // Returns an empty key for slot 0 or any slot above 6, and callers read it as ID 0.
        if (bySlot < 1 || bySlot > C_HotKeyNum) return new THotKey();
        LoadHotKeys();
        return m_HotKeys[m_iShowHum, bySlot];
    }

    public byte GetEmptyHotKeyIndex()
    {
        LoadHotKeys();
        for (byte ii = 1; ii <= C_HotKeyNum; ii++)
            if (m_HotKeys[m_iShowHum, ii].ID == 0) return ii;
        return 0;
    }

    /// <summary>
    /// 設定顯示中角色的快捷格並存檔
    /// </summary>
    public bool SetHotKey(E_HotKeyKind eKind, int iID, int iSlot)
    {
        // IDs are stored as ushort, so only 1..65535 are accepted. On failure the method returns
        // false and changes nothing.
        if (iSlot < 1 || iSlot > C_HotKeyNum || iID <= 0 || iID > ushort.MaxValue) return false;
        ushort wID = (ushort)iID;
        LoadHotKeys();
        m_HotKeys[m_iShowHum, iSlot].ID = wID;
        m_HotKeys[m_iShowHum, iSlot].Kind = (byte)eKind;
        m_HotKeys[m_iShowHum, iSlot].IsCanUse = true;
        // Writing the same slot again here also saves it. If no logged-in player has an ID, saving
        // is skipped but the in-memory slot keeps the new value.
        SendSetHotkey(wID, (byte)eKind, (byte)iSlot, 1);
        RefresHotImg();
        return true;
    }

    /// <summary>
    /// 從 bySlot 起清除 byCount 格
    /// </summary>
    public void ClearHotKey(byte bySlot, byte byCount)
    {
        LoadHotKeys();
        // Clearing is clipped to slots 1..6; for example, slot 5 with count 4 clears slots 5 and
        // 6. It changes memory only and writes nothing to PlayerPrefs.
        for (int ii = bySlot; ii < bySlot + byCount && ii <= C_HotKeyNum; ii++)
        {
            if (ii < 1) continue;
            m_HotKeys[m_iShowHum, ii] = new THotKey();
        }
        RefresHotImg();
    }

    /// <summary>
    /// 保存快捷設定(byCount 格自 bySlot 起設為同一內容)
    /// </summary>
    public void SendSetHotkey(ushort wID, byte byKind, byte bySlot, byte byCount)
    {
        Cplayer cPlayer = WL.InGamePlayer;
        if (cPlayer == null || cPlayer.ID <= 0) return;
        for (int ii = bySlot; ii < bySlot + byCount && ii <= C_HotKeyNum; ii++)
        {
            if (ii < 1) continue;
            m_HotKeys[m_iShowHum, ii].ID = wID;
            m_HotKeys[m_iShowHum, ii].Kind = byKind;
            // A zero ID writes an empty, unusable entry.
            m_HotKeys[m_iShowHum, ii].IsCanUse = wID > 0;
        }
        string strSave = string.Empty;
        for (int ii = 1; ii <= C_HotKeyNum; ii++)
            strSave += m_HotKeys[m_iShowHum, ii].Kind + "," + m_HotKeys[m_iShowHum, ii].ID + ";";
        PlayerPrefs.SetString(string.Format(C_SaveKeyFmt, cPlayer.ID, m_iShowHum), strSave);
        PlayerPrefs.Save();
    }

    private void LoadHotKeys()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        // Loading waits for a player ID, and every call retries until one exists. Once loading
        // succeeds, the flag stops later reads until Reset.
        if (m_bLoaded || cPlayer == null || cPlayer.ID <= 0) return;
        m_bLoaded = true;
        for (int iHum = 0; iHum < C_HumNum; iHum++)
        {
            string[] aryKey = PlayerPrefs.GetString(string.Format(C_SaveKeyFmt, cPlayer.ID, iHum)).Split(';');
            // Splitting a saved row leaves a trailing empty part, so only the first six parts are
            // read. An unsaved key gives an empty string whose single part fails the pair check
            // and is skipped.
            for (int ii = 0; ii < aryKey.Length && ii < C_HotKeyNum; ii++)
            {
                string[] aryVal = aryKey[ii].Split(',');
                byte byKind; ushort wID;
                if (aryVal.Length < 2 || !byte.TryParse(aryVal[0], out byKind) || !ushort.TryParse(aryVal[1], out wID)) continue;
                m_HotKeys[iHum, ii + 1].Kind = byKind;
                m_HotKeys[iHum, ii + 1].ID = wID;
                m_HotKeys[iHum, ii + 1].IsCanUse = wID > 0;
            }
        }
    }

    /// <summary>
    /// 改顯示某角色的快捷
    /// </summary>
    public void ShowHotImg(int iHum)
    {
        m_iShowHum = HumIdx(iHum);
        if (!m_oShow) Appear();     // 快捷欄尚未取得時(例如進遊戲前)再試一次
        RefresHotImg();
    }

    /// <summary>
    /// 重畫快捷圖: 物品快捷在背包沒有該物品時顯示為不可用
    /// </summary>
    public void RefresHotImg()
    {
        LoadHotKeys();
        Cplayer cPlayer = WL.InGamePlayer;
        for (int ii = 1; ii <= C_HotKeyNum; ii++)
        {
            UISprite cPic = m_HotPics[ii];
            if (cPic == null) continue;
            THotKey rKey = m_HotKeys[m_iShowHum, ii];
            if (rKey.ID == 0)
            {
                g_Func.SetGOActive(cPic, false);
                continue;
            }
            g_Func.SetGOActive(cPic, true);
            // Only item keys get their picture set and their availability rechecked here. Other
            // kinds keep whatever sprite the slot already has.
            if (rKey.Kind == (byte)E_HotKeyKind.HotKey_Item)
            {
                gGameRuleFunc.SetItemPic(cPic, rKey.ID);
                bool bHave = false;
                // Bag index 0 is skipped, and the search stops at the first bag entry with the
                // same item ID.
                if (cPlayer != null && cPlayer.Thing != null)
                    for (int jj = 1; jj < cPlayer.Thing.Length && !bHave; jj++)
                        bHave = cPlayer.Thing[jj] != null && cPlayer.Thing[jj].ID == rKey.ID;
                m_HotKeys[m_iShowHum, ii].IsCanUse = bHave;
                cPic.color = bHave ? Color.white : Color.gray;
            }
        }
    }

    private void DoClickHotKey(int iSlot)
    {
        THotKey rKey = GetHotKeyAry((byte)iSlot);
        // Empty or unusable slots are ignored, so a grayed item cannot enter the choosing state.
        if (rKey.ID == 0 || !rKey.IsCanUse) return;
        // 先選擇要使用的角色
        HotKeyState = E_HotKeyState.Choosing;
        HotKey_Kind = iSlot;
    }

    /// <summary>
    /// 選擇目標中點選角色: 對選擇的角色使用快捷物品
    /// </summary>
    public void ClickPlayer()
    {
        THotKey rKey = GetHotKeyAry((byte)HotKey_Kind);
        Cplayer cPlayer = WL.InGamePlayer;
        // The choosing state is cleared before any check, so every click on a character ends it
        // even if nothing is used.
        ReturnHotState(false);
        if (cPlayer == null || rKey.ID == 0 || rKey.Kind != (byte)E_HotKeyKind.HotKey_Item) return;
        for (int jj = 1; jj < cPlayer.Thing.Length; jj++)
        {
            if (cPlayer.Thing[jj] != null && cPlayer.Thing[jj].ID == rKey.ID)
            {
                // Uses one item from the first matching bag entry, passing its bag index and the
                // shown character index as the target.
                WL.GameManager.ThingManage.SedUseItem((byte)jj, 1, (byte)m_iShowHum);
                return;
            }
        }
    }

    /// <summary>
    /// 結束選擇目標狀態
    /// </summary>
    public void ReturnHotState(bool bRefresh)
    {
        HotKeyState = E_HotKeyState.None;
        HotKey_Kind = 0;
        if (bRefresh) RefresHotImg();
    }

    public bool CheckInHotKeyAtlas(string strAtlasName)
    {
        for (int ii = 1; ii <= C_HotKeyNum; ii++)
            if (m_HotPics[ii] && m_HotPics[ii].atlas && m_HotPics[ii].atlas.name == strAtlasName) return true;
        return false;
    }

    /// <summary>
    /// 戰鬥中掛到戰鬥底座
    /// </summary>
    public void ChangeToFightBottomUI(Transform tfParent)
    {
        if (!m_oShow || tfParent == null) return;
        // Setting Transform.parent keeps the world position. ReturnToDefaultParent later restores
        // the saved local position.
        m_oShow.transform.parent = tfParent;
    }

    public void ReturnToDefaultParent()
    {
        if (!m_oShow) return;
        m_oShow.transform.parent = m_tfDefaultParent;
        m_oShow.transform.localPosition = m_v3DefaultPos;
    }

    /// <summary>
    /// 隨戰鬥底座升降
    /// </summary>
    public void UpdatPos(int iShiftY)
    {
        if (!m_oShow) return;
        // Offsets from the recorded default position, not the current one, so repeated calls do
        // not accumulate; for example, a shift of 30 always gives the default y plus 30.
        m_oShow.transform.localPosition = new Vector3(m_v3DefaultPos.x, m_v3DefaultPos.y + iShiftY, m_v3DefaultPos.z);
    }

    /// <summary>
    /// 登出: 清除快捷, 下次依新角色讀取
    /// </summary>
    public void Reset()
    {
        // A fresh array plus the cleared flag makes the next LoadHotKeys read the next player's
        // saved keys.
        m_HotKeys = new THotKey[C_HumNum, C_HotKeyNum + 1];
        m_bLoaded = false;
        m_iShowHum = 0;
        iTempFightFIndex = 0;
        ReturnHotState(false);
        ReturnToDefaultParent();
        RefresHotImg();
    }
}
