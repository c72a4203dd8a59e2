/****************************************************************

	說明:	複製功能，複製後的生存週期由其擁有者幫忙使用
			DestroyImmediate來相關回收動作

*****************************************************************/
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Connect;

/****************************************************************

	[class] CDupFunc

*****************************************************************/
public static class CDupFunc
{
		/// <summary>
		/// Holds every material made by DoCloneMaterial and is created on the first clone.
		/// ReleaseDupMaterials destroys the entries and empties the list. The list is static, so
		/// clones from all callers share one list and one release.
		/// </summary>
		static   List<Material>         msClonedMatList = null;

		/*********************************************
		
			[private] 複製旗下的source/material 不屬於元裸件但材質存在方可
		
		**********************************************/
		static Material DoCloneMaterial(Material oriMat)
		{
			// A null material returns null before the list is created, so nothing is recorded.
			if( oriMat == null)
			{ return null; }
		
			if( msClonedMatList == null)
			{
				msClonedMatList = new List<Material>();
			}
			
			// Instantiate makes a separate Material object, so later changes to the clone leave
			// oriMat unchanged.
			Material clonedMat = Object.Instantiate( oriMat) as Material;
			
			if( clonedMat != null)
			{
				// Only clones that exist are recorded.
				msClonedMatList.Add( clonedMat);
			}
		
			return clonedMat;
		}
		
		//複製好的資源釋放
		public  static void     ReleaseDupMaterials()
		{
			// There is nothing to release if no material was ever cloned or the list was already
			// cleared.
			if( msClonedMatList == null || msClonedMatList.Count <= 0)
			{ return; }
		
			for( int i = 0 ; i< msClonedMatList.Count ; i++)
			{
				// Unity's bool check is false for objects already destroyed elsewhere, so those
				// entries are skipped instead of being destroyed twice.
				if( msClonedMatList[i])
				{
					Object.DestroyImmediate( msClonedMatList[i]); // 實例創建物可直接清理
				}
			}
		
			// Clearing keeps the list object for later clones and drops the references to
			// destroyed materials, so a second call does nothing.
			msClonedMatList.Clear();
		}
		
		// 複製Atlas與其連帶的Material (回傳複製好的atlas)
		public static UIAtlas DuplicateAtlasAndMat( UISprite uiSPrite)
		{
			
			// The sprite, its atlas and the atlas material must all exist. If any is missing, null
			// is returned and the sprite is left as it was.
			if(  uiSPrite      != null
            &&   uiSPrite.atlas != null
            &&   uiSPrite.atlas.spriteMaterial != null )
			{
				// These references are kept before the next steps, because afterwards
				// uiSPrite.atlas refers to the copy instead of the original.
				UIAtlas oriAtlas    =   uiSPrite.atlas;
                Material oriMat     =   uiSPrite.atlas.spriteMaterial;
				
				// From here on the sprite uses its own atlas copy, and the original atlas object
				// is not modified by this method.
				uiSPrite.atlas = Object.Instantiate(oriAtlas) as UIAtlas;   // 複製物件產生後原attr會變空
				// The atlas copy gets its own material clone. That clone is recorded in
				// msClonedMatList, so ReleaseDupMaterials destroys it. The atlas copy itself is
				// not recorded there.
				uiSPrite.atlas.spriteMaterial = DoCloneMaterial( oriMat);   // 進行Material上的複製
 
 				// Returns the same atlas copy that is now assigned to the sprite.
 				return uiSPrite.atlas;
			}
			
			return null;
		}

		/*********************************************
		
			[generic function] 複製實體
		
		**********************************************/
		public static T CloneGameObject < T > ( GameObject GO , Vector3 vPos)
			where T : Component
		{
			
			// The clone is created and placed even when it has no T component; in that case null
			// is returned while the new object stays in the scene.
			T tCloneT = null;

			// Instantiate為UnityENginer.Object的Function
			GameObject goInstance = Object.Instantiate(GO) as GameObject;

			tCloneT	= goInstance.GetComponent( typeof( T ) ) as T;

			// Instantiate adds "(Clone)" to the name, and resetting it keeps name-based lookups
			// matching the source.
			goInstance.gameObject.name		= GO.name;
			// The clone becomes a sibling of the source. Scale and local position are set after
			// parenting, so they are relative to that shared parent.
			goInstance.transform.parent		= GO.transform.parent;
			// Local scale is forced to one regardless of the source's scale, and localPosition
			// takes vPos.
			goInstance.transform.localScale	= Vector3.one;
			goInstance.transform.localPosition	= vPos;
			
			
			
			
			return tCloneT;
		}

		// 把一個Prefab複製
		public static GameObject CloneGameObject(GameObject oSrc , Vector3 v3Pos)
		{
			// 實體化
			Transform oSrcTran = CloneGameObject<Transform>( oSrc , v3Pos);
			
			// Every GameObject has a Transform, so asking for Transform finds the clone's. The
			// Unity bool check turns a missing Transform into null.
			return oSrcTran                 ?
                    oSrcTran.gameObject     :   
                    null                    ;
		}

}


/****************************************************************

	[CGM_Func]

*****************************************************************/
public class CGM_Func : MonoBehaviour
{
	/// <summary>
	/// Holds the latest started instance. Start passes any earlier one to g_Func.DestroyAndGC
	/// before replacing it.
	/// </summary>
	public static CGM_Func Instance = null;
	
	/// <summary>
	/// The Console root is found in Start and deactivated there, after the inputs and buttons under
	/// it have been looked up.
	/// </summary>
	GameObject	objConsole		= null;			// Console 目錄
    int         TwinkleId       = 0;            // Twinkle Id
    UIInput     Input_ID        = null;         // Input ID
    UIInput     Input_Name      = null;         // Input Name
    UIInput     Input_Time      = null;         // Input 時間(== 分鍾)
    UIInput     Input_Day       = null;         // Input 日期(天內比例0.0f~1.f)
    UIInput     Input_Reason    = null;         // Input 原因
    /// <summary>
    /// Every Rev* handler below writes its output lines here. Start sets it from Console/GMArea.
    /// </summary>
    UITextList  ChatArea        = null;         // Text Console Area
	
	
	// ***********************************************************************
	// 初始化 GM 介面
	// ***********************************************************************
	void Start()
	{
		if( Instance != null)
		{ g_Func.DestroyAndGC( Instance, false, false, false);	}
		Instance = this;

		// 找 Input_ID
        Transform goChild   = transform.Find( "Console/Grid1/Input_ID" );
        
        // The parent of Input_ID (Console/Grid1) holds the command buttons, so they are wired only
        // when this input is found.
        if( goChild)
        {
            Input_ID            = goChild.GetComponent< UIInput >();
		    
			// 指定BUTTON的加入事件EVENT 
		    g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_CheckAidServerId" , this , "CheckAidServerId" , true , false );
                
            g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_LikeName" , this , "LikeName" , true , false );
     
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_LockTalk" , this , "LockTalk" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_UnLockTalk" , this , "UnLockTalk" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_LockUserAccount" , this , "LockUserAccount" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_UnLockUserAccount" , this , "UnLockUserAccount" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_LockAccountList" , this , "LockAccountList" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_BanSpeakList" , this , "BanSpeakList" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_ToPlayer" , this , "ToPlayer" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_CatchPlayer" , this , "CatchPlayer" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_KickPlayer" , this , "KickPlayer" , true , false );
				
			g_Func.UIBtnAddClickMethod( goChild.parent.gameObject , "Btn_ChangeName" , this , "ChangeName" , true , false );
		}

		//---------------------------------------------------------
		// 找Input_Day
		//---------------------------------------------------------
		goChild = transform.Find("Console/Grid1/Input_Day");
		// Each lookup leaves its field null when the child is not found.
		if( goChild)
		{ Input_Day = goChild.GetComponent< UIInput >();	}
		
		//---------------------------------------------------------
		// 找Input_Time
		//---------------------------------------------------------
		goChild = transform.Find("Console/Grid1/Input_Time");
		if( goChild)
		{ Input_Time = goChild.GetComponent< UIInput >();	}
		
		//---------------------------------------------------------
		// 找Input_Name
		//---------------------------------------------------------
		goChild = transform.Find("Console/Grid1/Input_Name");
		if( goChild)
		{ Input_Name = goChild.GetComponent< UIInput >();	}
		
		//---------------------------------------------------------
		// 找 Input_Reason
		//---------------------------------------------------------
		goChild = transform.Find("Console/Input_Reason");
		// Input_Reason sits directly under Console, not under Grid1 like the other inputs.
		if( goChild)
		{ Input_Reason = goChild.GetComponent< UIInput >();	}
		
		//---------------------------------------------------------
		// 找 ChatArea
		//---------------------------------------------------------
		goChild = transform.Find("Console/GMArea");
		if( goChild)
		{ ChatArea = goChild.GetComponent< UITextList >();	}
		
		//============================================================
		// 設定Console
		goChild = transform.FindChild( "Console");
		// Console is deactivated only after all its children have been looked up, so the GM panel
		// starts hidden.
		if( goChild)
		{
			objConsole = goChild.gameObject;
			g_Func.SetGOActive(objConsole, false);
		}
	}

    // ***********************************************************************
    // 確認區號
    // ***********************************************************************
    public	void	CheckAidServerId()
    {
    }

    // ***********************************************************************
    // 依玩家姓名找玩家ID、serverId
    // ***********************************************************************
    public	void	LikeName()
    {
    }

    // ***********************************************************************
    // 鎖帳號
    // ***********************************************************************
    public	void	LockUserAccount()
    {
    }

    // ***********************************************************************
    // 解鎖帳號
    // ***********************************************************************
    public	void	UnLockUserAccount()
    {
    }

    public	void	CloseList()
    {
        return;
    }

    // ***********************************************************************
    // 向所鎖帳號查詢
    // ***********************************************************************
    public	void	LockAccountList()
    {
    }

    // ***********************************************************************
    // 向所禁言帳號查詢
    // ***********************************************************************
    public	void	BanSpeakList()
    {
    }

    // ***********************************************************************
    // 禁言
    // ***********************************************************************
    public	void	LockTalk()
    {
    }

    // ***********************************************************************
    // 解除禁言
    // ***********************************************************************
    public	void	UnLockTalk()
    {
    }

    // ***********************************************************************
    // 跳到玩家
    // ***********************************************************************
    public	void	ToPlayer()
    {
    }
    
    // ***********************************************************************
    // 抓取玩家
    // ***********************************************************************
    public	void	CatchPlayer()
    {
    }

    // ***********************************************************************
    // 踢走玩家
    // ***********************************************************************
    public	void	KickPlayer()
    {
    }
    // ***********************************************************************
    // 變更姓名
    // ***********************************************************************
    public	void	ChangeName()
    {
    }

    // ***********************************************************************
    // 收封包，依ID找玩家所在的serverId
    // ***********************************************************************
    public	void	RevCheckAidServerId(string strPacket, ref int iPos)
    {
        // Fields are read in packet order, and iPos advances past each: first an eInt user id,
        // then an eWord server id.
        int             iUserId     = (int)     CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt , ref iPos);
        ushort          iAidServer  = (ushort)  CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos);

        // A server id of 0 is reported as the player being offline. Any other value is printed as
        // the player's server.
        if (iAidServer == 0)
        {
            ChatArea.Add("ID:" + iUserId.ToString() + ",玩家不在线上");
            return;
        }

        ChatArea.Add("ID:" + iUserId.ToString() + ",玩家所在的分流: " + iAidServer.ToString());
    }

    // ***********************************************************************
    // 收封包，依玩家姓名找玩家ID、serverId
    // ***********************************************************************
    public	void	RevLikeName(string strPacket, ref int iPos)
    {

        int     iCounter    = 0;
        int     iUserId     = 0;        // ID
        int     iLength     = strPacket.Length;
        // The layout is a byte length followed by that many name bytes for the searched name. Then
        // records of user id, name length and name repeat until iPos reaches the packet length
        // taken above.
        byte    byCharCount = (byte) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
        string  StrName     = GTransWordsFunc.GetString( (byte[]) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos, 
                                                                                                byCharCount) , true);
        string  StrSearchName = StrName;

        while( iPos < iLength)
	    {
            iUserId     = (int)     CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt , ref iPos);
            byCharCount = (byte)    CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
            StrName     = GTransWordsFunc.GetString((byte[])CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eCharArray, ref iPos,
                                                                                            byCharCount) , true);

            ChatArea.Add( "ID:" + iUserId.ToString() + ",Name:" + StrName );
            iCounter ++;
        }

        // The summary follows the matches. For example, two records give two ID lines and then the
        // searched name with a count of 2. A packet holding only the searched name prints a count
        // of 0.
        ChatArea.Add("所查询的姓名:" + StrSearchName + "(共" + iCounter + "名)");

    }

    // ***********************************************************************
    // 收封包，向所鎖帳號查詢
    // ***********************************************************************
    public	void	RevLockAccountList(string strPacket, ref int iPos)
    {

        int     iLength     = strPacket.Length;
        int     iUserId     = 0;        // ID
        int     iGmId       = 0;
        int     iTime       = 0;        // 秒
        int     iMinute     = 0;        // 分
        int     iHour       = 0;        // 時
        int     iDay        = 0;        // 天
        byte    byCharCount = 0;
        string  StrReason   = string.Empty;

        // A header line comes first, then one line per record, then a closing line. Each record is
        // user id, GM id, remaining seconds and a length-prefixed reason.
        ChatArea.Add("以下是查被锁帐号的资料");
	    while( iPos < iLength)
	    {
            StrReason   = string.Empty;

            iUserId     = (int) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt , ref iPos);

            iGmId       = (int) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt , ref iPos);

            iTime       = (int) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt , ref iPos);

            byCharCount = (byte)CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eByte,ref iPos);
            StrReason   = GTransWordsFunc.GetString( (byte[])CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eCharArray,ref iPos,byCharCount), true);

            // The remaining seconds are split by integer division. For example, 93784 gives 1 day
            // (86400), leaving 7384, which gives 2 hours (7200), leaving 184, which gives 3
            // minutes. The leftover 4 seconds are not shown.
            iDay        = iTime/(3600*24);
            iTime       = iTime - iDay*(3600*24);

            iHour       = iTime/(3600);
            iTime       = iTime - iHour*(3600);

            iMinute     = iTime/60;

            ChatArea.Add( "帐号: " + iUserId.ToString() + ", GM:" + iGmId.ToString() + " 剩:" + iDay.ToString() + "天" + iHour.ToString()
                            + "时" + iMinute.ToString() + "分" + "讯息：" + StrReason );


        }

        ChatArea.Add("清单结束");
    }

    // ***********************************************************************
    // 收封包，向所禁言帳號查詢
    // ***********************************************************************
    public	void	RevBanSpeakList(string strPacket, ref int iPos)
    {
        int     iLength     = strPacket.Length;
        byte    byCharCount = 0;
        string  StrName     = string.Empty;
        int     iGmId       = 0;
        int     iTime       = 0;
        byte    byType      = 0;

	    // Records here start with the length-prefixed name, followed by GM id, a type byte and
	    // remaining seconds. This order differs from the lock list, so the reads must follow it
	    // exactly. Unlike RevLockAccountList, there is no header or closing line.
	    while( iPos < iLength)
	    {
            byCharCount = (byte) CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eByte,ref iPos);
            StrName     = GTransWordsFunc.GetString( (byte[])CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eCharArray,ref iPos,byCharCount), true);

            iGmId       = (int) CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eInt,ref iPos);

            byType      = (byte) CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eByte,ref iPos);

            iTime       = (int) CBaseConnect.PacketReadOne(strPacket,E_PacketReadType.eInt,ref iPos);

             // Minutes are truncated, so 150 seconds shows as 2.
             ChatArea.Add( "姓名:" + StrName + " GM:" + iGmId.ToString() +
                                ", 禁言种类: " + byType.ToString()
                                + ",  剩约:" + (iTime/60).ToString() + "分"  );


        }
    }

    // ***********************************************************************
    // 收封包，GM指令處理結果
    // ***********************************************************************
    public	void	RevFuncResult(string strPacket, ref int iPos)
    {
		// The first byte selects which command's reply follows. Each case then reads only its own
		// fields, in packet order.
		byte        byFunc      = (byte) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
		string      StrMsg      = string.Empty;
        string      StrMsgHead  = string.Empty;

        switch( byFunc )
        {
        // 禁言
        case 1:
            {
			    int	iUserId     = (int)	CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				byte byType		= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
				int iTime		= (int)	CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				byte byResult	= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
                
				// Id ，種類，分鍾
                StrMsgHead = "[禁言(" + "Id:" + iUserId.ToString() + ")" + ", " + "种类:" + byType.ToString()
							+ ", " + "分钟:" + iTime.ToString() + "]" + "--";
                
				StrMsg  = string.Empty;

                // Results 0 and 1 are successes, where 1 means an existing ban was replaced.
                // Results 61, 62 and 255 are failures. Any other code leaves StrMsg empty, so only
                // the header is printed.
                switch( byResult )
                {
                case 0:                 StrMsg = "成功";break;
			    case 1:                 StrMsg = "成功" + ", " + "复盖既有的禁言资讯";break;
			    case 61:                StrMsg = "失败" + ", " + "该Id没有被禁言";break;
			    case 62:                StrMsg = "失败" + ", " + "该Id没有Save档";break;
			    case 255:               StrMsg = "失败" + ", " + "其他错误";break;
                default:
                    {
                        break;
                    }
			    }

                ChatArea.Add(StrMsgHead + StrMsg);
                
                return;
            }
        // 解除禁言
        case 2:
            {
			    int	iUserId     = (int)	CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				byte byResult	= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

				// Id
				StrMsgHead = "[解除禁言(" + "Id:" + iUserId.ToString() + ")" + "]" + "--";

				StrMsg  = string.Empty;

                // Unban replies have no code 1, and unlisted codes again print only the header.
                switch( byResult )
                {
                case 0:                 StrMsg = "成功";break;
			    case 61:                StrMsg = "失败" + ", " + "该Id没有被禁言";break;
			    case 62:                StrMsg = "失败" + ", " + "该Id没有Save档";break;
			    case 255:               StrMsg = "失败" + ", " + "其他错误";break;
                default:
                    {
                        break;
                    }
			    }

                ChatArea.Add(StrMsgHead + StrMsg);
                
                return;
            }
        // 鎖帳號
        case 5:
            {
 		        int	iUserId     = (int)	CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				// The day count is read as an eByte and widened to int.
				int iDay		= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
				byte byResult	= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

				// Id ，天數1~255
		        StrMsgHead = "[锁帐号(" + "Id:" + iUserId.ToString() + ")" + ", " + "天数:" + iDay.ToString()
							+ "]" + "--";
                
				StrMsg  = string.Empty;

                // For a lock, 0 and 1 succeed, 61 reports a full lock list and 255 any other
                // error. Unlisted codes print only the header.
                switch( byResult )
                {
                case 0:                 StrMsg = "成功";break;
			    case 1:                 StrMsg = "成功" + ", " + "复盖既有的锁帐号资讯";break;
			    case 61:                StrMsg = "失败" + ", " + "锁帐号清单已满";break;
			    case 255:               StrMsg = "失败" + ", " + "其他错误";break;
                default:
                    {
                        break;
                    }
			    }

                ChatArea.Add(StrMsgHead + StrMsg);
                
                return;
                
            }
        // 解鎖帳號

        case 6:
            {
			    int	iUserId     = (int)	CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
				byte byResult	= (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);

				// Id
				StrMsgHead = "[解除锁帐号(" + "Id:" + iUserId.ToString() + ")" + "]" + "--";

				StrMsg  = string.Empty;

                // For an unlock, 0 succeeds, 61 means the id was not locked and 255 covers other
                // errors.
                switch( byResult )
                {
                case 0:                 StrMsg = "成功";break;
			    case 61:                StrMsg = "失败" + ", " + "该Id没被锁帐号";break;
			    case 255:               StrMsg = "失败" + ", " + "其他错误";break;
                default:
                    {
                        break;
                    }
			    }

                ChatArea.Add(StrMsgHead + StrMsg);
                
                return;

            }

        // Command codes other than 1, 2, 5 and 6 return without reading any more of the packet or
        // printing anything.
        default:
            {
                return;
            }
        }
    }

    // ***********************************************************************
    // 收封包，玩家成功禁言玩家
    // ***********************************************************************
    public	void	RevGmResult(string strPacket, ref int iPos)
    {
		// The packet carries the target's id, a result byte and the GM's id, in that order.
		int			iNullId     = (int) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
		byte		byResult    = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos);
		int			iGmId       = (int) CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eInt, ref iPos);
        string      NullName    = string.Empty;
        string      GmName      = string.Empty;
		// 玩家成功禁言該玩家

        NullName    = string.Empty;
        // The target is shown as "你" when it is the local player; otherwise its name comes from
        // the matching OtherPlayers entry. If neither matches, the target is reported as not
        // online and nothing more is printed.
        if( iNullId == WL.InGamePlayer.ID )
        {
            NullName = "你";
        }
        // 新增，檢查對方物件是否存在
        else if( WL.GameManager.HumManage.OtherPlayers.ContainsKey(iNullId) )
        {
            NullName = WL.GameManager.HumManage.OtherPlayers[iNullId].Name;
        }

        if( NullName == string.Empty )
        {
            ChatArea.Add("此ID该角色不在线上");
            return;
        }
		
        GmName      = string.Empty;
        // The GM's name is found the same way, but an unresolved GM returns without printing
        // anything.
        if ( iGmId == WL.InGamePlayer.ID)
        {
            GmName = WL.InGamePlayer.Name;
        }
        // 新增，檢查對方物件是否存在
        else if( WL.GameManager.HumManage.OtherPlayers.ContainsKey(iGmId) )
        {
            GmName = WL.GameManager.HumManage.OtherPlayers[iGmId].Name;
        }

        if( GmName == string.Empty )
        {
            return;
        }
            
        // Results 1 and 2 print the same ban line, and any other result prints nothing.
        switch(byResult)
        {
            case (byte)1:
                ChatArea.Add(NullName + "被" + GmName + "禁言");
                break;
            case (byte)2:
                ChatArea.Add(NullName + "被" + GmName + "禁言");
                break;
            default:
                break;
        }             
    }
    
    // ***********************************************************************
    // 收封包，系統訊息
    // ***********************************************************************
    public	void	RevSystemMessage(string Data, ref int iPos)
    {
	    // 系統訊息
		byte	byRes	= (byte)Data[2];

        // The code is the character at index 2 of Data, cast to byte (its low 8 bits). It is read
        // directly rather than through PacketReadOne, so iPos does not move. Codes 1–15 map to
        // fixed messages, and any other value prints nothing.
        switch(byRes)
		{
		case (byte)1:
            ChatArea.Add("有重复的姓名");
			break;
		case 2:
            ChatArea.Add("锁单一角色成功");			
			break;
		case 3:
            ChatArea.Add("锁单一角色的空间已满");						
			break;
		case 4:
            ChatArea.Add("解帐号成功");			
			break;
		case 5:
            ChatArea.Add("该帐号没有被锁");			
			break;
		case 6:
            ChatArea.Add("己成功禁该玩家的留言");						
			break;
		case 7:
            ChatArea.Add("找不到该玩家");			
			break;
		case 8:
            ChatArea.Add("己成功解禁该玩家的留言");			
			break;
		case 9:
            ChatArea.Add("玩家没有在线上");			
			break;
		case 10:
            ChatArea.Add("更改玩家姓名成功");
			break;
		case 11:
            ChatArea.Add("成功将玩家传送到出生地");
			break;
		case 12:
            ChatArea.Add("将玩家传送到出生地失败");			
			break;
		case 13:
            ChatArea.Add("锁帐号成功");			
			break;
		case 14:
            ChatArea.Add("锁帐号空间已满");			
			break;
		case 15:
            ChatArea.Add("该帐号已解锁");			
			break;			
		default: // 無解譯輸出值
			{
				
				break;

			}
		}
    }
}
