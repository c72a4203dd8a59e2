/*
 * Lets the player change the colours of one region of their character, chosen by ChangeColorKind
 * 1–4, using three stepped channels, and previews the result on a head icon and a role model
 * before sending it. OnCreateDo binds the child widgets and builds both previews once. Each time
 * the form becomes visible, OnShowStateChange loads the player's pallet into m_DemoPallete, reads
 * the selected region's three digits into iColorR/G/B and repaints every region. The arrow buttons
 * step a channel within 1–7, write it into the demo pallet and recolour only the selected region,
 * while Reset reloads the player's pallet. Confirm sends UseItemNo and the three channels over the
 * connection and hides the form, and Update destroys the cloned head-icon atlases once the shown
 * object is gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;

using Game.Type;
using Game.Type.Role;

using Game.Connect;

public class CUI_PlayerChangeColor : CBaseForm
{
	/// <summary>
	/// Range of each channel: R, G and B stay between C_MinValue and C_MaxValue, so every value is
	/// one digit, which RefreshColorBar relies on when it splits a three-character string by
	/// position.
	/// </summary>
	private const int C_MaxValue = 7;
	private const int C_MinValue = 1;
	
	private UIButton m_Btn_Close;
	private UIButton m_Btn_Confirm;
	private UIButton m_Btn_Reset;

	private UIButton m_Btn_R_Left;
	private UIButton m_Btn_R_Right;
	private UISprite m_Bar_R;

	private UIButton m_Btn_G_Left;
	private UIButton m_Btn_G_Right;
	private UISprite m_Bar_G;

	private UIButton m_Btn_B_Left;
	private UIButton m_Btn_B_Right;
	private UISprite m_Bar_B;

	private UILabel m_Label_Title_F;
	private UILabel m_Label_Title_B;
	private GameObject m_Panel_headIcon;
	private UISprite m_Icon_HeadIcon;

	private GameObject m_Panel_ShowRole;
	private GameObject m_ShowRole;
	private CRoleAction m_RoleAct;
	
	/// <summary>
	/// Selects the region being edited: 1 hair, 2 skin, 3 the _Orna1 colours previewed as the eye
	/// region, 4 clothes. It must be set before the form is shown, because RefreshTitle,
	/// RefreshColorBar and RefreshDemo all switch on it; RefreshTitle and RefreshDemo ignore other
	/// values.
	/// </summary>
	private byte m_byChangeColorKind;
	/// <summary>
	/// Atlases cloned by gGameRuleFunc.SetShowInfoHeadPic for the head icon; this form keeps them
	/// here and destroys them in ReleaseCloneAtlas.
	/// </summary>
	private List<GameObject> m_CloneAtlasList = new List<GameObject>();
	
	
	
	public byte ChangeColorKind
	{
		get { return m_byChangeColorKind; }
		set { m_byChangeColorKind = value; }
	}
	
	
	/// <summary>
	/// Item number sent as the first character of the confirm message.
	/// </summary>
	private byte m_byUseItemNo;
	public byte UseItemNo
	{
		get { return m_byUseItemNo; }
		set { m_byUseItemNo = value; }
	}
	
	
	public override string MyObjName
	{
		get { return "Form_PlayerChangeColor"; }
	}
	
	
	//Temp Pallet
	private int iColorR;
	private int iColorG;
	private int iColorB;
	
	/// <summary>
	/// Pallet that the previews are drawn from; RefreshDemo edits it, and it is reloaded from the
	/// player's pallet on show and on reset.
	/// </summary>
	private rPallet m_DemoPallete;
	
	
	/// <summary>
	/// Looks up each widget by child name under m_oShow and wires its click handler; a missing
	/// child just leaves that field null, and later code checks these fields before use. The head
	/// icon and role model are built last because they need m_Icon_HeadIcon and m_Panel_ShowRole,
	/// which are found above.
	/// </summary>
	public override void OnCreateDo()
	{
		if (m_oShow == null)
			return;
		
		Transform t = m_oShow.transform.FindChild("Btn_Close");
		if (t != null)
		{
			m_Btn_Close = t.gameObject.GetComponent<UIButton>();
			if (m_Btn_Close != null)
				EventDelegate.Add(m_Btn_Close.onClick, this.Disappear);
		}
		t = m_oShow.transform.FindChild("Btn_determine");
		if (t != null)
		{
			m_Btn_Confirm = t.gameObject.GetComponent<UIButton>();
			if (m_Btn_Confirm != null)
				EventDelegate.Add(m_Btn_Confirm.onClick, this.OnClickConfirm);
		}
		
		t = m_oShow.transform.FindChild("Label_title");
		if (t != null)
		{
			GameObject goTitle = t.gameObject;
			t = goTitle.transform.FindChild("Label_title_Front");
			if (t != null)
			{
				m_Label_Title_F = t.gameObject.GetComponent<UILabel>();
			}
			
			t = goTitle.transform.FindChild("Label_title_Back");
			if (t != null)
			{
				m_Label_Title_B = t.gameObject.GetComponent<UILabel>();
			}
		}
		
		t = m_oShow.transform.FindChild("Palette");
		if (t != null)
		{
			GameObject goPalette = t.gameObject;
			t = goPalette.transform.FindChild("Color_R");
			if (t != null)
			{
				GameObject goColor_R = t.gameObject;
				t = goColor_R.transform.FindChild("Color_code");
				if (t != null)
				{
					m_Bar_R = t.gameObject.GetComponent<UISprite>();
				}
				t = goColor_R.transform.FindChild("Btn_ToL");
				if (t != null)
				{
					m_Btn_R_Left = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_R_Left != null)
						EventDelegate.Add(m_Btn_R_Left.onClick, this.OnClickRColorLeft);
				}
				t = goColor_R.transform.FindChild("Btn_ToR");
				if (t != null)
				{
					m_Btn_R_Right = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_R_Right != null)
						EventDelegate.Add(m_Btn_R_Right.onClick, this.OnClickRColorRight);
				}
			}
			
			t = goPalette.transform.FindChild("Color_G");
			if (t != null)
			{
				GameObject goColor_G = t.gameObject;
				t = goColor_G.transform.FindChild("Color_code");
				if (t != null)
				{
					m_Bar_G = t.gameObject.GetComponent<UISprite>();
				}
				t = goColor_G.transform.FindChild("Btn_ToL");
				if (t != null)
				{
					m_Btn_G_Left = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_G_Left != null)
						EventDelegate.Add(m_Btn_G_Left.onClick, this.OnClickGColorLeft);
				}
				t = goColor_G.transform.FindChild("Btn_ToR");
				if (t != null)
				{
					m_Btn_G_Right = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_G_Right != null)
						EventDelegate.Add(m_Btn_G_Right.onClick, this.OnClickGColorRight);
				}
			}
			
			t = goPalette.transform.FindChild("Color_B");
			if (t != null)
			{
				GameObject goColor_B = t.gameObject;
				t = goColor_B.transform.FindChild("Color_code");
				if (t != null)
				{
					m_Bar_B = t.gameObject.GetComponent<UISprite>();
				}
				t = goColor_B.transform.FindChild("Btn_ToL");
				if (t != null)
				{
					m_Btn_B_Left = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_B_Left != null)
						EventDelegate.Add(m_Btn_B_Left.onClick, this.OnClickBColorLeft);
				}
				t = goColor_B.transform.FindChild("Btn_ToR");
				if (t != null)
				{
					m_Btn_B_Right = t.gameObject.GetComponent<UIButton>();
					if (m_Btn_B_Right != null)
						EventDelegate.Add(m_Btn_B_Right.onClick, this.OnClickBColorRight);
				}
			}
		}
		
		t = m_oShow.transform.FindChild("Panel_HeadIcon");
		if (t != null)
		{
			m_Panel_headIcon = t.gameObject;
			t = m_Panel_headIcon.transform.FindChild("Icon_Head");
			if (t != null)
			{
				m_Icon_HeadIcon = t.gameObject.GetComponent<UISprite>();
			}
		}
		t = m_oShow.transform.FindChild("Panel_Role");
		if (t != null)
		{
			m_Panel_ShowRole = t.gameObject;
		}
		
		t = m_oShow.transform.FindChild("Btn_Reset");
		if (t != null)
		{
			m_Btn_Reset = t.gameObject.GetComponent<UIButton>();
			if (m_Btn_Reset != null)
				EventDelegate.Add(m_Btn_Reset.onClick, this.OnClickReset);
		}
		
		
		this.CreatHeadIcon();
		this.CreateRole();
	}
	
	/// <summary>
	/// Order matters: the demo pallet must be loaded before RefreshColorBar reads the selected
	/// region's digits from it, and ResetDemo then repaints all four regions, so both previews show
	/// the player's pallet again, whatever was edited during an earlier showing.
	/// </summary>
	public override void OnShowStateChange()
	{
		if (Visible == true)
		{
			m_DemoPallete = WL.InGamePlayer.PlayerPallet;
			
			this.RefreshTitle();
			this.RefreshColorBar();
			this.ResetDemo();
		}
	}
	
	
	#region Mono
	private void Start() {}
	/// <summary>
	/// Runs only when the shown object no longer exists and clones are still tracked.
	/// </summary>
	private void Update()
	{
		if (m_oShow == null
			&& m_CloneAtlasList.Count > 0)
		{
			ReleaseCloneAtlas();
		}
	}
	
#endregion Mono
	
	
	
	#region UI Event
	
	
	void OnClickConfirm()
	{
		// The payload is four characters: the item number, then the R, G and B channels, each
		// converted with CBaseConnect.ByteToChar; the byte casts keep the value because the
		// channels stay within 1–7.
		WL.GameManager.FConnect.SedMessage(23, 38,
			CBaseConnect.ByteToChar(UseItemNo)
			+ CBaseConnect.ByteToChar((byte)iColorR)
			+ CBaseConnect.ByteToChar((byte)iColorG)
			+ CBaseConnect.ByteToChar((byte)iColorB));
		
		this.Disappear();
	}
	
	void OnClickReset()
	{
		// Restores the player's pallet and re-reads the channels and bars from it; RefreshDemo
		// then writes those values back and recolours only the selected region.
		m_DemoPallete = WL.InGamePlayer.PlayerPallet;
		
		this.RefreshColorBar();
		this.RefreshDemo();
	}
	
	
	void OnClickRColorLeft()
	{
		// Steps only while above the minimum, so clicking at 1 does nothing. The bar maps 1–7 onto
		// 0–1: going from 5 to 4 gives (4-1)/(7-1) = 0.5.
		if (iColorR > C_MinValue)
		{
			iColorR --;
			this.RefreshDemo();
			
			if (m_Bar_R != null)
			{
				m_Bar_R.fillAmount = (iColorR-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	void OnClickRColorRight()
	{
		// Mirror of the left button, capped at C_MaxValue; at 7 the bar reads (7-1)/6 = 1.
		if (iColorR < C_MaxValue)
		{
			iColorR ++;
			this.RefreshDemo();
			
			if (m_Bar_R != null)
			{
				m_Bar_R.fillAmount = (iColorR-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	
	void OnClickGColorLeft()
	{
		// Same stepping and bar mapping as the R channel, applied to G.
		if (iColorG > C_MinValue)
		{
			iColorG --;
			this.RefreshDemo();
			
			if (m_Bar_G != null)
			{
				m_Bar_G.fillAmount = (iColorG-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	void OnClickGColorRight()
	{
		// Same as the R right button, applied to G.
		if (iColorG < C_MaxValue)
		{
			iColorG ++;
			this.RefreshDemo();
			
			if (m_Bar_G != null)
			{
				m_Bar_G.fillAmount = (iColorG-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	
	void OnClickBColorLeft()
	{
		// Same stepping and bar mapping as the R channel, applied to B.
		if (iColorB > C_MinValue)
		{
			iColorB --;
			this.RefreshDemo();
			
			if (m_Bar_B != null)
			{
				m_Bar_B.fillAmount = (iColorB-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	void OnClickBColorRight()
	{
		// Same as the R right button, applied to B.
		if (iColorB < C_MaxValue)
		{
			iColorB ++;
			this.RefreshDemo();
			
			if (m_Bar_B != null)
			{
				m_Bar_B.fillAmount = (iColorB-1)*1.0f/(C_MaxValue-1);
			}
		}
		return;
	}
	
	#endregion UI Event
	
	
	
	/// <summary>
	/// Builds the icon only while its atlas is unset, so a second call changes nothing. When
	/// BodyOffId is non-zero, the old sex and pallet replace the current ones. If
	/// SetShowInfoHeadPic returns a cloned atlas, the clone is tracked for later release and the
	/// icon switches to a fixed sprite resized pixel-perfect.
	/// </summary>
	private void CreatHeadIcon()
	{
		if (WL.InGamePlayer == null)
			return;
		
		if (m_Icon_HeadIcon != null
			&& m_Icon_HeadIcon.atlas == null)
		{
			byte bySex = WL.InGamePlayer.Sex;
			rPallet pallet = WL.InGamePlayer.PlayerPallet;
			
			if (WL.InGamePlayer.BodyOffId != 0)
			{
				bySex = WL.InGamePlayer.OldSex;
				pallet = WL.InGamePlayer.OldPallet;
			}
			
			m_Icon_HeadIcon.atlas = CRoleAction.GetHeadPic(bySex, WL.InGamePlayer.HeadStyle);
			
			UIAtlas cloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(m_Icon_HeadIcon, pallet, true);
			if (cloneAtlas != null)
			{
				m_CloneAtlasList.Add(cloneAtlas.gameObject);
				
				m_Icon_HeadIcon.spriteName = "01-1";
				m_Icon_HeadIcon.MakePixelPerfect();
			}
		}
	}
	
	
	/// <summary>
	/// Instantiates the Role prefab under the role panel and dresses it like the in-game player:
	/// sex and hair, equipment slots 1 to 6, a standing pose, direction 3 and the player's colours.
	/// It uses the old sex and pallet when BodyOffId is above zero.
	/// </summary>
	private void CreateRole()
	{
		if (m_Panel_ShowRole == null)
			return;
		
		Cplayer objPlayer = WL.GameManager.HumManage.GetInGamePlayer();
		if (objPlayer == null)
			return;
		
		m_ShowRole = (GameObject) Instantiate(Resources.Load("Prefabs/Role"));
		if (m_ShowRole != null)
		{
			m_ShowRole.transform.parent = m_Panel_ShowRole.transform;
			m_ShowRole.transform.localScale = Vector3.one;
			m_ShowRole.transform.localPosition = Vector3.zero;
			
			m_RoleAct = m_ShowRole.GetComponent<CRoleAction>();
			
			g_Func.DestroyAndGC(m_RoleAct.SprTweenPos, false, false, false);
			
			
			byte bySex = objPlayer.Sex;
			rPallet pallet = objPlayer.PlayerPallet;
			
			if (objPlayer.BodyOffId > 0)
			{
				bySex = objPlayer.OldSex;
				pallet = objPlayer.OldPallet;
			}
			
			m_RoleAct.SetEmotionActive(false);
			m_RoleAct.SetSex(bySex);
			m_RoleAct.SetHair(bySex, objPlayer.HeadStyle);
			
			if (m_RoleAct != null)
			{
				ushort id;
				for (int i = 1; i <= 6; ++i)
				{
					id = gGameRuleFunc.GetEquipShowID(WL.InGamePlayer, i);
					m_RoleAct.SetEquip(bySex, id);
				}
			}
			
			m_RoleAct.SetPose(E_Pose.Stand);
			m_RoleAct.Direction = 3;
			m_RoleAct.SetMaterialChangeColor(pallet);
			
			// Depth updating is turned off and the panel depth is set explicitly, so the model's
			// draw order is fixed here instead of being updated by CRoleAction.
			m_RoleAct.bUpdateDepth = false;
			
			UIPanel panel = m_ShowRole.GetComponent<UIPanel>();
			if (panel != null)
				panel.depth = 20004;
			
			// The final offset is applied after setup and replaces the zero position set when the
			// model was parented.
			m_ShowRole.transform.localPosition = new Vector3(0f, -32f, 0f);
		}
	}
	
	
	/// <summary>
	/// Destroys each tracked clone that still exists and empties the list, so Update stops calling
	/// this method.
	/// </summary>
	private void ReleaseCloneAtlas()
	{
		if (m_CloneAtlasList.Count == 0)
			return;
			
		for (int i = 0; i < m_CloneAtlasList.Count; i++)
		{
			if (m_CloneAtlasList[i] != null)
				g_Func.DestroyAndGC(m_CloneAtlasList[i], false, false, false);
		}
			
		m_CloneAtlasList.Clear();
	}
	
	
	/// <summary>
	/// The head icon is recoloured only for skin, eye and hair, while the role model gets every
	/// region. strColorValue is the three channel digits joined together; for example R 3, G 5, B 2
	/// gives "352".
	/// </summary>
	private void ChangeColorRegion(E_ColorRegion eColorRegion, string strColorValue)
	{
		if (m_Icon_HeadIcon != null)
		{
			if (eColorRegion == E_ColorRegion.Skin
				|| eColorRegion == E_ColorRegion.Eye
				|| eColorRegion == E_ColorRegion.Hair)
			{
				gGameRuleFunc.ChangeMaterialColor( m_Icon_HeadIcon, eColorRegion, strColorValue );
			}
		}
		
		if (m_RoleAct != null)
		{
			m_RoleAct.ChangeColorRegion(eColorRegion, strColorValue);
		}
	}
	
	
	
	/// <summary>
	/// Front and back labels show the same text. For a kind outside 1–4 the front label keeps its
	/// previous text and the back label copies it.
	/// </summary>
	private void RefreshTitle()
	{
		if (m_oShow == null)
			return;
		
		if (m_Label_Title_F != null)
		{
			switch (ChangeColorKind)
			{
				case 1 :
					m_Label_Title_F.text = "头发";
					break;
					 
				case 2 :
					m_Label_Title_F.text = "皮肤";
					break;
					 
				case 3 :
					m_Label_Title_F.text = "眼睛";
					break;
					 
				case 4 :
					m_Label_Title_F.text = "内衣";
					break;
			}
			
			if (m_Label_Title_B != null)
				m_Label_Title_B.text = m_Label_Title_F.text;
		}
	}
	
	/// <summary>
	/// Joins the selected region's A, B and C values into a string and reads characters 0, 1 and 2
	/// into R, G and B. For example, hair values 4, 1, 7 give "417", so R is 4, G is 1 and B is 7.
	/// The bars are then set with the same 1–7 to 0–1 mapping the arrow buttons use.
	/// </summary>
	private void RefreshColorBar()
	{
		if (WL.InGamePlayer == null)
			return;
		
		if (m_oShow == null)
			return;
		
		string strColorData = string.Empty;
		
		switch (ChangeColorKind)
		{
			case 1 :
				strColorData = m_DemoPallete.HairColorA.ToString() + m_DemoPallete.HairColorB + m_DemoPallete.HairColorC;
				break;
				 
			case 2 :
				strColorData = m_DemoPallete.DermaColorA.ToString() + m_DemoPallete.DermaColorB + m_DemoPallete.DermaColorC;
				break;
				 
			case 3 :
				strColorData = m_DemoPallete._Orna1ColorA.ToString() + m_DemoPallete._Orna1ColorB + m_DemoPallete._Orna1ColorC;
				break;
				 
			case 4 :
				strColorData = m_DemoPallete.ClothesColorA.ToString() + m_DemoPallete.ClothesColorB +m_DemoPallete.ClothesColorC;
				break;
		}
		
		iColorR = int.Parse(strColorData.Substring(0, 1));
		iColorG = int.Parse(strColorData.Substring(1, 1));
		iColorB = int.Parse(strColorData.Substring(2, 1));
		
		if (m_Bar_R != null)
			m_Bar_R.fillAmount = (iColorR-1)*1.0f/(C_MaxValue-1);
			
		if (m_Bar_G != null)
			m_Bar_G.fillAmount = (iColorG-1)*1.0f/(C_MaxValue-1);
			
		if (m_Bar_B != null)
			m_Bar_B.fillAmount = (iColorB-1)*1.0f/(C_MaxValue-1);
	}
	
	/// <summary>
	/// Writes the current channels into the selected region's A, B and C fields and recolours only
	/// that region; the other regions keep whatever was last applied to them.
	/// </summary>
	private void RefreshDemo()
	{
		if (m_oShow == null)
			return;
		
		switch (ChangeColorKind)
		{
			case 1 :
				m_DemoPallete.HairColorA = (byte) iColorR;
				m_DemoPallete.HairColorB = (byte) iColorG;
				m_DemoPallete.HairColorC = (byte) iColorB;
				
				this.ChangeColorRegion(E_ColorRegion.Hair, iColorR.ToString() + iColorG + iColorB );
				break;
				 
			case 2 :
				m_DemoPallete.DermaColorA = (byte) iColorR;
				m_DemoPallete.DermaColorB = (byte) iColorG;
				m_DemoPallete.DermaColorC = (byte) iColorB;
				
				this.ChangeColorRegion(E_ColorRegion.Skin, iColorR.ToString() + iColorG + iColorB );
				break;
				 
			case 3 :
				m_DemoPallete._Orna1ColorA = (byte) iColorR;
				m_DemoPallete._Orna1ColorB = (byte) iColorG;
				m_DemoPallete._Orna1ColorC = (byte) iColorB;
				
				this.ChangeColorRegion(E_ColorRegion.Eye, iColorR.ToString() + iColorG + iColorB );
				break;
				 
			case 4 :
				m_DemoPallete.ClothesColorA = (byte) iColorR;
				m_DemoPallete.ClothesColorB = (byte) iColorG;
				m_DemoPallete.ClothesColorC = (byte) iColorB;
				
				this.ChangeColorRegion(E_ColorRegion.Clothes, iColorR.ToString() + iColorG + iColorB );
				break;
		}
	}
	
	/// <summary>
	/// Repaints all four regions from the demo pallet, so both previews match it after the form is
	/// shown.
	/// </summary>
	private void ResetDemo()
	{
		this.ChangeColorRegion(E_ColorRegion.Hair, 
			m_DemoPallete.HairColorA.ToString() + m_DemoPallete.HairColorB + m_DemoPallete.HairColorC );
		
		this.ChangeColorRegion(E_ColorRegion.Skin, 
			m_DemoPallete.DermaColorA.ToString() + m_DemoPallete.DermaColorB + m_DemoPallete.DermaColorC );
		
		this.ChangeColorRegion(E_ColorRegion.Eye, 
			m_DemoPallete._Orna1ColorA.ToString() + m_DemoPallete._Orna1ColorB + m_DemoPallete._Orna1ColorC );
		
		this.ChangeColorRegion(E_ColorRegion.Clothes, 
			m_DemoPallete.ClothesColorA.ToString() + m_DemoPallete.ClothesColorB +m_DemoPallete.ClothesColorC );
	}
}
