/*
 * Gives this form one button that opens the shop. On creation it binds OpenShop to the Btn_toShop
 * child's click. It also asks the shop form to load its display object now, if that form exists
 * but has none yet. OpenShop calls TriggerAppear on the shop form and then on this form.
 */
using UnityEngine;

public class CUI_ADToShopForm : CBaseForm
{
    private UIButton m_Btn_ADToShop;

    public override string MyObjName
    {
        get
        {
            return "Form_ADtoShop";
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    public override void OnCreateDo()
    {
        if (!m_oShow)
        {
            return;
        }

        Transform tf = m_oShow.transform.FindChild("Btn_toShop");
        if (tf != null)
        {
            m_Btn_ADToShop = tf.gameObject.GetComponent<UIButton>();

            if (m_Btn_ADToShop != null)
            {
                EventDelegate.Add(m_Btn_ADToShop.onClick,
                    new EventDelegate.Callback(this.OpenShop));
            }
        }

        if (Game.Logic.UIHandle.UI_ShopForm != null && Game.Logic.UIHandle.UI_ShopForm.FShowObj == null)
        {
            Game.Logic.UIHandle.UI_ShopForm.TryLoadShowObj(null);
        }
    }

    public override void OnShowStateChange()
    {
    }

    /// <summary>
    /// 打开游戏商城界面
    /// </summary>
    private void OpenShop()
    {
        if (Game.Logic.UIHandle.UI_ShopForm != null)
        {
            Game.Logic.UIHandle.UI_ShopForm.TriggerAppear();
        }
        this.TriggerAppear();
    }
    
}
