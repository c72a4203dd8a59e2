/*
 * Shows a two-portrait confirmation dialog for a marriage or divorce request between the local
 * player and another player found by ID. SetMarryHum or SetDivorceHum reads that ID from a server
 * packet, prepares both player records, sets the mode and shows the form. DoUpdate then fills the
 * title, names and head portraits. The Yes and No buttons send the answer back with message 45/11
 * (marriage) or 45/12 (divorce), ending in a flag byte of 1 or 0. Closing the form re-enables
 * server event requests on the event manager.
 */
using Game.Connect;
using Game.Logic;
using Game.Type;
using Game.Type.Role;
using Game.Utility;
using UnityEngine;
using static WL;

public class CUI_WeddingForm : CBaseForm
{
	private GameObject gObj_BG;

	private GameObject gObj_Player01;

	private GameObject gObj_Player02;

	private UISprite uiSp_Player01;

	private UISprite uiSp_Player02;

	private UIButton btn_Close;

	private UIButton btn_OK;

	private UIButton btn_Cancel;

	private UILabel uiLb_Title;

	private UILabel uiLb_OK;

	private UILabel uiLb_Name1;

	private UILabel uiLb_Name2;

	/// <summary>
	/// Copy of the local player, built in SetMarryHum/SetDivorceHum; shown on the left portrait and
	/// sent first in replies.
	/// </summary>
	private CBasePlayer cMarryHum;

	/// <summary>
	/// The other player, looked up by the packet ID; shown on the right portrait and sent second in
	/// replies.
	/// </summary>
	private CBasePlayer cHeadHum;

	private int iID;

	private int iIdx;

	/// <summary>
	/// Chooses the reply message (11 or 12) and the title texts; set just before the form is shown.
	/// </summary>
	private E_Marry_Kind eMarryKind;

    /// <summary>
    /// Atlases returned when the palette is applied to each portrait: slot 0 for the left one, slot
    /// 1 for the right one.
    /// </summary>
    private UIAtlas[] m_CloneAtlas = new UIAtlas[2];

    public override string MyObjName
	{
		get
		{
			return "Form_wedding";
		}
	}

	public override void OnCreateDo()
	{
		LinkAllObjs();
	}

	public override void OnShowStateChange()
	{
		// Hides the form when the team has no partners, or when the local player leads the team
		// and no event is running. Otherwise it refreshes the form while it is shown.
		if (InGamePlayer.Team.PartnerNum == 0)
		{
			if (base.Visible)
			{
				base.Visible = false;
			}
		}
		else if (InGamePlayer.Team.LeaderID == InGamePlayer.ID && !GameManager.EventManage.DoingEvent)
		{
			if (base.Visible)
			{
				base.Visible = false;
			}
		}
		else if (!(FShowObj == null) && base.Visible)
		{
			DoUpdate();
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void LinkAllObjs()
	{
		if (!(FShowObj == null))
		{
			// Each child is looked up by name and skipped if missing, so a field stays null when
			// its object is absent.
			gObj_BG = g_Func.FindObjChild(FShowObj, "BG");
			GameObject gameObject;
			if (gObj_BG != null)
			{
				gameObject = g_Func.FindObjChild(gObj_BG, "Label_title");
				if (gameObject != null)
				{
					uiLb_Title = gameObject.transform.GetComponent<UILabel>();
				}
				gameObject = g_Func.FindObjChild(gObj_BG, "Player01");
				if (gameObject != null)
				{
					uiSp_Player01 = gameObject.transform.GetComponent<UISprite>();
				}
				gameObject = g_Func.FindObjChild(gObj_BG, "Label_PlayerName1");
				if (gameObject != null)
				{
					uiLb_Name1 = gameObject.transform.GetComponent<UILabel>();
				}
				gameObject = g_Func.FindObjChild(gObj_BG, "Player02");
				if (gameObject != null)
				{
					uiSp_Player02 = gameObject.transform.GetComponent<UISprite>();
				}
				gameObject = g_Func.FindObjChild(gObj_BG, "Label_PlayerName2");
				if (gameObject != null)
				{
					uiLb_Name2 = gameObject.transform.GetComponent<UILabel>();
				}
			}
			gameObject = g_Func.FindObjChild(FShowObj, "Btn_Close");
			if (gameObject != null)
			{
				btn_Close = gameObject.transform.GetComponent<UIButton>();
				btn_Close.onClick.Add(new EventDelegate(this, "DoClose"));
			}
			gameObject = g_Func.FindObjChild(FShowObj, "Btn_YES");
			if (gameObject != null)
			{
				btn_OK = gameObject.transform.GetComponent<UIButton>();
				btn_OK.onClick.Add(new EventDelegate(this, "DoYes"));
				gameObject = g_Func.FindObjChild(gameObject, "Label");
				if (gameObject != null)
				{
					uiLb_OK = gameObject.transform.GetComponent<UILabel>();
				}
			}
			gameObject = g_Func.FindObjChild(FShowObj, "Btn_NO");
			if (gameObject != null)
			{
				btn_Cancel = gameObject.transform.GetComponent<UIButton>();
				btn_Cancel.onClick.Add(new EventDelegate(this, "DoNo"));
			}
		}
	}

	private void DoClose()
	{
		Disappear();
	}

	private void DoYes()
	{
		// Both players must be set, which only happens once a request packet has found the other
		// player.
		if (!(cMarryHum == null) && !(cHeadHum == null))
		{
			if (eMarryKind == E_Marry_Kind.Marry)
			{
				GameManager.FConnect.SedMessage(45, 11, CBaseConnect.IntToChar(cMarryHum.ID) + CBaseConnect.IntToChar(cHeadHum.ID) + CBaseConnect.ByteToChar(1));
			}
			else if (eMarryKind == E_Marry_Kind.Divorce)
			{
				GameManager.FConnect.SedMessage(45, 12, CBaseConnect.IntToChar(cMarryHum.ID) + CBaseConnect.IntToChar(cHeadHum.ID) + CBaseConnect.ByteToChar(1));
			}
			// Disables Yes after sending so the answer is not sent twice; DoUpdate enables it
			// again.
			if (btn_OK != null)
			{
				btn_OK.isEnabled = false;
			}
		}
	}

	private void DoNo()
	{
		// Sends the same message as DoYes but with a flag byte of 0, then closes the form.
		if (!(cMarryHum == null) && !(cHeadHum == null))
		{
			if (eMarryKind == E_Marry_Kind.Marry)
			{
				GameManager.FConnect.SedMessage(45, 11, CBaseConnect.IntToChar(cMarryHum.ID) + CBaseConnect.IntToChar(cHeadHum.ID) + CBaseConnect.ByteToChar(0));
			}
			else if (eMarryKind == E_Marry_Kind.Divorce)
			{
				GameManager.FConnect.SedMessage(45, 12, CBaseConnect.IntToChar(cMarryHum.ID) + CBaseConnect.IntToChar(cHeadHum.ID) + CBaseConnect.ByteToChar(0));
			}
			DoClose();
		}
	}

	public void DoUpdate()
	{
		// Does nothing until both portrait sprites have been linked by LinkAllObjs.
		if (!(uiSp_Player01 == null) && !(uiSp_Player02 == null))
		{
			if ((bool)uiLb_Title)
			{
				if (eMarryKind == E_Marry_Kind.Marry)
				{
					uiLb_Title.text = "结婚介面";
					uiLb_OK.text = "确定申请";
				}
				else if (eMarryKind == E_Marry_Kind.Divorce)
				{
					uiLb_Title.text = "离婚介面";
					uiLb_OK.text = "确定离婚";
				}
			}
			UIAtlas headPic = CRoleAction.GetHeadPic(cMarryHum.Sex, cMarryHum.HeadStyle);
			rPallet rPallet;
			// The portrait is only rebuilt when the head atlas changes, so repeated refreshes keep
			// the existing palette.
			if (uiSp_Player01.atlas != headPic)
			{
				uiSp_Player01.atlas = headPic;
				uiSp_Player01.spriteName = "01-1";
				// Uses OldPallet only while a body-off form is active (BodyOffId > 0). The request
				// setup resets BodyOffId to 0, so this normally picks PlayerPallet.
				rPallet = ((cMarryHum.BodyOffId <= 0) ? cMarryHum.PlayerPallet : cMarryHum.OldPallet);
				m_CloneAtlas[0] = gGameRuleFunc.SetShowInfoHeadPic(uiSp_Player01, rPallet, true);
			}
			if (uiLb_Name1 != null)
			{
				uiLb_Name1.text = cMarryHum.Name;
			}
			headPic = CRoleAction.GetHeadPic(cHeadHum.Sex, cHeadHum.HeadStyle);
			if (uiSp_Player02.atlas != headPic)
			{
				uiSp_Player02.atlas = headPic;
				uiSp_Player02.spriteName = "01-1";
				rPallet = ((cHeadHum.BodyOffId <= 0) ? cHeadHum.PlayerPallet : cHeadHum.OldPallet);
				m_CloneAtlas[1] = gGameRuleFunc.SetShowInfoHeadPic(uiSp_Player02, rPallet, true);
			}
			if (uiLb_Name2 != null)
			{
				uiLb_Name2.text = cHeadHum.Name;
			}
			if (btn_OK != null)
			{
				btn_OK.isEnabled = true;
			}
		}
	}

	public void SetMarryHum(string strPacket, ref int iPos)
	{
		// Packet layout: one int (the other player's ID), read at iPos, which is moved past it. If
		// no such player is known, nothing else changes and the form stays hidden.
		iID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
		cHeadHum = GameManager.HumManage.FindPlayer(iID);
		if (!(cHeadHum == null))
		{
			// Clears a body-off form on the found player object itself, restoring its old sex and
			// palette before it is shown.
			if (cHeadHum.BodyOffId != 0)
			{
				cHeadHum.BodyOffId = 0;
				cHeadHum.Sex = cHeadHum.OldSex;
				cHeadHum.Pallet = cHeadHum.OldPallet;
			}
			// A new instance filled from InGamePlayer, so the reset below changes this object
			// rather than the InGamePlayer object.
			cMarryHum = new CBasePlayer();
			cMarryHum.CopyHuman(InGamePlayer);
			if (cMarryHum.BodyOffId != 0)
			{
				cMarryHum.BodyOffId = 0;
				cMarryHum.Sex = cMarryHum.OldSex;
				cMarryHum.Pallet = cMarryHum.OldPallet;
			}
			eMarryKind = E_Marry_Kind.Marry;
			TriggerAppear();
		}
	}

	public void SetDivorceHum(string strPacket, ref int iPos)
	{
		iID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos, 0);
		// Divorce packets carry an extra byte after the ID. A value of 1 shows a three-second
		// notice that the other side asked for the divorce.
		byte b = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos, 0);
		cHeadHum = GameManager.HumManage.FindPlayer(iID);
		if (!(cHeadHum == null))
		{
			if (cHeadHum.BodyOffId != 0)
			{
				cHeadHum.BodyOffId = 0;
				cHeadHum.Sex = cHeadHum.OldSex;
				cHeadHum.Pallet = cHeadHum.OldPallet;
			}
			cMarryHum = new CBasePlayer();
			cMarryHum.CopyHuman(InGamePlayer);
			if (cMarryHum.BodyOffId != 0)
			{
				cMarryHum.BodyOffId = 0;
				cMarryHum.Sex = cMarryHum.OldSex;
				cMarryHum.Pallet = cMarryHum.OldPallet;
			}
			eMarryKind = E_Marry_Kind.Divorce;
			if (b == 1)
			{
				UIHandle.AC_shortMsgForm.showMsg("对方提出离婚申请", 3f);
			}
			TriggerAppear();
		}
	}

    public override void Disappear()
    {
        // Reopens server event requests and ends the session flag, so later events can be asked
        // for.
        GameManager.EventManage.IsCanAskServerEvent = true;
        GameManager.EventManage.C_SSessioning = false;
        base.Disappear();
    }
}
