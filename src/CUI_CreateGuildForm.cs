/*
 * Guild-name entry form. OnCreateDo finds the name label and three buttons under m_oShow, binds
 * Determine to OnClickDetermine, and binds both Cancel and the X button to OnClickClose. Determine
 * rejects names that are too long or invalid with a two-second short message. Otherwise it sends
 * message 39/1 with the converted name and calls TriggerAppear. OnShowStateChange hides the form
 * whenever no event is in progress; when the form is hidden during an event, it re-allows asking
 * the server for events.
 */
using UnityEngine;


	public class CUI_CreateGuildForm : CBaseForm
	{
		// label
		private UILabel m_Label_GuildName = null;

		// buttons
		private UIButton m_Btn_Determine = null;
		private UIButton m_Btn_Cancel = null;
		private UIButton m_Btn_XClose = null;


        public CUI_CreateGuildForm()
        {

        }

        public override string MyObjName
        {
            get
            {
                return "Form_createguild";
            }
        }
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}


		#region Init

		public override void OnCreateDo()
		{
			// Without the shown object no lookups happen, so every field stays null and the
			// handlers' null checks make them return at once.
			if( m_oShow == null ) return ;


			Transform tfChild = null;

			// label
			tfChild = m_oShow.transform.FindChild("Label_ENTERNAME");
			if ( tfChild != null )
			{
				m_Label_GuildName = tfChild.gameObject.GetComponent<UILabel>();

				if ( m_Label_GuildName != null )
				{
					// The name field starts empty each time the form is created.
					m_Label_GuildName.text = string.Empty;
				}
			}

		
			// buttons
			tfChild = m_oShow.transform.FindChild("Btn_determine");
			if ( tfChild != null )
			{
				m_Btn_Determine = tfChild.gameObject.GetComponent<UIButton>();
				if ( m_Btn_Determine != null )
				{
					EventDelegate.Add(m_Btn_Determine.onClick, OnClickDetermine);
				}
			}
			tfChild = m_oShow.transform.FindChild("Btn_cancel");
			if ( tfChild != null )
			{
				m_Btn_Cancel = tfChild.gameObject.GetComponent<UIButton>();

				if ( m_Btn_Cancel != null )
				{
					EventDelegate.Add(m_Btn_Cancel.onClick, OnClickClose);
				}
			}
			tfChild = m_oShow.transform.FindChild("Btn_Close");
			if ( tfChild != null )
			{
				m_Btn_XClose = tfChild.gameObject.GetComponent<UIButton>();

				if ( m_Btn_XClose != null )
				{
					EventDelegate.Add(m_Btn_XClose.onClick, OnClickClose);
				}
			}




            
		}

		#endregion

        public override void OnShowStateChange()
        {
            // Outside an event the form may not stay visible, so it is hidden and the event flag
            // is left untouched.
            if (!WL.GameManager.EventManage.DoingEvent)
            {
                if (Visible)
                {
                    Visible = false;
                }

				return ;
            }

            if (!Visible)
            {
                // Hiding the form during an event lets the event manager ask the server again.
                WL.GameManager.EventManage.IsCanAskServerEvent = true;
            }
        }


		#region OnClickOther

		private void OnClickDetermine()
		{
			if ( m_Label_GuildName == null ) return ;


			// Length is measured by GetLength rather than string.Length; anything above 14 of its
			// units is refused before the validity check runs.
			if( Game.Utility.GTransWordsFunc.GetLength(m_Label_GuildName.text) > 14 )
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("名称超过限制字数",2f);
				return ;
			}

			if(!Game.Utility.gGameRuleFunc.IsValidStr(m_Label_GuildName.text))
			{
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼" , 2f);
				return ;
			}

            // The name goes through ToLocalStr with true before sending. Unlike OnClickClose, the
            // label text is not cleared here.
            WL.GameManager.FConnect.SedMessage((byte)39, (byte)1, Game.Utility.GTransWordsFunc.ToLocalStr(m_Label_GuildName.text ,true));
            TriggerAppear();
        }

		private void OnClickClose()
		{
			if ( m_Label_GuildName != null )
			{
				// Clearing the label means the next opening starts with an empty name.
				m_Label_GuildName.text = string.Empty;
			}

			TriggerAppear();
		}

		#endregion 
	}
