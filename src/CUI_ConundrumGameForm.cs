/*
 * Drives the quiz-contest screen. Link_Base binds child widgets by path when the form is created,
 * and the public Show and Set methods, called from outside, read ConundrumGameMgr to show a
 * question, its countdown, the answer result, remaining lives and a final name list. Update moves
 * a focus sprite to the hovered answer label, and clicks go to ClickAnswer, which forwards the
 * choice to the manager. A waiting label animates its dots through self-rescheduling Invoke loops
 * that share m_byWaittinMsgStep, and starting either loop cancels the other. After a result,
 * DelayCloseEffect runs three seconds later to clear icons and return to waiting, while a clone of
 * the local player's role is posed to react to each result.
 */
using UnityEngine;
using Game.Utility;
using System;
using System.Collections.Generic;

// 擂台赛 Form
public class CUI_ConundrumGameForm : CBaseForm
{
    private const string C_DelayCloseEffect = "DelayCloseEffect";
    private const string C_DelayWaittinMsg1 = "DelayWaittinMsg1";  // 等待出題中...
    private const string C_DelayWaittinMsg2 = "DelayWaittinMsg2";  // 活動排名計算中...
    /// <summary>
    /// The answer, life and countdown arrays below are sized Max+1 and used from index 1, so an
    /// index matches the number in child names such as Choose_1 or Life1; slot 0 stays empty.
    /// </summary>
    private const byte C_MaxAnswer = 4;
    private const byte C_MaxLife = 6;
    private const byte C_MaxCountDown = 10;
    /// <summary>
    /// Depth given to the cloned role's UIPanel in Link_Base.
    /// </summary>
    private const int C_RoleObjDepth = 20010;

    private Transform m_Parent_Choose = null;
    private Transform m_Question_parent = null;
    private UILabel m_Lab_Question = null;
    private UILabel[] m_Lab_AnswerList = new UILabel[C_MaxAnswer + 1];
    private UILabel m_Label_WaittinMsg = null;

    private UIGrid m_GridObj_PlayerNameList = null;
    private Transform m_parent_PlayerNameList = null;
    /// <summary>
    /// Rows of the final name list; entry 0 wraps the template row found in the grid, and later
    /// entries are clones of it.
    /// </summary>
    private List<CPlayerRank> m_PlayerRankList = new List<CPlayerRank>();

    private UISprite[] m_Pic_Correct = new UISprite[C_MaxAnswer + 1];
    private UISprite[] m_Pic_InCorrect = new UISprite[C_MaxAnswer + 1];
    private UISprite[] m_Pic_Focus = new UISprite[C_MaxAnswer + 1];
    private UISprite[] m_Pic_Life = new UISprite[C_MaxLife + 1];
    private UISprite[] m_Pic_CountDown = new UISprite[C_MaxCountDown + 1];
    private UISprite m_Icon_miss = null;
    private UISprite m_Icon_gameover = null;
    private UISprite m_Icon_gameclear = null;

    private CRoleAction m_RoleAction = null;
    private UIPanel m_RolePanel = null;
    private readonly Vector3 C_RoleOffsetPos = new Vector3(285f, -94.0f, 0.0f);

    /// <summary>
    /// Dot count, 1 to 3, for whichever waiting message is animating; both message loops share it.
    /// </summary>
    private byte m_byWaittinMsgStep = 1;    // 等待出题中...跟 活動排名計算中...
    /// <summary>
    /// Answer index whose focus sprite was turned on by hovering, or 0 when none.
    /// </summary>
    private byte FocusAns = 0;

	//////////////////////////////////////////////////////////////////////////
	// base
	//////////////////////////////////////////////////////////////////////////



    public CUI_ConundrumGameForm():
    base()
    {

    }

    public override string MyObjName
    {
        get
        {
            return "Form_Conundrum";
        }
    }

    /// <summary>
    /// Null whenever WL.GameManager is null, so every caller checks it before use.
    /// </summary>
    private CConundrumGameMgr ConundrumGameMgr
    {
        get
        {
            if (WL.GameManager != null)
            {
                return WL.GameManager.ConundrumGameMgr;
            }
            return null;
        }
    }

	private Cplayer mPlayer
	{
        get
        {
            return WL.InGamePlayer;
        }
	}

    /// <summary>
    /// Each frame, moves the focus sprite to whichever answer label is under the pointer, until an
    /// answer has been chosen.
    /// </summary>
    private void Update()
    {
        GameObject o = UICamera.hoveredObject;
        if (o != null)
        {
            if (ConundrumGameMgr != null)
            {
                // Once Ans is above zero the focus is frozen, so the sprite lit by ClickAnswer
                // stays on.
                if (ConundrumGameMgr.Ans > 0)
                {
                    // 答案已被選擇
                    return;
                }
            }

            bool bFind = false;
            byte byOldFocusAns = FocusAns;
            // Compares the hovered object with each answer label; a match lights that answer's
            // focus sprite and records its index.
            for (int idx = 1; idx <= C_MaxAnswer; ++idx)
            {
                if (m_Lab_AnswerList[idx] != null)
                {
                    if (m_Lab_AnswerList[idx].gameObject == o)
                    {
                        bFind = true;
                        FocusAns = (byte)idx;
                        g_Func.SetGOActive(m_Pic_Focus[FocusAns], true);
                        break;
                    }
                }
            }

            if (!bFind)
            {
                FocusAns = 0;
            }

            // Only the previous focus is switched off here, since the new one was lit in the loop.
            // E.g. moving from answer 2 to 3 lights 3, then hides 2.
            if (byOldFocusAns != FocusAns)
            {
                if (byOldFocusAns > 0 && byOldFocusAns <= C_MaxAnswer)
                {
                    // 取消物件的Focus遮罩
                    g_Func.SetGOActive(m_Pic_Focus[byOldFocusAns], false);
                }
            }
        }
        else
        {
            // Nothing is hovered, so any lit focus is cleared.
            if (FocusAns > 0 && FocusAns <= C_MaxAnswer)
            {
                // 取消物件的Focus遮罩
                g_Func.SetGOActive(m_Pic_Focus[FocusAns], false);
                FocusAns = 0;
            }
        }
    }

    /// <summary>
    /// Widget binding needs FShowObj; without it every widget reference stays null.
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

        Link_Base();
    }

    /// <summary>
    /// Grows m_PlayerRankList to iCount rows and never shrinks it. E.g. with 2 rows and iCount 5,
    /// three rows are added.
    /// </summary>
    private void CreatePlayerRankObj(int iCount)
    {
        if (m_GridObj_PlayerNameList == null)
        {
            return;
        }


        if (m_parent_PlayerNameList == null)
        {
            return;
        }

        if (m_PlayerRankList == null)
        {
            return;
        }

        int iListCount = m_PlayerRankList.Count;

        // iCount becomes the number of rows still missing.
        iCount -= iListCount;
        if (iCount <= 0)
        {
            return;
        }

        for (int i = 0; i < iCount; ++i)
        {
            // The first row reuses the template object itself; each later row is cloned from the
            // first row's object under the grid.
            GameObject obj = m_parent_PlayerNameList.gameObject;
            if (m_PlayerRankList.Count > 0)
            {
                obj = NGUITools.AddChild(m_GridObj_PlayerNameList.gameObject, m_PlayerRankList[0].m_Parent.gameObject);
            }

            CPlayerRank Desc = new CPlayerRank();
            Desc.m_Parent = obj.transform;
            // Each row caches its Label_PlayerName child so ShowPlayerNameList can fill it.
            Desc.Label_PlayerName = g_Func.GetChildComponent<UILabel>(obj, "Label_PlayerName");
            m_PlayerRankList.Add(Desc);
        }

        m_GridObj_PlayerNameList.enabled = true;
    }

    /// <summary>
    /// The row records are cleared; the template row is hidden and the copied rows are destroyed.
    /// </summary>
    public void DoReset()
    {
        if (m_PlayerRankList != null)
        {
            for (int i = 0; i < m_PlayerRankList.Count; ++i)
            {
                Transform t = m_PlayerRankList[i].m_Parent;
                g_Func.SetGOActive(t, false);
                // Row 0 is the template and is only hidden, so CreatePlayerRankObj can reuse it
                // after the list is cleared.
                if (i > 0 && t != null)
                {
                    UnityEngine.Object.Destroy(t.gameObject);
                }
            }
            m_PlayerRankList.Clear();
        }
    }

	public override void OnShowStateChange()
	{
		if (FShowObj == null)
		{
			return;
		}
		
		// Each time the form becomes visible, the question and choices are hidden and the
		// question-waiting message restarts; becoming hidden takes no action here.
		if (Visible)
		{
            OnAppearDo();
		}
		else
		{
            
		}
	}

    private void OnAppearDo()
    {
        g_Func.SetGOActive(m_Question_parent, false);
        g_Func.SetGOActive(m_Parent_Choose, false);

        ShowWaittinMsg1();
    }

    public void DoDisappear()
    {
        Disappear();
    }

    public bool GetVisible()
    {
        return Visible;
    }

    private void Link_Base()
	{
        m_Label_WaittinMsg = g_Func.GetChildComponent<UILabel>(FShowObj, "Label_WaittinMsg");
        if (m_Label_WaittinMsg)
        {
            g_Func.SetGOActive(m_Label_WaittinMsg, true);
            // The waiting label stays active but is hidden by alpha 0; ShowWaittinMsg1 and
            // ShowWaittinMsg2 reveal it by setting alpha back to 1.
            if (m_Label_WaittinMsg.alpha != 0.0f)
            {
                m_Label_WaittinMsg.alpha = 0.0f;
            }
        }

        m_Question_parent = g_Func.GetChildComponent<Transform>(FShowObj, "Question_parent");
        m_Lab_Question = g_Func.GetChildComponent<UILabel>(FShowObj, "Question_parent/Question");
        g_Func.SetGOActive(m_Question_parent, false);

        m_Parent_Choose = g_Func.GetChildComponent<Transform>(FShowObj, "Choose");
        if (m_Parent_Choose)
        {
            for (int idx = 1; idx <= C_MaxAnswer; ++idx)
            {
                m_Lab_AnswerList[idx] = g_Func.GetChildComponent<UILabel>(m_Parent_Choose.gameObject, string.Format("Choose_{0}/Label", idx));
                if (m_Lab_AnswerList[idx])
                {
                    g_Func.SetLabelShow(m_Lab_AnswerList[idx], string.Empty);

                    UIButton btn = g_Func.GetComponent<UIButton>(m_Lab_AnswerList[idx].gameObject);
                    if (btn != null)
                    {
                        // Clearing first keeps one handler per button if binding runs again.
                        btn.onClick.Clear();

                        // NGUI resolves ClickAnswer by name on this form and passes idx as its int
                        // argument, so clicking Choose_3 calls ClickAnswer(3).
                        EventDelegate Desc = new EventDelegate(this, "ClickAnswer");
                        Desc.parameters[0].value = idx;
                        btn.onClick.Add(Desc);
                    }
                }

                m_Pic_Correct[idx] = g_Func.GetChildComponent<UISprite>(m_Parent_Choose.gameObject, string.Format("Choose_{0}/Icon_correct", idx));
                g_Func.SetGOActive(m_Pic_Correct[idx], false);

                m_Pic_InCorrect[idx] = g_Func.GetChildComponent<UISprite>(m_Parent_Choose.gameObject, string.Format("Choose_{0}/Icon_incorrect", idx));
                g_Func.SetGOActive(m_Pic_InCorrect[idx], false);

                m_Pic_Focus[idx] = g_Func.GetChildComponent<UISprite>(m_Parent_Choose.gameObject, string.Format("Choose_{0}/Icon_Focus", idx));
                g_Func.SetGOActive(m_Pic_Focus[idx], false);
            }
        }

        Transform scroll_View = g_Func.GetChildComponent<Transform>(FShowObj, "ScrollView_PlayerList");
        if (scroll_View)
        {
            m_GridObj_PlayerNameList = g_Func.GetChildComponent<UIGrid>(scroll_View.gameObject, "GridObj_PlayerNameList");
            if (m_GridObj_PlayerNameList)
            {
                m_parent_PlayerNameList = g_Func.GetChildComponent<Transform>(m_GridObj_PlayerNameList.gameObject, "parent_PlayerNameList");
                g_Func.SetGOActive(m_parent_PlayerNameList, false);
            }
        }

        for (int idx = 1; idx <= C_MaxLife; ++idx)
        {
            m_Pic_Life[idx] = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format("parent_Lifes/Life{0}", idx));
        }

        for (int idx = 1; idx <= C_MaxCountDown; ++idx)
        {
            m_Pic_CountDown[idx] = g_Func.GetChildComponent<UISprite>(FShowObj, string.Format("TimeBox/Time{0}", idx));
        }

        UIButton btn2 = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Exit");
        if (btn2 != null)
        {
            btn2.onClick.Clear();

            // The exit button calls LeaveGame by name.
            btn2.onClick.Add(new EventDelegate(this, "LeaveGame"));
        }

        m_Icon_miss = g_Func.GetChildComponent<UISprite>(FShowObj, "Icon_miss");
        g_Func.SetGOActive(m_Icon_miss, false);

        m_Icon_gameover = g_Func.GetChildComponent<UISprite>(FShowObj, "Icon_gameover");
        g_Func.SetGOActive(m_Icon_gameover, false);

        m_Icon_gameclear = g_Func.GetChildComponent<UISprite>(FShowObj, "Icon_gameclear");
        g_Func.SetGOActive(m_Icon_gameclear, false);

        // The assignment inside the test relies on Unity's object-to-bool conversion; with no
        // player the role setup is skipped and m_RoleAction stays null, which makes
        // ShowAnswerAndLife and DelayCloseEffect return early.
        if (m_RoleAction = CloneRoleAction())
        {
            m_RoleAction.name = "PotentialPlayer";
            m_RoleAction.transform.parent = FShowObj.transform;
            m_RoleAction.transform.localPosition = C_RoleOffsetPos;

            // Starts standing, facing direction 3, without a name tag; ShowAnswerAndLife and
            // DelayCloseEffect return it to this pose.
            m_RoleAction.SetPose(Game.Type.E_Pose.Stand);
            m_RoleAction.SetShowDirection(3);
            m_RoleAction.SetNameShow(false);
            // bUpdateDepth is cleared on the role, and its panel depth is fixed to C_RoleObjDepth
            // below.
            m_RoleAction.bUpdateDepth = false;

			m_RolePanel = g_Func.GetComponent<UIPanel>(m_RoleAction.gameObject);
			if (m_RolePanel != null)
			{
				m_RolePanel.depth = C_RoleObjDepth;
			}
			

            // 初始化角色裝備
            SetPlayerRoleShowInfo();
        }
    }
	
	/// <summary>
	/// Returns null when no in-game player exists; otherwise clones the player's role object at the
	/// origin and hands the clone to HumManage.DoDestroyExtraObj before returning it.
	/// </summary>
	CRoleAction CloneRoleAction()
	{	
		if( mPlayer == null )
			return null ;
		
		CRoleAction	kClone = CDupFunc.CloneGameObject<CRoleAction>( mPlayer.Role.gameObject, Vector3.zero ) ;
		WL.GameManager.HumManage.DoDestroyExtraObj( kClone ) ;
	
		return kClone;
	}


	
    // 離開遊戲
    void LeaveGame()
    {
        // Sends the leave request built from ByteToChar(2) through the game connection, then hides
        // the form without waiting for a reply.
        string sRoleID = Game.Connect.CBaseConnect.ByteToChar(2);
        WL.GameManager.FConnect.SedMessage(57, 8, sRoleID);

        DoDisappear();
    }
    
    public void SetCountDown()
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        // Shows the last miCountDown of the ten time sprites. E.g. miCountDown 7 gives iIdx 3, so
        // Time4 to Time10 are on and Time1 to Time3 off; at 0 all are off.
        int iIdx = C_MaxCountDown - ConundrumGameMgr.miCountDown;
        bool bIsActive = false;
        for (int idx = 1; idx <= C_MaxCountDown; ++idx)
        {
            bIsActive = idx > iIdx;
            g_Func.SetGOActive(m_Pic_CountDown[idx], bIsActive);
        }
    }

    /// <summary>
    /// Dresses the cloned role like the player from equipment slots 1 to 6, using a slot's Modeling
    /// ID instead of its item ID when Modeling is above zero.
    /// </summary>
    private void SetPlayerRoleShowInfo()
    {
        // roleAction 的穿装
        ushort iEquipID = 0;
        if (mPlayer == null)
        {
            return;
        }

        if (m_RoleAction != null)
        {
            g_Func.SetGOActive(m_RoleAction.gameObject, true);

            // Clears shown equipment first so only the player's current gear is applied.
            m_RoleAction.SetEquipShowNone();
            for (int Pos = 1; Pos <= 6; ++Pos)
            {
                iEquipID = mPlayer.Equip[Pos].ID;
                if (mPlayer.Equip[Pos].Modeling > 0)
                {
                    iEquipID = mPlayer.Equip[Pos].Modeling;
                }
                m_RoleAction.SetEquip(mPlayer.Sex, iEquipID);
            }
        }
    }


    // 顯示新題目
    public void SetNewQuestion()
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        // Hides the waiting label and stops its dot loop before the question appears.
        if (m_Label_WaittinMsg)
        {
            if (m_Label_WaittinMsg.alpha != 0.0f)
            {
                m_Label_WaittinMsg.alpha = 0.0f;
            }
        }

        if (IsInvoking(C_DelayWaittinMsg1))
        {
            CancelInvoke(C_DelayWaittinMsg1);
        }

        g_Func.SetGOActive(m_Question_parent, true);
        g_Func.SetLabelShow(m_Lab_Question, ConundrumGameMgr.QuestionStr);
        SetCountDown();


        // A player who has lost sees the question but not the choices.
        if (ConundrumGameMgr.IsLost)
        {
            g_Func.SetGOActive(m_Parent_Choose, false);
        }
        else
        {
            g_Func.SetGOActive(m_Parent_Choose, true);
            for (int iIdx = 1; iIdx <= C_MaxAnswer; ++iIdx)
            {
                g_Func.SetLabelShow(m_Lab_AnswerList[iIdx], ConundrumGameMgr.GetAnswer(iIdx));
            }
        }
    }

    // 顯示幾號玩家可以作答, 剩餘生命為多少, 答案為何
    public void ShowAnswerAndLife()
    {
        // Needs both the manager and the role; without the role nothing is updated, lives
        // included.
        if (ConundrumGameMgr == null)
        {
            return;
        }

        if (m_RoleAction == null)
        {
            return;
        }

        // 先全部隐藏
        g_Func.SetGOActive(m_Icon_gameover, false);
        g_Func.SetGOActive(m_Icon_gameclear, false);
        g_Func.SetGOActive(m_Icon_miss, false);
        m_RoleAction.SetPose(Game.Type.E_Pose.Stand);
        m_RoleAction.SetShowDirection(3);

        for (int idx = 1; idx <= C_MaxAnswer; ++idx)
        {
            g_Func.SetGOActive(m_Pic_Correct[idx], false);
            g_Func.SetGOActive(m_Pic_InCorrect[idx], false);
            g_Func.SetGOActive(m_Pic_Focus[idx], false);
        }

        // 生命
        int iIdx = C_MaxLife - ConundrumGameMgr.PlayerLife;
        bool bIsActive = false;
        for (int idx = 1; idx <= C_MaxLife; ++idx)
        {
            bIsActive = idx > iIdx;
            g_Func.SetGOActive(m_Pic_Life[idx], bIsActive);
        }

        // After losing, only the game over icon is shown, and no DelayCloseEffect is scheduled.
        if (ConundrumGameMgr.IsLost)
        {
            g_Func.SetGOActive(m_Icon_gameover, true);
            return;
        }


        // 有答對或沒有回應時 都會顯示正確解答
        g_Func.SetGOActive(m_Pic_Correct[ConundrumGameMgr.GetAns], true);

        // SerResult 3 shows the miss icon, 2 marks the player's own answer wrong and plays the hit
        // pose facing direction 2, and 1 may play a sound.
        if (ConundrumGameMgr.SerResult == 3)
        {
            // miss
            g_Func.SetGOActive(m_Icon_miss, true);
        }
        else if (ConundrumGameMgr.SerResult == 2)
        {
            // 自己答錯
            g_Func.SetGOActive(m_Pic_InCorrect[ConundrumGameMgr.Ans], true);
            m_RoleAction.SetPose(Game.Type.E_Pose.Hit);
            m_RoleAction.SetShowDirection(2);
        }

        if (ConundrumGameMgr.SerResult == 1)
        {
            // success
            if (ConundrumGameMgr.IsGetNewLife)
            {
                WL.PlaySEB("Wav0150");
                ConundrumGameMgr.IsGetNewLife = false;
                ConundrumGameMgr.IsPlaySound = false;
            }
            else if (ConundrumGameMgr.IsPlaySound)
            {
                WL.PlaySEB("Wav1610");
                ConundrumGameMgr.IsPlaySound = false;
            }
        }

        // 動畫結束要還原
        if (IsInvoking(C_DelayCloseEffect))
        {
            CancelInvoke(C_DelayCloseEffect);
        }
        Invoke(C_DelayCloseEffect, 3.0f);
    }

    // 動畫停止  清除圖示  播放等待下一道題目的語音動畫
    void DelayCloseEffect()
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        if (m_RoleAction == null)
        {
            return;
        }

        if (IsInvoking(C_DelayCloseEffect))
        {
            CancelInvoke(C_DelayCloseEffect);
        }

        m_RoleAction.SetPose(Game.Type.E_Pose.Stand);
        m_RoleAction.SetShowDirection(3);

        g_Func.SetGOActive(m_Icon_miss, false);

        for (int idx = 1; idx <= C_MaxAnswer; ++idx)
        {
            g_Func.SetGOActive(m_Pic_Correct[idx], false);
            g_Func.SetGOActive(m_Pic_InCorrect[idx], false);
            g_Func.SetGOActive(m_Pic_Focus[idx], false);
        }

        // 1.答題介面消失
        g_Func.SetGOActive(m_Question_parent, false);
        g_Func.SetGOActive(m_Parent_Choose, false);

        // 2.顯示等待下一道題目 動畫
        ShowWaittinMsg1();

        // 3.如果 被淘汰 顯示game over 動畫
        ConundrumGameMgr.IsLost = ConundrumGameMgr.PlayerLife == 0;
        if (ConundrumGameMgr.IsLost)
        {
            g_Func.SetGOActive(m_Icon_gameover, true);
        }
    }


    // 等待出題中...
    private void DelayWaittinMsg1()
    {
        m_byWaittinMsgStep++;
        if (m_byWaittinMsgStep > 3)
        {
            m_byWaittinMsgStep = 1;
            g_Func.SetLabelShow(m_Label_WaittinMsg, "等待出题中.");
        }
        else if (m_byWaittinMsgStep == 2)
        {
            g_Func.SetLabelShow(m_Label_WaittinMsg, "等待出题中..");
        }
        else if (m_byWaittinMsgStep == 3)
        {
            g_Func.SetLabelShow(m_Label_WaittinMsg, "等待出题中...");
        }

        if (IsInvoking(C_DelayWaittinMsg1))
        {
            CancelInvoke(C_DelayWaittinMsg1);
        }
        Invoke(C_DelayWaittinMsg1, 1.0f);
    }

    // 活動排名計算中...
    private void DelayWaittinMsg2()
    {
        m_byWaittinMsgStep++;
        if (m_byWaittinMsgStep > 3)
        {
            m_byWaittinMsgStep = 1;
            g_Func.SetLabelShow(m_Label_WaittinMsg, "活动排名计算中.");
        }
        else if (m_byWaittinMsgStep == 2)
        {
            g_Func.SetLabelShow(m_Label_WaittinMsg, "活动排名计算中..");
        }
        else if (m_byWaittinMsgStep == 3)
        {
            g_Func.SetLabelShow(m_Label_WaittinMsg, "活动排名计算中...");
        }

        if (IsInvoking(C_DelayWaittinMsg2))
        {
            CancelInvoke(C_DelayWaittinMsg2);
        }
        Invoke(C_DelayWaittinMsg2, 1.0f);
    }

    // 游戏结束, 顯示播放的次序
    public void ShowPlayerNameList()
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        if (ConundrumGameMgr.QNameList == null)
        {
            return;
        }

        if (m_GridObj_PlayerNameList == null)
        {
            return;
        }

        for (int iIdx = 0; iIdx < m_PlayerRankList.Count; ++iIdx)
        {
            g_Func.SetGOActive(m_PlayerRankList[iIdx].m_Parent, false);
        }

        CreatePlayerRankObj(ConundrumGameMgr.QNameList.Count);

        for (int iIdx = 0; iIdx < ConundrumGameMgr.QNameList.Count; ++iIdx)
        {
            g_Func.SetGOActive(m_PlayerRankList[iIdx].m_Parent, true);
            g_Func.SetLabelShow(m_PlayerRankList[iIdx].Label_PlayerName, ConundrumGameMgr.QNameList[iIdx]);
        }

        m_GridObj_PlayerNameList.enabled = true;
    }


    // 游戏结束, 顯示結果 game clear / game over
    public void ShowActivityResult()
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        if (ConundrumGameMgr.IsEnd && ConundrumGameMgr.IsLastResult)
        {
            if (ConundrumGameMgr.IsMissEnd)
            {
                g_Func.SetGOActive(m_Icon_gameover, true);
            }
            else
            {
                g_Func.SetGOActive(m_Icon_gameclear, true);
            }
        }
    }

    // ClickAnswer
    void ClickAnswer(int iIdx)
    {
        if (ConundrumGameMgr == null)
        {
            return;
        }

        // The focus sprite is lit only when C_SSendChooseAns returns true.
        if (ConundrumGameMgr.C_SSendChooseAns(iIdx))
        {
            g_Func.SetGOActive(m_Pic_Focus[iIdx], true);
        }
    }



    // 开场时 等待题目ready
    private void ShowWaittinMsg1()
    {
        if (m_Label_WaittinMsg)
        {
            if (IsInvoking(C_DelayWaittinMsg2))
            {
                CancelInvoke(C_DelayWaittinMsg2);
            }

            if (m_Label_WaittinMsg.alpha != 1.0f)
            {
                m_Label_WaittinMsg.alpha = 1.0f;
            }

            m_byWaittinMsgStep = 1;
            g_Func.SetLabelShow(m_Label_WaittinMsg, "等待出题中.");

            if (IsInvoking(C_DelayWaittinMsg1))
            {
                CancelInvoke(C_DelayWaittinMsg1);
            }
            Invoke(C_DelayWaittinMsg1, 1.0f);
        }
    }

    // 活動结束 等待结算
    public void ShowWaittinMsg2()
    {
        if (m_Label_WaittinMsg)
        {
            DelayCloseEffect();

            if (IsInvoking(C_DelayWaittinMsg1))
            {
                CancelInvoke(C_DelayWaittinMsg1);
            }

            if (m_Label_WaittinMsg.alpha != 1.0f)
            {
                m_Label_WaittinMsg.alpha = 1.0f;
            }

            m_byWaittinMsgStep = 1;
            g_Func.SetLabelShow(m_Label_WaittinMsg, "活动排名计算中.");

            if (IsInvoking(C_DelayWaittinMsg2))
            {
                CancelInvoke(C_DelayWaittinMsg2);
            }
            Invoke(C_DelayWaittinMsg2, 1.0f);
        }
    }
}
