/*
 * Shows a selectable list of teleport destinations for one vehicle kind and asks the server to
 * teleport to the chosen one. ShowTransmi stores the vehicle name and kind, then GetTransportInfo
 * fills m_rTransmiInfoArray from gTransportationConst tables, with slot 0 left unused. Show clones
 * the hidden OneInfo template row once per destination and caches each clone in DicObj_List under
 * its destination index. The clones are reused on later openings. Clicking a row calls Select,
 * which recolours it and stores m_bySelectIdx. The transport button then runs TransTo and
 * CheckCanTransTo, and these checks must pass before a request carrying that index is sent.
 */
using Game.Logic;
using Game.Const;
using Game.Type;

/// <summary>
/// 玩家家教传送 界面
/// TransPlayer sys
/// </summary>
public class CUI_TransportationForm : CBaseForm
{
    #region 数据
    /// <summary>
    /// Row clones keyed by destination index, starting at 1. The getter creates the dictionary
    /// lazily, so reads through DicObj_List never see null.
    /// </summary>
    System.Collections.Generic.Dictionary<byte, UnityEngine.GameObject> m_dicObj_List;
    /// <summary>
    /// List 对象数据
    /// </summary>
    public System.Collections.Generic.Dictionary<byte, UnityEngine.GameObject> DicObj_List
    {
        get
        {
            if (this.m_dicObj_List == null)
                this.m_dicObj_List = new System.Collections.Generic.Dictionary<byte, UnityEngine.GameObject>();
            return this.m_dicObj_List;
        }
        private set
        {
            this.m_dicObj_List = value;
        }
    }

    /// <summary>
    /// 点击时的回调函数
    /// </summary>
    EventDelegate eventDelegate_Select;

    /// <summary>
    /// 可以传送的各项数据   交通工具设施的数据   第0个位置 是无效的    
    /// </summary>
    Game.Type.rTransmiInfo[] m_rTransmiInfoArray;
    /// <summary>
    /// 对象索引的临时变量
    /// </summary>
    byte m_byIdx;
    #endregion

    #region Public
    public override string MyObjName
    {
        get
        {
            return "Form_Transportation";
        }
    }
    /// <summary>
    /// 交通工具类型
    /// </summary>
    public Game.Type.E_TransmiKind TransmiKind
    {
        get
        {
            return m_eTransmiKind;
        }
        set
        {
            m_eTransmiKind = value;
        }
    }
    /// <summary>
    /// Show writes this value into the title label.
    /// </summary>
    public string TrafficName
    { 
        get
        {
            return m_strTrafficName;
        }
        set
        {
            m_strTrafficName = value;
        }
    }
    #endregion
    #region Private

    UnityEngine.GameObject obj_List;
    /// <summary>
    /// Template row under Grid_Info. OnCreateDo hides it, and Show clones it for each destination.
    /// </summary>
    UnityEngine.GameObject obj_OneInfo;

    UIButton m_Btn_X;
    UIButton m_Btn_Select;
    UIButton m_Btn_TransTo;

    UILabel m_Label_Title;
    UILabel m_uiLabel_Name;

    UISprite m_SprOneInfo;
    /// <summary>
    /// 选中的Sprite的
    /// </summary>
    UISprite m_SprSelectOneInfo;

    UIScrollView m_ScrollPanel;
    UIGrid m_Grid_ActList;

    /// <summary>
    /// 点击的索引
    /// </summary>
    byte m_bySelectIdx = 0;

    /// <summary>
    /// Scratch references shared by Show, Select and CloseOneInfoObj. Each of them overwrites these
    /// before use, so none of them keeps a value between calls.
    /// </summary>
    UnityEngine.GameObject Temp_OnInfo;
    UnityEngine.Transform tf;
    UILabel Temp_uiLabel_Name;

    /// <summary>
    /// 白色
    /// </summary>
    UnityEngine.Color32 C_White = new UnityEngine.Color32(255, 255, 255, 255);
    /// <summary>
    /// 选择颜色
    /// </summary>
    UnityEngine.Color32 C_Select = new UnityEngine.Color32(200, 200, 255, 255);

    /// <summary>
    /// 交通工具类型
    /// </summary>
    Game.Type.E_TransmiKind m_eTransmiKind;

    /// <summary>
    /// 交通工具 名字
    /// </summary>
    string m_strTrafficName;
    #endregion

    #region 加载初始化
    /// <summary>
    /// Finds the child widgets by name and wires the buttons. NGUI EventDelegate resolves
    /// "Disappear", "TransTo" and "Select" by method name, so renaming those methods silently
    /// breaks the buttons. It ends by calling Show, which reads m_rTransmiInfoArray.Length, so a
    /// destination list must already be loaded when the form is created.
    /// </summary>
    public override void OnCreateDo()
    {
        if (!m_oShow)
            return;

        // A new show object means earlier clones belong to the old hierarchy, so the cache starts
        // empty.
        if (DicObj_List != null)
            DicObj_List.Clear();

        #region 按钮
        tf = m_oShow.transform.FindChild("Btn_Close");
        if (tf != null)
        {
            m_Btn_X = tf.GetComponent<UIButton>();
            if (m_Btn_X != null)
                m_Btn_X.onClick.Add(new EventDelegate(this, "Disappear"));
        }
        tf = m_oShow.transform.FindChild("Btn_TransTo");
        if (tf != null)
        {
            m_Btn_TransTo = tf.GetComponent<UIButton>();
            if (m_Btn_TransTo != null)
                m_Btn_TransTo.onClick.Add(new EventDelegate(this, "TransTo"));
        }
        #endregion
        #region Text Label
        tf = m_oShow.transform.FindChild("Label_title");
        if (tf != null)
        {
            m_Label_Title = tf.GetComponent<UILabel>();
        }
        #endregion
        #region 滑动panel
        //滚动条 panel
        tf = m_oShow.transform.FindChild("List");
        if (tf != null)
        {
            obj_List = tf.gameObject;
            m_ScrollPanel = obj_List.GetComponent<UIScrollView>();

            //滚动条 panel 的 grid
            tf = obj_List.transform.FindChild("Grid_Info");
            if (tf != null)
            {
                m_Grid_ActList = tf.GetComponent<UIGrid>();
                //滚动条 panel 的 grid 的 （列表子项）OneInfo
                tf = tf.transform.FindChild("OneInfo");
                if (tf != null)
                {
                    obj_OneInfo = tf.gameObject;
                    m_SprOneInfo = obj_OneInfo.GetComponent<UISprite>();
                    m_Btn_Select = obj_OneInfo.GetComponent<UIButton>();
                    if (m_Btn_Select != null)
                    {
                        m_Btn_Select.tweenTarget = null;
                    }
                    tf = obj_OneInfo.transform.FindChild("Label_Name");
                    if (tf != null)
                    {
                        m_uiLabel_Name = tf.GetComponent<UILabel>();
                    }
                    //列表子项 OneInfo 隐藏
                    if (obj_OneInfo != null)
                    {
                        // The template stays inactive. Only its clones appear in the grid.
                        obj_OneInfo.gameObject.SetActive(false);
                    }
                }
            }
        }
        #endregion

        Show();
    }

    /// <summary>
    /// 对话框界面显隐 设置
    /// </summary>
    public override void OnShowStateChange()
    {
        // Showing rebuilds or refreshes the rows. Hiding only clears the highlight, and the rows
        // stay cached.
        if (m_oShow != null)
        {
            if (this.Visible)
            {
                this.Show();
            }
            else
            {
                this.CloseUI();
            }
        }
        // 重置滚动条  重置列表位置
        ResetPos();
    }


    /// <summary>
    /// Unity calls this when the form object is destroyed. Resetting TransmiKind to None makes the
    /// next ShowTransmi call reload the destinations.
    /// </summary>
    void OnDestroy()
    {
        DoReset();
    }
	#endregion

    #region 界面交互、界面数据
    /// <summary>
    /// 外部调用UI显示
    /// </summary>
    /// <param name="strTrafficName"></param>
    /// <param name="eTransmiKind"></param>
    public void ShowTransmi(string strTrafficName,Game.Type.E_TransmiKind eTransmiKind)
    {
        //交通类型相同 
        if (eTransmiKind == TransmiKind)
        {
            //显示界面
            Appear();
            // Reopening with the same kind keeps the loaded destinations and cached rows.
            // TrafficName is not replaced on this path.
            return;
        }

        //交通工具名
        TrafficName = strTrafficName;
        //交通工具类型
        TransmiKind = eTransmiKind;
        //获得交通工具  传送地点名称相关信息
        GetTransportInfo();

        //交通工具类型 判断
        if (TransmiKind != E_TransmiKind.None)
        {
            //显示界面
            Appear();
        }
    }
    /// <summary>
    /// 获得交通工具  传送地点名称相关信息
    /// </summary>
    void GetTransportInfo()
    {
        // Each case allocates one slot more than its destination count and fills slots
        // 1..Length-1. For each slot it reads the name table plus columns 1, 2 and 3 of the map
        // table as scene number, X and Y. The field m_byIdx doubles as the loop counter. That
        // counter value is also stored as byIdx, which Select and the server request later use.
        switch (TransmiKind)
        {
            case E_TransmiKind.UFO:
                // For example, a size of 20 gives destinations 1 to 19.
                m_rTransmiInfoArray = new Game.Type.rTransmiInfo[20];
                m_byIdx = 1;
                while (m_byIdx < m_rTransmiInfoArray.Length)
                {
                    //传送地点名称
                    m_rTransmiInfoArray[m_byIdx].strName = gTransportationConst.TransmiDestinatiUFO[m_byIdx];
                    //传送地图的ID
                    m_rTransmiInfoArray[m_byIdx].iSceneNum = gTransportationConst.TransmiMapUFO[m_byIdx, 1];
                    //传送坐标
                    m_rTransmiInfoArray[m_byIdx].iX = gTransportationConst.TransmiMapUFO[m_byIdx, 2];
                    m_rTransmiInfoArray[m_byIdx].iY = gTransportationConst.TransmiMapUFO[m_byIdx, 3];
                    //传送地图索引
                    m_rTransmiInfoArray[m_byIdx].byIdx = m_byIdx;

                    m_byIdx++;
                }
                break;
            case E_TransmiKind.Submarine:
                m_rTransmiInfoArray = new Game.Type.rTransmiInfo[3];
                m_byIdx = 1;
                while (m_byIdx < m_rTransmiInfoArray.Length)
                {
                    //传送地点名称
                    m_rTransmiInfoArray[m_byIdx].strName = gTransportationConst.TransmiDestinatiSubmarine[m_byIdx];
                    //传送地图的ID
                    m_rTransmiInfoArray[m_byIdx].iSceneNum = gTransportationConst.TransmiMapSubmarine[m_byIdx, 1];
                    //传送坐标
                    m_rTransmiInfoArray[m_byIdx].iX = gTransportationConst.TransmiMapSubmarine[m_byIdx, 2];
                    m_rTransmiInfoArray[m_byIdx].iY = gTransportationConst.TransmiMapSubmarine[m_byIdx, 3];
                    //传送地图索引
                    m_rTransmiInfoArray[m_byIdx].byIdx = m_byIdx;

                    m_byIdx++;
                }

                break;
            case E_TransmiKind.LandingCraft:
                m_rTransmiInfoArray = new Game.Type.rTransmiInfo[4];
                m_byIdx = 1;
                while (m_byIdx < m_rTransmiInfoArray.Length)
                {
                    //传送地点名称
                    m_rTransmiInfoArray[m_byIdx].strName = gTransportationConst.TransmiDestinatiLandingCraft[m_byIdx];
                    //传送地图的ID
                    m_rTransmiInfoArray[m_byIdx].iSceneNum = gTransportationConst.TransmiMapLandingCraft[m_byIdx, 1];
                    //传送坐标
                    m_rTransmiInfoArray[m_byIdx].iX = gTransportationConst.TransmiMapLandingCraft[m_byIdx, 2];
                    m_rTransmiInfoArray[m_byIdx].iY = gTransportationConst.TransmiMapLandingCraft[m_byIdx, 3];
                    //传送地图索引
                    m_rTransmiInfoArray[m_byIdx].byIdx = m_byIdx;
                    m_byIdx++;
                }

                break;
            // For None or any other kind, the previous array is left untouched.
            default:
                break;
        }
    }
    #region Show 交互
    /// <summary>
    /// 对话框界面显示
    /// </summary>
    void Show()
    {
        // Hides all cached rows first when there are more of them than the new destinations.
        // Switching from 19 UFO rows to 2 submarine rows hides rows 1 to 19, and the loop below
        // reactivates only rows 1 and 2.
        CloseOneInfoObj();
        #region 标题变更
        m_Label_Title.text = TrafficName;
        #endregion
        //刷新设置
        if (DicObj_List != null)
        {
            // Row i matches array slot i, so i starts at 1 to skip the unused slot 0.
            for (byte i = 1; i < m_rTransmiInfoArray.Length; ++i)
            {
                //之前已经有当前数据了
                if (DicObj_List.ContainsKey(i))
                {
                    //获得之前的对象
                    DicObj_List.TryGetValue(i, out Temp_OnInfo);
                    if (Temp_OnInfo != null)
                    {
                        //显示对象
                        Temp_OnInfo.SetActive(true);
                        //名称
                        tf = Temp_OnInfo.transform.FindChild("Label_Name");
                        if (tf != null)
                        {
                            Temp_uiLabel_Name = tf.GetComponent<UILabel>();
                        }
                        // The text comes from the current array, so a reused row takes the new
                        // vehicle's name for that index.
                        Temp_uiLabel_Name.text = m_rTransmiInfoArray[i].strName;
                    }
                }
                else //之前没有当前数据
                {
                    //设置列表名字
                    m_uiLabel_Name.text = m_rTransmiInfoArray[i].strName;
                    // The template label was set just above, so the clone made below starts with
                    // this name already shown.
                    Temp_OnInfo = null;
                    //添加对象
                    Temp_OnInfo = NGUITools.AddChild(obj_OneInfo.transform.parent.gameObject, this.obj_OneInfo.gameObject);
                    //赋值对象索引
                    if (Temp_OnInfo != null)
                    {
                        // The clone is named after its index. The click parameter below carries
                        // the same index into Select.
                        Temp_OnInfo.name = i.ToString();
                        //设置点击回调事件
                        m_Btn_Select = Temp_OnInfo.GetComponent<UIButton>();
                        if (m_Btn_Select != null)
                        {
                            //添加回调函数
                            eventDelegate_Select = new EventDelegate(this, "Select");
                            //设置按钮的值
                            eventDelegate_Select.parameters[0].value = m_rTransmiInfoArray[i].byIdx;
                            // Clearing first keeps one Select callback per row, even if the
                            // template's button already had handlers.
                            m_Btn_Select.onClick.Clear();
                            //添加按钮回调
                            m_Btn_Select.onClick.Add(eventDelegate_Select);
                        }
                        //缓存对象
                        DicObj_List.Add(i, Temp_OnInfo);
                    }
                }

                //启用对象
                Temp_OnInfo.SetActive(true);
            }
        }
        //重置滚动条  重置列表位置
        ResetPos();
    }
    void ResetPos()
    {
        #region 重置滚动条  重置列表位置 
        if (m_ScrollPanel != null)
        {
            m_ScrollPanel.ResetPosition();
        }
        if (m_Grid_ActList != null)
        {
            m_Grid_ActList.Reposition();
        }
        #endregion
    }

    /// <summary>
    /// Highlights the clicked row and records its index. Clicking the same row again leaves it
    /// highlighted. A different row first returns the old one to white, and index 0 means nothing
    /// was selected before.
    /// </summary>
    void Select(byte byIdx)
    {
        //不是同一个
        if (m_bySelectIdx != byIdx)
        {
            //重置变色
            if (m_bySelectIdx != 0 && m_SprSelectOneInfo != null)
            {
                // Only the previous row is reset here. The new row is coloured below, once it has
                // been found in the cache.
                m_SprSelectOneInfo.color = C_White;
            }
        }
        //获得点击的对象
        if (DicObj_List.ContainsKey(byIdx))
        {
            // An index with no cached row stops here, and neither the stored index nor the stored
            // sprite changes.
            if (!DicObj_List.TryGetValue(byIdx, out Temp_OnInfo))
            {
                return;
            }
        }
        else
        {
            return;
        }
        // The colour is set on the row's own UISprite, and that sprite is kept so the next
        // selection or CancelSelect can whiten it.
        m_SprOneInfo = Temp_OnInfo.GetComponent<UISprite>();
        if (m_SprOneInfo == null)
            return;
        m_SprOneInfo.color = C_Select;

        //当前选择的 对象
        m_SprSelectOneInfo = m_SprOneInfo;
        //当前选项索引
        m_bySelectIdx = byIdx;
    }

    /// <summary>
    /// 传送 按钮点击 回调
    /// </summary>
    private void TransTo()
    {
        //没有选择传送地点显示
        if (m_bySelectIdx == 0)
        {
            // Index 0 is the unused slot, so it stands for no selection.
            UIHandle.AC_shortMsgForm.showMsg("请选择地点", 1.5f);
            return;
        }
        else
        {
            //检测是否可以传送
            CheckCanTransTo(m_bySelectIdx);
        }
    }
    //取消选择
    void CancelSelect()
    {
        //重置旧选择
        if (m_bySelectIdx != 0 && m_SprSelectOneInfo != null)
        {
            // Only the colour and the index are cleared. m_SprSelectOneInfo keeps its reference
            // until the next Select.
            m_SprSelectOneInfo.color = C_White;
        }
        //重置点击的选择
        m_bySelectIdx = 0;
    }
    //检测是否可以传送
    void CheckCanTransTo(byte bySelectIdx)
    {
        // The checks run in this order: the rule check in gGameRuleFunc.CanDoTransmi, then the
        // submarine scene rule. Only after both pass is the request sent. It carries the selected
        // entry's byIdx, converted by ByteToChar, under the rPlayerCanTransmiRequest id. TransTo
        // is the only caller here and passes m_bySelectIdx, so the parameter and the field hold
        // the same value.
        if (!Game.Utility.gGameRuleFunc.CanDoTransmi())
        {
            UIHandle.AC_shortMsgForm.showMsg("燃料不足以传送", 1.5f);
            return;
        }

        // Only the submarine depends on the current scene. Index 2 is refused on land and index 1
        // under water, and in both cases no message is shown.
        if(TransmiKind == E_TransmiKind.Submarine)
        {
            //地上
            if (!Game.Utility.gGameRuleFunc.IsInWaterScene())
            {
                if(bySelectIdx == 2)//传送到地上
                {
                    return;
                }
            }
            else//海底
            {
                if (bySelectIdx == 1)//传送到海底
                {
                    return;
                }
            }
        }


        //后端通知可以赋值
        WL.GameManager.FConnect.SedMessage((byte)CD.ProtoPlayerIDDefine.rPlayerCanTransmiRequest, Game.Connect.CBaseConnect.ByteToChar(m_rTransmiInfoArray[m_bySelectIdx].byIdx));
    }
    #endregion

    #region  重置 关闭
    /// <summary>
    /// 界面数据、显示数据重置
    /// </summary>
    void DoReset()
    {
        // Only the cache entries are dropped. The clone objects themselves are not destroyed here.
        DicObj_List.Clear();
        m_rTransmiInfoArray = null;
        m_SprSelectOneInfo = null;
        m_bySelectIdx = 0;
        // None never equals a real vehicle kind, so the next ShowTransmi call always reloads the
        // array.
        TransmiKind = E_TransmiKind.None;
    }
    /// <summary>
    /// 对话框界面关闭
    /// </summary>
    private void CloseUI()
    {
        //取消选择
        CancelSelect();
    }
    /// <summary>
    /// 对话框界面 关闭 子对象关闭
    /// </summary>
    private void CloseOneInfoObj()
    {
        // With no cached rows there is nothing to hide. This check also runs before
        // m_rTransmiInfoArray is read.
        if (DicObj_List.Count == 0)
        {
            return;
        }

        // Hiding happens only when cached rows outnumber the current destinations. With 3 cached
        // rows and 2 destinations (Length 3), 3 <= 2 is false, so all 3 rows are hidden.
        if (DicObj_List.Count <= m_rTransmiInfoArray.Length - 1)
        {
            return;
        }
        // Keys run from 1 to Count because Show adds them in that order, one per new index.
        for (byte i = 1; i <= DicObj_List.Count; i++)
        {
            if (DicObj_List.ContainsKey(i))
            {
                //获得子对象
                DicObj_List.TryGetValue(i, out Temp_OnInfo);
                if (Temp_OnInfo != null)
                {
                    Temp_OnInfo.SetActive(false);
                }
                // This writes back the same object that was just read, so the entry is unchanged.
                DicObj_List[i] = Temp_OnInfo;
            }
        }
    }
    #endregion
	#endregion
}
