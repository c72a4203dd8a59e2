using UnityEngine;
using Game.Logic;
using Game.Utility;

public class CUI_Exchange : CBaseForm
{
    /// <summary>
    /// The four sub-panels below are alternative views of one form. OnCreateDo and Reset leave only
    /// m_ChoseKind visible, and the click handlers swap it for one of the others.
    /// </summary>
    GameObject m_ChoseKind;
    GameObject m_ChosePoint;
    UIGrid uigrid;
    UIPanel ScrollViewPanel;
    /// <summary>
    /// This is the selected payment kind. It picks the row read from each CExchangeData table and
    /// the branch taken in OnList1TagUp, and Reset sets it back to 0.
    /// </summary>
    int m_iKind = 0;

    //个人储值卡輸入框
    UIInput Input_Field;
    UIInput Input_Pass;

    //卡普卡輸入框
    UIInput Input_Field2;
    UIInput Input_Pass2;

    /// <summary>
    /// These are the labels under the 9Card inputs. OnClick9CardRefill reads the entered card
    /// number and password from them, not from the UIInput values.
    /// </summary>
    UILabel Label_Field;
    UILabel Label_Pass;

    UILabel Label_Field2;
    UILabel Label_Pass2;
    /// <summary>
    /// When this is set, closing the form reopens the shop form. Disappear clears it on every real
    /// close, so the hand-off happens at most once per set.
    /// </summary>
    bool m_bNeedToShowShop = false;

    public override string MyObjName
    {
        get
        {
            return "Form_Exchange";
        }
    }

    GameObject m_9Card;
    GameObject m_MyCard;

    CWeixinPlugin m_cWeixinPlugin;
    /// <summary>
    /// The getter creates the plugin component on first access. If AddComponent throws, the error
    /// is logged and null is returned, which OnList1TagUp checks before starting a payment.
    /// </summary>
    public CWeixinPlugin WeixinPlugin
    {
        get
        {
            if (m_cWeixinPlugin == null)
            {
                try
                {
                    m_cWeixinPlugin = gameObject.AddComponent<CWeixinPlugin>();
                }
                catch (System.Exception ex)
                {
                    WL.DebugLog.AddErrLog(this, ex);
                }
            }
            return m_cWeixinPlugin;
        }
    }

    CAlipayPlugin m_cAlipayPlugin;
    /// <summary>
    /// This uses the same lazy creation and null-on-failure rule as WeixinPlugin, for the Alipay
    /// component.
    /// </summary>
    public CAlipayPlugin AlipayPlugin
    {
        get
        {
            if (m_cAlipayPlugin == null)
            {
                try
                {
                    m_cAlipayPlugin = gameObject.AddComponent<CAlipayPlugin>();
                }
                catch( System.Exception ex )
                {
                    WL.DebugLog.AddErrLog(this, ex);
                }
            }
            return m_cAlipayPlugin;
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    public override void OnCreateDo()
    {
        int a = 0; // Debug 用语句位置标记

        try
        {
            // Without the shown root there are no sub-panels to look up, so setup stops here and
            // every panel field stays null.
            if (!m_oShow)
            {
                return;
            }

            mbShowOnTopOnTouch = true;


            //初始化选择不同类型界面
            Transform trans;
            trans = m_oShow.transform.Find("Sub_ChoseKind");

            if (trans != null)
            {
                m_ChoseKind = trans.gameObject;

                // The Alipay button is hidden, and the two card buttons are moved to x = -75 and x
                // = 75 so the remaining pair sits evenly about the centre.
                g_Func.SetGOActive(trans.FindChild("Btn_Alipay").gameObject, false);
                trans.FindChild("Btn_Mycard").localPosition = new Vector3(-75, 0f);
                trans.FindChild("Btn_9card").localPosition = new Vector3(75, 0f);

                // OnClickChoseKind takes the kind from int.Parse of the clicked object's name, so
                // any button routed to it must end up with a purely numeric name.
                g_Func.CreateBtnClick(m_ChoseKind, "Btn_Mycard", 1.ToString(), this, "OpenMyCard");
                g_Func.CreateBtnClick(m_ChoseKind, "Btn_9card", 2.ToString(), this, "Open9Card");
                g_Func.CreateBtnClick(m_ChoseKind, "Btn_Alipay", 3.ToString(), this, "OnClickChoseKind");
                g_Func.CreateBtnClick(m_ChoseKind, "Btn_WeiXin", 4.ToString(), this, "OnClickChoseKind");

                g_Func.UIBtnAddClickMethod(m_ChoseKind, "Btn_Close_s", this, "Disappear");


            }
            a++;

            //初始化选择点卡界面
            trans = m_oShow.transform.Find("Sub_ChosePoint");

            if (trans != null)
            {
                m_ChosePoint = trans.gameObject;
                g_Func.UIBtnAddClickMethod(m_ChosePoint, "Btn_Close_s", this, "Disappear");
                //UIGrid
                uigrid = g_Func.GetChildComponent<UIGrid>(m_ChosePoint, "Scroll View/Grid");
                // The panel is kept so Reset can put the list's clip offset and position back.
                ScrollViewPanel = g_Func.GetChildComponent<UIPanel>(m_ChosePoint, "Scroll View");

            }
            a++;

            //初始化9卡充值界面
            trans = m_oShow.transform.Find("Sub_9Card");

            if (trans != null)
            {
                m_9Card = trans.gameObject;

                g_Func.UIBtnAddClickMethod(m_9Card, "Btn_Close_s", this, "Disappear");
                g_Func.UIBtnAddClickMethod(m_9Card, "Btn_Model", this, "OnClick9CardRefill");

                // A missing child leaves its field null. The refill handlers test the labels
                // before use, and Reset tests each input.
                trans = m_9Card.transform.Find("Input_Field");
                if (trans != null)
                {
                    Input_Field = trans.GetComponent<UIInput>();
                }

                trans = m_9Card.transform.Find("Input_Pass");
                if (trans != null)
                {
                    Input_Pass = trans.GetComponent<UIInput>();
                }

                trans = m_9Card.transform.Find("Input_Field/Label");
                if (trans != null)
                {
                    Label_Field = trans.GetComponent<UILabel>();
                }

                trans = m_9Card.transform.Find("Input_Pass/Label");
                if (trans != null)
                {
                    Label_Pass = trans.GetComponent<UILabel>();
                }
            }
            a++;
            //初始化卡普卡充值界面
            trans = m_oShow.transform.Find("Sub_MyCard");

            if (trans != null)
            {
                m_MyCard = trans.gameObject;

                g_Func.UIBtnAddClickMethod(m_MyCard, "Btn_Close_s", this, "Disappear");
                g_Func.UIBtnAddClickMethod(m_MyCard, "Btn_Model", this, "OnClickMyCardRefill");

                trans = m_MyCard.transform.Find("Input_Field");
                if (trans != null)
                {
                    Input_Field2 = trans.GetComponent<UIInput>();
                }

                trans = m_MyCard.transform.Find("Input_Pass");
                if (trans != null)
                {
                    Input_Pass2 = trans.GetComponent<UIInput>();
                }

                trans = m_MyCard.transform.Find("Input_Field/Label");
                if (trans != null)
                {
                    Label_Field2 = trans.GetComponent<UILabel>();
                }

                trans = m_MyCard.transform.Find("Input_Pass/Label");
                if (trans != null)
                {
                    Label_Pass2 = trans.GetComponent<UILabel>();
                }
            }
            a++;


            // This is the start state, with only the kind chooser visible. Reset restores the same
            // four flags on every close.
            g_Func.SetGOActive(m_ChoseKind, true);
            g_Func.SetGOActive(m_ChosePoint, false);
            g_Func.SetGOActive(m_9Card, false);
            g_Func.SetGOActive(m_MyCard, false);
            a++;

            // Both payment components are added here in advance, so the lazy getters normally find
            // them already set.
            if (m_cWeixinPlugin == null)
            {
                m_cWeixinPlugin = gameObject.AddComponent<CWeixinPlugin>();
            }

            if (m_cAlipayPlugin == null)
            {
                m_cAlipayPlugin = gameObject.AddComponent<CAlipayPlugin>();
            }
            a++;
            
            a++;
        }
        catch (System.Exception ex)
        {
        }


    }

    void Update()
    {

    }

    public override void OnShowStateChange()
    {
        if (Visible)
        {

        }
        else
        {
        }
    }

    public override void TriggerAppear()
    {
        // This override only opens an external charge page in the browser. It shows none of the
        // panels built in OnCreateDo.
        Application.OpenURL("http://pay.example/charge/bankcharge.aspx");
    }

    public override void Disappear()//关闭界面
    {

        // Reset and the shop hand-off run only while the form is actually open, so a second close
        // goes straight to base.Disappear.
        if (FShowObj && FShowObj.activeSelf)
        {
            Reset();

            if (m_bNeedToShowShop)
            {
                // The shop is told which type to return to before it is reopened.
                Game.Logic.UIHandle.UI_ShopForm.ExchangeToShop = Game.Logic.UIHandle.UI_ShopForm.CurrentShopType;
                Game.Logic.UIHandle.UI_ShopForm.TriggerAppear();
            }
            m_bNeedToShowShop = false;
        }

        base.Disappear();
    }
    //*********************充值代码*************************************
    #region 充值代码



    /// <summary>
    /// 选择储值类型时的响应函数
    /// </summary>
    /// <param name="GO"></param>
    public void OnClickChoseKind(GameObject GO)
    {
        int nStage = 0;
        try
        {
            // Without the grid there is nowhere to build the price list, so the choice is ignored
            // and the chooser stays visible.
            if (uigrid == null)
            {
                return;
            }

            if (GO != null)
            {
                m_iKind = int.Parse(GO.name);
            }
            nStage++;

            // Index 0 of each table row is not shown. For a money row of length 6, iTag is 5, and
            // buttons 1 to 5 are filled from entries 1 to 5 of the money, gold and bonus rows.
            int iTag = CExchangeData.C_MoneyTabel[m_iKind].Length - 1;
            UIButton btn = null;

            Transform trans = null;
            UILabel text = null;



            string szUnit = "TWD";
            // Kind 1 gives TWD, 2 gives HKD, 3 and 4 give CNY, and 5 and 6 give USD. Any other
            // kind keeps the TWD default.
            switch (m_iKind)
            {
                case 1:
                    szUnit = "TWD";
                    break;
                case 5:
                case 6:
                    szUnit = "USD";
                    break;
                case 2:
                    szUnit = "HKD";
                    break;
                case 3:
                case 4:
                    szUnit = "CNY";
                    break;
            }
            nStage++;
            // Existing grid children are reused in order, and a button past the child count is
            // cloned from the previous iteration's button. For example, with one child and iTag 4,
            // child 0 serves i = 1 and buttons 2 to 4 are clones.
            for (int i = 1; i <= iTag; i++)
            {
                if (uigrid.gameObject.transform.childCount >= i)
                {
                    btn = uigrid.gameObject.transform.GetChild(i - 1).GetComponent<UIButton>();
                }
                else
                {
                    btn = CDupFunc.CloneGameObject<UIButton>(btn.gameObject, new Vector3(0, 0));
                }

                // The button name doubles as the price index, which OnList1TagUp parses back when
                // the button is pressed.
                btn.gameObject.name = i.ToString();

                g_Func.CreateBtnClick(uigrid.gameObject, btn.gameObject.name, i.ToString(), this, "OnList1TagUp");


                //改里面內容
                trans = btn.transform.Find("Label_Point");
                text = trans.GetComponent<UILabel>();
                text.text = CExchangeData.C_GoldTabel[m_iKind][i].ToString();

                trans = btn.transform.Find("Label_Money");
                text = trans.GetComponent<UILabel>();
                text.text = CExchangeData.C_MoneyTabel[m_iKind][i].ToString() + " " + szUnit;

                trans = btn.transform.Find("Sprite/Label_Bonus");
                text = trans.GetComponent<UILabel>();
                // The bonus caption reads 加赠N点. When the bonus is 0, its parent object is hidden
                // instead, so no zero bonus shows.
                text.text = "加赠" + CExchangeData.C_BonusTabel[m_iKind][i].ToString() + "点";

                if (CExchangeData.C_BonusTabel[m_iKind][i] == 0)
                {
                    g_Func.SetGOParentActive(trans.gameObject, false);
                }
                else
                {
                    g_Func.SetGOParentActive(trans.gameObject, true);
                }

            }
            nStage++;
            // This asks the grid to lay out the reused and cloned buttons again, since clones are
            // created at the origin.
            uigrid.repositionNow = true;



            g_Func.SetGOActive(m_ChoseKind, false);
            g_Func.SetGOActive(m_ChosePoint, true);
        }
        catch (System.Exception ex)
        {
        }

    }

    /// <summary>
    /// 点卡窗口复位，清空原来点卡
    /// </summary>
    void Reset()
    {
        g_Func.SetGOActive(m_ChoseKind, true);
        g_Func.SetGOActive(m_ChosePoint, false);
        g_Func.SetGOActive(m_9Card, false);
        g_Func.SetGOActive(m_MyCard, false);

        if (uigrid)
        {
            // The loop walks backward from the last child and stops before index 0. One button
            // therefore survives as the template that OnClickChoseKind reuses and clones, and
            // going backward keeps the lower indices stable while children are destroyed.
            for (int i = uigrid.gameObject.transform.childCount - 1; i > 0; i--)
            {
                Transform trans = uigrid.gameObject.transform.GetChild(i);
                g_Func.DestroyAndGC(trans.gameObject);
            }
        }


        if (ScrollViewPanel)
        {
            // The scroll view is returned to fixed start offsets, so a rebuilt list opens at the
            // same scroll place each time.
            ScrollViewPanel.clipOffset = new Vector2(0f, -126f);
            ScrollViewPanel.transform.localPosition = new Vector3(0f, 108f);
        }

        m_iKind = 0;

        if (Input_Field)
        {
            Input_Field.value = string.Empty;
        }

        if (Input_Pass)
        {
            Input_Pass.value = string.Empty;
        }

        if (Input_Field2)
        {
            Input_Field2.value = string.Empty;
        }

        if (Input_Pass2)
        {
            Input_Pass2.value = string.Empty;
        }
    }

    /// <summary>
    /// 在点卡菜单中点下“点卡”按钮
    /// </summary>
    public void OnList1TagUp(GameObject go)
    {

        int nStage = 0;
        try
        {
            int iTag = 0;
            // If the name is not an integer, TryParse leaves iTag at 0, which is the unshown index
            // of each table row.
            int.TryParse(go.gameObject.name, out iTag);
            nStage++;

            switch (m_iKind)
            {
                case 1:             //我的卡
                    DoMyCardRefillForm();
                    break;
                case 2:             //台湾测试

                    break;
                case 3:             //支付宝
                    // bIsEditor returns false, so this guard does not stop the purchase.
                    if (bIsEditor())
                    {
                        return;
                    }
                    if (AlipayPlugin != null)
                    {
                        // The amount is passed as the plain table value. The serverId argument is
                        // ServerID / 100 with integer division, so 1203 gives 12, while the full
                        // 1203 goes as the following argument.
                        AlipayPlugin.doAlipayBuyGold(
                            WL.InGamePlayer.ID.ToString(),
                            (WL.GameManager.ServerID / 100).ToString(),
                            WL.GameManager.ServerID.ToString(),
                            WL.InGamePlayer.Account,
                            CExchangeData.C_MoneyTabel[m_iKind][iTag].ToString(),
                            CExchangeData.C_GoldTabel[m_iKind][iTag].ToString() + " Gem");
                    }
                    break;
                case 4:             //微信支付
                    if (bIsEditor())
                    {
                        return;
                    }
                    if (WeixinPlugin != null)
                    {
                        // This plugin receives the amount multiplied by 100, so a table value of
                        // 30 is sent as the string 3000.
                        WeixinPlugin.doWeiXinBuyGold(
                            WL.InGamePlayer.ID.ToString(),
                            (WL.GameManager.ServerID / 100).ToString(),
                            WL.GameManager.ServerID.ToString(),
                            WL.InGamePlayer.Account,
                            (CExchangeData.C_MoneyTabel[m_iKind][iTag] * 100f).ToString(),
                            CExchangeData.C_GoldTabel[m_iKind][iTag].ToString() + " Gem");
                    }
                        break;

                case 5:             //iOS美国
                case 6:             //iOS台湾
                    if (bIsEditor())
                    {
                        return;
                    }
                    nStage++;
                    // Both store kinds pass the price index itself, not an amount, to the purchase
                    // call.
                    WL.GameManager.StoreKitManager.Buy(iTag);

                    break;
            }

        }
        catch (System.Exception ex)
        {
        }
    }

    /// <summary>
    /// 调用卡普储值网页
    /// </summary>
    private void DoMyCardRefillForm()
    {

        string key = "YOUR_PAYMENT_HASH_KEY";

        string gameType = "91";
        string userId = WL.InGamePlayer.ID.ToString();
        string serverId = (WL.GameManager.ServerID / 100).ToString();
        string flow = WL.GameManager.ServerID.ToString();

        // The hash is the lowercase MD5 of the five strings joined in this order, with the key
        // last. Changing any field value or the order changes the hash sent in the query.
        string hash = TMD5.ToMD5(gameType + userId + serverId + flow + key).ToLower();


        string url = "http://billing.example/PaymentSelect.aspx?gameType=" + gameType + "&userId=" + userId + "&serverId=" + serverId + "&flow=" + flow + "&hash=" + hash;

        // The URL is wrapped in a JavaScript window.open call with a _blank target. ExternalEval
        // runs that call in the web page hosting the player.
        string sJscreSDK = "window.open(" + '"' + url + '"' + "," + '"' + "_blank" + '"' + ");";

        Application.ExternalEval(sJscreSDK);

        // A browser popup blocker can stop window.open without any sign in game, so the player is
        // asked to check for one.
        UIHandle.AC_shortMsgForm.showMsg("若无储值画面，请确认您的浏览器没有封锁弹出视窗！", 1f);

    }

    /// <summary>
    /// 新发卡平台API
    /// </summary>
    /// <param name="iTag"></param>
    private void DoSendMyCardSDKRefill(int iTag)
    {

    }

    public void Open9Card(GameObject GO)
    {
        // This swaps the chooser for the 9Card entry panel. Reset swaps them back when the form
        // closes.
        g_Func.SetGOActive(m_ChoseKind, false);
        g_Func.SetGOActive(m_9Card, true);
    }

    public void OpenMyCard(GameObject GO)
    {
        // This is the same swap as Open9Card, for the MyCard entry panel.
        g_Func.SetGOActive(m_ChoseKind, false);
        g_Func.SetGOActive(m_MyCard, true);

    }

    /// <summary>
    /// 9卡充值
    /// </summary>
    private void OnClick9CardRefill()
    {
        if (!WL.InGamePlayer)
        {
            return;
        }

        // Both labels are needed because the length check and the send read their text.
        if (!Label_Field || !Label_Pass)
        {
            return;
        }

        if (string.IsNullOrEmpty(WL.InGamePlayer.Account))
        {
            return;
        }

        // The card number and password must each be 10 to 16 characters inclusive. Lengths of 9 or
        // 17 are refused with a message, while 10 or 16 pass.
        if (Label_Field.text.Length < 10 || Label_Field.text.Length > 16 || Label_Pass.text.Length < 10 || Label_Pass.text.Length > 16)
        {
            UIHandle.AC_shortMsgForm.showMsg("卡号或密码长度错误", 1f);
            return;
        }

        // Type 3 marks a 9Card request. OnClickMyCardRefill sends 2 with otherwise matching
        // arguments.
        WL.GameManager.SendCardAddMoney(WL.InGamePlayer.Account, 3, Label_Field.text, Label_Pass.text, 0);

        // Closing runs Reset, which clears the typed card number and password from both entry
        // panels.
        Disappear();
    }

    /// <summary>
    /// 卡普卡充值
    /// </summary>
    private void OnClickMyCardRefill()
    {

        if (!WL.InGamePlayer)
        {
            return;
        }

        if (!Label_Field2 || !Label_Pass2)
        {
            return;
        }

        if (string.IsNullOrEmpty(WL.InGamePlayer.Account))
        {
            return;
        }

        // This applies the same 10-to-16 character rule to the MyCard fields.
        if (Label_Field2.text.Length < 10 || Label_Field2.text.Length > 16 || Label_Pass2.text.Length < 10 || Label_Pass2.text.Length > 16)
        {
            UIHandle.AC_shortMsgForm.showMsg("卡号或密码长度错误", 1f);
            return;
        }

        // Type 2 marks the MyCard request, sent with the account name and the two label texts.
        WL.GameManager.SendCardAddMoney(WL.InGamePlayer.Account, 2, Label_Field2.text, Label_Pass2.text, 0);

        Disappear();
    }



    /// <summary>
    /// 是否为调试模式
    /// </summary>
    /// <returns></returns>
    private bool bIsEditor()
    {
            // Callers treat true as a reason to skip the Alipay, Weixin and store purchases, so a
            // false result always lets those payments proceed.
            return false;
    }
    #endregion

}
