/*
 * Lists the other players who share the in-game player's scene and floor as buttons cloned from a
 * hidden template inside a grid; clicking one hands that player to the click-player form. The list
 * is rebuilt when the form becomes visible or Reload is pressed, and destroyed when the form
 * hides. Repositioning the grid is deferred: RefreshPlayer sets a flag, and Update schedules
 * RefreshGrid a short delay later once the shown object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Logic;
using Game.Type.Role;

public class CUI_PlayerList : CBaseForm
{
	private const float C_RefreshGridCDTime = 0.05f;
	/// <summary>
	/// Set by RefreshPlayer and cleared by Update as soon as RefreshGrid is scheduled, so each
	/// refresh schedules one Reposition.
	/// </summary>
	private bool bNeedRfersh;
	private UIGrid m_Grid_PlayrList;
	private GameObject m_Template_PlayerInfo;
	private UIButton m_Btn_Reload;
	private UIButton m_Btn_Close;
	private UILabel m_Label_Empty;
	private List<GameObject> m_PlayerObjList = new List<GameObject>();
	
	
	public override string MyObjName
	{
		get { return "Form_PlayerList"; }
	}
	
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if (bNeedRfersh
			&& m_oShow != null
			&& m_oShow.activeSelf)
		{
			Invoke("RefreshGrid", C_RefreshGridCDTime);
			bNeedRfersh = false;
		}
	}
	
	
	public override void OnCreateDo()
	{
		if (m_oShow == null)
			return;
		
		Transform t = m_oShow.transform.FindChild("Widget/PlayerName/Grid_List");
		if (t != null)
		{
			m_Grid_PlayrList = t.gameObject.GetComponent<UIGrid>();
			if (m_Grid_PlayrList != null)
			{
				t = m_Grid_PlayrList.transform.FindChild("Btn_messagetoall");
				if (t != null)
				{
					// The template stays hidden inside the grid, and every list entry is a clone
					// of it.
					m_Template_PlayerInfo = t.gameObject;
					g_Func.SetGOActive( m_Template_PlayerInfo, false );
				}
			}
		}
		
		t = m_oShow.transform.FindChild("Widget/UI_element/Btn_Reload");
		if (t != null)
		{
			m_Btn_Reload = t.gameObject.GetComponent<UIButton>();
			if (m_Btn_Reload != null)
				EventDelegate.Add(m_Btn_Reload.onClick, this.RefreshPlayer);
		}
		
		t = m_oShow.transform.FindChild("Widget/UI_element/X_close");
		if (t != null)
		{
			m_Btn_Close = t.gameObject.GetComponent<UIButton>();
			if (m_Btn_Close != null)
				EventDelegate.Add(m_Btn_Close.onClick, this.TriggerAppear);
		}
		
		t = m_oShow.transform.FindChild("Widget/UI_element/Label_Empty");
		if (t != null)
			m_Label_Empty = t.gameObject.GetComponent<UILabel>();
	}
	
	public override void OnShowStateChange()
	{
		if (Visible == true)
		{
			this.RefreshPlayer();
		}
		else
		{
			this.ClearAll();
		}
	}
	
	
	
	private void RefreshPlayer()
	{
		if(m_oShow == null)
			return;
		
		if (WL.InGamePlayer == null)
			return;
		
		this.ClearAll();
		
		COtherPlayer player = null;
		// Iterates over a new list built from the OtherPlayers values, skipping null entries and
		// anyone in another scene or on another floor.
		List<COtherPlayer> m_players = new List<COtherPlayer>( WL.GameManager.HumManage.OtherPlayers.Values );
		for (int i = 0; i < m_players.Count; i++)
		{
			if (m_players[i] == null)
				continue;
			
			player = m_players[i];
			if (player.SceneNum != WL.InGamePlayer.SceneNum)
				continue;
			
			if (player.NowFloorIdx != WL.InGamePlayer.NowFloorIdx)
				continue;
						
			this.CreateOnePlayerInfo(player);
		}
		
		if (m_Grid_PlayrList != null)
			bNeedRfersh = true;
		
		// The empty label is shown only when no entry was created.
		g_Func.SetGOActive( m_Label_Empty, m_PlayerObjList.Count == 0);
	}
	
	
	private void ClearAll()
	{
		if (m_PlayerObjList.Count == 0)
			return;
		
		for (int i = 0; i < m_PlayerObjList.Count; i++)
		{
			g_Func.DestroyAndGC(m_PlayerObjList[i], false, false, false);
		}
		
		m_PlayerObjList.Clear();
	}
	
	
	private void CreateOnePlayerInfo(CBasePlayer player)
	{
		if (player == null)
			return;
		
		if (m_Template_PlayerInfo == null)
			return;
		
		GameObject goChild = NGUITools.AddChild(m_Grid_PlayrList.gameObject, m_Template_PlayerInfo);
		if (goChild == null)
			return;
		
		UIButton btn = goChild.GetComponent<UIButton>();
		if (btn != null)
		{
			// The delegate captures this call's player, so each button opens its own player.
			EventDelegate.Add( btn.onClick, delegate {this.OnclickPlayer( player );} );
		}
		
		if (goChild.transform.childCount > 0)
		{
			// Every direct child that has a UILabel gets the player's name.
			for (int i = 0; i < goChild.transform.childCount; i++)
			{
				UILabel lab = goChild.transform.GetChild(i).GetComponent<UILabel>();
				if (lab != null)
				{
					lab.text = player.Name;
				}
			}
		}
		
		g_Func.SetGOActive(goChild, true);
			
		m_PlayerObjList.Add( goChild );
	}
	
	
	private void OnclickPlayer(CBasePlayer player)
	{
		if (player == null)
			return;
		
		if (UIHandle.UI_ClickPlayerForm == null)
			return;
		
		//先设置返回目标，再显示，避免多次Refresh
		UIHandle.UI_ClickPlayerForm.NeedShowBackToList = true;
		
		UIHandle.UI_ClickPlayerForm.ShowPlayer(player);
		
		// Then calls TriggerAppear on this form, the same handler the close button uses.
		this.TriggerAppear();
	}
	
	
	private void RefreshGrid()
	{
		if (m_Grid_PlayrList != null)
			m_Grid_PlayrList.Reposition();
	}
}
