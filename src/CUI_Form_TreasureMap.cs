/*
 * Shows the treasure map as a full-screen form that closes when any part of it is tapped.
 */
using UnityEngine;
using Game.Utility;
using Game;

public class CUI_Form_TreasureMap : CBaseForm
{
	public CUI_Form_TreasureMap()
	{
		
    }

    public override string MyObjName
    {
        get { return "Form_TreasureMap"; }
    }

    public override void OnCreateDo()
    {
        if (FShowObj == null)
        {
            return;
        }

        // 點整個畫面可以關畫面
        UIButton button = g_Func.GetComponent<UIButton>(FShowObj);
        if (button != null)
        {
            button.onClick.Clear();
            button.onClick.Add(new EventDelegate(this, "DoDisappear")); 
        }
    }

    public override void OnShowStateChange()
    {
        // Does nothing else on show or hide; the only behavior is the close button set up in
        // OnCreateDo.
        if (FShowObj == null)
        {
            return;
        }
    }

    private void DoDisappear()
    {
        Disappear();
    }
}
