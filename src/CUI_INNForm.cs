/*
 * Drives a two-grid NGUI form that moves pets between ten inn storage slots and the player's four
 * carried slots. OnCreateDo builds both grids once. It clones each grid's template slot and wires
 * every slot button and the four action buttons. OnShowStateChange then refreshes slot contents
 * through SyncData and SetFNpcSlot and clears the selections. A slot click first shows that pet's
 * details and a model through ShowClickInfo and SetRoleShow; clicking the same slot again toggles
 * it in a selection list. ToInn and ToPlayer pass both selection lists, as 1-based slot numbers,
 * to INNManager as a swap, save or get request.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUI_INNForm :
   CBaseForm // 繼承 CBaseForm
{
    public override string MyObjName
    {
        get { return "Form_INN"; }
    }

    // 必要實作
    public override void OnCreateDo()
    {
        //沒有初始化不做
        if (!m_oShow)
        {
            return;
        }
      
      Transform tf = m_oShow.transform.FindChild( "Grid_Inn" );

      if(tf != null)
      {
         m_Grid_InnNpc = tf.gameObject.GetComponent<UIGrid>();
         
         if(null != m_Grid_InnNpc)
         {
            tf = m_Grid_InnNpc.transform.FindChild("OnePetSlot");
            if(tf != null)
            {
               // The template slot itself becomes slot 1, and slots 2 to 10 are clones parented to
               // the grid. Index 0 of InnNpcList is never filled, so array indices match the
               // 1-based slot numbers used with INNManager.INNFNpcList and by the click handlers.
               m_TemplateInnNpcSlot = tf.gameObject;
               InnNpcList[1] = m_TemplateInnNpcSlot;
               InnNpcList[1].name = "InnNpc_99";
               for(int i=2;i<=10;++i)
               {
                  InnNpcList[i] = NGUITools.AddChild(m_Grid_InnNpc.gameObject, 
                     m_TemplateInnNpcSlot);

                  // Slots 1 to 8 get the shared placeholder name, while 9 and 10 become
                  // "InnNpc_999" and "InnNpc_9910". Every placeholder begins with "InnNpc_99", so
                  // under alphabetic sorting a filled slot named like "InnNpc_03" is placed ahead
                  // of them.
                  if(i <= 8)
                  {
                     InnNpcList[i].name = "InnNpc_99";
                  }
                  else
                  {
                     InnNpcList[i].name = "InnNpc_99" + i;
                  }
               }
               
               //排序位置
               m_Grid_InnNpc.sorting = UIGrid.Sorting.Alphabetic;
               // Reposition lays the children out in the name order chosen just above, so
               // on-screen positions follow the names rather than the array order.
               m_Grid_InnNpc.Reposition();
               
               for (int i = 1; i <= 10; ++i)
               {
                  UIButton btn = InnNpcList[i].GetComponent<UIButton>();
                  if (btn != null)
                  {
                     // Copying i into temp gives each delegate its own value. Capturing the loop
                     // variable directly would make every button report 11, the value i holds once
                     // the loop ends.
                     byte temp = (byte)i;
                     EventDelegate.Set(btn.onClick, delegate() { ClickInnNPC(temp); });
                  }

                  Game.Utility.g_Func.SetGOActive(InnNpcList[i], true);
                  ShowRoleInfo(InnNpcList[i], false);
                  // Slots 9 and 10 start with the gray cover, unless ShowGrayCover drops it
                  // because the player has ExtraPayToGetInn.
                  ShowGrayCover(InnNpcList[i],(i > 8));
                  ShowBlueCover(InnNpcList[i], false);
               }//for(int i=1;i<=10;++i)
            }//if(tf != null)
         }//if(null != m_Grid_InnNpc)
         
      }//if(tf != null)

      tf = m_oShow.transform.FindChild( "Grid_Player" );
      
      if(tf != null)
      {
         m_Grid_FNpc = tf.gameObject.GetComponent<UIGrid>();
         
         if(null != m_Grid_FNpc)
         {
            tf = m_Grid_FNpc.transform.FindChild("OnePetSlot");
            if(tf != null)
            {
               m_TemplateFNpcSlot = tf.gameObject;
               // Same pattern for the player grid: the template is slot 1 and clones fill slots 2
               // to 4. Index 0 stays unused, and every slot is named "FNpc_99" until SyncData
               // fills it.
               FNpcList[1] = m_TemplateFNpcSlot;
               FNpcList[1].name = "FNpc_99";
               for(int i=2;i<=4;++i)
               {
                  FNpcList[i] = NGUITools.AddChild(m_Grid_FNpc.gameObject, 
                     m_TemplateFNpcSlot);
                  FNpcList[i].name = "FNpc_99";
               }
               
               //排序位置
               m_Grid_FNpc.sorting = UIGrid.Sorting.Alphabetic;
               m_Grid_FNpc.Reposition();
               
               for (int i = 1; i <= 4; ++i)
               {
                  UIButton btn = FNpcList[i].GetComponent<UIButton>();
                  if (btn != null)
                  {
                     // Per-slot copy as in the inn loop, so ClickFNPC receives 1 to 4.
                     byte temp = (byte)i;
                     EventDelegate.Set(btn.onClick, delegate() { ClickFNPC(temp); });
                  }

                  Game.Utility.g_Func.SetGOActive(FNpcList[i], true);
                  ShowRoleInfo(FNpcList[i], false);
                  ShowGrayCover(FNpcList[i],false);
                  ShowBlueCover(FNpcList[i], false);
               }//for(int i=1;i<=4;++i)
            }//if(tf != null)
         }//if(null != m_Grid_FNpc)
         
      }//if(tf != null)
      
      tf = m_oShow.transform.FindChild("Btn_X");
      if (tf != null)
      {
         m_Btn_X = tf.gameObject.GetComponent<UIButton>();
         // EventDelegate resolves the handler by method name, so renaming Disappear, ToInn or
         // ToPlayer would leave these buttons without a handler.
         m_Btn_X.onClick.Add(new EventDelegate(this, "Disappear"));
      }
      
      tf = m_oShow.transform.FindChild("Btn_Close");
      if (tf != null)
      {
         m_Btn_Close = tf.gameObject.GetComponent<UIButton>();
         m_Btn_Close.onClick.Add(new EventDelegate(this, "Disappear"));
      }
      
      tf = m_oShow.transform.FindChild("Btn_ToInn");
      if (tf != null)
      {
         m_Btn_ToInn = tf.gameObject.GetComponent<UIButton>();
         m_Btn_ToInn.onClick.Add(new EventDelegate(this, "ToInn"));
      }
      
      tf = m_oShow.transform.FindChild("Btn_ToPlayer");
      if (tf != null)
      {
         m_Btn_ToPlayer = tf.gameObject.GetComponent<UIButton>();
         m_Btn_ToPlayer.onClick.Add(new EventDelegate(this, "ToPlayer"));
      }
      
      tf = m_oShow.transform.FindChild("Label_Name");
      if (tf != null)
      {
         m_Label_Name = tf.gameObject.GetComponent<UILabel>();
         // The four detail labels start empty and are filled only by ShowClickInfo, when a slot
         // with data is clicked.
         m_Label_Name.text = string.Empty;
      }
      
      tf = m_oShow.transform.FindChild("Label_Lv");
      if (tf != null)
      {
         m_Label_Lv = tf.gameObject.GetComponent<UILabel>();
         m_Label_Lv.text = string.Empty;
      }
      
      tf = m_oShow.transform.FindChild("Label_Hp");
      if (tf != null)
      {
         m_Label_Hp = tf.gameObject.GetComponent<UILabel>();
         m_Label_Hp.text = string.Empty;
      }
      
      tf = m_oShow.transform.FindChild("Label_Friendly");
      if (tf != null)
      {
         m_Label_Friendly = tf.gameObject.GetComponent<UILabel>();
         m_Label_Friendly.text = string.Empty;
      }
    }

    // 可選實作
    // 這個表單要顯示或不顯示呼叫
    public override void OnShowStateChange()
    {
       // The form stays up only when it was opened through an item (the bank form flag) or while
       // an event is running. Otherwise showing it hides it again at once and skips the refresh.
       if(!Game.Logic.UIHandle.UI_BankForm.mbUseItemOpenFOrm && !WL.GameManager.EventManage.DoingEvent)
       {   
          if (Visible)
          {
             Visible = false;
          }
          return;
       }
      
        //沒有初始化不做
        if (!m_oShow)
        {
            return;
        }

        // Refresh first, then drop both selection lists so a reopened form starts with nothing
        // chosen. m_byLastChooseIdx is not reset, so the first click on the slot last inspected
        // goes straight to selection.
        SyncData();

       m_ChooseInnNPC.Clear();
       m_ChooseFNPC.Clear();
    }
    
    //表單離開時，做事前事
    public override void Disappear()
    {
       // Clearing the item-open flag means the next OnShowStateChange hides the form unless an
       // event is running.
       Game.Logic.UIHandle.UI_BankForm.mbUseItemOpenFOrm = false;

       // IsCanAskServerEvent is set back to true only when the form was visible at the moment of
       // closing.
       if (Visible)
       {
          WL.GameManager.EventManage.IsCanAskServerEvent = true;
       }

       base.Disappear();
    }
    
    /// <summary>
    /// Arrays are one longer than the slot counts (10 inn, 4 player) so they can be indexed
    /// 1-based; element 0 stays null.
    /// </summary>
    UnityEngine.GameObject[] InnNpcList = new UnityEngine.GameObject[11]; 
    UnityEngine.GameObject[] FNpcList = new UnityEngine.GameObject[5]; 
    UIGrid m_Grid_InnNpc;
    GameObject m_TemplateInnNpcSlot;
    UIGrid m_Grid_FNpc;
    GameObject m_TemplateFNpcSlot;
    UIButton m_Btn_Close;
    UIButton m_Btn_X;
    UIButton m_Btn_ToInn;
    UIButton m_Btn_ToPlayer;
    UILabel m_Label_Name;
    UILabel m_Label_Lv;
    UILabel m_Label_Hp;
    UILabel m_Label_Friendly;

    /// <summary>
    /// Rebuilds both grids from current data. Each slot is first reset to its placeholder name,
    /// with its info panel and blue cover hidden. SetFNpcSlot then fills only slots whose entry
    /// exists and has a non-zero ID, and each grid is repositioned so filled slots sort ahead. Gray
    /// covers are left as they are.
    /// </summary>
    void SyncData()
    {
       if (WL.GameManager.INNManager != null)
       {
          for (int i = 1; i <= 10; ++i)
          {
             if (i <= 8)
             {
                InnNpcList[i].name = "InnNpc_99";
             }
             else
             {
                InnNpcList[i].name = "InnNpc_99" + i;
             }
            
            ShowRoleInfo(InnNpcList[i], false);
            ShowBlueCover(InnNpcList[i], false);
            
            // A skipped slot stays an empty placeholder; a null list leaves all ten slots empty.
            if (WL.GameManager.INNManager.INNFNpcList == null) continue;
            if (WL.GameManager.INNManager.INNFNpcList[i] == null) continue;
            if (WL.GameManager.INNManager.INNFNpcList[i].ID == 0) continue;
            
            SetFNpcSlot(i, true);
         }

         if (m_Grid_InnNpc != null)
         {
            m_Grid_InnNpc.Reposition();
         }
      }

      if (WL.InGamePlayer != null)
      {
         for (int i = 1; i <= 4; ++i)
         {
            FNpcList[i].name = "FNpc_99";
            
            ShowRoleInfo(FNpcList[i], false);
            ShowBlueCover(FNpcList[i], false);

            if (WL.InGamePlayer.Npc == null) continue;
            if (WL.InGamePlayer.Npc[i] == null) continue;
            if (WL.InGamePlayer.Npc[i].ID == 0) continue;
            
            SetFNpcSlot(i, false);
         }
      }

      if (m_Grid_FNpc != null)
      {
         m_Grid_FNpc.Reposition();
      }
    }

    /// <summary>
    /// Fills one slot at the same 1-based idx from INNManager.INNFNpcList (isInn true) or
    /// WL.InGamePlayer.Npc (false), then shows its info panel. The entry is read without checks, so
    /// callers must have verified it is non-null, as SyncData does.
    /// </summary>
    void SetFNpcSlot(int idx, bool isInn)
    {
       GameObject go = null;
       if (isInn)
       {
          go = InnNpcList[idx];
       }
       else
       {
          go = FNpcList[idx];
       }

       if (go == null)
       {
          return;
       }

       if (isInn)
       {
          string str = string.Empty;
          // Locked inn slots keep the 99 prefix. With idx 9 and no ExtraPayToGetInn the name is
          // "InnNpc_9909", which sorts after the "InnNpc_99" placeholders. Idx 3 gives
          // "InnNpc_03", which sorts first.
          if (WL.InGamePlayer != null && ((idx > 8) && (!WL.InGamePlayer.ExtraPayToGetInn)))
          {
             str = "99";
          }
             
          go.name = "InnNpc_" + str + idx.ToString("00");
       }
       else
       {
          // Player slots always take the two-digit form; idx 2 gives "FNpc_02", ahead of the
          // "FNpc_99" placeholders.
          go.name = "FNpc_" + idx.ToString("00");
       }

       Transform tf;
       int id = 0;
       ushort modelingID = 0;
       if (isInn)
       {
          id = WL.GameManager.INNManager.INNFNpcList[idx].ID;
          modelingID = WL.GameManager.INNManager.INNFNpcList[idx].ModelingID;
       }
       else
       {
          id = WL.InGamePlayer.Npc[idx].ID;
          modelingID = WL.InGamePlayer.Npc[idx].ModelingID;
       }
       // The static NPC data for id is used only for the element icon below.
       Game.Data.COneNpcData npc_fdata = 
          Game.Data.DataMgrs.NpcData.FindOne(id);
       tf = go.transform.FindChild("InfoPanel");
       if (tf != null)
       {
          GameObject panel = tf.gameObject;
          
          
          tf = panel.transform.FindChild("Label_Name");
          if (tf != null)
          {
             UILabel label = tf.gameObject.GetComponent<UILabel>();
             if (isInn)
             {
                label.text = WL.GameManager.INNManager.INNFNpcList[idx].Name;
             }
             else
             {
                label.text = WL.InGamePlayer.Npc[idx].Name;
             }
          }
          
          tf = panel.transform.FindChild("Icon_Element");
          if (tf != null)
          {
             UISprite img = tf.gameObject.GetComponent<UISprite>();
             // An element value outside the five listed cases leaves the sprite unchanged.
             switch ((Game.Type.E_ElementType)npc_fdata.Element)
             {
                case Game.Type.E_ElementType.None:
                   img.spriteName = "Icon_Element_0_1";
                   break;
                case Game.Type.E_ElementType.Earth:
                   img.spriteName = "Icon_Element_1_1";
                   break;
                case Game.Type.E_ElementType.Water:
                   img.spriteName = "Icon_Element_2_1";
                   break;
                case Game.Type.E_ElementType.Fire:
                   img.spriteName = "Icon_Element_3_1";
                   break;
                case Game.Type.E_ElementType.Wind:
                   img.spriteName = "Icon_Element_4_1";
                   break;
             }
          }
          
          tf = panel.transform.FindChild("Label_Lv");
          if (tf != null)
          {
             UILabel label = tf.gameObject.GetComponent<UILabel>();
             if (isInn)
             {
                label.text = WL.GameManager.INNManager.INNFNpcList[idx].Lv.ToString();
             }
             else
             {
                label.text = WL.InGamePlayer.Npc[idx].Lv.ToString();
             }
          }
          
          tf = panel.transform.FindChild("Bar_Hp");
          if (tf != null)
          {
             UISprite img = tf.gameObject.GetComponent<UISprite>();

             float hpRate = 1f;
             if (isInn)
             {
                int maxHP = WL.GameManager.INNManager.INNFNpcList[idx].MaxHp;
                // Fill ratio of current to max HP; 30 of 120 gives a bar filled to 0.25. The SP
                // bar below works the same way.
                hpRate = (float)WL.GameManager.INNManager.INNFNpcList[idx].HP / (float)maxHP;
             }
             else
             {
                int maxHP = WL.InGamePlayer.Npc[idx].MaxHp;
                hpRate = (float)WL.InGamePlayer.Npc[idx].HP / (float)maxHP;
             }
             img.fillAmount = hpRate;
          }

          tf = panel.transform.FindChild("Bar_Sp");
          if (tf != null)
          {
             UISprite img = tf.gameObject.GetComponent<UISprite>();
             
             float spRate = 1f;
             if (isInn)
             {
                int maxSP = WL.GameManager.INNManager.INNFNpcList[idx].MaxSp;
                spRate = (float)WL.GameManager.INNManager.INNFNpcList[idx].SP / (float)maxSP;
             }
             else
             {
                int maxSP = WL.InGamePlayer.Npc[idx].MaxSp;
                spRate = (float)WL.InGamePlayer.Npc[idx].SP / (float)maxSP;
             }
             img.fillAmount = spRate;
          }
          
          tf = panel.transform.FindChild("Icon_Head");
          if (tf != null)
          {
             UISprite img = tf.gameObject.GetComponent<UISprite>();
             
             //變換頭像圖
             int iHeadPicIdx = Game.Data.DataMgrs.NpcData.GetSmallHeadPicNum(modelingID == 0 ? id : modelingID);
             string color = Game.Data.DataMgrs.NpcData.GetColorTable(
                modelingID == 0 ? id : modelingID);
             
             img.atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(iHeadPicIdx, color);
             // When the atlas is not loaded yet, DoAtlasDownload is asked to fetch it for this
             // sprite; the sprite name is set right after in either case.
             if (img.atlas == null)
             {
                CBaseRoleAction.DoAtlasDownload(
                   img, 
                   (ushort)iHeadPicIdx,
                   color,
                   Game.Type.E_PrefabUseType.NpcHeadAtlas, true);
             }

             img.spriteName = "00-1";
             img.MakePixelPerfect();
          }
       }
       
       ShowRoleInfo(go, true);
    }

    /// <summary>
    /// 顯示遮罩
    /// </summary>
    void ShowGrayCover(GameObject petSlot, bool bShow)
    {
       // With ExtraPayToGetInn set the cover is hidden whatever bShow says, so slots 9 and 10 show
       // it only for players without that flag.
       if (petSlot == null)
       {
          return;
       }

       if (WL.InGamePlayer.ExtraPayToGetInn)
       {
          bShow = false;
       }

       Transform tf = petSlot.transform.FindChild("Cover_Gray");
       if (tf != null)
       {
          Game.Utility.g_Func.SetGOActive(tf.gameObject, bShow);
       }
    }

    /// <summary>
    /// The blue cover marks a slot as selected; ClickInnNPC and ClickFNPC keep it in step with the
    /// selection lists.
    /// </summary>
    void ShowBlueCover(GameObject petSlot, bool bShow)
    {
       if (petSlot == null)
       {
          return;
       }
       
       Transform tf = petSlot.transform.FindChild("Cover_Blue");
       if (tf != null)
       {
          Game.Utility.g_Func.SetGOActive(tf.gameObject, bShow);
       }
    }

    /// <summary>
    /// 顯示角色訊息
    /// </summary>
    void ShowRoleInfo(GameObject petSlot, bool bShow)
    {
       if (petSlot == null)
       {
          return;
       }

       // The info panel is hidden for placeholder slots and shown by SetFNpcSlot once a slot holds
       // data.
       Transform tf = petSlot.transform.FindChild("InfoPanel");
       if ( tf != null)
       {
          Game.Utility.g_Func.SetGOActive(tf.gameObject, bShow);
       }
    }
    
    /// <summary>
    /// Last inspected slot in one combined range: inn slots 1 to 10 as they are, player slots 1 to
    /// 4 as 11 to 14, and 0 before any click.
    /// </summary>
    byte m_byLastChooseIdx = 0;

    private List<byte> m_ChooseInnNPC = new List<byte>();
    /// <summary>
    /// A click goes to ShowClickInfo first, and toggles selection only when that returns false.
    /// That happens for the same slot as the last click, or for an empty entry. Clicking inn slot 3
    /// twice shows its info, then adds 3 to m_ChooseInnNPC with the blue cover; a third click
    /// removes it again.
    /// </summary>
    void ClickInnNPC(byte byidx)
    {
       if (ShowClickInfo(byidx, true))
       {
          return;
       }
      
      //更換顯示
      if (m_ChooseInnNPC.Contains(byidx))
      {
         m_ChooseInnNPC.Remove(byidx);
         ShowBlueCover(InnNpcList[byidx], false);
      }
      else
      {
         m_ChooseInnNPC.Add(byidx);
         ShowBlueCover(InnNpcList[byidx], true);
      }
    }

    private List<byte> m_ChooseFNPC = new List<byte>();
   /// <summary>
   /// Same flow for the player grid, with slot numbers 1 to 4 kept in m_ChooseFNPC.
   /// </summary>
   void ClickFNPC(byte byidx)
   {
      if (ShowClickInfo(byidx, false))
      {
         return;
      }
      
      //更換顯示
      if (m_ChooseFNPC.Contains(byidx))
      {
         m_ChooseFNPC.Remove(byidx);
         ShowBlueCover(FNpcList[byidx], false);
      }
      else
      {
         m_ChooseFNPC.Add(byidx);
         ShowBlueCover(FNpcList[byidx], true);
      }
   }

   /// <summary>
   /// Returns true only when it switched the detail view to a new slot that has data. In that case
   /// it records the slot, fills the four labels and rebuilds the preview model. For the last-shown
   /// slot or a null entry it returns false and changes nothing.
   /// </summary>
   bool ShowClickInfo(byte byidx, bool bIsInn)
   {
      byte byidx2 = byidx;
      if (!bIsInn)
      {
         // Player slot 3 becomes 13, so it never matches inn slot 3 in m_byLastChooseIdx.
         byidx2 += 10;//防止FNPC和INN Pet 位置重複
      }
      
      if (m_byLastChooseIdx == byidx2)
      {//跟上一次一樣 不做動作
         return false;
      }

      if (bIsInn)
      {
         if (WL.GameManager.INNManager.INNFNpcList[byidx] == null)
         {
            return false;
         }
      }
      else
      {
         if (WL.InGamePlayer.Npc[byidx] == null)
         {
            return false;
         }
      }

      // Recorded only after the null check, so an empty slot never becomes the last choice.
      m_byLastChooseIdx = byidx2;
      
      if (m_Label_Name != null)
      {
         if (bIsInn)
         {
            m_Label_Name.text = WL.GameManager.INNManager.INNFNpcList[byidx].Name;
         }
         else
         {
            m_Label_Name.text = WL.InGamePlayer.Npc[byidx].Name;
         }
      }
      
      if (m_Label_Lv != null)
      {
         if (bIsInn)
         {
            m_Label_Lv.text = WL.GameManager.INNManager.INNFNpcList[byidx].Lv.ToString();
         }
         else
         {
            m_Label_Lv.text = WL.InGamePlayer.Npc[byidx].Lv.ToString();
         }
      }
      
      if (m_Label_Hp != null)
      {
         if (bIsInn)
         {
            // HP is shown as current/max, for example "45/120".
            m_Label_Hp.text = WL.GameManager.INNManager.INNFNpcList[byidx].HP.ToString() + 
               "/" + WL.GameManager.INNManager.INNFNpcList[byidx].MaxHp;
         }
         else
         {
            m_Label_Hp.text = WL.InGamePlayer.Npc[byidx].HP.ToString() +
               "/" + WL.InGamePlayer.Npc[byidx].MaxHp;
         }
      }
      
      if (m_Label_Friendly != null)
      {
         if (bIsInn)
         {
            m_Label_Friendly.text = WL.GameManager.INNManager.INNFNpcList[byidx].Faith.ToString();
         }
         else
         {
            m_Label_Friendly.text = WL.InGamePlayer.Npc[byidx].Faith.ToString();
         }
      }
      
      int id = 0;
      ushort modelingID = 0;
      if (bIsInn)
      {
         id = WL.GameManager.INNManager.INNFNpcList[byidx].ID;
         modelingID = WL.GameManager.INNManager.INNFNpcList[byidx].ModelingID;
      }
      else
      {
         id = WL.InGamePlayer.Npc[byidx].ID;
         modelingID = WL.InGamePlayer.Npc[byidx].ModelingID;
      }

      SetRoleShow(id, modelingID);
      return true;
   }
   
   CNpcAction m_NpcAction;
   /// <summary>
   /// Keeps at most one preview model. The previous one is destroyed before a new CNpcAction is
   /// created under the form's root. It is placed at a fixed local position, facing RightDown in
   /// the Prepare pose.
   /// </summary>
   void SetRoleShow(int iNPCID, ushort wPetModelingID)
   {
      if (m_NpcAction != null)
      {
         Game.Utility.g_Func.DestroyAndGC(m_NpcAction.gameObject, false, false, false);
      }
      uint guid = 0;
      m_NpcAction = CNpcAction.GetShowNpc(null, guid, iNPCID, wPetModelingID,
         m_oShow.transform, false, @"FNpc", null);
      m_NpcAction.FollowNpcCheckShow();
      
      m_NpcAction.transform.localScale = Vector3.one;

      m_NpcAction.transform.localPosition = new Vector3(111, -96, 0);
      m_NpcAction.SetShowDirection((int)Game.Type.E_Face.RightDown, null);
      m_NpcAction.SetPose(Game.Type.E_Pose.Prepare);
      UIPanel panel = m_NpcAction.gameObject.GetComponent<UIPanel>();
      if (panel != null)
      {
         // Panel depth is two above the form's panel, so the model draws over the form.
         panel.depth = (m_oShow.GetComponent<UIPanel>().depth  + 2);
      }

      m_NpcAction.bUpdateDepth = false;
      m_NpcAction.SetNameShow(false);
      m_NpcAction.SetShadowActive(false);
   }
   
   /// <summary>
   /// With inn slots also chosen it requests a swap of the chosen inn and player slots; otherwise
   /// it stores the chosen player slots. The slot numbers arrive in the order they were selected.
   /// The selection lists are not cleared here.
   /// </summary>
   void ToInn()
   {
      byte[] byplayers = m_ChooseFNPC.ToArray();

      if (m_ChooseInnNPC.Count > 0)
      {
         byte[] byinns = m_ChooseInnNPC.ToArray();
         WL.GameManager.INNManager.SwapPet(byinns, byplayers);
      }
      else
      {
         WL.GameManager.INNManager.SavePet(byplayers);
      }
   }
   
   /// <summary>
   /// Mirror of ToInn. With player slots chosen it requests a swap; otherwise it requests the
   /// chosen inn slots back through GetPet.
   /// </summary>
   void ToPlayer()
   {
      byte[] byinns = m_ChooseInnNPC.ToArray();
      
      if (m_ChooseFNPC.Count > 0)
      {
         byte[] byplayers = m_ChooseFNPC.ToArray();
         WL.GameManager.INNManager.SwapPet(byinns, byplayers);
      }
      else
      {
         WL.GameManager.INNManager.GetPet(byinns);
      }
   }
   
   /// <summary>
   /// Only slots 9 and 10 carry the gray cover, and bShow has no effect while ExtraPayToGetInn is
   /// set.
   /// </summary>
   public void ShowAllGreyCover(bool bShow)
   {
      for (int i = 9; i <= 10; ++i)
      {
         ShowGrayCover(InnNpcList[i], bShow);
      }
   }
}
