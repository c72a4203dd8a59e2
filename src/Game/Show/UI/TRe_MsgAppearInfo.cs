/*
 * Holds one on-screen message: its translated text, the speaker info, an optional countdown time
 * and the callbacks for each button or choice it offers. Both constructors clear every callback
 * and pass the text through the MsgStr setter, which also refills Extra. A message counts as timed
 * only when its time is non-negative and no callback or selection list is attached. DecAppearTime
 * then counts that time down to zero.
 */
using System;
using System.Collections.Generic;

namespace Game.Show.UI {
    public class TRe_MsgAppearInfo {
        /// <summary>
        /// Negative marker for no countdown. IsTimerMsg treats any negative time as untimed.
        /// </summary>
        public const float C_UndefinedTime = (-1.0f);

        public struct RTalkHumInfo {
            public object oHumSrc;
            public bool bIsShowFace;

            public void Reset() {
                oHumSrc = null;
                bIsShowFace = false;
            }
        }

        public System.Action<int> FClickSelection;
        public System.Action FClickCancel;
        public System.Action FClickClose;
        public System.Action FClickNextPage;
        public System.Action FClickOK;
        public System.Action FClickOK2;
        public System.Action FClickPrePage;
        public System.Action FClickScreen;
        public List<string> FSelectionList;

        public float FAppearTime = C_UndefinedTime;

        public RTalkHumInfo FHumInfo = new RTalkHumInfo();

        public Game.Type.rMsgExtraOut Extra = new Game.Type.rMsgExtraOut();

        private string m_strMainMsg = string.Empty;

        public string MsgStr
        {
            get
            {
                return m_strMainMsg;
            }
            protected set
            {
                // Stores the translated text rather than the raw input, and replaces Extra through
                // the out argument.
                string strLoc = Game.Utility.gGameRuleFunc.GetTransSymbolMsg(value , out Extra);
                m_strMainMsg = strLoc;
            }
        }

        public bool IsTimerMsg {
            get {
                // Attaching any single handler or a selection list turns a message with a valid
                // time into a non-timer message.
                return FAppearTime >= 0.0f && FClickScreen == null && FClickOK == null && FClickOK2 == null && FClickCancel == null && FClickClose == null && FClickPrePage == null && FClickNextPage == null && FClickSelection == null && FSelectionList == null;
            }
        }

        public TRe_MsgAppearInfo( string strMsg )
        {
            LinkActClear();
            MsgStr = strMsg;
        }

        public TRe_MsgAppearInfo(
            string strMsg , RTalkHumInfo rHumInfo , float fWaitTime )
        {
            LinkActClear();
            MsgStr = strMsg;
            FHumInfo = rHumInfo;
            FAppearTime = fWaitTime;
        }

        ~TRe_MsgAppearInfo()
        {
            LinkActClear();
        }
        
        #region public method

        private void LinkActClear() {
            FClickScreen = null;
            FClickOK = null;
            FClickOK2 = null;
            FClickCancel = null;
            FClickClose = null;
            FClickPrePage = null;
            FClickNextPage = null;
            FClickSelection = null;
            FSelectionList = null;
        }

        public void SetClickBtnFuncs( System.Action FOK , System.Action FCancel, System.Action FClose )
        {
            FClickOK = FOK;
            FClickCancel = FCancel;
            FClickClose = FClose;
        }

        /// <summary>
        /// FClickOK keeps whatever value it had, while Cancel and Close are dropped.
        /// </summary>
        public void SetClickBtnFuncs2( System.Action FOK2 ) {
            FClickOK2 = FOK2;
            FClickCancel = null;
            FClickClose = null;
        }

        public void SetSelection( List<string> SeleList, System.Action<int> FSele, System.Action FClose , System.Action FPrePage , System.Action FNextPage )
        {
            // Copies the caller's list item by item, so later edits to SeleList do not change the
            // stored choices. A null SeleList throws at its Count.
            FSelectionList = new List<string>();
            for (int i = 0; i < SeleList.Count; i++) {
                FSelectionList.Add( SeleList[ i ] );
            }
            FClickSelection = FSele;
            FClickClose = FClose;
            FClickPrePage = FPrePage;
            FClickNextPage = FNextPage;
        }

        public float DecAppearTime( float fValue ) {
            FAppearTime -= fValue;
            // Clamps at zero, so 0.5 minus 0.8 gives 0, not -0.3. A time of zero still passes the
            // non-negative test in IsTimerMsg.
            if ( FAppearTime < 0.0f ) {
                FAppearTime = 0.0f;
            }
            return FAppearTime;
        }
        #endregion
    }
}
