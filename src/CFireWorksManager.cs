/*
 * Shows firework and blessing-balloon effects over players. Prefabs load on demand, and requests
 * that arrive before a prefab is ready are replayed once it loads. Packets reach SetFireWorks
 * through RevSetBom. SetFireWorks reuses a pooled object or copies a template picked by kind: 1
 * and 2 share the banger template, 3 uses the heart template and 4 the happy-new one. If the
 * template is missing, it requests the download once and queues the player. AfterPrefabDownload
 * builds the template and replays the queue, FailPrefabDownload drops the queue and marks the name
 * failed, RecycleBangeObj returns objects to per-kind pools, and ChangeSceneDo resets the pools
 * and pending state.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Connect;
using Game.Type.Role;

public class CFireWorksManager : MonoBehaviour {
    #region Variable

    private const byte C_MaxBom = 4;              // 炸彈數
    private const byte C_MaxBom1 = 3;             // 大的炸彈數
    private const string C_BangerName = "FireWorks_Banger";
    private const string C_HeartBangerName = "FireWorks_Heart";
    private const string C_HappyNewBangerName = "FireWorks_HappyNew";
    private const string C_BlessBallon = "BlessBallon";
    private GameObject m_TemplateFireWorks_Banger = null;
    private GameObject m_TemplateFireWorks_Heart = null;
    private GameObject m_TemplateFireWorks_HappyNew = null;
    /// <summary>
    /// Pools of inactive firework objects, one list per template. RecycleBangeObj fills them and
    /// SetFireWorks takes from index 0.
    /// </summary>
    private List<GameObject> m_FireWorksBangerList = new List<GameObject>();
    private List<GameObject> m_FireWorksBangerList_Heart = new List<GameObject>();
    private List<GameObject> m_FireWorksBangerList_HappyNew = new List<GameObject>();
    /// <summary>
    /// Names whose download has been requested, so each name is requested at most once until
    /// ChangeSceneDo clears the list.
    /// </summary>
    private List<string> m_DownLoadLsit = new List<string>();
    /// <summary>
    /// Names whose download failed. While a name is listed here, SetFireWorks and SetBlessBallon
    /// stop queuing players for it.
    /// </summary>
    private List<string> m_FailDownLoadLsit = new List<string>();
    /// <summary>
    /// Fireworks currently showing. RecycleBangeObj removes entries, and ChangeSceneDo deactivates
    /// and forgets all of them.
    /// </summary>
    private List<GameObject> m_ActiveList = new List<GameObject>();
    /// <summary>
    /// Players waiting per prefab name. A player is listed once per name, however many requests
    /// they made.
    /// </summary>
    private Dictionary<string, List<CBasePlayer>> m_fireWorksList = new Dictionary<string, List<CBasePlayer>>();
    /// <summary>
    /// Number of pending kind-1 requests per player, so each request made before the banger
    /// download finishes is replayed. m_waitBangerList2 does the same for kind 2.
    /// </summary>
    private Dictionary<CBasePlayer, int> m_waitBangerList = new Dictionary<CBasePlayer, int>();
    private Dictionary<CBasePlayer, int> m_waitBangerList2 = new Dictionary<CBasePlayer, int>();
    private UIPanel m_Panel_BlessBallon = null;
    private GameObject m_TemplateBlessBallon = null;
    /// <summary>
    /// Depth given to the next balloon widget, so later balloons draw above earlier ones. It stops
    /// at int.MaxValue instead of wrapping.
    /// </summary>
    private int m_iBlessBallonCount = 0;
    /// <summary>
    /// Players waiting for the balloon template. AfterPrefabDownload replays and clears this list.
    /// </summary>
    private List<CBasePlayer> m_WaitBallonList = new List<CBasePlayer>();

	#endregion Variable

	#region Function
    /// <summary>
    /// Reads an int player ID, then the kind byte, then the index byte. If the player is not found
    /// it returns after the ID, so iPos does not advance past the two bytes.
    /// </summary>
    public void RevSetBom(string strPacket, ref int iPos) {
        int iPlayerID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
        CBasePlayer p = WL.GameManager.HumManage.FindPlayer(iPlayerID);
        if (p == null) { return; }
        byte byBomKind = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        byte byBomIdx = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
        SetFireWorks(p, byBomKind, byBomIdx);
    }

    /// <summary>
    /// Builds the template for the finished download and replays queued requests. Bangers are
    /// replayed by count for each kind. For example, a player queued with two kind-1 requests and
    /// one kind-2 request gets three SetFireWorks calls. Heart and happy-new queues keep no count,
    /// so each queued player gets one call.
    /// </summary>
    public void AfterPrefabDownload(string strDownloadName)
    {
        GameObject goChild = null;
        byte byBomKind = 0;
        if (strDownloadName == C_BangerName)
        {
            m_TemplateFireWorks_Banger = WL.InstanceGameObject(C_BangerName, null);
            goChild = m_TemplateFireWorks_Banger;
            byBomKind = 1;
        }
        else if (strDownloadName == C_HeartBangerName)
        {
            m_TemplateFireWorks_Heart = WL.InstanceGameObject(C_HeartBangerName, null);
            goChild = m_TemplateFireWorks_Heart;
            byBomKind = 3;
        }
        else if (strDownloadName == C_HappyNewBangerName)
        {
            m_TemplateFireWorks_HappyNew = WL.InstanceGameObject(C_HappyNewBangerName, null);
            goChild = m_TemplateFireWorks_HappyNew;
            byBomKind = 4;
        }
        else if(strDownloadName == C_BlessBallon)
        {
            m_TemplateBlessBallon = WL.InstanceGameObject(C_BlessBallon, null);
            // The template stays inactive because it only serves as the source for AddChild
            // copies.
            Game.Utility.g_Func.SetGOActive(m_TemplateBlessBallon, false);

            for(int i = 0; i < m_WaitBallonList.Count; ++i)
            {
                if (m_WaitBallonList[i] == null)
                    continue;

                SetBlessBallon(m_WaitBallonList[i]);
            }
            m_WaitBallonList.Clear();
            // Returns so the balloon name never reaches the firework replay below.
            return;
        }

        // goChild is null for an unknown name or when InstanceGameObject returned null. In that
        // case the queue is left as it is.
        if (goChild != null && m_fireWorksList.ContainsKey(strDownloadName))
        {
            for (int i = 0; i < m_fireWorksList[strDownloadName].Count; ++i)
            {
                if (m_fireWorksList[strDownloadName][i] == null)
                {
                    continue;
                }

                // Each replayed SetFireWorks now finds the template set, so it shows the effect
                // instead of queuing the player again.
                if(byBomKind == 1)
                {
                    if (m_waitBangerList.ContainsKey(m_fireWorksList[strDownloadName][i]) == true)
                    {
                        for (int j = 0; j < m_waitBangerList[m_fireWorksList[strDownloadName][i]]; ++j)
                        {
                            SetFireWorks(m_fireWorksList[strDownloadName][i], 1, 0);
                        }
                        // The count is removed after its replay so a later event for the same name
                        // does not fire it again.
                        m_waitBangerList.Remove(m_fireWorksList[strDownloadName][i]);
                    }

                    if (m_waitBangerList2.ContainsKey(m_fireWorksList[strDownloadName][i]) == true)
                    {
                        for (int j = 0; j < m_waitBangerList2[m_fireWorksList[strDownloadName][i]]; ++j)
                        {
                            SetFireWorks(m_fireWorksList[strDownloadName][i], 2, 0);
                        }
                        m_waitBangerList2.Remove(m_fireWorksList[strDownloadName][i]);
                    }
                }
                else
                {
                    SetFireWorks(m_fireWorksList[strDownloadName][i], byBomKind, 0);
                }
            }
            // Cleared only after the loop. The loop indexes this list, and SetFireWorks does not
            // add to it while the template exists.
            m_fireWorksList[strDownloadName].Clear();
        }
    }
    /// <summary>
    /// Only the player queue for the name is emptied here. Banger counts in m_waitBangerList and
    /// m_waitBangerList2 stay until ChangeSceneDo.
    /// </summary>
    public void FailPrefabDownload(string strDownloadName) {
        if (m_fireWorksList.ContainsKey(strDownloadName) == true)
        {
            m_fireWorksList[strDownloadName].Clear();
        }
        if (m_FailDownLoadLsit.Contains(strDownloadName) == false)
            m_FailDownLoadLsit.Add(strDownloadName);
    }

    // 設定煙火
    // 設定煙火用Method改版,沒有Prefab的話就不生,
    // 有Prefab的話才做生成
    public void SetFireWorks(CBasePlayer cPlayer, byte byBomKind, byte byBomIdx) {
        if(cPlayer == null)
        {
            return;
        }

        // Each case first tries to load the template directly. It then takes a pooled object or
        // copies the template. Only if the template is still null does it request a download and
        // queue the player.
        string downloadStr = string.Empty;
        GameObject goChild = null;
        switch(byBomKind)
        {
            // Kinds 1 and 2 share one template and one pool. The BombKind set on COneFireWorks
            // below is what tells them apart.
            case 1:
			case 2:
				if (m_TemplateFireWorks_Banger == null)
				{
					m_TemplateFireWorks_Banger = WL.InstanceGameObject(C_BangerName, null);
				}
                // Pooled objects were deactivated by RecycleBangeObj, so they are reactivated when
                // reused.
                if (m_FireWorksBangerList.Count > 0)
                {
                    goChild = m_FireWorksBangerList[0];
                    m_FireWorksBangerList.Remove(goChild);
                    goChild.SetActive(true);
                }
                if (goChild == null && m_TemplateFireWorks_Banger != null)
                {
                    goChild = NGUITools.AddChild(WL.GameRootObj, m_TemplateFireWorks_Banger);
                }

                if(goChild != null)
				{
					{
						// The player ID is appended to the name, e.g. ID 25 gives
						// "FireWorks_Banger25".
						goChild.name = C_BangerName + cPlayer.ID;
					}
				}

                // A null template here means InstanceGameObject could not supply it, so the
                // download path is taken.
                if (m_TemplateFireWorks_Banger == null)
                {
                    if (m_DownLoadLsit.Contains(C_BangerName) == false)
                    {
                        WL.CallDownload(C_BangerName, "Particle/", (int)enumAB_Game.Particle);
                        m_DownLoadLsit.Add(C_BangerName);
                    }
                    // The player is queued only when nothing could be shown and this name has not
                    // failed to download.
                    if (goChild == null && m_FailDownLoadLsit.Contains(C_BangerName) == false)
                    {
                        if (m_fireWorksList.ContainsKey(C_BangerName) == false)
                        {
                            m_fireWorksList.Add(C_BangerName, new List<CBasePlayer>());
                        }
                        if (m_fireWorksList[C_BangerName].Contains(cPlayer) == false)
                        {
                            m_fireWorksList[C_BangerName].Add(cPlayer);
                        }

                        if(byBomKind == 1)
                        {
                            if (m_waitBangerList.ContainsKey(cPlayer) == false)
                            {
                                m_waitBangerList.Add(cPlayer, 0);
                            }

                            // Each request adds one, e.g. three kind-1 requests before the
                            // download finishes store 3 and replay three times.
                            ++m_waitBangerList[cPlayer];
                        }
                        else if(byBomKind == 2)
                        {
                            if (m_waitBangerList2.ContainsKey(cPlayer) == false)
                            {
                                m_waitBangerList2.Add(cPlayer, 0);
                            }

                            ++m_waitBangerList2[cPlayer];
                        }
                    }
                }
                break;
            // Same steps as the banger case with the heart template and pool. No per-request count
            // is kept, so several queued requests from one player replay as one.
            case 3:
                if (m_TemplateFireWorks_Heart == null)
                {
                    m_TemplateFireWorks_Heart = WL.InstanceGameObject(C_HeartBangerName, null);
                }

                if (m_FireWorksBangerList_Heart.Count > 0)
                {
                    goChild = m_FireWorksBangerList_Heart[0];
                    m_FireWorksBangerList_Heart.Remove(goChild);
                    goChild.SetActive(true);
                }
                if (goChild == null && m_TemplateFireWorks_Heart != null)
                {
                    goChild = NGUITools.AddChild(WL.GameRootObj, m_TemplateFireWorks_Heart);
                }

                if (goChild != null)
                {
                    {
                        goChild.name = C_HeartBangerName + cPlayer.ID;
                    }
                }

                if (m_TemplateFireWorks_Heart == null)
                {
                    if (m_DownLoadLsit.Contains(C_HeartBangerName) == false)
                    {
                        WL.CallDownload(C_HeartBangerName, "Particle/", (int)enumAB_Game.Particle);
                        m_DownLoadLsit.Add(C_HeartBangerName);
                    }
                    if (goChild == null && m_FailDownLoadLsit.Contains(C_HeartBangerName) == false)
                    {
                        if (m_fireWorksList.ContainsKey(C_HeartBangerName) == false)
                        {
                            m_fireWorksList.Add(C_HeartBangerName, new List<CBasePlayer>());
                        }
                        if (m_fireWorksList[C_HeartBangerName].Contains(cPlayer) == false)
                        {
                            m_fireWorksList[C_HeartBangerName].Add(cPlayer);
                        }
                    }
                }
                break;
            // Same steps as the heart case with the happy-new template and pool.
            case 4:
                if (m_TemplateFireWorks_HappyNew == null)
                {
                    m_TemplateFireWorks_HappyNew = WL.InstanceGameObject(C_HappyNewBangerName, null);
                }

                if (m_FireWorksBangerList_HappyNew.Count > 0)
                {
                    goChild = m_FireWorksBangerList_HappyNew[0];
                    m_FireWorksBangerList_HappyNew.Remove(goChild);
                    goChild.SetActive(true);
                }
                if (goChild == null && m_TemplateFireWorks_HappyNew != null)
                {
                    goChild = NGUITools.AddChild(WL.GameRootObj, m_TemplateFireWorks_HappyNew);
                }

                if (goChild != null)
                {
                    {
                        goChild.name = C_HappyNewBangerName + cPlayer.ID;
                    }
                }

                if (m_TemplateFireWorks_HappyNew == null)
                {
                    if (m_DownLoadLsit.Contains(C_HappyNewBangerName) == false)
                    {
                        WL.CallDownload(C_HappyNewBangerName, "Particle/", (int)enumAB_Game.Particle);
                        m_DownLoadLsit.Add(C_HappyNewBangerName);
                    }
                    if (goChild == null && m_FailDownLoadLsit.Contains(C_HappyNewBangerName) == false)
                    {
                        if (m_fireWorksList.ContainsKey(C_HappyNewBangerName) == false)
                        {
                            m_fireWorksList.Add(C_HappyNewBangerName, new List<CBasePlayer>());
                        }
                        if (m_fireWorksList[C_HappyNewBangerName].Contains(cPlayer) == false)
                        {
                            m_fireWorksList[C_HappyNewBangerName].Add(cPlayer);
                        }
                    }
                }
                break;
        }

        // A kind outside 1 to 4 leaves goChild null, so the call does nothing.
        if (goChild != null)
        {
            // Pooled objects keep their component from earlier use. IsFinished is reset so the
            // reused effect runs again.
            COneFireWorks oneFireWork = goChild.GetComponent<COneFireWorks>();
            if (oneFireWork == null)
            {
                oneFireWork = goChild.AddComponent<COneFireWorks>();
            }
            oneFireWork.IsFinished = false;
            oneFireWork.BombKind = byBomKind;
            oneFireWork.BombIdx = byBomIdx;

            // Position rule: if the player has a Role, use LocalPos. Otherwise, for a listed other
            // player, use their NamePanel position when it exists. In every remaining case, use
            // LocalPos.
            if (cPlayer.Role != null)
            {
                oneFireWork.ShowFireWork(cPlayer.LocalPos);
            }
            else if (WL.GameManager.HumManage.OtherPlayers.ContainsKey(cPlayer.ID) == true)
            {
                if(WL.GameManager.HumManage.OtherPlayers[cPlayer.ID].NamePanel != null)
                {
                    oneFireWork.ShowFireWork(WL.GameManager.HumManage.OtherPlayers[cPlayer.ID].NamePanel.transform.localPosition);
                }
                else
                {
                    oneFireWork.ShowFireWork(cPlayer.LocalPos);
                }
            }
			else
			{
				oneFireWork.ShowFireWork(cPlayer.LocalPos);
			}

			// When the effect belongs to the in-game player, the item form is closed if it exists.
			if (cPlayer == WL.InGamePlayer && Game.Logic.UIHandle.UI_ItemForm)
			{
				Game.Logic.UIHandle.UI_ItemForm.Disappear();
			}

			// Tracked so ChangeSceneDo can deactivate it and RecycleBangeObj can untrack it.
			m_ActiveList.Add(goChild);
        }
    }
    /// <summary>
    /// Resets state for a new scene. Pooled objects are destroyed, the download and failure records
    /// are cleared so names can be requested again, and queues and counts are emptied. Templates,
    /// the balloon panel and the balloon depth counter are kept.
    /// </summary>
    public void ChangeSceneDo()
    {
        m_fireWorksList.Clear();
        for (int i = 0; i < m_FireWorksBangerList.Count; ++i)
        {
            Game.Utility.g_Func.DestroyAndGC(m_FireWorksBangerList[i], false, false, false);
        }
        m_FireWorksBangerList.Clear();
        for (int i = 0; i < m_FireWorksBangerList_Heart.Count; ++i)
        {
            Game.Utility.g_Func.DestroyAndGC(m_FireWorksBangerList_Heart[i], false, false, false);
        }
        m_FireWorksBangerList_Heart.Clear();
        for (int i = 0; i < m_FireWorksBangerList_HappyNew.Count; ++i)
        {
            Game.Utility.g_Func.DestroyAndGC(m_FireWorksBangerList_HappyNew[i], false, false, false);
        }
        m_FireWorksBangerList_HappyNew.Clear();
        m_DownLoadLsit.Clear();
        m_FailDownLoadLsit.Clear();
        m_waitBangerList.Clear();
        m_waitBangerList2.Clear();

        // Active effects are only deactivated, not destroyed or pooled. Once the list is cleared,
        // nothing here refers to them.
        for (int i = 0; i < m_ActiveList.Count; ++i)
        {
            if (m_ActiveList[i] != null)
            {
                Game.Utility.g_Func.SetGOActive(m_ActiveList[i], false);
            }
        }
        m_ActiveList.Clear();

		m_WaitBallonList.Clear();
    }

    /// <summary>
    /// Deactivates obj and adds it once to the pool matching byBombKind, with kinds 1 and 2 sharing
    /// a pool. For any other kind, the object is deactivated and untracked but added to no pool.
    /// </summary>
    public void RecycleBangeObj(GameObject obj, byte byBombKind)
    {
        if(m_ActiveList.Contains(obj) == true)
        {
            m_ActiveList.Remove(obj);
        }

        obj.SetActive(false);
        switch(byBombKind)
        {
            case 1:
            case 2:
                if(m_FireWorksBangerList.Contains(obj) == false)
                {
                    m_FireWorksBangerList.Add(obj);
                }
                break;
            case 3:
                if (m_FireWorksBangerList_Heart.Contains(obj) == false)
                {
                    m_FireWorksBangerList_Heart.Add(obj);
                }
                break;
            case 4:
                if(m_FireWorksBangerList_HappyNew.Contains(obj)==false)
                {
                    m_FireWorksBangerList_HappyNew.Add(obj);
                }
                break;
        }
    }

    /// <summary>
    /// Balloons are not pooled. Each call adds a new copy under one shared panel, or queues the
    /// player until the template arrives.
    /// </summary>
    public void SetBlessBallon(CBasePlayer cPlayer)
    {
        if (cPlayer == null)
        {
            return;
        }

        // The panel is created once, on the first call, and set to depth 9000.
        if(m_Panel_BlessBallon == null)
        {
            GameObject goPanelBless = NGUITools.AddChild(WL.GameRootObj, new GameObject());
            goPanelBless.name = "Panel_BlessBallon";
            m_Panel_BlessBallon = goPanelBless.AddComponent<UIPanel>();
            m_Panel_BlessBallon.depth = 9000;
        }

        // Tries a direct load first. The template is made inactive so copies start inactive.
        if (m_TemplateBlessBallon == null)
        {
            m_TemplateBlessBallon = WL.InstanceGameObject(C_BlessBallon, null);
            Game.Utility.g_Func.SetGOActive(m_TemplateBlessBallon, false);
        }

        if (m_TemplateBlessBallon != null)
        {
            GameObject goNew = NGUITools.AddChild(m_Panel_BlessBallon.gameObject, m_TemplateBlessBallon);
            if (goNew != null)
            {
                goNew.name = C_BlessBallon + cPlayer.ID;
                UIWidget uiSetDepth = goNew.GetComponent<UIWidget>();
                if (uiSetDepth != null)
                {
                    // Balloon depths are 0, 1, 2 and so on, in order of creation.
                    uiSetDepth.depth = m_iBlessBallonCount;
                }
                if (m_iBlessBallonCount < int.MaxValue)
                {
                    ++m_iBlessBallonCount;
                }

                //取得角色叫話方塊位置
                if(WL.GameManager.HumManage.OtherPlayers.ContainsKey(cPlayer.ID) == true)
                {
                    if(WL.GameManager.HumManage.OtherPlayers[cPlayer.ID].NamePanel != null)
                    {
                        goNew.transform.localPosition = WL.GameManager.HumManage.OtherPlayers[cPlayer.ID].NamePanel.transform.localPosition;
                    }
                    else
                    {
                        goNew.transform.localPosition = cPlayer.LocalPos;
                    }
                }
                else
                {
                    goNew.transform.localPosition = cPlayer.LocalPos;
                }

                // The copy is new, so COneBlessBallon is added here. RefreshTarget runs before the
                // object is activated.
                COneBlessBallon uiSetWish = goNew.AddComponent<COneBlessBallon>();
				uiSetWish.RefreshTarget();

                // Activated last, after name, depth, position and component are set, because
                // copies of the inactive template start inactive.
                Game.Utility.g_Func.SetGOActive(goNew, true);
            }
        }
        else
        {
            // Requests the download once. The player is queued unless the download already failed,
            // and AfterPrefabDownload later calls this method again for each queued player.
            if (m_DownLoadLsit.Contains(C_BlessBallon) == false)
            {
                WL.CallDownload(C_BlessBallon, "Particle/", (int)enumAB_Game.Particle);
                m_DownLoadLsit.Add(C_BlessBallon);
            }

            if (m_FailDownLoadLsit.Contains(C_BlessBallon) == false && m_WaitBallonList.Contains(cPlayer) == false)
            {
                m_WaitBallonList.Add(cPlayer);
            }
        }
    }
	#endregion Function
}
