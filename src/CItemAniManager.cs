/*
 * Keeps one hidden template GameObject per item animation ID and clones it under each parent that
 * asks for it. When no template exists, the parent is queued and a download of the prefab named
 * "ItemAni_" plus the ID is requested once. AfterDownloadDo is given such a name. It builds the
 * inactive template and replays each queued parent through GetItemAni. FailDownloadDo drops the
 * queue. m_ItemAniList holds templates, and a key in m_WaitList means a download for that ID is
 * already pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class CItemAniManager : MonoBehaviour
{
    /// <summary>
    /// A key mapped to null counts as known but destroyed; GetItemAni rebuilds it before use.
    /// </summary>
    private Dictionary<ushort, GameObject> m_ItemAniList = new Dictionary<ushort, GameObject>();//最近加载的道具动画列表
    /// <summary>
    /// Only the first parent for an ID triggers a download; later parents are appended until
    /// AfterDownloadDo or FailDownloadDo removes the key.
    /// </summary>
    private Dictionary<ushort, List<GameObject>> m_WaitList = new Dictionary<ushort, List<GameObject>>();//加载中等待动画列表
    public void GetItemAni(ushort wID, GameObject parent)
    {
        if (m_ItemAniList == null)
        {
            return;
        }
        if (m_ItemAniList.ContainsKey(wID))
        {
            // Unity's == null is also true for destroyed objects. The template is re-instantiated,
            // and if that fails the key is dropped so the check below falls through to the
            // download path.
            if (m_ItemAniList[wID] == null)
            {
                GameObject comp = WL.InstanceGameObject("ItemAni_"+wID,null);
                if (comp != null)
                {
                    // The template stays inactive so it never shows itself; only the clones made
                    // below are activated.
                    Game.Utility.g_Func.SetGOActive(comp, false);
                    m_ItemAniList[wID] = comp;
                }
                else
                {
                    m_ItemAniList.Remove(wID);
                }
            }
        }

        if (!m_ItemAniList.ContainsKey(wID))
        {
            AddWaitingList(wID, parent);
            return;
        }

        // The cached template is copied, not moved, so every later call for the same ID can clone
        // it again.
        GameObject obj = NGUITools.AddChild(parent, m_ItemAniList[wID]);
        Game.Utility.g_Func.SetGOActive(obj, true);
        obj.name = "ItemAni_" + wID;
        // A CRoleAction on the parent repositions the animation once the clone exists.
        CRoleAction action = parent.GetComponent<CRoleAction>();
        if(action != null)
        {
            action.UpdateItemAniPos();
        }
    }

    public void AddWaitingList(ushort wID, GameObject parent)
    {
        if(parent == null)
        {
            return;
        }

        if (Game.Data.DataMgrs.ItemAniData == null)
        {
            return;
        }

        // IDs that the animation data does not mark are ignored, so GetItemAni does nothing
        // visible for them.
        if (!Game.Data.DataMgrs.ItemAniData.IsAniItem(wID))//不是动画物品
        {
            return;
        }

        if (!m_WaitList.ContainsKey(wID))
        {
            WL.CallDownload("ItemAni_" + wID, "ItemAni/", Game.Type.E_DownloadType.SinglePrefab, true, 34, true);
            m_WaitList.Add(wID, new List<GameObject>());
        }
        m_WaitList[wID].Add(parent);//加入等待列表
    }

    public void AfterDownloadDo(string strDownloadName)
    {
        // 0 doubles as "not an item animation name", so ID 0 is never handled.
        ushort wID = GetIDFromFileName(strDownloadName);
        if (wID == 0)
        {
            return;
        }

        // Builds the template if it is absent or destroyed; if instantiation fails, queued parents
        // stay waiting.
        if (!m_ItemAniList.ContainsKey(wID) || m_ItemAniList[wID] == null)
        {
            GameObject comp = WL.InstanceGameObject(strDownloadName, null);
            if (comp == null)
            {
                return;
            }
            Game.Utility.g_Func.SetGOActive(comp,false);
            if (!m_ItemAniList.ContainsKey(wID))
            {
                m_ItemAniList.Add(wID, comp);
            }
            else
            {
                m_ItemAniList[wID] = comp;
            }
        }

        if (m_ItemAniList[wID] == null)
        {
            return;
        }

        if (m_WaitList.ContainsKey(wID))//从等待列表添加
        {
            List<GameObject> objlist = m_WaitList[wID];
            for (int i = 0; i < objlist.Count; i++)
            {
                if(objlist[i] == null)
                {
                    continue;
                }
                // The template now exists, so each live parent is cloned directly rather than
                // re-queued; destroyed parents are skipped.
                GetItemAni(wID, objlist[i]);
            }
            m_WaitList[wID].Clear();
            // Removing the key lets a later miss for this ID request the download again.
            m_WaitList.Remove(wID);
        }
    }

    /// <summary>
    /// Queued parents are discarded, and removing the key allows a later GetItemAni to retry the
    /// download.
    /// </summary>
    public void FailDownloadDo(string strDownloadName)
    {
        ushort wID = GetIDFromFileName(strDownloadName);
        if (wID == 0)
        {
            return;
        }

        if (m_WaitList.ContainsKey(wID))
        {
            if (m_WaitList[wID] != null)
            {
                m_WaitList[wID].Clear();
            }
            m_WaitList.Remove(wID);
        }
    }

    /// <summary>
    /// Strips "ItemAni_" and parses the rest, e.g. "ItemAni_12" gives 12; ushort.Parse throws if
    /// the remainder is not digits or exceeds 65535.
    /// </summary>
    private ushort GetIDFromFileName(string strFileName)
    {
        if (!strFileName.Contains("ItemAni_"))
        {
            return 0;
        }
        strFileName = strFileName.Replace("ItemAni_", string.Empty);

        ushort wID = ushort.Parse(strFileName);
        return wID;
    }
}
