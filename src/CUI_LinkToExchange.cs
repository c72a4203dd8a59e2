/*
 * Shows a small dialog whose cancel, close and confirm buttons are found by child name when the
 * form is created, and every one of them closes the form. When the exchange form exists at
 * creation time, the confirm button also gets a delegate that calls the shop form's CheckIsMember,
 * so confirming both closes the dialog and runs that check. Nothing is done when the display state
 * changes.
 */
using UnityEngine;

public class CUI_LinkToExchange : CBaseForm {

    /// <summary>
    /// 取消按钮
    /// </summary>
    UIButton m_Btn_Cancel = null;

    UIButton m_Btn_Close = null;

    /// <summary>
    /// 确定按钮
    /// </summary>
    UIButton m_Btn_Confirm = null;

	/// <summary>
	/// 对象名称
	/// </summary>
	public override string MyObjName
	{
		get{
			return("Form_LinkToExchange");
		}
	}
	
	/// <summary>
	/// 当窗体创建时需要做的事情在此(当然以后还有Init)
	/// </summary>
    public override void OnCreateDo()
    {
        // Without a display object no buttons can be found, so none are wired.
        if (FShowObj == null)
        {
            return;
        }
            //取消按键的注册
            Transform TFDes = FShowObj.transform.FindChild("Btn_Cancle");
            // Each lookup is skipped when the child or its UIButton is missing, so a prefab
            // lacking a button still loads; the cancel child is looked up as Btn_Cancle, which
            // must match the prefab's spelling.
            if (TFDes != null)
            {
                m_Btn_Cancel = TFDes.gameObject.GetComponent<UIButton>();
                if (m_Btn_Cancel != null)
                {
                    EventDelegate.Add(m_Btn_Cancel.onClick, OnClickCancel);
                }
            }
            //关闭按键的注册
            TFDes = FShowObj.transform.FindChild("Btn_Close");
            if (TFDes != null)
            {
                m_Btn_Close = TFDes.gameObject.GetComponent<UIButton>();
                if (m_Btn_Close != null)
                {
                    // Close shares the cancel handler, so both just close the dialog.
                    EventDelegate.Add(m_Btn_Close.onClick, OnClickCancel);
                }
            }
            //选择按键的注册
            TFDes = FShowObj.transform.FindChild("Btn_Confirm");
            if (TFDes != null)
            {
                m_Btn_Close = TFDes.gameObject.GetComponent<UIButton>();
                if (m_Btn_Close != null)
                {
                    // OnClickConfirm is added first, so on click it runs before the CheckIsMember
                    // delegate added below; that delegate is bound by method name on the shop
                    // form.
                    EventDelegate.Add(m_Btn_Close.onClick, OnClickConfirm);
                }
                //判断兑换界面
                if (Game.Logic.UIHandle.UI_ExchangeForm != null)
                    //检查是否会员
                    m_Btn_Close.onClick.Add(new EventDelegate(Game.Logic.UIHandle.UI_ShopForm, "CheckIsMember"));
            }

    }

	/// <summary>
	/// 当显示状态改变时需要做的事情在此
	/// </summary>
	public override void OnShowStateChange()
	{
	}

	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

    /// <summary>
    /// 点击确定
    /// </summary>
    private void OnClickConfirm()
    {
        Disappear();
    }

    /// <summary>
    /// 点击取消
    /// </summary>
    private void OnClickCancel()
    {
        // Cancel and close do exactly what confirm does to this form: they close it.
        Disappear();
    }
}
