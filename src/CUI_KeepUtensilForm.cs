/*
** 点击NPC后打开器物保管箱
*/
using UnityEngine;


public class CUI_KeepUtensilForm : CUI_ItemGridForm
{
    public CUI_KeepUtensilForm()
    {
    }


    /// <summary>
    /// Returns the in-game player's item array, or null when no player is in the game, so the grid
    /// has nothing to show before a player exists.
    /// </summary>
    protected override Game.Type.Thing.CBaseThing[] FRefThingAry
    {
        get
        {
            if (WL.InGamePlayer != null)
            {
                return WL.InGamePlayer.Thing;
            }
            else
            {
                return null;
            }
        }
    }

    public override float C_GridStartX
    {
        get { return 0; }
    }

    public override float C_GridStartY
    {
        get { return 0; }
    }

    /// <summary>
    /// 对象名称
    /// </summary>
    public override string MyObjName
    {
        get { return("Form_KeepUtensil"); }
    }

    /// <summary>
    /// 当窗体创建时需要做的事情在此(当然以后还有Init)
    /// </summary>
    public override void OnCreateDo()
    {
        // All button and grid wiring happens once, at creation.
        LinkAllObj();
    }


    /// <summary>
    /// 当显示状态改变时需要做的事情在此
    /// </summary>
    public override void OnShowStateChange()
    {
        // Item images are refreshed only when the form's display object exists.
        if (m_oShow != null)
        {
            Game.Logic.UIHandle.UI_ItemForm.UpdateItemImage();
        }
    }


    /// <summary>
    /// 打开界面
    /// </summary>
    public void Appear(Game.Type.E_NpcStoreKind eKind)
    {
        // eKind is not used, so the form opens the same way for every store kind.
        base.Appear();
    }


    /// <summary>
    /// 消失
    /// </summary>
    public override void Disappear()
    {
        base.Disappear();
        if (CMainForm.Instance != null)
        {
            // Closing the form also hides any item info popup that was left open from it.
            CMainForm.Instance.ShowPopItemInfo(false, null, Game.Type.E_PopInfoShowkind.None, true, true);
        }
    }


    /// <summary>
    /// 链接所有的对象
    /// </summary>
    private void LinkAllObj()
    {
        if (!m_oShow)
        {
            return;
        }

        // The form is kept hidden while its button and grid are wired, and is made visible only
        // once Go_SetActive is found; if that child is missing, the form stays hidden.
        Visible = false;
        Transform TFSetActive = m_oShow.transform.FindChild("Go_SetActive");
        if (!TFSetActive)
        {
            return;
        }

        // Btn_Close is bound to Disappear by method name, so renaming Disappear would silently
        // break the close button.
        Game.Utility.g_Func.UIBtnAddClickMethod(TFSetActive.gameObject, "Btn_Close", this, "Disappear", true, false);

        // Builds the item grid under Go_SetActive, passing FirstGridInitDelg as its init callback.
        DoCreateGrids(TFSetActive.gameObject, FirstGridInitDelg, Game.Type.E_FormType.TradeItem, Game.Type.E_Itemkind.Body, 0, 0, 10, 5, false, true, 1f, 1f);

        Visible = true;
    }


    /// <summary>
    /// 最先的界面格子初始化回调
    /// </summary>
    private void FirstGridInitDelg()
    {

    }


    /// <summary>
    /// 选择了一个
    /// </summary>
    private void DoSelectOne(GameObject oSele)
    {
    }
}
