/*
 * Runs a claw-machine scene of up to ten doll NPCs kept in slots 1 to 10 of NpcDolls, with slot 0
 * unused and meaning "none" in every index argument. OnCreate builds the dolls under a parent
 * object, and RebornDoll gives each one a random look, facing and position. A catch attempt goes
 * through DoCatchCheck, which picks the doll nearest the claw, then DoBecatch and DoUpMoveDoll to
 * lift it. DoDorp hands the slot to Update, which lowers the doll until it reaches the y stored in
 * NpcDollsInitPos; SetDollDropPos can move that target to -225. m_byDropIdx, m_bIsCatched and
 * NpcDollsInitPos carry the state between these calls.
 */
using UnityEngine;
using System;
using System.Security;
using Game.Utility;

/// <summary>
/// 娃娃机管理器
/// </summary>
public class CDollManager : MonoBehaviour
{
	/// <summary>
	/// Bounds for random placement in InitPos; System.Random.Next excludes its upper bound, so x
	/// falls in -48..249 and y in -100..-55 before it is negated.
	/// </summary>
	private const int LeftX					= -48;
	private const int RightX				= 250;
	private const int Up					= -54;
	private const int Down					= -100;

	/// <summary>
	/// Look IDs picked in RebornDoll by an index of 1 to 7, so entry 0 is never chosen.
	/// </summary>
	private ushort[] ChooseNpcDoll			= new ushort[] { 0, 17162, 11006, 11000, 11003, 17042, 17046, 17165 };
	/// <summary>
	/// Sized 11 so that slots can be addressed 1 to 10 directly.
	/// </summary>
	private CNpcAction[] NpcDolls			= new CNpcAction[11];
	/// <summary>
	/// Per-slot target position: the resting spot set in InitPos, and the y at which UpdateDrop
	/// stops a falling doll.
	/// </summary>
	private Vector3[] NpcDollsInitPos		= new Vector3[11];

	/// <summary>
	/// Horizontal claw-to-doll distances: up to 15 is a catch, above 15 up to 40 is a grab that
	/// slips, and beyond 40 is ignored.
	/// </summary>
	private const float m_InsideX			= 15.0f;		// 判定成功范围
	private const float m_OutsideX			= 40.0f;		// 判定范围

	private const int ChangeStepTick1		= 200;
	private DateTime FNextScanTime1			= WL.RealTimeNow;
	/// <summary>
	/// Added to y on each frame of a fall, so it must stay negative.
	/// </summary>
	private const int C_DropStepY			= -3;			// 下降的步长

	private GameObject m_Parentobj			= null;
	private System.Random m_Rand			= null;
	/// <summary>
	/// Slot currently falling, or 0 when none; DoDorp sets it, and UpdateDrop and Clear reset it.
	/// </summary>
	private byte m_byDropIdx				= 0;
	/// <summary>
	/// Set by DoCatchCheck and read when a fall ends, to decide whether the doll is removed.
	/// </summary>
	public bool m_bIsCatched				= false;
	public int m_iCurrentDollCount			= 0;			// 当前娃娃个数

	/// <summary>
	/// Does nothing without a parent; otherwise it creates every doll before RebornDoll, which
	/// depends on m_Rand being set here.
	/// </summary>
	public void OnCreate(GameObject cParentobj)
	{
		// 检查
		if (cParentobj == null)
			return;

		m_Rand = new System.Random();

		// 生成
		UIPanel pPanel = null;
		m_Parentobj = cParentobj;
		for (int i = 1; i <= 10; ++i)
		{
			NpcDolls[i] = this.CreateNpcAction(i);
			if (NpcDolls[i] != null)
			{
				NpcDolls[i].transform.parent = m_Parentobj.transform;
				NpcDolls[i].transform.localPosition = m_Parentobj.transform.localPosition;
				NpcDolls[i].SetNameShow(false);

				// UI变形不起作用，所以纹理素材深度问题暂时通过代码控制
				NpcDolls[i].bUpdateDepth = false;

				// 位置
				SetDollInitPos(i, NpcDolls[i].transform.localPosition);

				// 获取UIPanel组件，释放
				pPanel = g_Func.GetComponent<UIPanel>(NpcDolls[i].gameObject);
				if (pPanel != null)
					g_Func.DestroyAndGC(pPanel);

				// 设置可见性
				SetDollVisible(i, true);
			}
		}

		// 重新生成娃娃
		RebornDoll();
	}

	/// <summary>
	/// Stops any fall in progress and resets the catch state, but leaves the dolls and their
	/// positions as they are.
	/// </summary>
	public void Clear()
	{
		m_byDropIdx				= 0;
		m_bIsCatched			= false;
		m_iCurrentDollCount		= 0;
	}

	/// <summary>
	/// 销毁
	/// </summary>
	public void DoDestroy()
	{
		// 初始化
		m_Parentobj = null;

		for (int i = 1; i <= 10; ++i)
		{
			if (NpcDolls[i] != null)
				NpcDolls[i].DoDestroy();
		}
	}

	/// <summary>
	/// 创建NPC对象
	/// </summary>
	/// <param name="iIdx"></param>
	/// <returns></returns>
	private CNpcAction CreateNpcAction(int iIdx)
	{
		CNpcAction pNpc = null;

		// 检查Player对象
		Cplayer pMainPlayer = WL.InGamePlayer;
		if (pMainPlayer == null)
			return null;

		// 检查父对象
		if (m_Parentobj == null)
			return null;

		// Each NPC is named after its slot, e.g. DollMachine3 for slot 3.
		string szIdx = "DollMachine" + iIdx;
		if (pNpc == null)
			pNpc = CNpcAction.GetShowNpc(null, 0, 0, 0, m_Parentobj.transform, false, szIdx);

		return pNpc;
	}

	/// <summary>
	/// 每帧更新
	/// </summary>
	void Update()
	{
		UpdateDrop();
	}

	/// <summary>
	/// 娃娃下落
	/// </summary>
	private void UpdateDrop()
	{
		// Runs every frame with no time gate, so the fall speed is 3 units per rendered frame.
		if (m_byDropIdx == 0)
			return;
		if (NpcDolls[m_byDropIdx] == null)
			return;

		// 计算下次更新时间
		FNextScanTime1 = WL.RealTimeNow.AddMilliseconds(ChangeStepTick1);

		// 获取当前Y
		float fY = NpcDolls[m_byDropIdx].transform.localPosition.y;

		// 检查是否下落完毕
		if (fY == NpcDollsInitPos[m_byDropIdx].y)
		{
			NpcDolls[m_byDropIdx].SetPose(Game.Type.E_Pose.Stand);

			// 如果抓住了，隐藏并放回父对象下
			SetDollShadowVisible(m_byDropIdx, true);
			// A caught doll is hidden and reattached to the parent; a new round starts only when
			// m_iCurrentDollCount, which this class sets only in RebornDoll and Clear, is 0 or
			// less.
			if (m_bIsCatched)
			{
				g_Func.SetGOActive(NpcDolls[m_byDropIdx].gameObject, false);
				ChangeParent(m_byDropIdx, m_Parentobj);
				if (m_iCurrentDollCount <= 0)
					RebornDoll();
			}

			// Resetting both flags ends the fall, so later frames return early.
			m_bIsCatched = false;
			m_byDropIdx = 0;

			return;
		}

		// The clamp makes the equality check above exact: from y 65 toward a target of 60, the
		// doll goes to 62, then 59 is clamped to 60, and the next frame ends the fall. A doll
		// already below its target snaps up to it.
		fY += C_DropStepY;
		if (fY < NpcDollsInitPos[m_byDropIdx].y)
			fY = NpcDollsInitPos[m_byDropIdx].y;

		NpcDolls[m_byDropIdx].transform.localPosition = new Vector3(NpcDolls[m_byDropIdx].transform.localPosition.x, fY, NpcDolls[m_byDropIdx].transform.localPosition.z);
	}
	
	/// <summary>
	/// 重新生成娃娃
	/// </summary>
	public void RebornDoll()
	{
		int iRandIdx = 0;
		ushort wDollID = 0;
		ushort wHead = 0;
		string szHead = string.Empty;
		
		// 记录当前娃娃个数
		m_iCurrentDollCount = 0;
		// Every existing doll is counted and re-dressed, including ones hidden after a catch,
		// since each one is reactivated.
		for (int i = 1; i <= 10; ++i)
		{
			if (NpcDolls[i] == null)
				continue;
			++m_iCurrentDollCount;
			
			// Next(7) yields 0..6, so adding 1 gives 1..7 and skips entry 0 of ChooseNpcDoll.
			iRandIdx = m_Rand.Next(7) + 1;
			wDollID = ChooseNpcDoll[iRandIdx];
			
			// 设置NPC
			g_Func.SetGOActive(NpcDolls[i].gameObject, true);
			NpcDolls[i].BeforeStartSet(null, iRandIdx, wDollID);
			NpcDolls[i].UpdateFNPCInfo(wDollID, 0, wHead, szHead);
			NpcDolls[i].SetPose(Game.Type.E_Pose.Stand);

			// 只对body设置材质
			Material pMaterial = null;
			UISprite pSprite = NpcDolls[i].BodySprite;
			if (pSprite != null && pSprite.atlas)
				pMaterial = pSprite.atlas.spriteMaterial;

			// 动态修改材质（该材质使用透明材质）
			if (pMaterial != null)
				pMaterial.shader = Shader.Find("Unlit/Transparent Colored");
			
			// 随机设置方向
			if (m_Rand.Next(2) == 0)
				NpcDolls[i].SetShowDirection(3);
			else
				NpcDolls[i].SetShowDirection(5);
		}
		
		// 这里必须重新给当前娃娃初始化位置
		InitPos();
	}
	
	/// <summary>
	/// 初始化位置
	/// </summary>
	private void InitPos()
	{
		float fX = 0f;
		float fY = 0f;

		// 检查父对象
		if (m_Parentobj == null)
			return;

		// 设置随机原点
		for (int i = 1; i <= 10; ++i)
		{
			if (NpcDolls[i] == null)
				continue;
			
			// The integer result is stored as a float, so x is a whole number from -48 to 249.
			fX = m_Rand.Next(LeftX, RightX);

			// 设置随机坐标
			fY = m_Rand.Next(Down, Up);
			// Negation puts y in 55..100; e.g. if Next returns -70, the doll sits at y 70.
			if (fY < 0f)
				fY = -fY;
			NpcDolls[i].SetPosition(fX, fY);

			// 设置初始化位置
			SetDollInitPos(i, NpcDolls[i].transform.localPosition);
			
			// 设置深度
			if (NpcDolls[i].Shadow)
			{
				// Depth follows y, so a doll at y 70 gets shadow depth 70 and body depth 71, which
				// draws the body just above its own shadow.
				UIWidget kWidget = g_Func.GetComponent<UIWidget>(NpcDolls[i].Shadow.gameObject);
				if (kWidget != null)
					kWidget.depth = (int)fY;
			}

			if (NpcDolls[i].BodySprite)
			{
				UIWidget kWidget = g_Func.GetComponent<UIWidget>(NpcDolls[i].BodySprite.gameObject);
				if (kWidget != null)
					kWidget.depth = (int)fY + 1;
			}
		}
	}
	
	/// <summary>
	/// 是否碰撞抓取到了娃娃
	/// </summary>
	/// <param name="rc"></param>
	/// <param name="byItemAryIdx"></param>
	/// <returns></returns>
	public byte DoCatchCheck(Rect rc, ref byte byItemAryIdx, ref bool bHasDrop)
	{
		// Returns the chosen slot, or 0 if none. byItemAryIdx gets that doll's InAryIndex only on
		// a firm catch, and bHasDrop marks a grab that will slip.
		bHasDrop = false;
		byItemAryIdx = 0;

		byte byResultIdx		= 0;
		UIWidget pWidget		= null;
		UISpriteData pSpriteD	= null;
		Rect rcDoll				= new Rect(0f, 0f, 0f, 0f);
		Vector3 v3Center1		= Vector3.zero;
		Vector3 v3Center2		= Vector3.zero;
		float fDist				= 0f;
		float fMinDist			= float.MaxValue;

		// 初始化
		m_bIsCatched = false;

		// 得到抓取器的中心
		v3Center1 = new Vector3(rc.center.x, rc.center.y);

		// 遍历查找测试
		for (int i = 1; i <= 10; ++i)
		{
			if (NpcDolls[i] == null)
				continue;
			if (NpcDolls[i].BodySprite == null)
				continue;
			if (NpcDolls[i].gameObject.activeSelf == false)
				continue;

			// 获取Sprite数据
			pSpriteD = NpcDolls[i].BodySprite.GetAtlasSprite();
			if (pSpriteD == null)
				continue;
			
			// 计算位置，中心Y需要减去身体精灵本地Y的一半
			rcDoll.width = pSpriteD.width;
			rcDoll.height = pSpriteD.height;
			// The doll box takes the atlas sprite's size and is centred on the doll's x and on its
			// y minus half the body sprite's local y.
			rcDoll.center = new Vector2(NpcDolls[i].transform.localPosition.x, NpcDolls[i].transform.localPosition.y - NpcDolls[i].BodySprite.transform.localPosition.y / 2);

			// 矩形相交判断
			pWidget = g_Func.GetComponent<UIWidget>(NpcDolls[i].BodySprite.gameObject);
			if (pWidget != null && rc.Overlaps(rcDoll))
			{
				// 计算距离
				v3Center2 = new Vector3(rcDoll.center.x, rcDoll.center.y, 0f);
				// Only horizontal distance decides the outcome; e.g. 10 gives a catch, 30 sets
				// bHasDrop, and 50 is skipped.
				fDist = Mathf.Abs(v3Center1.x - v3Center2.x);

				// 找到最短的
				if (fDist <= m_OutsideX)
				{
					// Strict less-than keeps the lower slot on ties. Each new best rewrites both
					// flags, so they describe only the final pick.
					if (fDist < fMinDist)
					{
						fMinDist = fDist;
						bHasDrop = ((fMinDist <= m_InsideX) ? false : true);
						m_bIsCatched = (bHasDrop ? false : true);

						byItemAryIdx = (byte)NpcDolls[i].InAryIndex;
						byResultIdx = (byte)i;
					}
				}
			}
		}

		// A slipping grab still returns its slot but reports no item.
		if (bHasDrop)
			byItemAryIdx = 0;

		return byResultIdx;
	}

	/// <summary>
	/// 执行抓取
	/// </summary>
	/// <param name="byCatchIndex"></param>
	public void DoBecatch(byte byCatchIndex)
	{
		// Plays the hit pose and hides the shadow while the doll is held.
		if (byCatchIndex == 0 || byCatchIndex > 10)
			return;
		if (NpcDolls[byCatchIndex] == null)
			return;
		if (NpcDolls[byCatchIndex].gameObject.activeSelf == false)
			return;

		NpcDolls[byCatchIndex].SetPose(Game.Type.E_Pose.Hit);

		// 设置不可见
		SetDollShadowVisible(byCatchIndex, false);
	}

	/// <summary>
	/// 抓取未成功
	/// </summary>
	/// <param name="byDropIdx"></param>
	public void DoDorp(byte byDropIdx)
	{
		// 检查
		if (byDropIdx == 0 || byDropIdx > 10)
			return;

		// 启动下落
		m_byDropIdx = byDropIdx;
	}

	/// <summary>
	/// 抓取成功，移动娃娃
	/// </summary>
	/// <param name="byCatchIndex"></param>
	/// <param name="fMoveX"></param>
	/// <param name="fMoveY"></param>
	public void DoUpMoveDoll(byte byCatchIndex, float fMoveX, float fMoveY)
	{
		// Adds a relative offset, so callers pass per-step deltas rather than a position.
		if (byCatchIndex == 0 || byCatchIndex > 10)
			return;
		if (NpcDolls[byCatchIndex] == null)
			return;
		if (NpcDolls[byCatchIndex].gameObject.activeSelf == false)
			return;

		NpcDolls[byCatchIndex].transform.localPosition = new Vector3(NpcDolls[byCatchIndex].transform.localPosition.x + fMoveX, NpcDolls[byCatchIndex].transform.localPosition.y + fMoveY, NpcDolls[byCatchIndex].transform.localPosition.z);
	}
	
	/// <summary>
	/// 设置娃娃初始化位置
	/// </summary>
	/// <param name="iIdx"></param>
	/// <param name="v3Pos"></param>
	public void SetDollInitPos(int iIdx, Vector3 v3Pos)
	{
		// Indices outside 1..10 are ignored, as in the other slot setters.
		if (iIdx <= 0 || iIdx > 10)
			return;

		NpcDollsInitPos[iIdx] = v3Pos;
	}

	/// <summary>
	/// 设置娃娃下落位置
	/// </summary>
	/// <param name="iIdx"></param>
	public void SetDollDropPos(int iIdx)
	{
		// Changes only the fall target, setting its y to -225; the doll itself moves there through
		// UpdateDrop once DoDorp starts the fall.
		if (iIdx <= 0 || iIdx > 10)
			return;
		if (NpcDolls[iIdx] == null)
			return;

		Vector3 v3Pos = NpcDolls[iIdx].transform.localPosition;
		v3Pos.y = -225f;

		this.SetDollInitPos(iIdx, v3Pos);
	}

	/// <summary>
	/// 设置父对象
	/// </summary>
	/// <param name="iIdx"></param>
	/// <param name="parentobj"></param>
	public void ChangeParent(int iIdx, GameObject parentobj)
	{
		if (iIdx <= 0 || iIdx > 10)
			return;
		if (NpcDolls[iIdx] == null)
			return;
		// 检查父对象
		if (parentobj == null)
			return;

		// Assigning transform.parent keeps the world position, so localPosition changes to match
		// the new parent.
		NpcDolls[iIdx].transform.parent = parentobj.transform;
	}

	/// <summary>
	/// 设置可见性
	/// </summary>
	/// <param name="iIdx"></param>
	/// <param name="bActive"></param>
	public void SetDollVisible(int iIdx, bool bActive)
	{
		if (iIdx <= 0 || iIdx > 10)
			return;
		if (NpcDolls[iIdx] == null)
			return;

		g_Func.SetGOActive(NpcDolls[iIdx].gameObject, bActive);
	}

	/// <summary>
	/// 设置影子可见性
	/// </summary>
	/// <param name="iIdx"></param>
	/// <param name="bActive"></param>
	public void SetDollShadowVisible(int iIdx, bool bActive)
	{
		if (iIdx <= 0 || iIdx > 10)
			return;
		if (NpcDolls[iIdx] == null)
			return;
		// If a doll has no shadow, nothing happens.
		if (NpcDolls[iIdx].Shadow == null)
			return;

		g_Func.SetGOActive(NpcDolls[iIdx].Shadow.gameObject, bActive);
	}
}
