/*
 * Runs the production-queue panel. It has five slot buttons, each showing an item picture, a name,
 * the minutes left and a progress bar, plus buttons to start, pause, abort or instantly finish
 * making. Slot contents come from CUtensilManage.Instance.MakingThingAry, and the queue order
 * comes from WL.InGamePlayer.MakingIdxList. AddOne and ClearOne fill or empty one slot, while
 * Update refreshes the slot named by MakingThingIdx every frame. The queue order is read back from
 * each button's vertical position in the grid, so dragging buttons reorders what DoContinueMaking
 * sends to the server. Start must run first, because it wires the arrays and ends by hiding the
 * panel.
 */
using System;
using UnityEngine;
using Game.Data;
public class CComputerForm : MonoBehaviour
{
    /// <summary>
    /// These arrays hold six entries, but Start fills only indices 1 to 5. An index is a button's
    /// fixed id, not its place in the queue.
    /// </summary>
    public UIButton[] SelectBtn = new UIButton[6];
    public UILabel[] Label = new UILabel[6];
    public UILabel[] Label2 = new UILabel[6];
    public UISprite[] ItemPic = new UISprite[6];
    public UIScrollBar[] TimeBar = new UIScrollBar[6];

    public UIButton BtnMakeUp;
    public UIButton BtnPause;
    public UIButton BtnAbortMaking;
    public UIButton BtnCompleteMake;

    private GameObject goDragandDropRoot;
    private ExampleDragDropItem[] DragDropItem = new ExampleDragDropItem[6];

    private UIGrid uigrid;
    private UILabel TitleLabel;

    /// <summary>
    /// Set in Start and cleared in OnDestroy. Other code reaches the panel through this static.
    /// </summary>
    public static CComputerForm Instance = null;
    void Start()
    {
        Instance = this;

        goDragandDropRoot = transform.Find("Container/Drag and Drop Root").gameObject;
        Transform t;

        t = transform.Find("Container/Label");
        if (t != null)
        {
            TitleLabel = t.GetComponent<UILabel>();
        }


        GameObject go = transform.Find("Container/Grid").gameObject;

        uigrid = go.GetComponent<UIGrid>();
        // Grid child i-1 becomes button i and is renamed to its id. It is parked at y -210 and
        // hidden, so ComputerIdx maps it to 6 and it occupies no queue slot.
        for (int i = 1; i <= 5; i++)
        {
            SelectBtn[i] = go.transform.GetChild(i - 1).GetComponent<UIButton>();
            SelectBtn[i].name = i.ToString();
            SelectBtn[i].transform.localPosition = new Vector3(0, -210);

            DragDropItem[i] = SelectBtn[i].transform.GetComponent<ExampleDragDropItem>();

            t = SelectBtn[i].transform.Find("Label");
            if (t != null)
            {
                Label[i] = t.GetComponent<UILabel>();
            }
            t = SelectBtn[i].transform.Find("Label2");
            if (t != null)
            {
                Label2[i] = t.GetComponent<UILabel>();
            }

            t = SelectBtn[i].transform.Find("Sprite");
            if (t != null)
            {
                ItemPic[i] = t.GetComponent<UISprite>();
            }

            t = SelectBtn[i].transform.Find("Bar");
            if (t != null)
            {
                TimeBar[i] = t.GetComponent<UIScrollBar>();
                // A bar size of 0 with value 1 shows an empty bar. ClearOne restores this same
                // state.
                TimeBar[i].barSize = 0;
                TimeBar[i].value = 1;
            }

            Game.Utility.g_Func.SetGOActive(SelectBtn[i].gameObject, false);
        }
        GameObject goContainer = transform.FindChild("Container").gameObject;

        Game.Utility.g_Func.CreateBtnClick(goContainer, "Btn_Close_s", "Btn_Close_s", this, "FormDisAppear");

        BtnMakeUp = Game.Utility.g_Func.CreateBtnClick(goContainer, "Btn_MakeUp", "Btn_MakeUp", this, "DoContinueMaking");
        BtnPause = Game.Utility.g_Func.CreateBtnClick(goContainer, "Btn_Pause", "Btn_Pause", this, "DoPauseMaking");
        BtnAbortMaking = Game.Utility.g_Func.CreateBtnClick(goContainer, "Btn_AbortMaking", "Btn_AbortMaking", this, "DoAbortMaking");
        BtnCompleteMake = Game.Utility.g_Func.CreateBtnClick(goContainer, "Btn_CompleteMake", "Btn_CompleteMake", this, "CompleteMake");

        BtnMakeUp.isEnabled = false;
        BtnPause.isEnabled = false;
        BtnAbortMaking.isEnabled = false;
        BtnCompleteMake.isEnabled = false;


        // If something is already being made when the form is built, only pause, abort and
        // complete are usable, and reordering by drag is locked.
        if (WL.InGamePlayer.MakingThingIdx != 0)
        {
            BtnMakeUp.isEnabled = false;
            BtnPause.isEnabled = true;
            BtnAbortMaking.isEnabled = true;
            BtnCompleteMake.isEnabled = true;
            SetBtnDrag(false);
        }
        // The panel starts hidden, and FormAppear is what shows it.
        FormDisAppear(null);
    }

    void Update()
    {
        if (WL.InGamePlayer && WL.InGamePlayer.MakingThingIdx > 0)
        {
            // Remaining minutes are rounded up: 150 seconds left gives 2.5, which displays as
            // "3分".
            Label2[WL.InGamePlayer.MakingThingIdx].text = Mathf.Ceil((float)(WL.InGamePlayer.MakeEndTime - DateTime.Now).TotalMinutes).ToString() + "分";
            if (WL.InGamePlayer.MakeEndTime != DateTime.MinValue)
            {
                // The bar shows the elapsed fraction, with MakeRequireTime in seconds: 600
                // required and 150 left gives 1 - 150/600 = 0.75. It is skipped while MakeEndTime
                // is still DateTime.MinValue.
                TimeBar[WL.InGamePlayer.MakingThingIdx].barSize = 1 - (float)(WL.InGamePlayer.MakeEndTime - DateTime.Now).TotalSeconds / (float)WL.InGamePlayer.MakeRequireTime;
            }
            // While making, the house NPC whose ID matches MarkHumanID is kept in the sitting
            // pose.
            if (CHouseForm.Instance.MakeNpc && WL.InGamePlayer.MarkHumanID == CHouseForm.Instance.MakeNpc.ID)
            {
                CHouseForm.Instance.MakeNpc.Pose_Kind = Game.Type.E_Pose.Sit;
            }
        }
        // The grid is re-enabled every frame, as it also is in AddOne and ClearOne, so it takes
        // part in layout again after slots are shown or hidden.
        uigrid.enabled = true;
    }

    /// <summary>
    /// Drops the static Instance and all cached references so nothing keeps the destroyed panel
    /// alive.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
        SelectBtn = null;
        Label = null;
        Label2 = null;
        ItemPic = null;
        TimeBar = null;

        BtnMakeUp = null;
        BtnPause = null;
        BtnAbortMaking = null;
        BtnCompleteMake = null;

        goDragandDropRoot = null;
        DragDropItem = null;
        uigrid = null;
        TitleLabel = null;
    }

    /// <summary>
    /// Empties one slot by button id and sends its button back to the hidden y -210 position, which
    /// takes it out of the slot order.
    /// </summary>
    public void ClearOne(byte byMakingIdx)
    {
        ItemPic[byMakingIdx].spriteName = string.Empty;
        Label[byMakingIdx].text = string.Empty;
        Label2[byMakingIdx].text = string.Empty;
        TimeBar[byMakingIdx].barSize = 0;
        TimeBar[byMakingIdx].value = 1;

        SelectBtn[byMakingIdx].transform.localPosition = new Vector3(0, -210);
        Game.Utility.g_Func.SetGOActive(SelectBtn[byMakingIdx].gameObject, false);
        uigrid.enabled = true;

        // The action buttons are reset to disabled only once the queue list is empty. Otherwise
        // the other queued slots keep the current state.
        if (WL.InGamePlayer.MakingIdxList.Count == 0)
        {
            SelectBtn[byMakingIdx].isEnabled = true;

            BtnMakeUp.isEnabled = false;
            BtnPause.isEnabled = false;
            BtnCompleteMake.isEnabled = false;
            BtnAbortMaking.isEnabled = false;

        }

        SetTitleLabel();
    }

    /// <summary>
    /// Fills the slot for a button id (1 to 5) from MakingThingAry at that same index. The entry
    /// must name an existing item, since its data is read without checks.
    /// </summary>
    public void AddOne(byte byMakingIdx)
    {

        float TmpNum, PassTime;
        int MakeReqTime;

        Game.Data.COneItemData OneItemData = Game.Data.DataMgrs.ItemData.GetOneItem(CUtensilManage.Instance.MakingThingAry[byMakingIdx].Id);

        ItemPic[byMakingIdx].spriteName = OneItemData.BoySGID.ToString();
        ItemPic[byMakingIdx].atlas = WL.GameManager.AtlasManager.GetAtlas_Item(ItemPic[byMakingIdx], OneItemData.BoySGID);
        ItemPic[byMakingIdx].MakePixelPerfect();


        // Large icons are scaled to fit a 40-pixel box by their longer side: an 80x60 sprite gets
        // scale 0.5 and shows as 40x30.
        if (ItemPic[byMakingIdx].width > 40 || ItemPic[byMakingIdx].height> 40)
        {
            int tmp;
            tmp = ItemPic[byMakingIdx].width> ItemPic[byMakingIdx].height ? ItemPic[byMakingIdx].width: ItemPic[byMakingIdx].height;
            TmpNum = 40f / (float)tmp;
            
            ItemPic[byMakingIdx].transform.localScale = new Vector3(TmpNum, TmpNum);
        }

        Label[byMakingIdx].text = OneItemData.Name.ToString();

        MakeReqTime = CUtensilManage.Instance.GetMakeRequireTime(CUtensilManage.Instance.MakingThingAry[byMakingIdx].Id, CUtensilManage.Instance.MakingThingAry[byMakingIdx].Quant);

        // PassTime is in milliseconds and MakeReqTime in seconds. For example, 600 required and
        // 150000 passed gives 450 seconds, which is 7.5 minutes and displays as "8分". Overdue
        // items clamp to 0.
        TmpNum = MakeReqTime - ((long)CUtensilManage.Instance.MakingThingAry[byMakingIdx].PassTime / (long)1000);
        TmpNum = TmpNum / (float)60;
        if (TmpNum < 0)
        {
            TmpNum = 0;
        }

        Label2[byMakingIdx].text = Mathf.Ceil(TmpNum).ToString() + "分";

        // Passed time is capped at the full requirement, so the bar never exceeds 1: 150000 of
        // 600000 gives 0.25.
        PassTime = (float)CUtensilManage.Instance.MakingThingAry[byMakingIdx].PassTime;
        if (PassTime > MakeReqTime * 1000)
        {
            PassTime = MakeReqTime * 1000;
        }

        TimeBar[byMakingIdx].barSize = PassTime / (MakeReqTime * (float)1000);
        TimeBar[byMakingIdx].value = 1;

        Game.Utility.g_Func.SetGOActive(SelectBtn[byMakingIdx].gameObject, true);

        uigrid.enabled = true;

        // When nothing is being made, only the start button is usable.
        if (WL.InGamePlayer.MakingThingIdx == 0)
        {
            SelectBtn[byMakingIdx].isEnabled = true;

            BtnMakeUp.isEnabled = true;
            BtnPause.isEnabled = false;
            BtnAbortMaking.isEnabled = false;
            BtnCompleteMake.isEnabled = false;
        }

        SetTitleLabel();
    }


    /// <summary>
    /// Rebuilds the queue list from the visual order, from slot 1 downward, keeping only buttons
    /// whose entry has a nonzero item Id. It then sends that order and hides the panel.
    /// </summary>
    public void DoContinueMaking(GameObject go)
    {
        string MakingIdxStr = string.Empty;
        WL.InGamePlayer.MakingIdxList.Clear();

        for (byte i = 1; i <= 5; i++)
        {
            if (CUtensilManage.Instance.MakingThingAry[GetBtnIdxbySlot(i)].Id != 0)
            {
                WL.InGamePlayer.MakingIdxList.Add(GetBtnIdxbySlot(i));
            }
        }

        // The payload is always five characters, one byte per slot, padded with 0. For example,
        // list [3,1] becomes the characters 3,1,0,0,0.
        for (byte i = 1; i <= 5; i++)
        {
            if (i > WL.InGamePlayer.MakingIdxList.Count)
            {
                MakingIdxStr += Game.Connect.CBaseConnect.ByteToChar(0);
            }
            else
            {
                MakingIdxStr += Game.Connect.CBaseConnect.ByteToChar(WL.InGamePlayer.MakingIdxList[i - 1]);
            }
        }

        WL.InGamePlayer.UseComputer = 2;

        WL.GameManager.FConnect.SedMessage((byte)62,
                                (byte)6,
                                (string)MakingIdxStr);

        CUtensilManage.Instance.DoContinueMaking(false);

        FormDisAppear();
    }


    /// <summary>
    /// Converts a button's y position to a slot, with rows 42 pixels apart: y 0 gives 1 and y -84
    /// gives 3. The parked y -210 gives 6, which returns 0.
    /// </summary>
    public byte ComputerIdx(UIButton uibtn)
    {
        if (uibtn)
        {
            byte TmpNum;
            TmpNum = (byte)(Mathf.Abs(uibtn.transform.localPosition.y) / 42 + 1);
            if (TmpNum > 5 || TmpNum < 0)
            {
                return 0;
            }
            return TmpNum;
        }
        return 0;
    }

    /// <summary>
    /// The inverse of ComputerIdx: it finds which button id currently sits in a slot, or returns 0
    /// if none does.
    /// </summary>
    public byte GetBtnIdxbySlot(byte bySlot)
    {
        for (byte i = 1; i <= 5; i++)
        {
            if ((byte)(Mathf.Abs(SelectBtn[i].transform.localPosition.y) / 42 + 1) == bySlot)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Hides the panel by moving it off-screen instead of deactivating it, so Update keeps ticking
    /// the progress display.
    /// </summary>
    public void FormDisAppear(GameObject go = null)
    {
        Game.Utility.g_Func.SetGOActive(goDragandDropRoot, false);
        transform.localPosition = new Vector3(0, 10000f);
        
    }

    /// <summary>
    /// Re-adds every queued slot, shows the panel, and allows dragging only while nothing is being
    /// made.
    /// </summary>
    public void FormAppear(GameObject go = null)
    {
        if (WL.InGamePlayer.MakingIdxList.Count > 0)
        {
            for (int i = 0; i < WL.InGamePlayer.MakingIdxList.Count; i++)
            {
                AddOne(WL.InGamePlayer.MakingIdxList[i]);
            }
        }

        Game.Utility.g_Func.SetGOActive(goDragandDropRoot, true);
        transform.localPosition = new Vector3(0, 0);

        SetTitleLabel();

        if (WL.InGamePlayer.MakingThingIdx > 0)
        {
            SetBtnDrag(false);
        }
        else
        {
            SetBtnDrag(true);
        }
    }

    /// <summary>
    /// Abort logic lives entirely in CUtensilManage.
    /// </summary>
    public void DoAbortMaking(GameObject go = null)
    {
        CUtensilManage.Instance.DoAbortMaking();
    }

    public void CompleteMake(GameObject go = null)
    {
        int NowTime;
        // The instant-finish cost is one unit per started three minutes left: 400 seconds gives
        // 400/180 = 2.22, rounded up to 3.
        NowTime = Mathf.CeilToInt((float)((TimeSpan)(WL.InGamePlayer.MakeEndTime - DateTime.Now)).TotalSeconds / (60f * 3));
        Action yesDo = () => { SedCompleteMake(); };
        // 立即完成的是製作中的那一格 (訊息與花費都依它), SedCompleteMake 送出 MsgIdx2
        CUtensilManage.Instance.MsgIdx2 = (ushort)WL.InGamePlayer.MakingThingIdx;

        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(yesDo, Game.Utility.g_Func.DoNothing()
                        , "[FF0000FF]" + Game.Data.DataMgrs.ItemData.GetName(CUtensilManage.Instance.MakingThingAry[WL.InGamePlayer.MakingThingIdx].Id) + "[FFFFFFFF]制作立即完成需消耗[FF0000FF]" + NowTime.ToString() + "绿钻[FFFFFFFF]\n是否确定?"
                        , true);
    }

    /// <summary>
    /// Sends the chosen slot index as a single character. It runs from the confirm dialog opened by
    /// CompleteMake, after MsgIdx2 has been set.
    /// </summary>
    public void SedCompleteMake()
    {
        WL.GameManager.FConnect.SedMessage((byte)64
                       , (byte)5
                       , Game.Connect.CBaseConnect.ByteToChar((byte)CUtensilManage.Instance.MsgIdx2));
    }

    /// <summary>
    /// Asks for confirmation first, and only then lets CUtensilManage pause.
    /// </summary>
    public void DoPauseMaking(GameObject go = null)
    {
        Action yesDo = () => { CUtensilManage.Instance.DoPauseMaking(); };

        Game.Logic.UIHandle.AC_shortMsgForm.showMsg(yesDo, Game.Utility.g_Func.DoNothing()
                        , "制作物品中，请问要暂停制作吗？", true);
    }

    public void SetTimeBarActive(byte byMakingIdx, bool bActive)
    {
        Game.Utility.g_Func.SetGOActive(TimeBar[byMakingIdx].gameObject, bActive);
    }

    /// <summary>
    /// Shows the queue count against capacity: 5 when isPCinHouse is true, otherwise 3.
    /// </summary>
    public void SetTitleLabel()
    {
        if (CUtensilManage.Instance.isPCinHouse())
        {
            TitleLabel.text = String.Format("目前排程：{0:D}/{1:D}", WL.InGamePlayer.MakingIdxList.Count, 5);
        }
        else
        {
            TitleLabel.text = String.Format("目前排程：{0:D}/{1:D}", WL.InGamePlayer.MakingIdxList.Count, 3);
        }
    }

    /// <summary>
    /// Turns the drag component on or off for all five slot buttons, which is what locks or unlocks
    /// reordering.
    /// </summary>
    public void SetBtnDrag(bool bDrag)
    {
        for (int i = 1; i <= 5; i++)
        {
            DragDropItem[i].enabled = bDrag;
        }
    }
}
