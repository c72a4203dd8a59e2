/*
 * Doorplate text editing form. OnCreateDo binds Close, Confirm and the input's click, submit and
 * change events. Each show resets the input to the player's current doorplateString. While typing,
 * OnChangeWordsDo caps the text at 14 length units by reverting to the last accepted text.
 * ConfirmDo validates through CheckValid, sends 62/45 to clear or 62/46 with converted text when
 * the value changed, stores the value on the player and hides the form.
 */
using System;
using UnityEngine;
using Game.Utility;

public class CUI_Doorplate : CBaseForm
{
    /// <summary>
    /// Limit counted with GBig5Fun's GetLength, not string.Length.
    /// </summary>
    private const int C_MaxWordsChsr = 14;
	GameObject Form_Doorplate = null;

	UIButton Btn_Close = null;
	UIButton Btn_Confirm = null;

	UIInput inputwords = null;
	/// <summary>
	/// Last text that was within the limit; an over-limit edit puts this back.
	/// </summary>
	string str_SafeZone = string.Empty;

    public CUI_Doorplate()
    {

    }
    public override string MyObjName
    {
        get { return "Form_Doorplate"; }
    }

    public override void OnCreateDo()
    {
        LinkAllObjs();
    }

    public override void OnShowStateChange()
    {
        SetDefaultState();
    }

    public override void Disappear()
    {
		// base.Disappear runs only when the shown object exists; the Close button is bound to this
		// override.
		if( m_oShow != null )
		{
			base.Disappear();
		}
	}
	//========================================================
	
	private void SetDefaultState()
	{
		// m_oShow goes through Unity's object-to-bool conversion, which is false for null or
		// destroyed objects.
		if( m_oShow && Visible && inputwords != null && WL.InGamePlayer != null )
		{
			inputwords.defaultText = WL.InGamePlayer.doorplateString ;
			inputwords.value = inputwords.defaultText ;

            inputwords.activeTextColor = Color.black;

			// Cleared on each show, so the accepted text is tracked afresh.
			str_SafeZone = string.Empty ;
		}
	}
	
	//========================================================
	
	private void LinkAllObjs()
	{
		if( !FShowObj ) return ;
		
		Form_Doorplate = FShowObj ;
		
		Transform tf = null ;
		tf = Form_Doorplate.transform.Find("Btn_Close");
		
		if( tf != null )
		{
			Btn_Close = tf.GetComponent<UIButton>();
			if( Btn_Close != null )
			{
				Btn_Close.onClick.Add(new EventDelegate(this,"Disappear"));
			}
		}
		
		tf = Form_Doorplate.transform.Find("Btn_Confirm");
		
		if( tf !=null )
		{
			Btn_Confirm = tf.GetComponent<UIButton>();
			if( Btn_Confirm != null )
			{
				Btn_Confirm.onClick.Add(new EventDelegate(this,"ConfirmDo"));
			}
		}
		
		//InputWords
		
		tf = Form_Doorplate.transform.Find("DoorplateWords");
		
		if( tf != null )
		{
			inputwords = tf.GetComponent<UIInput>();
			
			UIEventTrigger trigger = tf.GetComponent<UIEventTrigger>();
			
			if( inputwords!=null && trigger != null )
			{
				EventDelegate ed = null ;
				
				trigger.onClick.Clear();
				ed = new EventDelegate(this,"OnTagStartChangeName");
				trigger.onClick.Add(ed);
				
				inputwords.onSubmit.Clear();
				ed = new EventDelegate(this,"OnTagSubmitName");
				inputwords.onSubmit.Add(ed);
				
				ed = new EventDelegate(this,"OnChangeWordsDo");
				inputwords.onChange.Add(ed);
			}
		}
	}
	
	private void ConfirmDo()
	{
		// CheckValid trims the text and refuses text equal to the default (the current doorplate),
		// so unchanged text sends nothing.
		if( !CheckValid() )return ;
		
		string strWords = Game.Utility.GTransWordsFunc.ToLocalStr(inputwords.value, false);
		// The raw value decides which message is sent; strWords, converted by ToLocalStr with
		// false, is used only as the payload.
		if( inputwords.value == string.Empty )
		{
			WL.GameManager.FConnect.SedMessage(62, (byte)45 , string.Empty );
		}
		else if( inputwords.value != WL.InGamePlayer.doorplateString )
		{
			WL.GameManager.FConnect.SedMessage(62 , (byte)46 ,strWords );
		}
		// 记下送出的门牌 (再开时的起始文字); 帐篷的门牌等伺服器的回应 (62/45, 62/46)
		WL.InGamePlayer.doorplateString = inputwords.value ;

		Disappear();
    }
	
	private void OnTagStartChangeName()
	{
	}
	
	private void OnChangeWordsDo()
    {
        // Typing past 14 units restores the previous text, so a 15th unit is undone.
        if (Game.Utility.GBig5Fun.Instance.GetLength(inputwords.value) > C_MaxWordsChsr)
        {
            inputwords.value = str_SafeZone;
        }
		else
		{
			str_SafeZone = inputwords.value;
		}
	}
	
	private void OnTagSubmitName()
	{
		// The result is ignored: submitting only trims or resets the text; sending happens only
		// through Confirm.
		CheckValid();
	}
	
    /// <summary>
    /// 检查输入字符有无非法字符
    /// </summary>
    /// <returns></returns>
	private bool CheckValid()
	{
		if( inputwords != null )
        {
            //去掉开头和结尾的空白符
			inputwords.value = inputwords.value.Trim();
			
			// Text equal to the default returns false without any message.
			if( inputwords.value == inputwords.defaultText )
			{
				return false ;
			}
			
			// Invalid text is replaced with the default and a two-second message is shown.
			if( inputwords.value == null || !gGameRuleFunc.IsValidStr3(inputwords.value) )
            {
				inputwords.value = inputwords.defaultText ;
				
				Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请勿使用不合法的字眼" , 2f);
				return false ;
			}
			
			return true ;
		}

        return false;
	}
}
