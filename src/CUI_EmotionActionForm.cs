/*
 * Builds a form with two tabbed pages of numbered buttons, one for poses and one for emotions, and
 * applies the chosen one to the local player before sending it to the server. OnCreateDo has to
 * run once FShowObj exists. It positions the form, wires the two grouped toggles to the page
 * handlers and the close button to DoDisappear, and binds up to 24 buttons per page, passing each
 * button's number as the handler argument. DoSelectAction maps that number through
 * C_ActionBun_To_RJ to an E_Pose and runs a chain of player-state checks. It then sets the pose on
 * the role and on any GoFightNpc shown object, and sends it as an rj value. DoSelectEmotion
 * offsets the number by 100 and sends it as a message.
 */
using System;
using UnityEngine;
using Game.Utility;
using Game.Type;
using Game.Connect;

// 動作與表情教學
public class CUI_EmotionActionForm : CBaseForm
{
	const string C_background = "GameObject/background";
	const string C_background_down = "background_down";

	const string C_Btn_Close = "GameObject/Btn_Close";

	// 分頁選擇
	const string C_parent_SelectList = "GameObject/parent_SelectList";
	const string C_Tog_ActionSelect = "Tog_ActionSelect";
	const string C_Tog_ActionSelect_parent_PageName_Light = "parent_PageName_Light";
	const string C_Tog_ActionSelect_parent_PageName_Dark = "parent_PageName_Dark";

	const string C_Tog_EmotionSelect = "Tog_EmotionSelect";
	const string C_Tog_EmotionSelect_parent_PageName_Light = "parent_PageName_Light";
	const string C_Tog_EmotionSelect_parent_PageName_Dark = "parent_PageName_Dark";

	// Action
	const string C_Action = "GameObject/Action";
	/// <summary>
	/// The D format on a byte adds no padding, so button 3 is looked up as "Btn_Action_3".
	/// </summary>
	const string C_Prefix_Btn_Action = "Btn_Action_{0:D}";
	UIToggle m_Tog_ActionSelect = null;
	Transform m_Tog_ActionSelect_parent_PageName_Light = null;
	Transform m_Tog_ActionSelect_parent_PageName_Dark = null;
	UIToggle m_Tog_EmotionSelect = null;
	Transform m_Tog_EmotionSelect_parent_PageName_Light = null;
	Transform m_Tog_EmotionSelect_parent_PageName_Dark = null;
	// Action
	UIPanel m_Action = null;
	// Emotion
	const string C_Emotion = "GameObject/Emotion";
	const string C_Prefix_Btn_mood = "Btn_mood_{0:D}";
	UIPanel m_Emotion = null;

	/// <summary>
	/// Indexed by button number, with 25 entries so indices 1 to 24 are valid. Index 0 and buttons
	/// 16 to 24 map to None, which DoSelectAction ignores. For example, button 2 gives Stand.
	/// </summary>
	E_Pose[] C_ActionBun_To_RJ = new E_Pose[]{
		E_Pose.None,
		E_Pose.Walk,
		E_Pose.Stand,
		E_Pose.Prepare,
		E_Pose.Lie,
		E_Pose.Defend,
		E_Pose.Hit,
		E_Pose.Long,
		E_Pose.Short,
		E_Pose.Jump,
		E_Pose.ShortSpec,
		E_Pose.LongSpec,
		E_Pose.Magic,
		E_Pose.Sit,
		E_Pose.Wave,
		E_Pose.Run,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None,
		E_Pose.None
		
	};
	
	
	public CUI_EmotionActionForm ()
	{
	}
	
	public override string MyObjName
	{
		get 
		{
			return "Form_Action";
		}
	}
	
	public override void OnCreateDo ()
	{
		if( FShowObj == null )
		{
			return;
		}
		
		SetFormPos ();
		
		Transform tf = null;
		EventDelegate onClick = null;
		UIButton uiBtn = null;
		
		// Matches the 24 usable slots in C_ActionBun_To_RJ and the upper bound that
		// DoSelectEmotion accepts.
		const byte C_byPoseCount = 24;// 單一模式中，pose可準備size
		
		// 分頁選擇
		tf = g_Func.GetChildComponent<Transform>( FShowObj, C_parent_SelectList );
		if( tf != null )
		{
			m_Tog_ActionSelect = g_Func.GetChildComponent<UIToggle>( tf.gameObject, C_Tog_ActionSelect );
			if( m_Tog_ActionSelect )
			{
				// Clearing first keeps a repeated OnCreateDo from stacking duplicate handlers on
				// the same toggle.
				m_Tog_ActionSelect.onChange.Clear();
				onClick = new EventDelegate( this, "DoSelectActionPage" );
				// The toggle itself is passed as the argument, so DoSelectActionPage can check
				// that the event came from this toggle.
				onClick.parameters[ 0 ].value = m_Tog_ActionSelect;
				m_Tog_ActionSelect.onChange.Add( onClick );
				// The Action page starts selected and the Emotion page does not. Sharing one group
				// number makes the two toggles mutually exclusive.
				m_Tog_ActionSelect.value = true;
				m_Tog_ActionSelect.group = Game.Const.gFormConst.C_EmotionAction_GroupNo;// 自行定義group number
				
				m_Tog_ActionSelect_parent_PageName_Light = g_Func.GetChildComponent<Transform>( m_Tog_ActionSelect.gameObject, C_Tog_ActionSelect_parent_PageName_Light );				
				m_Tog_ActionSelect_parent_PageName_Dark = g_Func.GetChildComponent<Transform>( m_Tog_ActionSelect.gameObject, C_Tog_ActionSelect_parent_PageName_Dark );
			}
			
			m_Tog_EmotionSelect = g_Func.GetChildComponent<UIToggle>( tf.gameObject, C_Tog_EmotionSelect );
			if( m_Tog_EmotionSelect )
			{
				m_Tog_EmotionSelect.onChange.Clear();
				onClick = new EventDelegate( this, "DoSelectEmotionPage" );
				onClick.parameters[ 0 ].value = m_Tog_EmotionSelect;
				m_Tog_EmotionSelect.onChange.Add( onClick );
				m_Tog_EmotionSelect.value = false;
				m_Tog_EmotionSelect.group = Game.Const.gFormConst.C_EmotionAction_GroupNo;// 自行定義group number
				
				m_Tog_EmotionSelect_parent_PageName_Light = g_Func.GetChildComponent<Transform>( m_Tog_EmotionSelect.gameObject, C_Tog_EmotionSelect_parent_PageName_Light );				
				m_Tog_EmotionSelect_parent_PageName_Dark = g_Func.GetChildComponent<Transform>( m_Tog_EmotionSelect.gameObject, C_Tog_EmotionSelect_parent_PageName_Dark );
			}
		}
		
		// 關閉按鈕
		uiBtn = g_Func.GetChildComponent<UIButton>( FShowObj, C_Btn_Close );
		if( uiBtn )
		{
			uiBtn.onClick.Clear();
			uiBtn.onClick.Add( new EventDelegate( this, "DoDisappear" ) );
		}
		
		// Action
		m_Action = g_Func.GetChildComponent<UIPanel>( FShowObj, C_Action );
		if( m_Action != null )
		{
			// Missing buttons are skipped, so a page with fewer than 24 buttons still binds the
			// ones it has.
			for( byte i1 = 1; i1 <= C_byPoseCount; i1++ )
			{
				uiBtn = g_Func.GetChildComponent<UIButton>( m_Action.gameObject, string.Format( C_Prefix_Btn_Action, i1 ) );
				if( uiBtn )
				{
					uiBtn.onClick.Clear();
					onClick = new EventDelegate( this, "DoSelectAction" );
					// i1 is a byte, which matches the byte parameter of DoSelectAction.
					onClick.parameters[ 0 ].value = i1;
					uiBtn.onClick.Add( onClick );
				}
			}
		}
		
		// Emotion
		m_Emotion = g_Func.GetChildComponent<UIPanel>( FShowObj, C_Emotion );
		if( m_Emotion != null )
		{
			for( byte i1 = 1; i1 <= C_byPoseCount; i1++ )
			{
				uiBtn = g_Func.GetChildComponent<UIButton>( m_Emotion.gameObject, string.Format( C_Prefix_Btn_mood, i1 ) );
				if( uiBtn )
				{
					uiBtn.onClick.Clear();
					onClick = new EventDelegate( this, "DoSelectEmotion" );
					onClick.parameters[ 0 ].value = i1;
					uiBtn.onClick.Add( onClick );
				}
			}
		}
	}
	
	// 因分辨率的關係，form位置要再做調整
	void SetFormPos()
	{
		if( FShowObj == null )
		{
			return;
		}
		
		float pos_X = 0f;
		// This fallback is used only when the panel has no root to measure.
		float pos_Y = -150f;
		
		// 根部
		UIPanel pUIPanel = null;
		
		pUIPanel = g_Func.GetComponent<UIPanel>( FShowObj );
		if( pUIPanel != null && pUIPanel.root != null )
		{
			// Puts the form's origin at the bottom edge of the root's active area. For example, an
			// activeHeight of 720 gives -360.
			pos_Y = -pUIPanel.root.activeHeight / 2f;
		}
		
		// background(為了下緣UIPanel元件高度)
		Transform background_tf = null;
		UISprite background = null;
		
		background_tf = g_Func.GetChildComponent<Transform>( FShowObj, C_background );
		if( background_tf != null )
		{
			background = g_Func.GetChildComponent<UISprite>( background_tf.gameObject, C_background_down );
			if( background != null )
			{
				UIWidget pUIWidget = g_Func.GetComponent<UIWidget>( background.gameObject );
				if( pUIWidget != null )
				{
					// Raises the form by half the lower background's height so that its lower edge
					// sits on that bottom edge. For example, -360 plus half of 200 gives -260.
					pos_Y += pUIWidget.localSize.y / 2;
				}
			}
		}
		
		// 設定
		FShowObj.transform.localPosition = new Vector3( pos_X, pos_Y, FShowObj.transform.localPosition.z );
	}
	
	public override void OnShowStateChange ()
	{
		if( FShowObj == null )
		{
			return;
		}
	}
	// 關閉本UI
	public void DoDisappear ()
	{
		this.Disappear ();
	}
	
	void DoSelectActionPage( UIToggle uiToggle )
	{
		if( uiToggle == null )
		{
			return;
		}
		
		// Only the Action toggle may drive the Action page, even if this handler ends up on
		// another toggle.
		if( uiToggle != m_Tog_ActionSelect )
		{
			return;
		}
		
		// Action
		if( m_Action != null )
		{
			// The page follows the toggle state, while the Light and Dark labels below take
			// opposite states, so exactly one label style is visible.
			g_Func.SetGOActive( m_Action.gameObject, uiToggle.value );
		}
		
		// 分頁按鈕
		
		if( m_Tog_ActionSelect_parent_PageName_Light != null )
		{
			g_Func.SetGOActive( m_Tog_ActionSelect_parent_PageName_Light.gameObject, uiToggle.value );
		}
		if( m_Tog_ActionSelect_parent_PageName_Dark != null )
		{
			g_Func.SetGOActive( m_Tog_ActionSelect_parent_PageName_Dark.gameObject, !uiToggle.value );
		}
	}
	
	void DoSelectEmotionPage( UIToggle uiToggle )
	{
		if( uiToggle == null )
		{
			return;
		}
		
		// Only the Emotion toggle may drive the Emotion page.
		if( uiToggle != m_Tog_EmotionSelect )
		{
			return;
		}
		
		// Emotion
		if( m_Emotion != null )
		{
			g_Func.SetGOActive( m_Emotion.gameObject, uiToggle.value );
		}
		
		// 分頁按鈕
		if( m_Tog_EmotionSelect_parent_PageName_Light != null )
		{
			g_Func.SetGOActive( m_Tog_EmotionSelect_parent_PageName_Light.gameObject, uiToggle.value );
		}
		if( m_Tog_EmotionSelect_parent_PageName_Dark != null )
		{
			g_Func.SetGOActive( m_Tog_EmotionSelect_parent_PageName_Dark.gameObject, !uiToggle.value );
		}
	}
	
	void DoSelectAction( byte byAction )
	{
		// Rejects numbers past the table, so 25 or more never index it.
		if( byAction >= C_ActionBun_To_RJ.Length )
		{
			return;
		}
		
		Cplayer player = WL.InGamePlayer;
		
		if( player == null )
		{
			return;
		}
		
		if( player.Role == null )
		{
			return;
		}
		
		E_Pose ePose = C_ActionBun_To_RJ[ byAction ];
		
		if( ePose == E_Pose.None )
		{
			return;
		}

        // Choosing the pose already shown does nothing, so nothing is sent.
        if (player.Role.CurrPose == ePose)
        {
            return;
        }

        if (player.mbUseHangingNet)
        {
            return;
        }

		//不能使用動作的情形
		//1.挖寶，除錯不可以使用動作
		//---------------------------
		if( WL.GameManager.AutoGatherManage.mbIsAutoGather == true )
		{
			return;
		}
		//---------------------------
		//2.釣魚
		//---------------------------
		if( player.isDoFishing == true )
		{
			return;
		}
		
		if( player.Arrive == false )
		{//要求站立狀態，且強調應該停留在檢視位置上，而非移動過程才可以使用
			return;
		}
		
		// Any of the three stall or vendor states blocks a pose change.
		if( player.isVender || player.isStallPet || player.isStallUtensil )
		{
			return;
		}

        // When the player is seated on an object, that object's entry is looked up. If its ID is
        // one of the two listed values, the pose change is refused.
        if (player.SitHomeIdx > 0)
        {
            int idx = CUtensilManage.Instance.FindUtensilIdx(player.SitHomeIdx);
            if (CUtensilManage.Instance.UtensilAry[idx].ID == 39100 || CUtensilManage.Instance.UtensilAry[idx].ID == 39105)//法皇、王座
            {
                return;
            }
        }

        // A pose the role cannot take falls back to Stand instead of being refused, so Stand is
        // what gets applied and sent.
        if (!player.Role.CheckCanChangePose(ePose, 0))
        {
            ePose = E_Pose.Stand;
        }
        player.Role.SetPose(ePose);
        // Reapplies the current facing so that the new pose keeps the player's direction.
        player.Role.SetShowDirection(player.Role.Direction);

        if (player.GoFightNpc != null && player.GoFightNpc.CurrentShowObj != null)
        {//抓標駒同步更改
            // The companion is checked on its own; if it cannot take the pose, it shows Stand,
            // while the player's pose is still what is sent below.
            E_Pose eNpcPose = ePose;
            if (!player.GoFightNpc.CurrentShowObj.CheckCanChangePose(eNpcPose, 0))
            {
                eNpcPose = E_Pose.Stand;
            }
            player.GoFightNpc.CurrentShowObj.SetPose(eNpcPose);
            // The companion takes the player's direction, not its own, so both face the same way.
            player.GoFightNpc.CurrentShowObj.SetShowDirection(player.Role.Direction);
        }

		//ePose 要傳 rj
        player.C_GSSendChangePose( CBaseRoleAction.GetRj( ePose, player.Role.Direction ) );
	}
	
	/// <summary>
	/// Emotions skip the player-state checks that DoSelectAction applies and need only an existing
	/// role.
	/// </summary>
	void DoSelectEmotion( byte byEmotion )
	{
		Cplayer player = WL.InGamePlayer;
		
		if( player == null )
		{
			return;
		}
		
		if( player.Role == null )
		{
			return;
		}
		
		if( byEmotion == 0 )
		{
			return;
		}
		
		// Only 1 to 24 are accepted, matching the number of emotion buttons bound in OnCreateDo.
		if( byEmotion > 24 )
		{
			return;
		}
		
		// The byte cannot overflow here, since the largest accepted value gives 124. For example,
		// button 5 becomes 105.
		byEmotion += 100;// 範圍：101~124
		
		player.Role.SetEmotion( byEmotion );
		
		// The emotion is shown locally first, then the same offset value is converted with
		// ByteToChar and sent.
		WL.GameManager.FConnect.SedMessage( 32, 1, CBaseConnect.ByteToChar( byEmotion ) );
	}
}
