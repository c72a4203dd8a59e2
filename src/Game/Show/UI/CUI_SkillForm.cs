/*
 * Runs the skill window: OnCreateDo finds the NGUI widgets under the form root, wires tab, button
 * and drag callbacks, clones the 18 skill-tree cells and builds six hotkey grids. Becoming visible
 * calls SetSkillUIShow, which on first open runs ChangeTabs. ChangeTabs clears the current grid
 * and either fills it through AddListShow with the shown character's skills filtered by the tab's
 * fight way, or draws the element tree through AddSkillTree. Clicking an icon stores its id in
 * HotSetId, which also shows or hides the set-hotkey button. Slots are then written through
 * UI_HotKeyForm by that button, by dragging a list icon onto a grid, or by dragging between grids.
 * m_byNowHumIdx selects the character (0 the player, 1–4 party NPC slots) and is shared by every
 * fill and info method.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Const;
using static Game.Logic.UIHandle;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Utility;

namespace Game.Show.UI{
	/// <summary>
	/// Widget fields stay null when OnCreateDo cannot find their child objects, and most later
	/// methods return early when FShowObj is not set.
	/// </summary>
	public class CUI_SkillForm : CBaseForm, IHotKeySetter{
		GameObject Form_Skill = null;
		GameObject Go_Active = null;
		GameObject Bg_SkillForm = null;
		UIButton Btn_Close1 = null;
		UIButton Btn_PreRole = null;
		UIButton Btn_NextRole = null;
		UIButton Btn_SetHotKey = null;
		GameObject go_Treebg = null;
		GameObject go_TreeSprite = null;
		/// <summary>
		/// Sized 19 in OnCreateDo so cells can be indexed 1 to 18 by their tree position; slot 0 is
		/// never filled.
		/// </summary>
		GameObject[] go_spr_TreeSkills = null;  
		GameObject go_Point = null;
		UILabel Lab_SkillName = null;
		UILabel Lab_SkillExpl = null;
		UILabel Lab_NeedPoint = null;
		UIGrid go_Grid = null;
		GameObject go_SamplePic = null;
		Transform trans_phy = null;
		Transform trans_Mag = null;
		Transform trans_Assi = null;
		Transform trans_Life = null;
		Transform trans_scroll_phy = null;
		Transform trans_scroll_Mag = null;
		Transform trans_scroll_Assi = null;
		Transform trans_scroll_Life = null;
		UIGrid grid_phy = null;
		UIGrid grid_Mag = null;
		UIGrid grid_Assi = null;
		UIGrid grid_Life = null;
		UIScrollBar scrollbar_phy = null; 
		UIScrollBar scrollbar_Mag = null; 
		UIScrollBar scrollbar_Assi = null; 
		UIScrollBar scrollbar_Life = null; 
		/// <summary>
		/// Drag source recorded by onDragStart; onDragEnd reads its iTag as the skill id to place.
		/// </summary>
		CustomDragDropItem OriSkill = null;
		GameObject Go_PanelForDrag = null;
		/// <summary>
		/// 0 means no grid is selected and 1 to 6 name a hotkey grid; ResetHotGridInfo puts it back
		/// to 0.
		/// </summary>
		byte m_byCurSelectHotGrid = 0;
		ushort m_HotSetId = 0;
		/// <summary>
		/// The setter keeps the set-hotkey button in step: ChangeTabs sets 0, which hides it, and
		/// SetSKillID sets a skill id, which shows it.
		/// </summary>
		ushort HotSetId{
			get{
				return m_HotSetId;
			}
			set{
				m_HotSetId = value;
				JudgeIfShowSetHot();
			}
		}
		/// <summary>
		/// The list keeps display order and the dictionary maps each listed skill to the level
		/// shown in its Lv label; ChangeTabs clears both.
		/// </summary>
		List<COneSkillData> List_SkillShow = new List<COneSkillData>();
		/// <summary>
		/// Keyed by the skill data object, so the equipment loops in AddListShow check
		/// List_SkillShow for the id before adding a second entry.
		/// </summary>
		Dictionary<COneSkillData, int> Dic_skillshow = new DataDictionary<COneSkillData, int>();
		/// <summary>
		/// CreateHotGrids fills indices 1 to 6 only, so grid numbers can be used directly as
		/// indices.
		/// </summary>
		GameObject[] HotSample = new GameObject[9];
		UISprite[] SelectedSprits = new UISprite[9];
		public UISprite[] HotSprits = new UISprite[9];
		/// <summary>
		/// Indices 1 to 6 hold the grid images made by CTCY_EquipImage.HandleCreate; index 0 is not
		/// filled, yet OnDestroy still walks it.
		/// </summary>
		public CTCY_EquipImage[] HotKeyImg = new CTCY_EquipImage[7];
		/// <summary>
		/// Learned flags for tree cells 1 to 18, set by AddSkillTree and cleared by IniDo.
		/// </summary>
		bool[] TreeValue = new bool[19];
		E_Tabs UITabs = E_Tabs.Physic;
		/// <summary>
		/// Physic and Magic are compared as numbers against a skill's FightWay in AddListShow, so
		/// their values 1 and 2 must match those fight way codes.
		/// </summary>
		enum E_Tabs{
			Physic = 1,
			Magic = 2,
			Assist = 3,
			Life = 4,
			Expla = 5,
		}

		bool b_firstOpen = false;
		/// <summary>
		/// Hotkey grid i sits at x = -122 + 56 × (i - 1) and y = -149; for example grid 6 lands at
		/// x = 158.
		/// </summary>
		public float C_FirstHotPosX{
			get{
				return -122;
			}
		}
		public float C_FirstHotPosY{
			get{
				return -149;
			}
		}
		public float C_HotGap{
			get{
				return 56;
			}
		}
		/// <summary>
		/// 0 shows the player, and 1 to 4 index Player.Npc; the role buttons and OnOpenFromAutoPlay
		/// change it.
		/// </summary>
		byte m_byNowHumIdx = 0;
		Cplayer Player{
			get{
				return WL.InGamePlayer;
			}
		}
		public byte NowHumIdx{
			get{
				return m_byNowHumIdx;
			}
			set{
				m_byNowHumIdx = value;
			}
		}
		UILabel Lab_CmmonSkExpl = null;
		UILabel Lab_CmmonSkLv = null;
		UILabel Lab_CmmonSkType = null;
		UILabel Lab_CmmonSkProficient = null;
		UILabel Lab_RoleName = null;
		public override string MyObjName{
			get{
				return "Form_Skills";
			}
		}
		
		UIButton Btn_HotKeyPre = null;
		UIButton Btn_HotKeyNext = null;
		/// <summary>
		/// Starts at the magic tab and go_CurrTab2 at the physical tab; the first SetSkillUIShow
		/// switches to both in that order, so physical ends up current.
		/// </summary>
		GameObject go_CurrTab = null;
		GameObject go_CurrTab2 = null;
		GameObject go_sprWeapon1 = null;
		GameObject go_sprWeapon2 = null;
		GameObject go_sprWeapon3 = null;
		GameObject go_sprWeapon4 = null;
		GameObject go_sprWeapon5 = null;

		static Dictionary<string, int> fz;

		/// <summary>
		/// Every lookup is null-checked, so a missing child only leaves its field null. The method
		/// then sets b_firstOpen, fills the role name and builds the hotkey grids.
		/// </summary>
		public override void OnCreateDo(){
			if(!FShowObj){return;}
			Form_Skill = FShowObj;
			// Moves the form to z = 400 on its parent's local axis.
			Form_Skill.transform.localPosition = new Vector3(0,0,400);

			Transform t1 = Form_Skill.transform.Find("Go_SetActive");
			if (t1 != null){
				Go_Active = t1.gameObject;
			
				// Each tab passes its own gameObject to ChangeTabs, which picks the tab by that
				// object's name.
				CreateBtnClick(Go_Active,"TabPhy",this,"ChangeTabs");
				CreateBtnClick(Go_Active,"TabMag",this,"ChangeTabs");
				CreateBtnClick(Go_Active,"TabAssis",this,"ChangeTabs");
				CreateBtnClick(Go_Active,"TabLife",this,"ChangeTabs");
				CreateBtnClick(Go_Active,"TabExpla",this,"ChangeTabs");
				t1 = Go_Active.transform.Find("Bg_SkillForm");
				if (t1 != null){
					Bg_SkillForm = t1.gameObject;

					UIWidget UiWgBG = Bg_SkillForm.GetComponent<UIWidget>();
					if(UiWgBG != null)
					{
						// With depth -1 the background widget draws under the other widgets of the
						// same panel.
						UiWgBG.depth = -1;
					}
					
					t1 = Bg_SkillForm.transform.Find("Btn_Close1");
					if (t1 != null){
						 Btn_Close1 = t1.GetComponent<UIButton>();
						if (Btn_Close1 != null)
						{
							Btn_Close1.onClick.Add(new EventDelegate(this, "Disappear"));
						}
					}
					t1 = Bg_SkillForm.transform.Find("Btn_PreRole");
					if (t1 != null){
						Btn_PreRole = t1.GetComponent<UIButton>();
						if (Btn_PreRole != null)
						{
							Btn_PreRole.onClick.Add(new EventDelegate(this, "ChangeToPreRole"));
						}
					}
					t1 = Bg_SkillForm.transform.Find("Btn_NextRole");
					if (t1 != null){
						Btn_NextRole = t1.GetComponent<UIButton>();
						if (Btn_NextRole != null)
						{
							Btn_NextRole.onClick.Add(new EventDelegate(this, "ChangeToNextRole"));
						}
					}
					t1 = Bg_SkillForm.transform.Find("Btn_SetHotkey");
					if (t1 != null){
						Btn_SetHotKey = t1.GetComponent<UIButton>();
						if (Btn_SetHotKey != null){
							Btn_SetHotKey.onClick.Add(new EventDelegate(this, "SetSkillHotKey"));
							// Stays hidden until a skill is picked, because HotSetId starts at 0.
							g_Func.SetGOActive(Btn_SetHotKey,false);
						}
					}
					t1 = Bg_SkillForm.transform.Find("Lab_SkillExpl");
					if (t1 != null){
						Lab_CmmonSkExpl = t1.GetComponent<UILabel>();
						if (Lab_CmmonSkExpl != null)
						{
							Lab_CmmonSkExpl.text = string.Empty;
						}
					}
					t1 = Bg_SkillForm.transform.Find("Lab_SkillLv");
					if (t1 != null){
						Lab_CmmonSkLv = t1.GetComponent<UILabel>();
						if (Lab_CmmonSkLv != null)
						{
							Lab_CmmonSkLv.text = string.Empty;
						}
					}
					t1 = Bg_SkillForm.transform.Find("Lab_SkillType");
					if (t1 != null){
						Lab_CmmonSkType = t1.GetComponent<UILabel>();
						if (Lab_CmmonSkType != null)
						{
							Lab_CmmonSkType.text = string.Empty;
						}
					}
					t1 = Bg_SkillForm.transform.Find("Lab_RoleName");
					if (t1 != null){
						Lab_RoleName = t1.GetComponent<UILabel>();
						if (Lab_RoleName != null)
						{
							Lab_RoleName.text = string.Empty;
						}
					}
					t1 = Bg_SkillForm.transform.Find("Lab_SkillProficient");
					if (t1 != null){
						Lab_CmmonSkProficient = t1.GetComponent<UILabel>();
						if (Lab_CmmonSkProficient != null)
						{
							Lab_CmmonSkProficient.text = string.Empty;
						}
					}
					t1 = Bg_SkillForm.transform.Find("Spr_WeaponSword");
					if (t1 != null){
						go_sprWeapon1 = t1.gameObject;
						g_Func.SetGOActive(go_sprWeapon1,false);
					}
					t1 = Bg_SkillForm.transform.Find("Spr_WeaponFist");
					if (t1 != null){
						go_sprWeapon2 = t1.gameObject;
						g_Func.SetGOActive(go_sprWeapon2,false);
					}
					t1 = Bg_SkillForm.transform.Find("Spr_WeaponScepter");
					if (t1 != null){
						go_sprWeapon3 = t1.gameObject;
						g_Func.SetGOActive(go_sprWeapon3,false);
					}
					t1 = Bg_SkillForm.transform.Find("Spr_WeaponBow");
					if (t1 != null){
						go_sprWeapon4 = t1.gameObject;
						g_Func.SetGOActive(go_sprWeapon4,false);
					}
					t1 = Bg_SkillForm.transform.Find("Spr_WeaponBullet");
					if (t1 != null){
						go_sprWeapon5 = t1.gameObject;
						g_Func.SetGOActive(go_sprWeapon5,false);
					}
				}

				t1 = Go_Active.transform.Find("ExplanationPart/SkillsTreebg");
				if (t1 != null){
					go_Treebg = t1.gameObject;
					t1 = go_Treebg.transform.Find("TreeSprite");
					if (t1 != null){
						go_TreeSprite = t1.gameObject;
						t1 = go_TreeSprite.transform.Find("bg");
						if (t1 != null){
							UISprite avsptr = t1.GetComponent<UISprite>();
							if(avsptr != null)
							{
								avsptr.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
							}

						}

						// The tree is 3 columns by 6 rows, and cell index = (m - 1) × 6 + n; for
						// example column 2, row 3 gives 9. Cell 1 is the scene's TreeSprite, and
						// cells 2 to 18 are clones placed at x = -58 + 58 × (m - 1), y = 64 - 34 ×
						// (n - 1); column 3, row 6 lands at (58, -106).
						go_spr_TreeSkills = new GameObject[19];
						for(int m = 1;m <= 3;m++){
							for(int n = 1;n <= 6;n++){
								int sk_Val = (m - 1) * 6 + n;
								if(sk_Val == 1){
									UIEventTrigger t_btn = go_TreeSprite.GetComponent<UIEventTrigger>();
									if (t_btn != null){
										EventDelegate ed = new EventDelegate(this,"ShowSkillInfo");
										// The clicked object is handed to ShowSkillInfo, which
										// reads the tree index from its name; AddSkillTree renames
										// each cell to its index.
										ed.parameters[0] = new EventDelegate.Parameter(go_TreeSprite,"gameObject");
										t_btn.onClick.Add (ed);
									}
									t1 = go_TreeSprite.transform.Find("bg");
									if (t1 != null){
										go_spr_TreeSkills[sk_Val] = t1.gameObject;
									}
								}else{

									Transform t_skillsprite = CDupFunc.CloneGameObject<Transform>(go_TreeSprite,new Vector3(-58 + 58 * (m - 1),64 - 34 * (n - 1),0));
									t1 = t_skillsprite.Find("bg");
									if (t1 != null){
										go_spr_TreeSkills[sk_Val] = t1.gameObject;
									}
								}
							}
						}
					}
				}
				
				t1 = Go_Active.transform.Find("ExplanationPart/Point");
				if (t1 != null){
					go_Point = t1.gameObject;
					t1 = go_Point.transform.Find("SkillName");
					if (t1 != null){
						 Lab_SkillName = t1.GetComponent<UILabel>();
						if (Lab_SkillName != null)
						{
							Lab_SkillName.text = string.Empty;
						}
					}
					t1 = go_Point.transform.Find("SkillExpl");
					if (t1 != null){
						 Lab_SkillExpl = t1.GetComponent<UILabel>();
						if (Lab_SkillExpl != null)
						{
							Lab_SkillExpl.text = string.Empty;
						}
					}
					t1 = go_Point.transform.Find("NeedPoint");
					if (t1 != null){
						 Lab_NeedPoint = t1.GetComponent<UILabel>();
						if (Lab_NeedPoint != null)
						{
							Lab_NeedPoint.text = string.Empty;
						}
					}
				}
			
				t1 = Go_Active.transform.Find("PhysicalPart");
				if (t1 != null){
					trans_phy = t1;
					t1 = trans_phy.Find("Scroll View");
					if (t1 != null){
						trans_scroll_phy = t1;
						t1 = trans_scroll_phy.Find("Grid");
						if (t1 != null){
							 grid_phy = t1.GetComponent<UIGrid>();
							// go_Grid begins as the physical grid; AddListShow points it at the
							// grid of whichever tab is chosen.
							go_Grid = grid_phy;
						}
						t1 = trans_phy.Find("basicSpell1");
						if (t1 != null){
							// Hidden template for every list icon. AddListShow and AddIniSpell
							// clone it and call methods on the clone's CustomDragDropItem without
							// a null check, which is why the component is added here when it is
							// absent.
							go_SamplePic = t1.gameObject;
							g_Func.SetGOActive(go_SamplePic,false);
							
							UISprite stprsa = go_SamplePic.GetComponent<UISprite>();
							if(stprsa != null)
							{
								stprsa.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
							}
							 CustomDragDropItem cd = go_SamplePic.GetComponent<CustomDragDropItem>();
							if (cd == null){
								cd = go_SamplePic.AddComponent<CustomDragDropItem>();
							}
							// cloneOnDrag drags a copy, so the list icon stays in place;
							// onDragStart looks the copy up by name.
							cd.cloneOnDrag = true;
							// The template carries id 0; each clone gets its own skill id through
							// SetItemInfo.
							cd.SetItemInfo(0,null,E_FormType.Skill);
							
							UIEventTrigger btn = go_SamplePic.GetComponent<UIEventTrigger>();
							if (btn != null){
								EventDelegate ed = new EventDelegate(this,"ShowCmmonSkillInfo");
								ed.parameters[0] = new EventDelegate.Parameter(go_SamplePic,"gameObject");
								btn.onClick.Add (ed);
								
								ed = new EventDelegate(this,"onDragEnd");
								ed.parameters[0] = new EventDelegate.Parameter(go_SamplePic,"gameObject");
								btn.onDragEnd.Add (ed);
								
								ed = new EventDelegate(this,"onDragStart");
								ed.parameters[0] = new EventDelegate.Parameter(go_SamplePic,"gameObject");
								btn.onDragStart.Add (ed);
							}
						}
					}
					t1 = trans_phy.Find("Scroll Bar");
					if (t1 != null){
						scrollbar_phy = t1.GetComponent<UIScrollBar>();
					}
				}

				t1 = Go_Active.transform.Find("MagicalPart");
				if (t1 != null){
					trans_Mag = t1;
					t1 = trans_Mag.Find("Scroll View");
					if (t1 != null){
						trans_scroll_Mag = t1;
						t1 = trans_scroll_Mag.Find("Grid");
						if (t1 != null){
						 	grid_Mag = t1.GetComponent<UIGrid>();
						}
					}
					t1 = trans_Mag.Find("Scroll Bar");
					if (t1 != null){
						scrollbar_Mag = t1.GetComponent<UIScrollBar>();
					}
				}

				t1 = Go_Active.transform.Find("AssistantPart");
				if (t1 != null){
					trans_Assi = t1;
					t1 = trans_Assi.Find("Scroll View");
					if (t1 != null){
						trans_scroll_Assi = t1;
						t1 = trans_scroll_Assi.Find("Grid");
						if (t1 != null){
						 	grid_Assi = t1.GetComponent<UIGrid>();
						}
					}
					t1 = trans_Assi.Find("Scroll Bar");
					if (t1 != null){
						scrollbar_Assi = t1.GetComponent<UIScrollBar>();
					}
				}

				t1 = Go_Active.transform.Find("LifePart");
				if (t1 != null){
					trans_Life = t1;
					t1 = trans_Life.Find("Scroll View");
					if (t1 != null){
						trans_scroll_Life = t1;
						t1 = trans_scroll_Life.Find("Grid");
						if (t1 != null){
						 	grid_Life = t1.GetComponent<UIGrid>();
						}
					}
					t1 = trans_Life.Find("Scroll Bar");
					if (t1 != null){
						scrollbar_Life = t1.GetComponent<UIScrollBar>();
					}
				}

				// Seeds the first-open tab sequence that SetSkillUIShow runs.
				t1 = Go_Active.transform.Find("TabMag");
				if (t1 != null){
					go_CurrTab = t1.gameObject;
				}
				t1 = Go_Active.transform.Find("TabPhy");
				if (t1 != null){
					go_CurrTab2 = t1.gameObject;
				}
				t1 = Go_Active.transform.Find("PanelForDrag");
				if (t1 != null){
					Go_PanelForDrag = t1.gameObject;
				}
			}

			t1 = Form_Skill.transform.Find("background/btn_changeup");								
			if (t1 != null){
				Btn_HotKeyPre = t1.GetComponent<UIButton>();							
				if (Btn_HotKeyPre != null){
					// The page buttons call UI_HotKeyForm directly, so paging is handled by that
					// form and not here.
					Btn_HotKeyPre.onClick.Add(new EventDelegate(UI_HotKeyForm, "PreHotPage"));
				}
			}
			t1 = Form_Skill.transform.Find("background/btn_changedown");								
			if (t1 != null){
				Btn_HotKeyNext = t1.GetComponent<UIButton>();									
				if (Btn_HotKeyNext != null){
					Btn_HotKeyNext.onClick.Add(new EventDelegate(UI_HotKeyForm, "NextHotPage"));
				}
			}

			// Tab content is built on the first SetSkillUIShow, not during creation.
			b_firstOpen = true;
			
			SetCurrentRoleName();

			CreateHotGrids();
		}

		/// <summary>
		/// The scene's HotKeyGrid becomes grid 1, and grids 2 to 6 are NGUITools.AddChild copies
		/// under the same parent. Each grid is named by its number because onHotClick,
		/// onHotDragStart and onHotDragEnd parse that name. onHotDragEnd depends on the grids
		/// sharing one parent.
		/// </summary>
		public void CreateHotGrids(){
			Transform t1 = Go_Active.transform.Find("HotArea/HotKeyGrid");
			if(t1 != null){
				GameObject go_sample = t1.gameObject;
				 UIEventTrigger btn = go_sample.GetComponent<UIEventTrigger>();
				if (btn == null){
					btn = go_sample.AddComponent<UIEventTrigger>();
				}

				EventDelegate ed = new EventDelegate(this,"onHotClick");
				ed.parameters[0] = new EventDelegate.Parameter(t1.gameObject,"gameObject");
				btn.onClick.Add (ed);
				
				ed = new EventDelegate(this,"onHotDragStart");
				ed.parameters[0] = new EventDelegate.Parameter(t1.gameObject,"gameObject");
				btn.onDragStart.Add (ed);
				
				ed = new EventDelegate(this,"onHotDragEnd");
				ed.parameters[0] = new EventDelegate.Parameter(t1.gameObject,"gameObject");
				btn.onDragEnd.Add (ed);

				for(int i = 1;i <= 6;i++){
					if(i == 1){
						HotSample[i] = t1.gameObject;
					}else{
						HotSample[i] = NGUITools.AddChild(HotSample[1].transform.parent.gameObject,HotSample[1]);
					}
					

					UIPanel pl = g_Func.GetChildComponent<UIPanel>(HotSample[i],"PicPanel");
					if(pl != null){
						GameObject.Destroy(pl);
					}
					// Builds the hotkey image for slot i inside the grid and stores it in
					// HotKeyImg[i] through the ref parameter.
					CTCY_EquipImage.HandleCreate(ref HotKeyImg[i],E_FormType.Skill,HotSample[i],i,E_Itemkind.HotKey,true,true);

					// For example, grid 3 goes to x = -122 + 56 × 2 = -10.
					HotSample[i].transform.localPosition = new Vector3(C_FirstHotPosX + C_HotGap*(i - 1),C_FirstHotPosY,0);
					HotSample[i].name = i.ToString();
					
					 CustomDragDropItem cd = HotSample[i].GetComponent<CustomDragDropItem>();
					if (cd == null){
						cd = HotSample[i].AddComponent<CustomDragDropItem>();
					}
					cd.cloneOnDrag = true;
					// The item tag is the grid number; onDragEnd reads it from the drop target as
					// the slot to write.
					cd.SetItemInfo(i,HotKeyImg[i],E_FormType.Skill);

					t1 = HotSample[i].transform.Find("Select");
					if(t1 != null){
						 UISprite spt = t1.GetComponent<UISprite>();
						if(spt != null){
							SelectedSprits[i] = spt;
							// The selection highlight starts hidden; SetCurHotGrid shows one at a
							// time.
							g_Func.SetGOActive(SelectedSprits[i].gameObject,false);
						}
					}

					t1 = HotSample[i].transform.Find("PicPanel/Pic");
					if(t1 != null){
						 UISprite sprite = t1.GetComponent<UISprite>();
						if (sprite != null)
						{
							HotSprits[i] = sprite;
						}
					}
				}
				
			}
			// While fighting, the bar shows UI_HotKeyForm's fight index; otherwise it shows the
			// slots of the character picked in this form.
			if(WL.IsFighting)
			{
				UI_HotKeyForm.ShowHotImg(UI_HotKeyForm.iTempFightFIndex);
			}
			else
			{
				UI_HotKeyForm.ShowHotImg(UI_SkillForm.NowHumIdx);
			}
			
		}

		/// <summary>
		/// Releases every HotKeyImg entry when the form object is destroyed.
		/// </summary>
		void OnDestroy(){
			for(int i = 0;i < HotKeyImg.Length;i++){
				g_Func.DestroyAndGC(HotKeyImg[i],false,false,false);
			}
		}

		/// <summary>
		/// The pointer position is read first so the drag copy can be placed under it. The copy is
		/// found by its "(Clone)" name suffix, moved under PanelForDrag, and stripped of its name,
		/// cost, level and extra sprite so that only the icon follows the pointer.
		/// </summary>
		void onDragStart(GameObject go){
			Vector3 local_Mos =  UICamera.lastWorldPosition;
			CustomDragDropItem cdd = go.GetComponent<CustomDragDropItem>();
			if (cdd != null){
				cdd.StartDragging();
				OriSkill = cdd;
			}

			// GameObject.Find returns one active object with this name, so only one copy per icon
			// is expected at a time.
			GameObject go_clone = GameObject.Find(go.name + "(Clone)");
			if (go_clone != null){
				go_clone.transform.parent = Go_PanelForDrag.transform;
				go_clone.transform.position = local_Mos;
				Transform t_1 = go_clone.transform.Find("Name");
				if(t_1 != null){
					g_Func.SetGOActive(t_1,false);
				}
				t_1 = go_clone.transform.Find("SpCost");
				if(t_1 != null){
					g_Func.SetGOActive(t_1,false);
				}
				t_1 = go_clone.transform.Find("Lv");
				if(t_1 != null){
					g_Func.SetGOActive(t_1,false);
				}
				t_1 = go_clone.transform.Find("sprite");
				if(t_1 != null){
					g_Func.SetGOActive(t_1,false);
				}
			}
		}
		/// <summary>
		/// Selects a grid only when its control is a hotkey image of the skill form. The grid
		/// number is parsed from the control's name, not from the clicked object's name.
		/// </summary>
		void onHotClick(GameObject go){
			int ididxx;
			int.TryParse(go.name,out ididxx);
			if(HotKeyImg[ididxx].CtrlDragDrop != null
			   && HotKeyImg[ididxx].CtrlDragDrop.WhichForm == E_FormType.Skill
			   && HotKeyImg[ididxx].CtrlDragDrop.EquipImage.Item_Kind == E_Itemkind.HotKey){
				int ididxV;
				int.TryParse(HotKeyImg[ididxx].CtrlDragDrop.name,out ididxV);
				SetCurHotGrid(ididxV);
			}

		}

		
		/// <summary>
		/// "(Clone)" is stripped so a trigger on the dragged copy still maps to its grid number.
		/// </summary>
		void onHotDragStart(GameObject oTrig){
			if(oTrig == null){
				return;
			}
			int ididxx = 0;
			int.TryParse(oTrig.name.Replace("(Clone)",string.Empty),out ididxx);

			if(HotKeyImg[ididxx].CtrlDragDrop){
				HotKeyImg[ididxx].CtrlDragDrop.StartDragging();
			}
			GameObject go_clone = GameObject.Find(oTrig.name + "(Clone)");
			if (go_clone != null){
				UIPanel pl = go_clone.GetComponent<UIPanel>();
				if(pl == null){
					pl = go_clone.AddComponent<UIPanel>();
				}
				if(pl != null){
					// The copy gets its own panel at depth 40010 so it draws above the other
					// panels while dragged.
					pl.depth = 40010;
				}
			}
		}
		/// <summary>
		/// Dropping outside the bar clears the source slot. Dropping on the same grid does nothing,
		/// and dropping on another grid swaps the two slots. The target counts as a grid only when
		/// it shares the source's parent; anything else leaves ididxE at 0.
		/// </summary>
		void onHotDragEnd(GameObject oTrig){
			int ididxx = 0;
			GameObject objE = UICamera.hoveredObject;
			if(oTrig == null){
				return;
			}
			if(objE == null){
				return;
			}
			
			int.TryParse(oTrig.name.Replace("(Clone)",string.Empty),out ididxx);
			// Index 0 means the source name was not a grid number, so the drop is ignored.
			if(ididxx <= 0){
				return;
			}
			int ididxE = 0;
			if(oTrig.transform.parent == objE.transform.parent)
			{
				int.TryParse(objE.name,out ididxE);
			}
			if(ididxE <= 0){
				ClearHotKey((byte)ididxx);
				return;
			}

			if(ididxx == ididxE){
				return;
			}
			// Both slots are read before ClearHotKey empties them. For example, with grid 2
			// holding A and grid 5 holding B, a drag from 2 to 5 leaves A in 5 and B in 2; if grid
			// 5 was empty, grid 2 ends empty.
			THotKey tHOTiD = UI_HotKeyForm.GetHotKeyAry((byte)ididxx);
			THotKey tHOTiDE = UI_HotKeyForm.GetHotKeyAry((byte)ididxE);
			// An empty source slot changes nothing on a grid-to-grid drop.
			if(tHOTiD.ID > 0){
				ClearHotKey((byte)ididxx);
				ClearHotKey((byte)ididxE);
				UI_HotKeyForm.SetHotKey((E_HotKeyKind)tHOTiD.Kind,tHOTiD.ID,ididxE);
				
				if(tHOTiDE.ID > 0){
					UI_HotKeyForm.SetHotKey((E_HotKeyKind)tHOTiDE.Kind,tHOTiDE.ID,ididxx);
				}
				
			}


		}

		/// <summary>
		/// Clears the slot in UI_HotKeyForm, passes id and kind 0 for it to SendSetHotkey, and
		/// drops the slot's highlight along with the current selection.
		/// </summary>
		void ClearHotKey(byte byHotGridIdx){
			UI_HotKeyForm.ClearHotKey(byHotGridIdx,(byte)1);
			UI_HotKeyForm.SendSetHotkey(0,0,byHotGridIdx,1);
			ResetHotGridInfo((int)byHotGridIdx);
		}

		/// <summary>
		/// Clears the previous highlight first; when the previous selection is 0, every grid's
		/// highlight is cleared. Then it shows the new one and stores its number.
		/// </summary>
		void SetCurHotGrid(int ididxx){
			ResetHotGridInfo((int)m_byCurSelectHotGrid);
			g_Func.SetGOActive(SelectedSprits[ididxx],true);
			m_byCurSelectHotGrid = (byte)ididxx;
		}

		/// <summary>
		/// Runs only after a skill is picked. If no grid 1 to 6 is selected, it takes the index
		/// from GetEmptyHotKeyIndex; 0 from that call stops with a 1.5-second message. When
		/// SetHotKey reports success, the selection and its highlight are cleared.
		/// </summary>
		void SetSkillHotKey(){
			if(HotSetId > 0){
				if(m_byCurSelectHotGrid < 1 || m_byCurSelectHotGrid > 6){
					byte empt_Idx = UI_HotKeyForm.GetEmptyHotKeyIndex();
					if(empt_Idx > 0){
						m_byCurSelectHotGrid = empt_Idx;
					}else if(empt_Idx == 0){
						AC_shortMsgForm.showMsg("请先选择要设置的快捷栏位",1.5f);
						Debug.Log("請先選擇要設置的快捷欄位");
						return;
					}
					
				}
				if(UI_HotKeyForm)
				{
					bool bResult = UI_HotKeyForm.SetHotKey(E_HotKeyKind.HotKey_Skill,HotSetId,m_byCurSelectHotGrid);
					if(bResult){
						ResetHotGridInfo((int)m_byCurSelectHotGrid);
					}
				}

			}
		}

		/// <summary>
		/// All highlights are cleared first, whatever the drop target. A write happens only when
		/// both source and target belong to the skill form and the target is a hotkey image. The
		/// slot comes from the target's iTag, which holds the grid number, and the skill id from
		/// OriSkill's iTag, set by SetItemInfo in AddListShow.
		/// </summary>
		void onDragEnd(GameObject go){
			GameObject go_target = UICamera.hoveredObject;
			ResetHotGridInfo(0);
			if(go_target == null){
				return;
			}
			CustomDragDropItem cd = go_target.GetComponent<CustomDragDropItem>();
			if(cd != null){
				if(OriSkill != null){
					int wKey = (int)cd.iTag;
					
					if(cd.WhichForm == E_FormType.Skill && OriSkill.WhichForm == E_FormType.Skill
					   && cd.EquipImage != null && cd.EquipImage.Item_Kind == E_Itemkind.HotKey){
						UI_HotKeyForm.SetHotKey(E_HotKeyKind.HotKey_Skill,OriSkill.iTag,wKey);
					}
				}
				
			}
			
		}
		/// <summary>
		/// Drops the grid selection so the next opening starts with nothing selected.
		/// </summary>
		public override void Disappear(){
			ResetHotGridInfo((int)m_byCurSelectHotGrid);
			 base.Disappear();
		}

		//按下技能設置按鈕
		public override void TriggerAppear(){
			// Disables the button that opens this form, then toggles visibility; on opening it
			// also refreshes the hotkey bar the same way CreateHotGrids does.
			if(BtnOpenThisForm)
			{
				BtnOpenThisForm.isEnabled = false;
			}
			if(Visible){
				Disappear();
			}else{
				Visible = true;
				if(WL.IsFighting)
				{
					UI_HotKeyForm.ShowHotImg(UI_HotKeyForm.iTempFightFIndex);
				}
				else
				{
					UI_HotKeyForm.ShowHotImg(UI_SkillForm.NowHumIdx);
				}
			}
			
		}
		public bool IsVisible()
		{
			return Visible;
		}

		/// <summary>
		/// Only the visible transition rebuilds content; hiding does nothing here.
		/// </summary>
		public override void OnShowStateChange(){
			if(Visible){
				SetSkillUIShow();
				OnOpenFromAutoPlay();
			}
		}
		void SetCurrentRoleName(){
			if(Lab_RoleName == null){return;}
			// Index 0 uses the player's name, and 1 to 4 use the NPC in that party slot.
			if(m_byNowHumIdx == 0){
				Lab_RoleName.text = Player.Name;
			}else{
				Lab_RoleName.text = Player.Npc[m_byNowHumIdx].Name;
			}
		}
		
		/// <summary>
		/// Steps backward through 4, 3, 2, 1, 0, wrapping from 0 to 4 and skipping empty NPC slots;
		/// reaching 0 always stops. For example, from 3 with slots 2 and 1 empty, it lands on 0.
		/// Five passes are enough to reach 0.
		/// </summary>
		void ChangeToPreRole(){
			for(int i = 1;i <= 5;i++){
				if(m_byNowHumIdx == 0){
					m_byNowHumIdx = 4;
				}else{
					m_byNowHumIdx--;
				}
				if(m_byNowHumIdx == 0){
					break;
				}
				if(Player.Npc[m_byNowHumIdx] == null){
					continue;
				}
				break;
			}
			UpdateUIShowingInfo();
		}

		/// <summary>
		/// Acts only while the auto-play form and its selector are both visible. It follows that
		/// form's target: the player setting gives index 0; otherwise it takes the NPC slot whose
		/// ID matches GoFightNpc. With no match the index stays. The tab is rebuilt only when the
		/// index changed.
		/// </summary>
		void OnOpenFromAutoPlay(){
			bool bUpdateInfo = false;
			if(UI_AutoPlayForm != null && UI_AutoPlayForm.GetFormVisible() && UI_AutoPlayForm.GetSelectFormVisible()){
				if(UI_AutoPlayForm.mECurAdvSettingKind == E_AdvSettingKind.Player){
					bUpdateInfo = !(m_byNowHumIdx == 0 );
					m_byNowHumIdx = 0;
				}else{
					if(Player.GoFightNpc != null){
						for(int i = 1;i <= 4;i++){
							if(Player.Npc[i] == null){
								continue;
							}
							if(Player.Npc[i].ID == 0){
								continue;
							}
							if(Player.Npc[i].ID != Player.GoFightNpc.ID){
								continue;
							}

							bUpdateInfo = !(m_byNowHumIdx == i);
							m_byNowHumIdx = (byte)i;
							break;
						}
					}
					

				}
				if(bUpdateInfo){
					UpdateUIShowingInfo();
				}
				
			}
			
		}
		/// <summary>
		/// Steps forward and skips empty NPC slots; going past 4 wraps to 0 and stops. For example,
		/// from 2 with slots 3 and 4 empty, it reaches 0 on the third pass.
		/// </summary>
		void ChangeToNextRole(){
			for(int i = 1;i <= 5;i++){
				m_byNowHumIdx++;
				if(m_byNowHumIdx > 4){
					m_byNowHumIdx = 0;
					break;
				}
				if(Player.Npc[m_byNowHumIdx] == null){
					continue;
				}
				break;
			}
			UpdateUIShowingInfo();
		}	

		/// <summary>
		/// Binds methodName to the named child button with that button's gameObject as the single
		/// argument; a missing child or UIButton is skipped without error.
		/// </summary>
		void CreateBtnClick(GameObject goParent,string BtnName,MonoBehaviour target,string methodName){
			 Transform t1 = goParent.transform.Find(BtnName);
			UIButton btn = null;
			if (t1 != null){
				btn = t1.GetComponent<UIButton>();
			}
			if (btn != null)
			{
				EventDelegate ed = new EventDelegate(target,methodName);
					ed.parameters[0] = new EventDelegate.Parameter(btn,"gameObject");
					btn.onClick.Add (ed);
			}
		}

		void SetSkillUIShow()
		{
			try{
				if(!FShowObj){return;}
				if((Go_Active != null) && FShowObj)
				{
				
					if(Go_Active.activeSelf == false)
					{
						g_Func.SetGOActive(Go_Active,true);
					}

					// Both seeded tabs are switched once, and the second tab ends current;
					// go_CurrTab2 is then dropped because it is not used again.
					if(b_firstOpen){
						b_firstOpen = false;
						ChangeTabs(go_CurrTab);
						ChangeTabs(go_CurrTab2);
						go_CurrTab2 = null;
					}
				}
			}catch(System.Exception ex){WL.DebugLog.AddErrLog(this,ex);}
		}
		/// <summary>
		/// Destroys the current grid's icons and resets the picked skill, then sets the tab from
		/// the clicked object's name. An unmatched name leaves UITabs as it was and adds nothing.
		/// </summary>
		void ChangeTabs(GameObject gogo)
		{
			if(!FShowObj){return;}
			 List_SkillShow.Clear();
			Dic_skillshow.Clear();
			int rr_T = 0;
			if(go_Grid != null){
				// The count caps the loop at the starting number of children, so it ends even if
				// destroyed children still count under the grid until later.
				rr_T = go_Grid.transform.childCount;
				while(go_Grid.transform.childCount > 0){
					g_Func.DestroyAndGC(go_Grid.transform.GetChild(0).gameObject,false,false,true);
					rr_T--;
					if(rr_T <= 0){
						break;
					}
				}

			}

			HotSetId = 0;
			go_CurrTab = gogo;
			switch(gogo.name)
			{
			case "TabPhy":
				UITabs = E_Tabs.Physic;
				AddListShow();
				break;

			case "TabMag":
				UITabs = E_Tabs.Magic;
				AddListShow();
				break;

			case "TabAssis":
				UITabs = E_Tabs.Assist;
				AddListShow();
				break;
			
			case "TabLife":
				UITabs = E_Tabs.Life;
				AddListShow();
				break;

			// The explanation tab hides the detail labels and the weapon icons, and shows the tree
			// in place of a list.
			case "TabExpla":
				UITabs = E_Tabs.Expla;

				g_Func.SetGOActive(Lab_CmmonSkExpl,false);

				g_Func.SetGOActive(Lab_CmmonSkLv,false);

				g_Func.SetGOActive(Lab_CmmonSkProficient,false);

				g_Func.SetGOActive(Lab_CmmonSkType,false);

				g_Func.SetGOActive(go_Treebg,true);
				for(int i = 1;i <= 5;i++)
				{
					SetWeaponSprShow(i,false);
				}

				AddSkillTree();
				break;
			
			}
		}

		/// <summary>
		/// Walks 0 to 18; slot 0 of go_spr_TreeSkills is never filled.
		/// </summary>
		void IniDo(){
			for(int i = 0;i <= 18;i++){
				TreeValue[i] = false;
				g_Func.SetGOActive(go_spr_TreeSkills[i],false);
			}
		}

		/// <summary>
		/// Adds one fixed list entry whose level label is always "1". The sprite name is built from
		/// the skill's icon number.
		/// </summary>
		void AddIniSpell(ushort iidd){
			if(!FShowObj){return;}
			 COneSkillData tData = DataMgrs.SkillData.FindOne (iidd);
			
			Transform t_clone = CDupFunc.CloneGameObject<Transform>(go_SamplePic,new Vector3(0f,0f));
			 CustomDragDropItem cd = t_clone.GetComponent<CustomDragDropItem>();
			
			cd.SetItemInfo(iidd,null,E_FormType.Skill);
			 t_clone.name = iidd.ToString();
			t_clone.parent = go_Grid.transform;

			UISprite spr = t_clone.GetComponent<UISprite>();
			if(spr != null){
				ushort skIcon = DataMgrs.SkillData.GetSkillIcon (iidd);
				spr.spriteName = "Icon_sk"+skIcon.ToString()+"s";
			}

			Transform t1 = t_clone.Find("Name");
			if(t1 != null){
				 UILabel lab = t1.GetComponent<UILabel>();
				if(lab != null){
					lab.text = tData.Name.ToString();
					// This id gets a fixed label in place of the data table name;
					// ShowCmmonSkillInfo treats it the same way.
					if(iidd == 10001)
					{
						lab.text = "普通攻击";
					}
				}
			}

			t1 = t_clone.Find("Lv");
			if(t1 != null){
				 UILabel lab = t1.GetComponent<UILabel>();
				if(lab != null){
					lab.text = "1";
				}
			}
			
			g_Func.SetGOActive(t_clone.gameObject,true);
		}
		
		/// <summary>
		/// Resets the detail labels, points go_Grid at the tab's grid, and collects the skills to
		/// show in List_SkillShow with their levels. It then clones one icon per entry, lays out
		/// the grid and schedules ResetPosition.
		/// </summary>
		void AddListShow()
		{
			
			if(!FShowObj){return;}
			g_Func.SetGOActive(Lab_CmmonSkExpl,true);

			g_Func.SetGOActive(Lab_CmmonSkLv,true);

			g_Func.SetGOActive(Lab_CmmonSkProficient,true);

			g_Func.SetGOActive(Lab_CmmonSkType,true);

			Lab_CmmonSkExpl.text = string.Empty;
			Lab_CmmonSkLv.text = string.Empty;
			Lab_CmmonSkProficient.text = string.Empty;
			Lab_CmmonSkType.text = string.Empty;

			if(go_Grid != null){
				// Detaches whatever is left under the previous grid before go_Grid changes.
				go_Grid.transform.DetachChildren();
				switch(UITabs){
				case E_Tabs.Physic:
					if(grid_phy != null){
						go_Grid = grid_phy;
					}else{
						// When a tab's grid was not found, the current grid object is moved under
						// that tab's scroll view and reused.
						go_Grid.transform.parent = trans_scroll_phy;
					}
					// Only the physical tab starts with these two fixed entries, ahead of the
					// learned skills.
					AddIniSpell(10001);
					AddIniSpell(60021);
					break;
					
				case E_Tabs.Magic:
					if(grid_Mag != null)
					{
						go_Grid = grid_Mag;
					}
					else
					{
						go_Grid.transform.parent = trans_scroll_Mag;
					}
					break;
					
				case E_Tabs.Assist:
					if(grid_Assi != null)
					{
						go_Grid = grid_Assi;
					}
					else
					{
						go_Grid.transform.parent = trans_scroll_Assi;
					}
					break;
				
				case E_Tabs.Life:
					if(grid_Life != null)
					{
						go_Grid = grid_Life;
					}
					else
					{
						go_Grid.transform.parent = trans_scroll_Life;
					}
					break;
					
				}
			}

			if(m_byNowHumIdx == 0){
				// Player skill slots 1 to 500 are scanned; level 0 means not learned. The slot key
				// maps to a skill id through FindIdByKey.
				for(int i = 1;i <= 500;i++){
					if(Player.Skill[i].Lv == 0){
						continue;
					}
					ushort skId = DataMgrs.SkillData.FindIdByKey(i);
					// This id is replaced by the character's own first skill, chosen from
					// Player.Sex and Player.HeadStyle.
					if(skId == 15003){
						skId = (ushort)DataMgrs.SkillData.FindRoleFirstSkill(Player.Sex,Player.HeadStyle);
					}
					byte byFightWay = DataMgrs.SkillData.FindOne(skId).FightWay;
					// Physical and magic tabs need FightWay equal to the tab value, 1 or 2. The
					// six listed ids are kept off these tabs and are forced onto the assist tab
					// below.
					if(UITabs==E_Tabs.Physic || UITabs==E_Tabs.Magic)
					{
						if(byFightWay !=(byte)UITabs){
							continue;
						}

						if(skId == 17019){
							continue;
						}
						else if(skId == 15222){continue;}
						else if(skId == 15225){continue;}
						else if(skId == 25067){continue;}
						else if(skId == 15166){continue;}
						else if(skId == 25147){continue;}
					}
					else if(UITabs == E_Tabs.Life){
						if(byFightWay != 13){
							continue;
						}
					}else if(UITabs == E_Tabs.Assist){
						// Assist takes fight way 3–9, 14–16 or 18–21, so 17 is left out and 20 is
						// shown. The six ids kept off the physical and magic tabs are accepted
						// whatever their fight way.
						if((byFightWay < 3 || byFightWay > 9) 
						&& (byFightWay < 14 || byFightWay > 16)
						&& (byFightWay < 18 || byFightWay > 21) )
						{
							if(skId != 17019 && skId != 15222 && skId != 15225
							   && skId != 25067 && skId != 15166 && skId != 25147){
								continue;
							}
						}
					}

					COneSkillData tData = DataMgrs.SkillData.FindOne(skId);
					List_SkillShow.Add(tData);
					Dic_skillshow.Add(tData,(int)Player.Skill[i].Lv);
				}
			
				// Adds skills that come from equipped items. An empty slot or item id 0 is
				// skipped, and so is an item with SkillLink 0. An id already listed is not added
				// twice, and the linked skill's FightWay is compared with the tab's number for
				// every tab. New entries show level 1.
				for(int i = 0;i < Player.EquipSkillIDList.Count;i++){
					
					if(Player.Equip[Player.EquipSkillIDList[i]] == null){
						continue;
					}
					if(Player.Equip[Player.EquipSkillIDList[i]].ID == 0){
						continue;
					}
					COneItemData tIData = DataMgrs.ItemData.GetOneItem(Player.Equip[Player.EquipSkillIDList[i]].ID);
					if(tIData.SkillLink == 0){
						continue;
					}

					
					int hadV = 0;
					for(int j = 0;j < List_SkillShow.Count;j++){
						if(List_SkillShow[j].ID == tIData.SkillLink){
							hadV = 1;
							break;
						}
					}

					if(hadV == 0){
						COneSkillData tData = DataMgrs.SkillData.FindOne(tIData.SkillLink);
						if(tData.FightWay != (byte)UITabs){
							continue;
						}
						List_SkillShow.Add(tData);
						Dic_skillshow.Add(tData,1);
					}
				}
			}else{
				// NPCs use the three skills in their data entry; unlearned ones are still listed
				// with level 0.
				COneNpcData tNpcData = DataMgrs.NpcData.FindOne(Player.Npc[m_byNowHumIdx].ID);

				for(int i = 1;i <= 3;i++){
					ushort skId = tNpcData.Skill[i];
					byte byFightWay = DataMgrs.SkillData.FindOne(skId).FightWay;

					if(UITabs==E_Tabs.Expla)
					{
						;
					}
					else
					{
						if(UITabs==E_Tabs.Physic || UITabs==E_Tabs.Magic)
						{
							if(byFightWay !=(byte)UITabs){
								continue;
							}
						}
						else if(UITabs == E_Tabs.Life){
							if(byFightWay != 13){
								continue;
							}
						}else if(UITabs == E_Tabs.Assist){
							// The NPC assist range stops at 19, where the player's stops at 21,
							// and it has no forced ids.
							if((byFightWay < 3 || byFightWay > 9) 
							   && (byFightWay < 14 || byFightWay > 16) && (byFightWay < 18 || byFightWay > 19) )
							{
								continue;
							}
						}

						COneSkillData tData = DataMgrs.SkillData.FindOne(skId);
						if(Player.Npc[m_byNowHumIdx].Skills[i].Lv > 0)
						{
							List_SkillShow.Add(tData);
							Dic_skillshow.Add(tData,Player.Npc[m_byNowHumIdx].Skills[i].Lv);
						}
						else
						{
							List_SkillShow.Add(tData);
							Dic_skillshow.Add(tData,0);
						}
					}
				}

				// Same equipment pass as the player's, read from the NPC's own equipment.
				for(int i = 0;i < Player.Npc[m_byNowHumIdx].EquipSkillIDList.Count;i++){
					if(Player.Npc[m_byNowHumIdx].Equips[Player.Npc[m_byNowHumIdx].EquipSkillIDList[i]] == null){
						continue;
					}
					if(Player.Npc[m_byNowHumIdx].Equips[Player.Npc[m_byNowHumIdx].EquipSkillIDList[i]].ID == 0){
						continue;
					}
					COneItemData tIData = DataMgrs.ItemData.GetOneItem(Player.Npc[m_byNowHumIdx].Equips[Player.Npc[m_byNowHumIdx].EquipSkillIDList[i]].ID);
					if(tIData.SkillLink == 0){
						continue;
					}

					bool bHadData = false;
					for(int j = 0;j < List_SkillShow.Count;j++){
						if(List_SkillShow[j].ID == tIData.SkillLink){
							bHadData = true;
							break;
						}
					}

					if(!bHadData){
						COneSkillData tData = DataMgrs.SkillData.FindOne(tIData.SkillLink);
						if(tData.FightWay != (byte)UITabs){
							continue;
						}
						List_SkillShow.Add(tData);
						Dic_skillshow.Add(tData,1);
					}
				}

			}
			

			// Each entry becomes a clone named by its skill id, which ShowCmmonSkillInfo parses.
			// The icon name is "icon_sk" + icon number + "s"; icon 27 gives "icon_sk27s".
			for(int i = 0;i < List_SkillShow.Count;i++){
				Transform t_clone = CDupFunc.CloneGameObject<Transform>(go_SamplePic,new Vector3(0f,0f,0f));
				ushort iidd = List_SkillShow[i].ID;
				 CustomDragDropItem cd = t_clone.GetComponent<CustomDragDropItem>();
				
				cd.SetItemInfo(iidd,null,E_FormType.Skill);
				 t_clone.name = iidd.ToString();
				t_clone.parent = go_Grid.transform;

				UISprite spr = t_clone.GetComponent<UISprite>();
				if(spr != null){
				 	
					ushort skIcon = DataMgrs.SkillData.GetSkillIcon (iidd);
					spr.spriteName = "icon_sk"+skIcon.ToString()+"s";
				}
				 UIToggle toggle = t_clone.GetComponent<UIToggle>();
				if(toggle != null){
					// Listeners are cleared before the toggle is set off, so the notify flag has
					// nothing to run.
					toggle.onChange.Clear ();
					toggle.Set(false,true);
				}
			 
				Transform t1 = t_clone.Find("Name");
				if(t1 != null){
					 UILabel lab = t1.GetComponent<UILabel>();
					if(lab != null){
						lab.text = List_SkillShow[i].Name.ToString();
					}
				}

				t1 = t_clone.Find("Lv");
				if(t1 != null){
					 UILabel lab = t1.GetComponent<UILabel>();
					if(lab != null){
						lab.text = Dic_skillshow[List_SkillShow[i]].ToString();
					}
				}
				t1 = t_clone.Find("SpCost");
				if(t1 != null){
					 UILabel lab = t1.GetComponent<UILabel>();
					if(lab != null){
						UILabel labr = lab;
						COneSkillData tD = List_SkillShow[i];
						labr.text = tD.ReduceSP.ToString() + " sp";
					}
				}
				g_Func.SetGOActive(t_clone.gameObject,true);
			}
			go_Grid.Reposition();
			// ResetPosition runs 0.05 seconds later through MonoBehaviour.Invoke, after the grid
			// has been laid out.
			Invoke("ResetPosition",0.05f);
		}
		
		/// <summary>
		/// Each scroll bar is set to 0.1 and then 0 so that its value really changes and the list
		/// scrolls back to the start, even when the bar was already at 0.
		/// </summary>
		void ResetPosition(){
			
			if(scrollbar_Assi != null)
			{
				scrollbar_Assi.value = 0.1f;
				scrollbar_Assi.value = 0;
			}

			if(scrollbar_Mag != null)
			{
				scrollbar_Mag.value = 0.1f;
				scrollbar_Mag.value = 0;
			}

			if(scrollbar_phy != null)
			{
				scrollbar_phy.value = 0.1f;
				scrollbar_phy.value = 0;
			}

			if(scrollbar_Life != null)
			{
				scrollbar_Life.value = 0.1f;
				scrollbar_Life.value = 0;
			}
		}

		/// <summary>
		/// The tree shows only on the explanation tab and only for the player; for an NPC it is
		/// hidden. With Player.Element 0, all cells stay hidden after IniDo.
		/// </summary>
		void AddSkillTree(){
			if(!FShowObj){return;}

			if(UITabs != E_Tabs.Expla){return;}

			if(m_byNowHumIdx > 0){
				g_Func.SetGOActive(go_Treebg,false);
				return;
			}

			IniDo();

			if(Player.Element == 0)
			{
				return;
			}
			byte byElement = Player.Element;
			
			UISprite stpri = go_Treebg.GetComponent<UISprite>();
			if (stpri != null)
			{
				// The tree background sprite is picked by element number, for example
				// "form_skillexpress2" for element 2.
				stpri.spriteName = "form_skillexpress" + byElement.ToString();
			}
			
			// A learned skill marks its cell only when its element matches, it has no prerequisite
			// (PreSkillId 0) and its id is not 15003. The cell is the one whose slot 0 in
			// SkillTreeData holds that skill id.
			for(int i = 1;i <= 500;i++){
				if(Player.Skill[i].Lv == 0){
					continue;
				}
				
				ushort iX = DataMgrs.SkillData.FindIdByKey(i);
				byte t_Elm = DataMgrs.SkillData.FindOne(iX).Element;
				
				if(t_Elm != byElement){
					continue;
				}
				
				ushort preNeedV =  DataMgrs.SkillData.FindOne(iX).PreSkillId;
				if(preNeedV != 0){
					continue;
				}
				
				
				if(iX == 15003){
					continue;
				}
				
				
				for(int j = 1;j <= 18;j++){
					ushort i_tiX = gSkillConst.SkillTreeData[byElement,j-1,0];
					
					if(i_tiX != iX){
						continue;
					}
					
					TreeValue[j] = true;
					break;
				}
				
			}
			
			// A cell whose id is 0 stays hidden. Each drawn cell is renamed to its index for
			// ShowSkillInfo. Learned cells use the normal icon, and others the "_g" variant; for
			// icon 12 that is "icon_sk12s_g".
			for(int i = 1;i <= 18;i++){
				ushort iX = gSkillConst.SkillTreeData[byElement,i-1,0];
				
				if(iX == 0){
					continue;
				}
				go_spr_TreeSkills[i].transform.parent.name = i.ToString();
				
				ushort skIcon = DataMgrs.SkillData.GetSkillIcon (iX);
				UISprite spt = go_spr_TreeSkills[i].GetComponent<UISprite>();
				if(spt != null)
				{
					spt.depth = 3;
					if(TreeValue[i]){
						spt.spriteName = "icon_sk" + skIcon.ToString() + "s";
					}
					else{
						spt.spriteName = "icon_sk" + skIcon.ToString() + "s_g";
					}
					g_Func.SetGOActive(go_spr_TreeSkills[i],true);
				}
				
				
			}
			
			
		}
		/// <summary>
		/// The skill id is parsed from the clicked clone's name; a name that is not a number only
		/// logs in debug builds. The two fixed ids show a fixed text with empty level, proficiency
		/// and type. Every other id gets level, proficiency, type and weapon icons. All paths that
		/// pass the parse end by storing the id through SetSKillID.
		/// </summary>
		void ShowCmmonSkillInfo(GameObject gogo){
			if(!m_oShow){return;}
			
			string goName = gogo.name;
			int iidd = 0;
			ushort wKey = 0;
			ushort techKey = 0;
			int lvExp1 = 0;
			int lvExp2 = 0 ;
			float statusPro = 0;
			bool isLimmitLv = false;
			string ProV = string.Empty;
			
			bool bPars = int.TryParse(goName,out iidd);
			
			
			if(bPars == false){
				if(WL.IsDebug)
				{
					WL.DebugLog.AddLog("無效索引值");
				}
				return;
			}
			wKey = (ushort)iidd;
			if(iidd == 10001){
				Lab_CmmonSkExpl.text = "普通攻击";
				Lab_CmmonSkLv.text = string.Empty;
				Lab_CmmonSkProficient.text = string.Empty;
				Lab_CmmonSkType.text = string.Empty;
				for(int i = 1;i <= 5;i++)
				{
					SetWeaponSprShow(i,false);
				}
				SetSKillID(E_HotKeyKind.HotKey_Skill,wKey);
				return;
			}
			if(iidd == 60021){
				Lab_CmmonSkExpl.text = "防御";
				Lab_CmmonSkLv.text = string.Empty;
				Lab_CmmonSkProficient.text = string.Empty;
				Lab_CmmonSkType.text = string.Empty;
				for(int i = 1;i <= 5;i++)
				{
					SetWeaponSprShow(i,false);
				}
				SetSKillID(E_HotKeyKind.HotKey_Skill,wKey);
				return;
			}
			
			COneSkillData tSkill = DataMgrs.SkillData.FindOne((ushort)iidd);
			
			if(Lab_CmmonSkExpl != null){
				Lab_CmmonSkExpl.text = tSkill.Desc.ToString();
			}
			// For the player, ids that isFirstSkill matches are read as 15003, whose Key indexes
			// Player.Skill; AddListShow maps the other way.
			if(m_byNowHumIdx == 0){
				if(gGameRuleFunc.isFirstSkill(iidd)){
					iidd = 15003;
				}
				tSkill = DataMgrs.SkillData.FindOne((ushort)iidd);
				techKey = tSkill.Key;
				if(Player.Skill[techKey].Lv > 0){
					lvExp1 = gGameRuleFunc.GetSkillLvNeedExp(Player.Skill[techKey].Lv);
					if(Player.Skill[techKey].Lv == 1){
						lvExp1 = 0;
					}
					lvExp2 = gGameRuleFunc.GetSkillLvNeedExp((byte)(Player.Skill[techKey].Lv + 1));
					
					// Proficiency is (Exp - need(Lv)) / (need(Lv + 1) - need(Lv)) × 100, capped at
					// 100, and level 1 starts from 0. For example, need(2) = 100, need(3) = 300
					// and Exp 250 give 75.
					statusPro = ((float)Player.Skill[techKey].Exp - (float)lvExp1) / (lvExp2 - lvExp1);
					statusPro *= 100;
					if(statusPro > 100){
						statusPro = 100;
					}
					
					
					// At the skill's level limit a fixed text replaces the percentage.
					if(tSkill.LvLimit == Player.Skill[techKey].Lv){
						isLimmitLv = true;
					}
				}
				if(Lab_CmmonSkLv != null){
					Lab_CmmonSkLv.text = Player.Skill[techKey].Lv.ToString();
				}
			}else{
				// The NPC's level comes from the skill's position in its data entry, as found by
				// FindNpcSkill.
				byte k_pos = DataMgrs.NpcData.FindNpcSkill(Player.Npc[m_byNowHumIdx].ID,iidd);
				byte bylvV = Player.Npc[m_byNowHumIdx].Skills[k_pos].Lv;
				if( bylvV > 0){
					lvExp1 = gGameRuleFunc.GetSkillLvNeedExp(bylvV);
					lvExp2 = gGameRuleFunc.GetSkillLvNeedExp((byte)(bylvV + 1));
					
					statusPro = ((float)Player.Npc[m_byNowHumIdx].Skills[k_pos].Exp - (float)lvExp1) / (lvExp2 - lvExp1);
					statusPro *= 100;
					if(statusPro > 100){
						statusPro = 100;
					}
					
					
					if(tSkill.LvLimit == Player.Npc[m_byNowHumIdx].Skills[k_pos].Lv){
						isLimmitLv = true;
					}
				}
				
				if(Lab_CmmonSkLv != null){
					Lab_CmmonSkLv.text = bylvV.ToString();
				}
			}
			
			// Below the limit a full 100 is shown as 99, so only a capped skill looks complete.
			// Zero is written as "0.00" because the "##.##" format turns 0 into an empty string;
			// 75.5 prints as "75.5".
			if(!isLimmitLv){
				if(statusPro == 100){
					statusPro = 99;
				}
				if(statusPro == 0){
					ProV ="0.00";
				}else{
					ProV = statusPro.ToString("##.##");
				}
				
				if(Lab_CmmonSkProficient != null){
					Lab_CmmonSkProficient.text = ProV + "%";
				}
			}else{
				if(Lab_CmmonSkProficient != null){
					Lab_CmmonSkProficient.text = "达上限";
				}
			}
			ProV = string.Empty;
			// Fight way 1 or 2 is split by AtkKind, with 3 giving the ranged text; fight way 13
			// has its own text; every other value takes the last text.
			switch(tSkill.FightWay){
			case 1:
			case 2:
			if(tSkill.AtkKind == 3){
				ProV = "远距攻击";
			}
			else{
				ProV = "近战攻击";
			}
			break;
			case 13:
			ProV = "生活技能";
			break;
			default:
			ProV = "辅助特技";
			break;
			}
			if(Lab_CmmonSkType != null){
				Lab_CmmonSkType.text = ProV;
			}
			
			// WeaponKind entries 1 to 5 follow the weapon order of SetWeaponSprShow: 1 shows the
			// icon, 0 hides it, and any other value leaves it as it was.
			CH_TMotionInfo_RunTime motion_RT = DataMgrs.MotionData.FindOneData(wKey);
			if(motion_RT.WeaponKind != null){
				for(int i = 1;i <= 5;i++){
					if(motion_RT.WeaponKind[i] == 1){
						SetWeaponSprShow(i,true);
					}else if(motion_RT.WeaponKind[i] == 0){
						SetWeaponSprShow(i,false);
					}
				}
			}
			
			SetSKillID(E_HotKeyKind.HotKey_Skill,wKey);
		}

		/// <summary>
		/// Storing the id shows the set-hotkey button. While the auto-play selector is open, the
		/// skill is also passed to it, and this form closes when the selector accepts it.
		/// </summary>
		void SetSKillID(E_HotKeyKind eHotKeyKind,ushort wSkillID){
			HotSetId = wSkillID;
			if(UI_AutoPlayForm != null && UI_AutoPlayForm.GetFormVisible() && UI_AutoPlayForm.GetSelectFormVisible()){
				if(UI_AutoPlayForm.SetSelectFormSkillPic(E_IDKind.SKill,wSkillID)){
					Disappear();
				}
			}
		}

		void JudgeIfShowSetHot(){
			if(HotSetId == 0){
				g_Func.SetGOActive(Btn_SetHotKey,false);
			}else{
				g_Func.SetGOActive(Btn_SetHotKey,true);
			}
		}
		/// <summary>
		/// Indices 1 to 5 map to the sword, fist, scepter, bow and bullet icons found in
		/// OnCreateDo; other values are ignored.
		/// </summary>
		void SetWeaponSprShow(int i,bool bShow)
		{
			switch(i)
			{
			case 1:
				g_Func.SetGOActive(go_sprWeapon1,bShow);
				break;
			case 2:
				g_Func.SetGOActive(go_sprWeapon2,bShow);
				break;
			case 3:
				g_Func.SetGOActive(go_sprWeapon3,bShow);
				break;
			case 4:
				g_Func.SetGOActive(go_sprWeapon4,bShow);
				break;
			case 5:
				g_Func.SetGOActive(go_sprWeapon5,bShow);
				break;
			}
		}

		/// <summary>
		/// Index 0 hides all six highlights, 1 to 6 hides one, and any other value hides none; the
		/// current selection is reset to 0 in every case.
		/// </summary>
		void ResetHotGridInfo(int index = 0)
		{
			if(index == 0){
				for(int i = 1;i <= 6;i++){
					g_Func.SetGOActive(SelectedSprits[i],false);
				}
			}else if(index > 0 && index <= 6){
				g_Func.SetGOActive(SelectedSprits[index],false);
			}
			m_byCurSelectHotGrid = 0;
		}

		/// <summary>
		/// Switches back to the player and rebuilds the name and current tab.
		/// </summary>
		public void ResetToPlayerState()
		{
			NowHumIdx = 0;
			UpdateUIShowingInfo();
		}

		/// <summary>
		/// Rebuilds the current tab for whichever character m_byNowHumIdx now names.
		/// </summary>
		public void UpdateUIShowingInfo()
		{
			SetCurrentRoleName();
			ChangeTabs(go_CurrTab);
		}

		/// <summary>
		/// The clicked tree cell's index is parsed from its name. SkillTreeData entries 1 to 5 for
		/// that cell are requirement values labelled STR, CON, INT, WIS and AGI, joined with
		/// commas; values 0, 5, 0, 3, 0 give "CON 5 , WIS 3 ". With no values a fixed fallback text
		/// is shown. The name and description come from the skill in entry 0 when it is not 0.
		/// </summary>
		void ShowSkillInfo(GameObject gogo){
			if(!m_oShow){return;}
			string goName = gogo.name;
			 COneSkillData tSkill;
			string sTmp = string.Empty;
			bool bHad = false;
			byte ElmV;
			
			 ushort sKeyzx;
			ushort sKeyzxx;
			if(Player.Element == 0)
			{
				return;
			}
			int indxx;
			bool bPars = int.TryParse(goName,out indxx);
			if(bPars == false){
				if(WL.IsDebug)
				{
					WL.DebugLog.AddLog("無效索引值");
				}
				return;
			}
			
			ElmV = Player.Element;
			for(int i = 1;i <= 5;i++){
				sKeyzx = gSkillConst.SkillTreeData[ElmV,indxx-1,i];
				
				if(sKeyzx !=0){
					switch(i){
					case 1:
						sTmp += "STR " + sKeyzx + " ";
						bHad = true;
						break;
					case 2:
						if(bHad){
							sTmp += ", ";
						}
						sTmp += "CON " + sKeyzx + " ";
						bHad = true;
						break;
					case 3:
						if(bHad){
							sTmp += ", ";
						}
						sTmp += "INT " + sKeyzx + " ";
						bHad = true;
						break;
					case 4:
						if(bHad){
							sTmp += ", ";
						}
						sTmp += "WIS " + sKeyzx + " ";
						bHad = true;
						break;
					case 5:
						if(bHad){
							sTmp += ", ";
						}
						sTmp += "AGI " + sKeyzx + " ";
						bHad = true;
						break;
						
					}
					
				}
			}
			
			
			if(Lab_NeedPoint != null){
				if(string.IsNullOrEmpty(sTmp)){
					sTmp = "無";
				}
				Lab_NeedPoint.text = sTmp;
			}
			
			sKeyzxx = gSkillConst.SkillTreeData[ElmV,indxx-1,0];
			
			
			if(sKeyzxx != 0){
				tSkill = DataMgrs.SkillData.FindOne(sKeyzxx);
				if(Lab_SkillName != null){
					Lab_SkillName.text = tSkill.Name.ToString();
				}
				if(Lab_SkillExpl != null){
					Lab_SkillExpl.text = tSkill.Desc.ToString();
				}
			}
		}
	}
}
