//任务界面代码
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Type;

using Game.Show.UI;
using Game.Data;
using Game.Utility;

namespace Game.Show.UI
{
    /// <summary>
    /// Plain value for one row of the task list: the display name, the id that SetToggleObjDo
    /// writes into the row object's name, and whether the row is drawn in the finished style.
    /// </summary>
    public struct rOneTaskInfo
    {
        public string Name;
        public ushort ID;
        public bool Finished;

        /// <summary>
        /// Stores the three arguments as given, with no checks, so an empty name or a zero id is
        /// kept unchanged.
        /// </summary>
        public rOneTaskInfo(string strName, ushort strId,bool bFinished)
        {
            Name = strName;
            ID = strId;
            Finished = bFinished;
        }
    }

	public class CUI_TaskViewForm : CBaseForm
	{
        public CUI_TaskViewForm()
			: base()
		{
		}

        /// <summary>
        /// Number of rows on one page. SetToggleObjDo uses it to slice TaskList and TaskCheck uses
        /// it to compute TotalPages. TaskCheck also uses it as the limit on its id-probing loop.
        /// </summary>
        private const int C_TaskPerPage = 10;

        public override string MyObjName
		{
			get { return "Form_TaskView"; }
		}

        /// <summary>
        /// TaskCheck rebuilds this list only while one of the player's change flags is set.
        /// Otherwise the previous contents are kept and drawn again.
        /// </summary>
        List<rOneTaskInfo> TaskList = new List<rOneTaskInfo>();

        /// <summary>
        /// The current page, counted from 1. NextPage and PrePage only move it within
        /// 1..TotalPages.
        /// </summary>
        private byte byNowPage = 1;
        /// <summary>
        /// Set by TaskCheck from the task count, and never less than 1.
        /// </summary>
        private byte TotalPages = 1;

        /// <summary>
        /// SelTaskTitle stores the selected id minus one here; the same value keys the step
        /// description lookup.
        /// </summary>
        private int MissionID;
        private int MissQuant;
        /// <summary>
        /// SelTaskTitle sets this to true when FindMission returns 0 and to false when it returns a
        /// positive slot.
        /// </summary>
        private bool CheckVal;

        //对象
        private GameObject Form_TaskView;
        private GameObject Go_Active;
        private GameObject Bg_TaskView;

		private UIButton Btn_Close1;
        private UIButton Btn_Close2;
        private UIButton Btn_Delete;
        private UIButton Btn_PageR;
        private UIButton Btn_PageL;

		private UILabel Label_TaskNameR;
        private UILabel Label_TaskSteps;
        private UILabel Pages;

        /// <summary>
        /// Finds the child objects by path under the shown root and hooks up the button clicks.
        /// Each lookup checks the found transform before using it, so a missing node only skips
        /// that part.
        /// </summary>
        public override void OnCreateDo()
        {
            if (!FShowObj)
            {
                return;
            }
            Form_TaskView = FShowObj;
            // Moves the whole form 184 local units to the left of its parent origin.
            Form_TaskView.transform.localPosition = new Vector3(-184.0f, 0, 0);
            //Go_Active
            Transform trans = Form_TaskView.transform.Find("Go_SetActive");
            if (trans != null)
            {
                Go_Active = trans.gameObject;
                trans = Go_Active.transform.Find("Bg_TaskView");
                if (trans != null)
                {
                    Bg_TaskView = trans.gameObject;
                    trans = Bg_TaskView.transform.Find("Btn_Close1");
                    if (trans != null)
                    {
                        Btn_Close1 = trans.GetComponent<UIButton>();
                        if (Btn_Close1 != null)
                        {
                            // The EventDelegate is bound by method name string, so renaming
                            // Disappear, Dodel, NextPage or PrePage breaks the click without a
                            // compile error.
                            Btn_Close1.onClick.Add(new EventDelegate(this, "Disappear"));
                        }
                    }
                    trans = Bg_TaskView.transform.Find("Btn_Close2");
                    if (trans != null)
                    {
                        Btn_Close2 = trans.GetComponent<UIButton>();
                        if (Btn_Close2 != null)
                        {
                            Btn_Close2.onClick.Add(new EventDelegate(this, "Disappear"));
                        }
                    }
                    trans = Bg_TaskView.transform.Find("Btn_Delete");
                    if (trans != null)
                    {
                        Btn_Delete = trans.GetComponent<UIButton>();
                        if (Btn_Delete != null)
                        {
                            Btn_Delete.onClick.Add(new EventDelegate(this, "Dodel"));
                        }
                        // The delete button is wired and then hidden at once, so it starts out
                        // invisible.
                        g_Func.SetGOActive(Btn_Delete.gameObject, false);
                    }
                    //页数
                    trans = Bg_TaskView.transform.Find("Label_Page");
                    if (trans != null)
                    {
                        Pages = trans.GetComponent<UILabel>();
                    }
                    trans = Bg_TaskView.transform.Find("Btn_PageR");
                    if (trans != null)
                    {
                        Btn_PageR = trans.GetComponent<UIButton>();
                        if (Btn_PageR != null)
                        {
                            Btn_PageR.onClick.Add(new EventDelegate(this, "NextPage"));
                        }
                    }
                    trans = Bg_TaskView.transform.Find("Btn_PageL");
                    if (trans != null)
                    {
                        Btn_PageL = trans.GetComponent<UIButton>();
                        if (Btn_PageL != null)
                        {
                            Btn_PageL.onClick.Add(new EventDelegate(this, "PrePage"));
                        }
                    }
                }
                //任务内容
                trans = Go_Active.transform.Find("TaskDetail/TaskNameR");
                if (trans != null)
                {
                    Label_TaskNameR = trans.GetComponent<UILabel>();
                }
                trans = Go_Active.transform.Find("TaskDetail/TaskSteps");
                if (trans != null)
                {
                    Label_TaskSteps = trans.GetComponent<UILabel>();
                }
            }

        }

        public override void OnShowStateChange()
        {
            // RefreshShowObj returns at once while the form is hidden, so the list is rebuilt only
            // on the way to being visible. Go_Active is then switched to match Visible.
            RefreshShowObj();
            g_Func.SetGOActive(Go_Active, Visible);
        }

        /*********************************************
         *功能描述：翻下一页
         ********************************************/
        void NextPage()
        {
            // The page only changes inside the bounds. ShowPages still runs either way, so the
            // label is redrawn even when nothing changed.
            if (byNowPage < TotalPages)
            {
                byNowPage++;
                SetToggleObjDo();

            }
            ShowPages();
        }

        /*********************************************
         *功能描述：翻前一页
         ********************************************/
        void PrePage()
        {
            if (byNowPage > 1)
            {
                byNowPage--;
                SetToggleObjDo();

            }
            ShowPages();
        }

        /*********************************************
         *功能描述：页数统计
         ********************************************/
        void ShowPages()
        {
            if (Pages != null)
            {
                Pages.text = byNowPage + "/" + TotalPages;
            }
        }

        /// <summary>
        /// Rebuilds the rows for the current page under Grid. The first child of Grid is kept as
        /// the template and reused as row one, and every other row is a clone of it placed below.
        /// </summary>
        void SetToggleObjDo()
        {
            if (!FShowObj)
            {
                return;
            }
            GameObject sCSDBase;
            sCSDBase = Go_Active.transform.Find("Grid").gameObject;
            if (sCSDBase == null) return;
            // Walks backward from the last child down to index 1, so destroying a child never
            // shifts a child still to be visited. Child 0 is kept as the template.
            for (int i = sCSDBase.transform.childCount - 1; i >= 1; i--)
                g_Func.DestroyAndGC(sCSDBase.transform.GetChild(i).gameObject);
            sCSDBase = sCSDBase.transform.GetChild(0).gameObject;
            if (sCSDBase == null) return;
            // The template is hidden first and stays hidden when the page has no rows.
            g_Func.SetGOActive(sCSDBase, false);

            UILabel labelName = null;
            UILabel labelName_Finish = null;
            UISprite sprite = null;
            GameObject go_task = sCSDBase;
            bool bfinish = false;

            labelName = g_Func.GetChildComponent<UILabel>(go_task, "TaskNameL");
            labelName_Finish = g_Func.GetChildComponent<UILabel>(go_task, "TaskNameL_Done");
            GameObject tsSprite = go_task.transform.Find("TaskState").gameObject;
            if (!tsSprite) return;
            sprite = tsSprite.GetComponent<UISprite>();
            UIToggle toggle = go_task.GetComponent<UIToggle>();
            if (!toggle) return;
            EventDelegate ed;

            // Index of the first task on this page. With 23 tasks, page 2 gives begin 10 and rows
            // 10..19. Page 3 gives begin 20 and only rows 20..22.
            int begin = (byNowPage - 1) * C_TaskPerPage;
            int cur = 0;

            // When begin equals the count, the loop below does not run, so the page shows no rows.
            if (TaskList.Count < begin)
            {
                return;
            }

            for (int index = begin; index < TaskList.Count && cur < C_TaskPerPage; index++)
            {
                cur++;
                // The first row reuses the template object itself instead of a clone.
                if (index == begin)
                {
                    go_task.name = TaskList[index].ID.ToString();
                    g_Func.SetGOActive(go_task, true);
                }
                else if (index > begin)
                {
                    // Clones are copied from the template after it was filled for row one, and
                    // every field is then written again below. Each clone sits 24 units lower per
                    // step, so the third row (index - begin = 2) is 48 units below the template.
                    GameObject go = Instantiate(go_task) as GameObject;
                    go.transform.parent = (go_task.transform.parent);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.localPosition = new Vector3(go_task.transform.localPosition.x,
                                                          go_task.transform.localPosition.y - 24 * (index - begin),
                                                          go_task.transform.localPosition.z);


                    go.name = TaskList[index].ID.ToString();
                    // The local references are moved to the clone's components so the writes below
                    // go to the new row, not the template.
                    toggle = go.gameObject.GetComponent<UIToggle>();
                    labelName = g_Func.GetChildComponent<UILabel>(go,"TaskNameL");
                    labelName_Finish = g_Func.GetChildComponent<UILabel>(go, "TaskNameL_Done");
                    Transform t = go.transform.Find("TaskState");
                    if(t != null)
                         sprite = t.GetComponent<UISprite>();
                }

                ed = new EventDelegate(this, "ChangeTaskContent");
                // The parameter is bound to the toggle's gameObject, so ChangeTaskContent receives
                // the row object whose name holds the task id.
                ed.parameters[0] = new EventDelegate.Parameter(toggle, "gameObject");

                bfinish = TaskList[index].Finished;

                // Exactly one of the two labels is active: the done label for finished tasks and
                // the normal label otherwise. The name is written only into the active one.
                if (labelName_Finish != null)
                {
                    g_Func.SetGOActive(labelName_Finish.gameObject, bfinish);
                }
                if (labelName != null)
                {
                    g_Func.SetGOActive(labelName.gameObject, !bfinish);
                }
                
                if (bfinish)
                    g_Func.SetLabelShow(labelName_Finish, TaskList[index].Name);
                else
                    g_Func.SetLabelShow(labelName, TaskList[index].Name);

                if (toggle != null)
                {
                    // The template survives every rebuild, so old handlers are cleared before the
                    // new delegate is added. Set(false) leaves the row unselected.
                    toggle.onChange.Clear();
                    toggle.onChange.Add(ed);
                    toggle.Set(false);
                }
                if (sprite != null)
                {
                    if (TaskList[index].Finished)
                    {
                        sprite.spriteName = "icon_pass_1";
                    }
                    else
                    {
                        sprite.spriteName = "icon_nopass_1";
                    }
                    // Resizes the sprite to the source size of the sprite name just assigned.
                    sprite.MakePixelPerfect();
                }
            }
        }

        public void ChangeTaskContent(GameObject go_task)
        {
            // Row names are set from ushort ids in SetToggleObjDo. A name that is not a number in
            // 0..65535 makes Convert throw.
            ushort taskid = Convert.ToUInt16(go_task.name);
            SelTaskTitle(taskid);
        }


        /// <summary>
        /// Fills the detail panel for a task id. The title comes from the mark data by uID. The
        /// steps text comes from GetMarkStepDesc keyed by uID - 1, for example uID 5 gives
        /// MissionID 4. The step argument depends on the mission slot that FindMission returns.
        /// </summary>
        public void SelTaskTitle(ushort uID)
        {
            Cplayer sCSDMsn = WL.InGamePlayer;
            if (!sCSDMsn) return;
            int sCSDNum;
            // The subtraction is done in int and cast back, so uID 0 wraps to 65535.
            ushort sCSDIndex = (ushort)(uID - 1);
            sCSDNum = WL.GameManager.HumManage.FindMission(sCSDIndex);

            MissionID = sCSDIndex;
            MissQuant = sCSDMsn.Mission[sCSDNum].Quantity;

            Label_TaskNameR.text =(DataMgrs.MarkData.FindOne(uID).Name.ToString());
            // Slot 0 asks for the step description with the fixed step value 99. A positive slot
            // passes that slot's Quantity. A negative result leaves the steps label unchanged.
            if (sCSDNum == 0)
            {
                Label_TaskSteps.text = (DataMgrs.MarkData.GetMarkStepDesc((ushort)MissionID, (byte)99));
                CheckVal = true;
            }
            else if (sCSDNum > 0)
            {
                Label_TaskSteps.text = (DataMgrs.MarkData.GetMarkStepDesc((ushort)MissionID, sCSDMsn.Mission[sCSDNum].Quantity));
                CheckVal = false;
            }
        }

        /*********************************************
        *功能描述：任务列表判断
        ********************************************/
        public void TaskCheck(bool bReShow)
        {
            if (!FShowObj)
            {
                return;
            }
            Cplayer sCSDPlayer = WL.InGamePlayer;
            if (!sCSDPlayer) return;
            // The list is rebuilt only when either change flag is set. Both flags are cleared at
            // the end, so later calls reuse the same list until the player data changes again.
            if (sCSDPlayer.BolChgBitMsn || sCSDPlayer.BolChgMsn)
            {

                TaskList.Clear();

                int i;
                int j;
                int sMaxBitNum;
                ushort sCalcMission;
                ushort dwHideMission;
                ushort pIDBit;

                ushort _BitID;
                sMaxBitNum = DataMgrs.MarkData.wMaxBitNum;
                // First pass: for every bit id from 1 to wMaxBitNum for which DetectBitMission
                // returns 1, the mark record is added as a finished task if its Visible field is
                // 0.
                for (_BitID = 1; _BitID <= sMaxBitNum; _BitID++)
                {
                    i = WL.GameManager.HumManage.DetectBitMission(_BitID);

                    if (i == 1)
                    {
                        COneMarkData sCSDMark = default;
                        sCSDMark = DataMgrs.MarkData.FindOne2(_BitID);
                        // The record is skipped only when its ID is 0 and its name text is null.
                        if (sCSDMark.Name.ToString() == null && sCSDMark.ID == 0)
                        {
                            continue;
                        }
                        string Vstr = sCSDMark.Name.ToString();
                        if (sCSDMark.Visible == 0)
                        {
                            rOneTaskInfo t = new rOneTaskInfo(Vstr, sCSDMark.ID, true);
                            TaskList.Add(t);
                        }
                    }
                }
                // Second pass: scans mission slots 1 to 200 (slot 0 is not read). Each slot with a
                // nonzero id can add one unfinished task.
                for (j = 1; j <= 200; j++)
                {
                    if (sCSDPlayer.Mission[j].ID > 0)
                    {

                        pIDBit = sCSDPlayer.Mission[j].ID;
                        sCalcMission = DataMgrs.MarkData.GetBitID(pIDBit);
                        int k = 0;           //防止死循环
                        dwHideMission = pIDBit;

                        // While GetBitID gives 0, the following ids are probed, at most
                        // C_TaskPerPage (10) times. For pIDBit 30 with the first nonzero bit id at
                        // 32, the record for 32 is used. If none is found, dwHideMission ends at
                        // 40.
                        while (sCalcMission <= 0 && k < C_TaskPerPage)
                        {
                            dwHideMission++;
                            k++;
                            sCalcMission = DataMgrs.MarkData.GetBitID(dwHideMission);
                        }
                        // The task is listed only when FindMission returns a nonzero slot for the
                        // original slot id.
                        ushort dwAdd = WL.GameManager.HumManage.FindMission(pIDBit);

                        COneMarkData sCSDMark2 = default;
                        sCSDMark2 = DataMgrs.MarkData.FindOne(dwHideMission);
                        if (sCSDMark2.Name.ToString() == null && sCSDMark2.ID == 0)
                        {
                            continue;
                        }
                        if (sCSDMark2.ID != 0)
                        {
                            byte sCSDVis = sCSDMark2.Visible;
                            if (dwAdd != 0)
                            {
                                // Only records with Visible 0 are listed. Finished tasks therefore
                                // come first in TaskList, followed by unfinished ones in slot
                                // order.
                                if (sCSDVis == 0)
                                {
                                    rOneTaskInfo t = new rOneTaskInfo(sCSDMark2.Name.ToString(), sCSDMark2.ID, false);
                                    TaskList.Add(t);
                                }
                            }
                        }
                    }
                }
                sCSDPlayer.BolChgMsn = false;
                sCSDPlayer.BolChgBitMsn = false;
            }

            // Page count is (count - 1) / 10 + 1, for example 10 tasks give 1 page, 11 give 2 and
            // 23 give 3. An empty list still reports 1 page.
            if (TaskList.Count == 0)
            {
                TotalPages = 1;
            }
            else if (TaskList.Count > 0)
            {
                TotalPages = (byte)((TaskList.Count - 1) / C_TaskPerPage + 1);
            }
            ShowPages();
        }

        public void RefreshShowObj()
        {
            if (!Visible)
            {
                return;
            }
            // Order matters here: TaskCheck fills TaskList and TotalPages before SetToggleObjDo
            // reads them.
            TaskCheck(true);
            SetToggleObjDo();

        }

        public override void Appear()
        {
            // In the LoginScreen or None scene, neither the refresh nor base.Appear runs, so the
            // form stays as it was.
            if (WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.LoginScreen && WL.GameManager.CurrGameStatus.SceneStatus != E_GameScene.None)
            {
                // RefreshShowObj does nothing while Visible is false, so this call only rebuilds
                // when the form is already visible.
                RefreshShowObj();
                base.Appear();
            }
        }

        private void Dodel()
        {

        }
		
	}
}
