/*
 * Queues dialog and prompt messages and shows them one at a time in a single NGUI panel, with an
 * optional speaker face and name, up to five buttons and up to six selection lines. The showMsg
 * overloads stage the speaker in FTempShowInfo, wrap the text and callbacks in a TRe_MsgAppearInfo
 * appended to FAllMsgList, and call Appear. Only the head of the list is drawn: DoSetToLastMsgShow
 * copies its text, face and callbacks into the form's fields. Each click handler invokes and
 * clears its callback, then DoCloseCurrent pops the head and either draws the next message or
 * hides the form. Timed messages are also popped from Update when their time runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static WL;
using Game.Logic;
using Game.Download;
using Game.Type;
using Game.Type.Role;
using Game.Utility;

namespace Game.Show.UI {
	public class TSe_TalkMsgFormPlus : CBaseForm {
		/// <summary>
		/// Form position used instead of C_DefaultPos while the head message has selections.
		/// </summary>
		private static readonly Vector3 C_V3ShowSelection = new Vector3(0, 60, 0);
		/// <summary>
		/// Static, so it is shared by every instance; filled from the background sprite's border
		/// and left at zero when that sprite has no border.
		/// </summary>
		protected static RBorder S_BgPicClip = RBorder.zero;

		protected const int C_Default_FntSize = 24;

		/// <summary>
		/// Vertical space added to the background per selection line. LinkAllObjs replaces the
		/// default 40 with the measured distance between the last two selection labels.
		/// </summary>
		protected int C_SelectionGapHeight = 40;

		/// <summary>
		/// Virtual so subclasses can change the layout defaults without touching the private
		/// backing fields below.
		/// </summary>
		protected virtual Vector3 C_DefaultPos { get { return mDftPos; } }
		protected virtual Vector2 C_DefaultSize { get { return mDftBgSize; } }
		protected virtual Vector2 C_DefaultLabelSize { get { return mDftLabSize; } }
		protected virtual Vector3 C_DefaultColliderSize { get { return mDftColliderSize; } }

		private Vector3 mDftPos = new Vector3(0.0f, -130f, 0.0f);
		private Vector2 mDftBgSize = new Vector2(800f, 150f);
		private Vector2 mDftLabSize = new Vector2(560f, 120f);
		/// <summary>
		/// DoUpdNewBtnAndSelection toggles the collider only while its size still equals this
		/// value.
		/// </summary>
		private Vector3 mDftColliderSize = new Vector3(1024f, 1024f, 20f);

		protected BoxCollider FCollider;
		/// <summary>
		/// Message queue; index 0 is the message on screen. Read it through FAllMsgList so that a
		/// subclass override is honoured.
		/// </summary>
		private List<TRe_MsgAppearInfo> m_tAllMsgList = new List<TRe_MsgAppearInfo>();
		/// <summary>
		/// The callbacks below belong to the current head message and are copied in
		/// DoUpdNewBtnAndSelection. Each handler invokes its callback at most once and then nulls
		/// it.
		/// </summary>
		protected System.Action FOnClickScreen;
		protected System.Action FOnClickOK;
		protected System.Action FOnClickOK2;
		protected System.Action FOnClickClose;
		protected System.Action FOnClickCancel;
		protected System.Action<int> FOnClickSelect;
		protected System.Action FClickPrePage;
		protected System.Action FClickNextPage;
		protected UIEventTrigger FTrigger;
		/// <summary>
		/// Speaker info staged by SetTalkingHuman and consumed by HandleAddMsg, which resets it
		/// after use, so a speaker applies only to the next queued message.
		/// </summary>
		protected TRe_MsgAppearInfo.RTalkHumInfo FTempShowInfo = new TRe_MsgAppearInfo.RTalkHumInfo();

		protected UISprite FBackground;
		protected UISpriteAnimation FIcon_ToNextAnim;
		protected UISprite FIcon_ToNext;
		protected UILabel FMainTxtLabel;

		protected UISprite FPlayerFace;
		protected UILabel FPlayerName;

		protected UISprite FNpcFace;
		protected UILabel FNPCName;

		protected UIButton FBtn_OK;
		protected UIButton FBtn_Close;
		protected UIButton FBtn_Cancel;
		protected UIButton FBtn_PrePage;
		protected UIButton FBtn_NextPage;
		protected UIPanel FSelectionPanel;
		/// <summary>
		/// Slot 0 is never bound; slots 1 to 6 hold the children "Selection 1" to "Selection 6",
		/// and selection i of a message goes into slot i + 1.
		/// </summary>
		protected UILabel[] FSelectionLabels = new UILabel[7];
		private const string C_SelectionObjNameHead = "Selection ";
		private const int C_MaxSelectionNum = 6;

		/// <summary>
		/// Atlas of the OK button's background, captured in LinkAllObjs. ResetBtn puts it back on
		/// every button at each display.
		/// </summary>
		protected UIAtlas m_Atlas;
		public TSe_TalkMsgFormPlus()
			: base() {
		}
		/// <summary>
		/// 复制所产生的图片，注意
		/// </summary>
		private List<GameObject> m_CloneAtlasList = new List<GameObject>();
		/// <summary>
		/// NPC whose face is being loaded. It is cleared once the face is applied, or kept until
		/// OnCompleteDownloadNpcFace runs when the atlas must be downloaded first.
		/// </summary>
		private Game.Type.Role.TBaseNpc FTempMapNpc;

		/// <summary>
		/// Copies the sprite's border into the static S_BgPicClip. It returns without change when
		/// the sprite, its atlas data or its border is missing.
		/// </summary>
		protected static void GetBorderSize(UISprite cBgSpr) {
			if (cBgSpr == null) {
				return;
			}

			UISpriteData spData = cBgSpr.GetAtlasSprite();
			if (spData == null) {
				return;
			}

			if (!spData.hasBorder) {
				return;
			}

			S_BgPicClip = new RBorder(spData.borderTop, spData.borderBottom, spData.borderLeft, spData.borderRight);
		}

		/// <summary>
		/// Returns (longest segment length, line count) for text split on "\n". iMaxLine starts at
		/// 1 and gains one for each pass in which the remaining text still holds a newline. A null
		/// or empty string returns (0, 1).
		/// </summary>
		protected static Vector2 GetStringMaxLineAndLen(string strOneMsg) {
			int iMaxLine = 1;
			int iMaxLen = 0;
			int iLoopCount = 0;
			string strTemp = strOneMsg;
			while (!string.IsNullOrEmpty(strTemp)) {
				++iLoopCount;
				// Caps the loop at 30 passes, so a text with more segments than that is measured
				// only in part.
				if (iLoopCount > 30) {//防止死循环误报
					break;
				}

				if (strTemp.IndexOf("\n") >= 0) {
					++iMaxLine;
				}

				string strCut = g_Func.CutStrBeforeKey(ref strTemp, "\n");
				if (strCut.Length > iMaxLen) {
					iMaxLen = strCut.Length;
				}
			}

			return new Vector2(iMaxLen, iMaxLine);
		}

		protected virtual List<TRe_MsgAppearInfo> FAllMsgList { get { return m_tAllMsgList; } }

		public override string MyObjName {
			get {
				return "se_TalkMsgFormPlus";
			}
		}
		/// <summary>
		/// Binds the child widgets only when the show object exists.
		/// </summary>
		public override void OnCreateDo() {
			if (!m_oShow) {
				return;
			}

			LinkAllObjs();
		}

		/// <summary>
		/// Puts back the default position and sizes, then draws the head of the queue if there is
		/// one.
		/// </summary>
		public override void OnShowStateChange() {
			DoObjsDefaultSet();
			DoSetToLastMsgShow();
		}

		/// <summary>
		/// Finds the child widgets by path, subscribes the click handlers, and hides every
		/// interactive element, so nothing is clickable until a message turns it on. Later methods
		/// dereference these fields without checks, so this must run before any message is drawn.
		/// </summary>
		protected virtual void LinkAllObjs() {
			if (!m_oShow) {
				return;
			}

			FCollider = FShowObj.GetComponent<BoxCollider>();
			if (FCollider) {
				FCollider.size = C_DefaultColliderSize;//initial value
				FCollider.enabled = false;
			}
			FBackground = g_Func.GetChildComponent<UISprite>(FShowObj, "Background");
			// Read only while the static border is still zero, so the first bordered background
			// found sets it for all instances.
			if (S_BgPicClip == RBorder.zero) {
				GetBorderSize(FBackground);
			}

			FIcon_ToNextAnim = g_Func.GetChildComponent<UISpriteAnimation>(FShowObj, "Icon_Nextone");
			FIcon_ToNext = g_Func.GetChildComponent<UISprite>(FShowObj, "Icon_Nextone");

			FMainTxtLabel = g_Func.GetChildComponent<UILabel>(FShowObj, "MsgText");
			if (FMainTxtLabel) {
				g_Func.SetGOActive(FMainTxtLabel.gameObject, true);
				FMainTxtLabel.text = string.Empty;
			}

			FPlayerFace = g_Func.GetChildComponent<UISprite>(FShowObj, "Face_Player");

			FPlayerName = g_Func.GetChildComponent<UILabel>(FShowObj, "Face_NpcName_Panel/Face_Name");
			if (FPlayerName != null) {
				FPlayerName.text = string.Empty;
			}

			FNpcFace = g_Func.GetChildComponent<UISprite>(FShowObj, "Face_Npc_Panel/Face_Npc");

			FNPCName = g_Func.GetChildComponent<UILabel>(FShowObj, "Face_NpcName_Panel/Face_NPCName");
			if (FNPCName != null) {
				FNPCName.text = string.Empty;
			}

			FBtn_OK = g_Func.GetChildComponent<UIButton>(FShowObj, "btn_ok_1");
			if (FBtn_OK) {
				FBtn_OK.onClick.Add(new EventDelegate(OnClickBtn_OK));
			}

			Transform OKButtonSprite = FBtn_OK.transform.Find ("Background");
			UISprite OKButtonSpriteSprite = OKButtonSprite.GetComponent<UISprite> ();
			m_Atlas = OKButtonSpriteSprite.atlas;



			// The child "btn_cancel_1" is bound to FBtn_Close and "Btn_Close_1" to FBtn_Cancel;
			// each handler follows the field it is attached to.
			FBtn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, "btn_cancel_1");
			if (FBtn_Close) {
				FBtn_Close.onClick.Add(new EventDelegate(OnClickBtn_Close));
			}
			FBtn_Cancel = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_Close_1");
			if (FBtn_Cancel) {
				FBtn_Cancel.onClick.Add(new EventDelegate(OnClickBtn_Cancel));
			}
			FBtn_PrePage = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_PrePage");
			if (FBtn_PrePage) {
				FBtn_PrePage.onClick.Add(new EventDelegate(OnClickBtn_PrePage));
			}
			FBtn_NextPage = g_Func.GetChildComponent<UIButton>(FShowObj, "Btn_NextPage");
			if (FBtn_NextPage) {
				FBtn_NextPage.onClick.Add(new EventDelegate(OnClickBtn_NextPage));
			}

			FSelectionPanel = g_Func.GetChildComponent<UIPanel>(FShowObj, "SelectionPanel");
			UIButton uiSelectBtn = null;
			if (FSelectionPanel != null) {
				// Loops 1 to 6 to match the child numbering. Each button's onClick is cleared and
				// then bound by method name to OnClickSelect_i, so renaming those methods silently
				// breaks the binding.
				for (int i = 1; i <= 6; ++i) {
					FSelectionLabels[i] = g_Func.GetChildComponent<UILabel>(FSelectionPanel.gameObject,
						C_SelectionObjNameHead + i.ToString());
					if (FSelectionLabels[i] != null) {
						uiSelectBtn = FSelectionLabels[i].gameObject.GetComponent<UIButton>();
						if (uiSelectBtn != null) {
							uiSelectBtn.onClick.Clear();
							uiSelectBtn.onClick.Add(new EventDelegate(this, "OnClickSelect_" + i.ToString()));
						}
					}
					g_Func.SetGOActive(FSelectionLabels[i].gameObject, false);

					// Measures the gap from the last two labels, e.g. "Selection 5" at y = -40 and
					// "Selection 6" at y = -85 give 45.
					if (i == 6 && FSelectionLabels[i].gameObject != null && FSelectionLabels[i - 1].gameObject != null) {
						C_SelectionGapHeight = (int)(Mathf.Abs(FSelectionLabels[i].transform.localPosition.y -
							FSelectionLabels[i - 1].transform.localPosition.y));
					}
				}
			}

			//Reset to initial State
			if (FIcon_ToNextAnim) {
				g_Func.SetGOActive(FIcon_ToNextAnim.gameObject, false);
			}
			if (FBtn_OK) {
				g_Func.SetGOActive(FBtn_OK.gameObject, false);
			}
			if (FBtn_Close) {
				g_Func.SetGOActive(FBtn_Close.gameObject, false);
			}
			if (FBtn_Cancel) {
				g_Func.SetGOActive(FBtn_Cancel.gameObject, false);
			}
			if (FSelectionPanel) {
				g_Func.SetGOActive(FSelectionPanel.gameObject, false);
			}
			if (FBtn_PrePage) {
				g_Func.SetGOActive(FBtn_PrePage.gameObject, false);
			}
			if (FBtn_NextPage) {
				g_Func.SetGOActive(FBtn_NextPage.gameObject, false);
			}

			// A click anywhere on the form goes to OnClickScreenToContinue. The list is cleared
			// first so repeated linking does not stack handlers.
			FTrigger = FShowObj.GetComponent<UIEventTrigger>();
			FTrigger.onClick.Clear();
			FTrigger.onClick.Add(new EventDelegate(OnClickScreenToContinue));
		}

		/// <summary>
		/// Sets the form position and the background and label sizes back to the layout defaults.
		/// </summary>
		protected virtual void DoObjsDefaultSet() {
			if (FShowObj == null) {
				return;
			} else {
				FShowObj.transform.localPosition = C_DefaultPos;
			}

			if (FBackground != null) {
				FBackground.width = (int)C_DefaultSize.x;
				FBackground.height = (int)C_DefaultSize.y;
			}
			FMainTxtLabel.width = (int)C_DefaultLabelSize.x;
			FMainTxtLabel.height = (int)C_DefaultLabelSize.y;
		}

		/// <summary>
		/// Draws the head message in this order: text, sound extra, face, then callbacks and
		/// buttons. The next-page arrow shows only when no button or selection waits for a click,
		/// and ResetBtn runs last.
		/// </summary>
		private void DoSetToLastMsgShow() {
			if (FAllMsgList.Count <= 0) {
				return;
			}

			if (FMainTxtLabel) {
				FMainTxtLabel.text = FAllMsgList[0].MsgStr;
				FMainTxtLabel.alignment = NGUIText.Alignment.Automatic;
				FMainTxtLabel.alignment = NGUIText.Alignment.Center;
			}

			//change face pic
			DoPlaySEB(FAllMsgList[0].Extra);
			DoChangeToNewTalkingFace(FAllMsgList[0].FHumInfo);
			bool bNeedShowNext = !DoUpdNewBtnAndSelection(FAllMsgList[0]);
			if (FIcon_ToNextAnim) {
				g_Func.SetGOActive(FIcon_ToNextAnim.gameObject, bNeedShowNext);
			}

			// Runs after DoUpdNewBtnAndSelection, so its positions win. For example, OK is first
			// moved to x = -100 there, and then to x = -(width + 20) here when there is no OK2
			// callback.
			ResetBtn();
		}

		/// <summary>
		/// Gives every button the atlas m_Atlas and its strBtn* sprite names, with suffixes 01, 02
		/// and 03 for normal, hover and pressed, then lays them out. OK goes left at -(width + 20),
		/// Close centred at 0 and Cancel right at width + 20; the page buttons sit at ±(width +
		/// 40). Next reuses the page sprite, mirrored by a negative x scale.
		/// </summary>
		private void ResetBtn() {
			if (!m_oShow) {
				return;
			}
			UISprite back = g_Func.GetChildComponent<UISprite> (m_oShow, "Background");

			Transform OKButtonSprite = FBtn_OK.transform.Find ("Background");
			UISprite OKButtonSpriteSprite = OKButtonSprite.GetComponent<UISprite> ();
			OKButtonSpriteSprite.atlas = m_Atlas;
			FBtn_OK.normalSprite = strBtnOk + "-01";
			FBtn_OK.hoverSprite = strBtnOk + "-02";
			FBtn_OK.pressedSprite = strBtnOk + "-03";
			OKButtonSpriteSprite.MakePixelPerfect ();
			//UpDateOkBtn
			if(FOnClickOK2 == null ) {
				FBtn_OK.transform.localPosition = new Vector3 (-(OKButtonSpriteSprite.width + 20), FBtn_OK.transform.localPosition.y);
			} else {
				float bgbaseY = OKButtonSpriteSprite.transform.localPosition.y;
				if (back) {
					bgbaseY = back.transform.localPosition.y - back.height / 2;
				}
				FBtn_OK.transform.localPosition = new Vector3 (FBtn_OK.transform.localPosition.x, bgbaseY, FBtn_OK.transform.localPosition.z);
			}
				

			Transform CloseButtonSprite = FBtn_Close.transform.Find ("Background");
			UISprite CloseButtonSpriteSprite = CloseButtonSprite.GetComponent<UISprite> ();
			CloseButtonSpriteSprite.atlas = m_Atlas;
			FBtn_Close.normalSprite = strBtnClose + "-01";
			FBtn_Close.hoverSprite = strBtnClose + "-02";
			FBtn_Close.pressedSprite = strBtnClose + "-03";
			CloseButtonSpriteSprite.MakePixelPerfect ();
			FBtn_Close.transform.localPosition = new Vector3 ( 0, FBtn_Close.transform.localPosition.y);

			Transform CancelButtonSprite = FBtn_Cancel.transform.Find ("Background");
			UISprite CancelButtonSpriteSprite = CancelButtonSprite.GetComponent<UISprite> ();
			CancelButtonSpriteSprite.atlas = m_Atlas;
			FBtn_Cancel.normalSprite = strBtnCancel + "-01";
			FBtn_Cancel.hoverSprite = strBtnCancel + "-02";
			FBtn_Cancel.pressedSprite = strBtnCancel + "-03";
			CancelButtonSpriteSprite.MakePixelPerfect ();
			FBtn_Cancel.transform.localPosition = new Vector3 (CancelButtonSpriteSprite.width + 20, FBtn_Cancel.transform.localPosition.y);

			Transform PrePageButtonSprite = FBtn_PrePage.transform.Find ("Background");
			UISprite PrePageButtonSpriteSprite = PrePageButtonSprite.GetComponent<UISprite> ();
			PrePageButtonSpriteSprite.atlas = m_Atlas;
			FBtn_PrePage.normalSprite = strBtnPrePage + "_01";
			FBtn_PrePage.hoverSprite = strBtnPrePage + "_02";
			FBtn_PrePage.pressedSprite = strBtnPrePage + "_03";
			PrePageButtonSpriteSprite.MakePixelPerfect ();
			FBtn_PrePage.transform.localPosition = new Vector3 (-(PrePageButtonSpriteSprite.width + 40), FBtn_PrePage.transform.localPosition.y);

			Transform nextPageButtonSprite = FBtn_NextPage.transform.Find ("Background");
			UISprite nextPageButtonSpriteSprite = nextPageButtonSprite.GetComponent<UISprite> ();
			nextPageButtonSpriteSprite.atlas = m_Atlas;
			FBtn_NextPage.normalSprite = strBtnPrePage + "_01";
			FBtn_NextPage.hoverSprite = strBtnPrePage + "_02";
			FBtn_NextPage.pressedSprite = strBtnPrePage + "_03";
			nextPageButtonSpriteSprite.MakePixelPerfect ();
			FBtn_NextPage.transform.localPosition = new Vector3 (nextPageButtonSpriteSprite.width + 40, FBtn_NextPage.transform.localPosition.y);
			FBtn_NextPage.transform.localScale = new Vector3 (-1.0f, FBtn_NextPage.transform.localScale.y, FBtn_NextPage.transform.localScale.z);
		}

		/// <summary>
		/// Pops the head and clears faces, buttons and selections. The form hides only when it is
		/// visible and the queue is empty; otherwise the next head is drawn, and DoSetToLastMsgShow
		/// returns at once if the queue is empty.
		/// </summary>
		private void DoCloseCurrent() {
			if (FAllMsgList.Count > 0) {
				FAllMsgList.RemoveAt(0);
				ClearFaces();
				ClearBtns();
				ClearSelection();
			}

			if (Visible && FAllMsgList.Count <= 0) {
				Disappear();
			} else {
				DoSetToLastMsgShow();
			}
		}

		/// <summary>
		/// Acts only when the head message registered a screen callback. The callback runs before
		/// the head is popped, so any message it queues lands behind the current one.
		/// </summary>
		public void OnClickScreenToContinue() {
			if (FOnClickScreen != null) {
				FOnClickScreen();
				FOnClickScreen = null;

				DoCloseCurrent();
			}
		}

		/// <summary>
		/// Runs both the OK and OK2 callbacks when both are set, and closes the current message
		/// even when neither is set.
		/// </summary>
		void OnClickBtn_OK() {
			if (FOnClickOK != null) {
				FOnClickOK();
				FOnClickOK = null;
			}
			if (FOnClickOK2 != null) {
				FOnClickOK2();
				FOnClickOK2 = null;
			}
			DoCloseCurrent();
		}

		public void OnClickBtn_Close() {
			if (FOnClickClose != null) {
				FOnClickClose();
				FOnClickClose = null;
			}

			DoCloseCurrent();
		}

		public void OnClickBtn_Cancel() {
			if (FOnClickCancel != null) {
				FOnClickCancel();
				FOnClickCancel = null;
			}

			DoCloseCurrent();
		}
		/// <summary>
		/// The page buttons also pop the current message after their callback; no page state is
		/// kept here.
		/// </summary>
		public void OnClickBtn_PrePage() {
			if (FClickPrePage != null) {
				FClickPrePage();
				FClickPrePage = null;
			}

			DoCloseCurrent();
		}
		public void OnClickBtn_NextPage() {
			if (FClickNextPage != null) {
				FClickNextPage();
				FClickNextPage = null;
			}

			DoCloseCurrent();
		}

		/// <summary>
		/// Bound by name in LinkAllObjs. Each maps the 1-based child number to the 0-based index
		/// given to FOnClickSelect, e.g. "Selection 3" passes 2.
		/// </summary>
		void OnClickSelect_1() {
			OnClickSelection(0);
		}
		void OnClickSelect_2() {
			OnClickSelection(1);
		}
		void OnClickSelect_3() {
			OnClickSelection(2);
		}
		void OnClickSelect_4() {
			OnClickSelection(3);
		}
		void OnClickSelect_5() {
			OnClickSelection(4);
		}
		void OnClickSelect_6() {
			OnClickSelection(5);
		}

		/// <summary>
		/// The selection callback is nulled after one use, then the current message closes.
		/// </summary>
		private void OnClickSelection(int iTag) {
			if (FOnClickSelect != null) {
				FOnClickSelect(iTag);
				FOnClickSelect = null;
			}

			DoCloseCurrent();
		}

		/// <summary>
		/// Drops every queued message, clears the face, button and selection widgets, and destroys
		/// the cloned head atlases collected in m_CloneAtlasList.
		/// </summary>
		public override void Disappear() {
			base.Disappear();

			if (FAllMsgList.Count > 0) {
				FAllMsgList.Clear();
			}

			ClearFaces();
			ClearBtns();
			ClearSelection();

			g_Func.DoDestoryDictObj(m_CloneAtlasList);
		}

		/// <summary>
		/// Detaches the NPC face atlas and destroys any UISpriteAnimation on that sprite. The
		/// player face keeps its atlas, which lets DoChangeToNewTalkingFace skip reassigning it for
		/// the same head.
		/// </summary>
		private void ClearFaces() {
			if (FNpcFace != null) {
				FNpcFace.atlas = null;
				UISpriteAnimation uiSpriteAnimationTemp =
					FNpcFace.gameObject.GetComponent<UISpriteAnimation>();
				if (uiSpriteAnimationTemp != null) {
					g_Func.DestroyAndGC(uiSpriteAnimationTemp);
				}
				g_Func.SetGOActive(FNpcFace.gameObject, false);
			}
			if (FNPCName != null) {
				FNPCName.text = string.Empty;
				g_Func.SetGOActive(FNPCName.gameObject, false);
			}

			if (FPlayerFace != null) {
				g_Func.SetGOActive(FPlayerFace.gameObject, false);
			}
			if (FPlayerName != null) {
				g_Func.SetGOActive(FPlayerName.gameObject, false);
			}
		}

		/// <summary>
		/// Nulls the button callbacks and hides the buttons. FOnClickSelect is cleared in
		/// ClearSelection, and FOnClickScreen is overwritten when the next message is drawn.
		/// </summary>
		private void ClearBtns() {
			FOnClickOK = null;
			FOnClickOK2 = null;
			FOnClickCancel = null;
			FOnClickClose = null;
			FClickPrePage = null;
			FClickNextPage = null;

			if (FBtn_OK) {
				g_Func.SetGOActive(FBtn_OK.gameObject, false);
			}
			if (FBtn_Cancel) {
				g_Func.SetGOActive(FBtn_Cancel.gameObject, false);
			}
			if (FBtn_Close) {
				g_Func.SetGOActive(FBtn_Close.gameObject, false);
			}
			if (FBtn_PrePage) {
				g_Func.SetGOActive(FBtn_PrePage.gameObject, false);
			}
			if (FBtn_NextPage) {
				g_Func.SetGOActive(FBtn_NextPage.gameObject, false);
			}
		}

		/// <summary>
		/// Loops over all slots, including the unused slot 0.
		/// </summary>
		private void ClearSelection() {
			for (int i = 0; i < FSelectionLabels.Length; ++i) {
				if (FSelectionLabels[i]) {
					FSelectionLabels[i].text = string.Empty;
					g_Func.SetGOActive(FSelectionLabels[i].gameObject, false);
				}
			}
			if (FSelectionPanel) {
				g_Func.SetGOActive(FSelectionPanel.gameObject, false);
			}
			FOnClickSelect = null;
		}

		/// <summary>
		/// Gots the face atlas.
		/// </summary>
		private void OnGotFaceAtlas() {
			FNpcFace.spriteName = "00-1";
			FNpcFace.MakePixelPerfect();
		}

		/// <summary>
		/// Download callback: takes the atlas for the staged NPC from AtlasManager. It returns
		/// false when the face sprite or the staged NPC is gone, otherwise whether an atlas was
		/// found.
		/// </summary>
		private bool OnCompleteDownloadNpcFace(COneDownloadRec cDown) {
			if ((FNpcFace == null) || (FTempMapNpc == null)) {
				return false;

			}
			FNpcFace.atlas = WL.GameManager.AtlasManager.GetAtlas_NpcFace(FTempMapNpc.HeadPicNum, FTempMapNpc.ColorTable);
			OnGotFaceAtlas();

			FTempMapNpc = null;
			return FNpcFace.atlas != null;
		}

		/// <summary>
		/// There are three paths. When a face picture is wanted and HeadPicNum &gt; 0, a cached
		/// atlas is applied at once; a missing one is downloaded under "Atlas_Role_" plus the
		/// combined number-and-colour name, and applied in OnCompleteDownloadNpcFace. Otherwise the
		/// NPC's current body sprite is cloned onto the face.
		/// </summary>
		private void DoGetNpcFace(bool bFacePic) {
			ushort iFacePicNum = FTempMapNpc.HeadPicNum;
			if (bFacePic && iFacePicNum > 0) {
				FNpcFace.atlas = WL.GameManager.AtlasManager.GetAtlas_NpcFace(iFacePicNum, FTempMapNpc.ColorTable);
				if (!FNpcFace.atlas) {//download
					string strAtlasName = string.Empty;
					gGameRuleFunc.CombineNumAndColorToFileName(iFacePicNum, FTempMapNpc.ColorTable, out strAtlasName);

					strAtlasName = "Atlas_Role_" + strAtlasName;

					UIHandle.RegisterDownloadDo(strAtlasName, OnCompleteDownloadNpcFace);
					WL.CallDownload(strAtlasName, "Role/", 6);
				} else {
					FTempMapNpc = null;
					OnGotFaceAtlas();
				}
			} else {
				if (FTempMapNpc.CurrentShowObj != null) {
					FTempMapNpc.CurrentShowObj.CloneBodySpriteTo(ref FNpcFace);
				}
				FTempMapNpc = null;
			}


			if (FNpcFace) {
				FNpcFace.MakePixelPerfect();
			}
		}

		/// <summary>
		/// The NPC branch needs FNpcFace and shows the name only when it is non-null. The player
		/// branch reassigns the head atlas only when it differs, recolours it with the player's
		/// palette, and records any returned clone for destruction in Disappear. Other source types
		/// draw nothing.
		/// </summary>
		private void DoChangeToNewTalkingFace(TRe_MsgAppearInfo.RTalkHumInfo rInfo) {
			if (rInfo.oHumSrc == null) {
				return;
			}

			if (rInfo.oHumSrc is TBaseNpc && FNpcFace != null) {
				FTempMapNpc = rInfo.oHumSrc as TBaseNpc;
				if (FNPCName != null && FTempMapNpc != null && FTempMapNpc.Name != null) {
					FNPCName.text = FTempMapNpc.Name;
					g_Func.SetGOActive(FNPCName.gameObject, true);
				}
				DoGetNpcFace(rInfo.bIsShowFace);

				g_Func.SetGOActive(FNpcFace.gameObject, true);
			} else if (rInfo.oHumSrc is CBasePlayer) {
				if (FPlayerFace != null) {
					CBasePlayer p;
					if (rInfo.oHumSrc != null) {
						p = rInfo.oHumSrc as CBasePlayer;
					} else {
						p = WL.InGamePlayer;
					}

					UIAtlas tempAtlas=CRoleAction.GetHeadPic(p.Sex,p.HeadStyle);
					if(FPlayerFace.atlas!=tempAtlas){
						FPlayerFace.atlas = tempAtlas;
						UIAtlas useCloneAtlas = gGameRuleFunc.SetShowInfoHeadPic(FPlayerFace,
								p.PlayerPallet, true);
						if (useCloneAtlas != null) {
							m_CloneAtlasList.Add(useCloneAtlas.gameObject);
						}
					}

					g_Func.SetGOActive(FPlayerFace.gameObject, true);

					if (FPlayerName != null) {
						FPlayerName.text = p.Name;
						g_Func.SetGOActive(FPlayerName.gameObject, true);
					}
				} else {
					if (FPlayerName != null) {
						g_Func.SetGOActive(FPlayerName.gameObject, false);
					}
				}
			}
		}

		/// <summary>
		/// Copies the head's callbacks and enables each button whose callback is set. It then fills
		/// the selection labels and sizes the background: default height without selections,
		/// default + n * gap with n selections, e.g. 150 + 3 * 40 = 270. Returns true when any
		/// button or the selection panel is active.
		/// </summary>
		private bool DoUpdNewBtnAndSelection(TRe_MsgAppearInfo tCurrent) {
			FOnClickScreen = tCurrent.FClickScreen;
			FOnClickOK = tCurrent.FClickOK;
			FOnClickOK2 = tCurrent.FClickOK2;
			FOnClickCancel = tCurrent.FClickCancel;
			FOnClickClose = tCurrent.FClickClose;
			FOnClickSelect = tCurrent.FClickSelection;
			FClickPrePage = tCurrent.FClickPrePage;
			FClickNextPage = tCurrent.FClickNextPage;

			// The collider catches screen clicks only while a screen callback exists.
			if (FCollider != null && FCollider.size == C_DefaultColliderSize) {
				FCollider.enabled = FOnClickScreen != null;
			}
			if (FOnClickOK != null && FBtn_OK != null) {
				g_Func.SetGOActive(FBtn_OK.gameObject, true);
				FBtn_OK.transform.localPosition = new Vector3(-100, FBtn_OK.transform.localPosition.y,
					FBtn_OK.transform.localPosition.z);
			}
			if (FOnClickOK2 != null && FBtn_OK != null) {
				g_Func.SetGOActive(FBtn_OK.gameObject, true);
				FBtn_OK.transform.localPosition = new Vector3(0, FBtn_OK.transform.localPosition.y,
					FBtn_OK.transform.localPosition.z);
			}
			if (FOnClickCancel != null && FBtn_Cancel != null) {
				g_Func.SetGOActive(FBtn_Cancel.gameObject, true);
			}
			if (FOnClickClose != null && FBtn_Close != null) {
				g_Func.SetGOActive(FBtn_Close.gameObject, true);
			}
			if (FClickPrePage != null && FBtn_PrePage != null) {
				g_Func.SetGOActive(FBtn_PrePage.gameObject, true);
			}
			if (FClickNextPage != null && FBtn_NextPage != null) {
				g_Func.SetGOActive(FBtn_NextPage.gameObject, true);
			}

			int iSelectionCount = 0;
			if (tCurrent.FSelectionList != null) {
				iSelectionCount = tCurrent.FSelectionList.Count;
				if (iSelectionCount > 0) {
					rMsgExtraOut tOut = new rMsgExtraOut();
					for (int i = 0; i < iSelectionCount; ++i) {
						// Offset by one because slot 0 is unused; the text first goes through
						// GetTransSymbolMsg.
						if (FSelectionLabels[i + 1]) {
							FSelectionLabels[i + 1].text =
								gGameRuleFunc.GetTransSymbolMsg(tCurrent.FSelectionList[i], out tOut);
							g_Func.SetGOActive(FSelectionLabels[i + 1].gameObject, true);
							FSelectionLabels[i + 1].UpdateNGUIText();
						}
					}

					if (FSelectionPanel) {
						g_Func.SetGOActive(FSelectionPanel.gameObject, true);
					}
				}
			}

			if (iSelectionCount <= 0) {
				FShowObj.transform.localPosition = C_DefaultPos;
				FBackground.height = (int)C_DefaultSize.y;
			} else {
				FShowObj.transform.localPosition = C_V3ShowSelection;
				FBackground.height = (int)C_DefaultSize.y + iSelectionCount * C_SelectionGapHeight;

				// Forced on while selections are shown, whatever the screen callback.
				FCollider.enabled = true;
			}




			// The buttons and the panel were hidden by ClearBtns and ClearSelection before this
			// message, so these flags reflect only the current message.
			bool bIsWaitClick = FBtn_OK.gameObject.activeSelf || FBtn_Cancel.gameObject.activeSelf || FBtn_Close.gameObject.activeSelf
				|| FBtn_PrePage.gameObject.activeSelf || FBtn_NextPage.gameObject.activeSelf
				|| FSelectionPanel.gameObject.activeSelf;
			if (bIsWaitClick) {
				DoUpdSeleAffectShowSet();
			}
			return bIsWaitClick;
		}

		/// <summary>
		/// Makes room below the content for the buttons. The margin is floor(Close height * 2 / 3)
		/// in integer arithmetic, e.g. height 48 gives 32. With selections, Close and the page
		/// buttons go to the background's lower edge, the background grows by the button height
		/// plus the margin, and the form is shifted up. Without selections, only the margin is
		/// added.
		/// </summary>
		private void DoUpdSeleAffectShowSet() {
			Transform CloseButtonSprite = FBtn_Close.transform.Find ("Background");
			UISprite CloseButtonSpriteSprite = CloseButtonSprite.GetComponent<UISprite> ();
			int iDownToBgAddValue = Mathf.FloorToInt(CloseButtonSpriteSprite.height * 2 / 3);

			if (FSelectionPanel != null && FSelectionPanel.gameObject.activeSelf) {
				FBtn_Close.transform.localPosition = new Vector3(0,
					FBackground.transform.localPosition.y - FBackground.height);
				if (FBtn_PrePage) {
					FBtn_PrePage.transform.localPosition = new Vector3(FBtn_PrePage.transform.localPosition.x,
						FBtn_Close.transform.localPosition.y);
				}
				if (FBtn_NextPage) {
					FBtn_NextPage.transform.localPosition = new Vector3(FBtn_PrePage.transform.localPosition.x,
						FBtn_Close.transform.localPosition.y);
				}
				FBackground.height += CloseButtonSpriteSprite.height + iDownToBgAddValue;

				// Sets y to -bgY + height / 2, e.g. bgY = 0 and height 400 put the form at y =
				// 200.
				m_oShow.transform.localPosition = new Vector3(0,
					-FBackground.transform.localPosition.y + FBackground.height / 2);
			} else {
				m_oShow.transform.localPosition = Vector3.zero;

				FBackground.height += iDownToBgAddValue;
			}
		}

		/// <summary>
		/// Builds a message from the text, the staged speaker and the appear time, appends it, and
		/// resets the staging. An exception is logged and null is returned.
		/// </summary>
		protected TRe_MsgAppearInfo HandleAddMsg(string strMsg, float fAppearTime = -1.0f) {
			TRe_MsgAppearInfo tInfo = null;
			try {
				tInfo = new TRe_MsgAppearInfo(strMsg, FTempShowInfo, fAppearTime);
				FAllMsgList.Add(tInfo);
				FTempShowInfo.Reset();
			} catch (System.Exception Ex) {
				DebugLog.AddErrLog((object)this, Ex);
			}
			return tInfo;
		}

		/// <summary>
		/// 寻找重复，避免特殊时候占用队列
		/// </summary>
		/// <param name="strMsg"></param>
		/// <returns></returns>
		private bool FindRepeat(string strMsg) {
			if (FAllMsgList.Count <= 0) {
				return false;
			}

			for (int i = 0; i < FAllMsgList.Count; ++i) {
				if (string.Equals(FAllMsgList[i].MsgStr, strMsg)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stages the speaker for the next HandleAddMsg and moves the NPC face to a fixed spot;
		/// SetFNpcFacePos can override that spot afterwards.
		/// </summary>
		public void SetTalkingHuman(object oSrc, bool bShowFacePic) {
			FTempShowInfo.oHumSrc = oSrc;
			FTempShowInfo.bIsShowFace = bShowFacePic;
			//设置网络列表中NPC头像的位置
			if(FNpcFace){
				FNpcFace.transform.localPosition = new Vector3(335.0f,0.0f);

			}
		}

		public void SetFNpcFacePos(Vector3 pos)
		{
			//设置网络列表中NPC头像的位置
			if(FNpcFace){
				FNpcFace.transform.localPosition = pos;
			}
		}

		/// <summary>
		/// Message with a speaker, closed by a screen click; it skips the repeat check.
		/// </summary>
		public void showMsg(System.Action ClickScreenDo, string strMsg, object oSrc, bool bShowFacePic) {
			SetTalkingHuman(oSrc, bShowFacePic);

			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.FClickScreen = ClickScreenDo;

			Appear();
		}

		/// <summary>
		/// Single-button (OK2) prompt; with bNoRepeat it is dropped when the same text is already
		/// queued.
		/// </summary>
		public void showMsg(System.Action FOKDo2, string strMsg, bool bNoRepeat = true) {
			if (bNoRepeat && FindRepeat(strMsg)) {
				return;
			}
			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.SetClickBtnFuncs2(FOKDo2);

			Appear();
		}

		public void showMsg(System.Action FOKDo, System.Action FCancelDo, string strMsg, bool bNoRepeat = true) {
			if (bNoRepeat && FindRepeat(strMsg)) {
				return;
			}

			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.SetClickBtnFuncs(FOKDo, FCancelDo, null);

			Appear();
		}

		public void showMsg(System.Action FOKDo, System.Action FCancelDo, System.Action FCloseDo, string strMsg, bool bNoRepeat = true) {
			if (bNoRepeat && FindRepeat(strMsg)) {
				return;
			}

			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.SetClickBtnFuncs(FOKDo, FCancelDo, FCloseDo);

			Appear();
		}

		/// <summary>
		/// The selection overloads never check for repeats.
		/// </summary>
		public void showMsg(System.Action<int> FSelectDo, System.Action FCloseDo, string strMsg, List<string> SelectMsgList) {
			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.SetSelection(SelectMsgList, FSelectDo, FCloseDo, null, null);

			Appear();
		}

		public void showMsg(System.Action<int> FSelectDo, System.Action FPrePage, System.Action FCloseDo, System.Action FNextPage, string strMsg, List<string> SelectMsgList) {
			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg);
			tInfo.SetSelection(SelectMsgList, FSelectDo, FCloseDo, FPrePage, FNextPage);

			Appear();
		}

		/// <summary>
		/// Timed message without callbacks, popped by UpdateTimeMsg when its time reaches zero.
		/// </summary>
		public void showMsg(string strMsg, float fAppearTime, object oSrc, bool bShowFacePic) {
			SetTalkingHuman(oSrc, bShowFacePic);
			TRe_MsgAppearInfo tInfo = HandleAddMsg(strMsg, fAppearTime);

			Appear();
		}

		/// <summary>
		/// An empty name leaves that button unchanged, and a null atlas keeps the current one.
		/// ResetBtn overwrites these settings on the next draw, since it puts back m_Atlas and the
		/// strBtn* names.
		/// </summary>
		public void setBtnPic(UIAtlas uiAtlas,
			string strOK, string strCancel, string strClose) {

			Transform OKButtonSprite;
			UISprite OKButtonSpriteSprite;

			if (strOK != string.Empty) {
				
				OKButtonSprite = FBtn_OK.transform.Find ("Background");
				OKButtonSpriteSprite = OKButtonSprite.GetComponent<UISprite> ();
				if (uiAtlas != null) {
					OKButtonSpriteSprite.atlas = uiAtlas;
				}
				FBtn_OK.normalSprite = strOK + "-01";
				FBtn_OK.hoverSprite = strOK + "-02";
				FBtn_OK.pressedSprite = strOK + "-03";
				OKButtonSpriteSprite.MakePixelPerfect();
			}
			if (strClose != string.Empty) {
				OKButtonSprite = FBtn_Close.transform.Find ("Background");
				OKButtonSpriteSprite = OKButtonSprite.GetComponent<UISprite> ();
				if (uiAtlas != null) {
					OKButtonSpriteSprite.atlas = uiAtlas;
				}
				FBtn_Close.normalSprite = strClose + "-01";
				FBtn_Close.hoverSprite = strClose + "-02";
				FBtn_Close.pressedSprite = strClose + "-03";
				OKButtonSpriteSprite.MakePixelPerfect();
			}
			if (strCancel != string.Empty) {
				OKButtonSprite = FBtn_Cancel.transform.Find ("Background");
				OKButtonSpriteSprite = OKButtonSprite.GetComponent<UISprite> ();
				if (uiAtlas != null) {
					OKButtonSpriteSprite.atlas = uiAtlas;
				}
				FBtn_Cancel.normalSprite = strCancel + "-01";
				FBtn_Cancel.hoverSprite = strCancel + "-02";
				FBtn_Cancel.pressedSprite = strCancel + "-03";
				OKButtonSpriteSprite.MakePixelPerfect();
			}
		}

		/// <summary>
		/// Base sprite names used by ResetBtn, before the state suffixes are added.
		/// </summary>
		protected string strBtnOk = "btn_ok_1";
		protected string strBtnCancel = "Btn_Cancel_1";
		protected string strBtnClose = "btn_close_1";
		protected string strBtnPrePage = "btn_Page";
		

		#region 额外功能实现
		/// <summary>
		/// Plays only the PlaySEB extra kind and passes its Detail on.
		/// </summary>
		private void DoPlaySEB(rMsgExtraOut rOut) {
			if (rOut.Kind != E_MsgSyntaxExtraKind.PlaySEB) {
				return;
			}

			WL.PlaySEB(rOut.Detail);
		}
		#endregion

		/// <summary>
		/// Sends an INFO / INFO_HEART command with an empty payload; does nothing without a game
		/// manager or a connection.
		/// </summary>
		public void GetNews() {
			if ((WL.GameManager != null) && (WL.GameManager.FConnect != null)) {
				WL.GameManager.FConnect.SedMessage((byte)cmd_info.INFO, (byte)info.INFO_HEART, string.Empty);
			}
		}
		/// <summary>
		/// Empties the queue and hides the form.
		/// </summary>
		public void ChangeSceneDo() {
			Disappear();
		}

		#region Unity Event
		/// <summary>
		/// Drives the timer for timed messages every frame.
		/// </summary>
		void Update() {
			UpdateTimeMsg();
		}
		#endregion
		/// <summary>
		/// Only the head is timed, so a non-timer head holds back any timed messages behind it. The
		/// head is popped only when DecAppearTime returns exactly 0.0f.
		/// </summary>
		public void UpdateTimeMsg() {
			if (FAllMsgList.Count == 0) {
				return;
			}

			if (FAllMsgList[0].IsTimerMsg == false) {
				return;
			}

			if (FAllMsgList[0].DecAppearTime(Time.deltaTime) == 0.0f) {
				DoCloseCurrent();
			}
		}
	}//end c
}//end namespace
