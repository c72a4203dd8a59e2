/*
 * Client-side inventory item records. CBaseThing holds the shared item attributes, a quantity
 * whose drop to zero wipes the record through the virtual Clear, and a callback that refreshes the
 * UI after each quantity change. CThing adds traffic-use and stall-sale state, TEquip adds an
 * equipment kind, and CBankThing changes how stacking items take attributes. AddItem and
 * AddOneItemInfo merge incoming items into a slot, replacing non-stacking items and capping stacks
 * at 50.
 */
namespace Game.Type.Thing
{
    using UnityEngine;

    public abstract class CBaseThing : CBaseClientObj
    {
        public byte		ItemIdx { get; set; }   // The position of item.
        public byte		Damage;
        public byte		Element;
        public byte		ElementValue;
        public int		Durable;
        public ushort		Firing;
        public ushort		MagicSparId;
        public double	AvailTime;
        public byte		BeatLv;
        public byte		SaddleBeatLv;
        public ushort EnhanceLv;
        public byte		Differ;
        public ushort	Modeling;
        public ushort	GetItemID;
        public ushort OrgID
                       {
                          // A stored origin ID of 0 falls back to the current ID, so the value
                          // follows ID until an origin is assigned.
                          get{if( m_wOrgID == 0 ) return m_wID; else return m_wOrgID;}
                          set{ m_wOrgID = value;}
                      }
        public uint SerialNo
                       {
                           get{return m_dwSerialNo;}
                           set{m_dwSerialNo= value;}
                       }

        #region 道具叠加的模块变量

        private ushort		m_wID;
        private string		m_strItemName;
        /// <summary> The number of the item. </summary>
        private byte		m_byQuant;
        private ushort  m_wOrgID;
        private uint    m_dwSerialNo;
        #endregion  //~道具叠加的模块变量

        #region Property

        public ushort ID
        {
            get { return m_wID; }
            set
            {
                // A new ID drops the cached name, so Name looks it up again on the next read.
                if(m_wID != value)
                {
					m_strItemName	= null;
                    m_wID			= value;
                }
            }
        }

        public byte Quant
        {
            get
            {
                return m_byQuant;
            }
            set
            {
                if(m_byQuant != value)
                {
                    m_byQuant = value;
                    // Reaching 0 or less runs the virtual Clear, so a subclass's own fields are
                    // reset too. Clear sets Quant to 0 again, but the value is already 0, so this
                    // branch does not run twice.
                    if (m_byQuant <= 0)
                    {
                        Clear();
                    }
					// Runs once per real change, after any Clear, so the UI sees the final state.
					if( mfDoAfterModify != null)   mfDoAfterModify();	//重新呈现UI
                }
            }
        }

		/// <summary> Get the name of the item from database. </summary>
		public string Name
		{
            get
            {
                // The name is looked up only while the cache is empty, the item data is loaded and
                // ID is above 0.
                if (string.IsNullOrEmpty(m_strItemName)
                && Game.Data.DataMgrs.ItemData != null
                && ID > 0)
                    m_strItemName = Game.Data.DataMgrs.ItemData.GetName(ID);
                return m_strItemName;
            }
        }

		#endregion  //~Property

        protected ProcOfVoid	mfDoAfterModify;	//道具改变后所调用的方法(呈现到UI上)
		protected CBaseThing()
		{
		}

		protected override void OnEnable()
        {
			base.OnEnable();
		}

		protected override void OnDestroy()
        {
			// Drops the UI callback so it cannot run after the object is destroyed.
			if(mfDoAfterModify != null)
			{
				mfDoAfterModify = null;
			}

			base.OnDestroy();
		}

		/// <summary>
		/// 清除道具信息
		/// </summary>
		public virtual void Clear()
		{
            ItemIdx         = 0;
			ID				= 0;
			Quant			= 0;
			Damage 			= 0;
			Element			= 0;
			ElementValue	= 0;
			Durable			= 0;
			Firing			= 0;
			MagicSparId		= 0;
			AvailTime		= 0;
			BeatLv			= 0;
			Differ			= 0;
			Modeling		= 0;
			SaddleBeatLv	= 0;
			EnhanceLv = 0;
			GetItemID		= 0;
			OrgID					= 0;
			SerialNo				= 0;
        }

		/// <summary> 复制对象 </summary>
		public void CopyFrom(CBaseThing cFrom)
        {
			// A null or destroyed source empties this item instead of copying from it.
			if(!cFrom)
			{
				Clear();
				return;
			}

			// Clears the cached name, since the ID may change below.
			m_strItemName	= null;
			Damage			= cFrom.Damage;
			Element			= cFrom.Element;
			ElementValue	= cFrom.ElementValue;
			Durable			= cFrom.Durable;
			Firing			= cFrom.Firing;
			MagicSparId		= cFrom.MagicSparId;
			AvailTime		= cFrom.AvailTime;
			BeatLv			= cFrom.BeatLv;
			SaddleBeatLv	= cFrom.SaddleBeatLv;
			EnhanceLv = cFrom.EnhanceLv;
			Differ			= cFrom.Differ;
			Modeling		= cFrom.Modeling;
			GetItemID		= cFrom.GetItemID;
			// Quant is copied after the attributes and before ID. If the source quantity is 0,
			// Clear resets the attributes copied above, while ID, ItemIdx, OrgID and SerialNo are
			// then still taken from the source.
			Quant			= cFrom.Quant;
			ID				= cFrom.ID;
            ItemIdx         = cFrom.ItemIdx;
			// The raw field is copied, not OrgID, so a zero origin still falls back to this item's
			// own ID.
			m_wOrgID		= cFrom.m_wOrgID;
			SerialNo		= cFrom.SerialNo;
        }

		/// <summary>
		/// 装载道具到背包物品栏
		/// </summary>
		/// <returns></returns>
		public virtual byte AddItem(int aid, int aQuant, byte aDamage, byte aElm, byte aElmValue, ushort aMagicSparId, double aAvailTime, int aDurable, ushort aFiring, byte aBeatLv, byte aDiffer, ushort aModeling, byte bySaddleBeatLv, ushort aGetItemID, ushort wEnhanceLv)
		{
			byte iQuant = 0;

			// ID 0 adds nothing and reports 0.
			if (aid == 0)	return iQuant;

			/// <summary>
			/// 验证：是否存在(快捷键的清除问题)
			/// 情况：玩家把丢在地上的所有东西捡完后，服务端才刷新最新状态，所以造成首先获得道具的编号错误。
			///		  所以，若判断那个位置没有东西，就强制给它赋值。
			/// 因为：只要有数量，第一个位置也可赋值
			/// </summary>
			if(Quant==0 && aQuant>=1)	ID = (ushort)aid;

			/// <summary>
			/// 验证：是否可叠加
			/// 情况：若不可叠加，则把新获得道具的任何属性都强行顶替掉！
			/// </summary>
			if(!Game.Data.DataMgrs.ItemData.GetCanOverlap((ushort)aid))
			{
				// A non-stacking item replaces every attribute in the slot and counts as 1.
				Quant				= 1;
				Damage				= aDamage;
				Element				= aElm;
				ElementValue		= aElmValue;
				Durable				= aDurable;
				Firing				= aFiring;
				MagicSparId			= aMagicSparId;
				AvailTime			= aAvailTime;
				BeatLv				= aBeatLv;
				Differ				= aDiffer;
				Modeling			= aModeling;
				SaddleBeatLv		= bySaddleBeatLv;
				EnhanceLv			= wEnhanceLv;
				GetItemID			= aGetItemID;
				iQuant				= Quant;
				return iQuant;
			}

			//-- 现存道具 与 新增道具 的数量之和大于 原定义叠加数量 的时，
			if(Quant + aQuant >= 50)
			{
				iQuant				= (byte)(50 - Quant);
				Quant				= 50;
				return iQuant;
			}

			// Otherwise everything is added; Quant 10 plus 5 becomes 15 and returns 5.
			Quant					+= (byte)aQuant;
			return (byte)aQuant;
		}

		/// <summary>
		/// 不可叠加的道具，不用此方法扣除！
		/// </summary>
		/// <returns>剩下的数量是多少</returns>
		public virtual byte DelItem(int iQuant)
		{
			byte byDel = 0;

			// Returns the number removed. Quant 5 minus 8 removes 5 and empties the slot through
			// Clear; Quant 5 minus 2 removes 2 and leaves 3.
			if (Quant - iQuant <= 0)
			{
				byDel = Quant;
				Quant= 0;
			}
			else
			{
				byDel = (byte)iQuant;
				Quant -= (byte)iQuant;
			}
			return byDel;
		}

		public void DoBaseThingInit(ProcOfVoid	fFunc)
		{
			// Sets the callback that the Quant setter calls after each change.
			mfDoAfterModify = fFunc;
		}
    }

	public class CThing : CBaseThing
	{
		/// <summary>
		/// Mirrors the traffic-tool status kept by CH_TrafficTool for this slot.
		/// </summary>
		public E_TrafficUse isUsed;

		public bool		isVender;
		public int		Price;
		public bool     isStallUtensil;		//是否是小摊工具

		public CThing()
		{
		}

		/// <summary>
		/// 装载道具到背包物品栏
		/// </summary>
		/// <returns></returns>
		public byte AddOneItemInfo(int aID, int aQuant, byte aDamage, byte aElm, byte aElmValue, ushort aMagicSparId, double aAvailTime, int aDurable, ushort aFiring, byte aBeatLv, byte aDiffer, ushort aModeling, byte bySaddleBeatLv, ushort aGetItemID, ushort wEnhanceLv)
		{
			// Works like CBaseThing.AddItem and returns the count added, but any ID at or below 0
			// adds nothing.
			if(aID <= 0)	return 0;

			/// <summary>
			/// 验证：是否存在(快捷键的清除问题)
			/// 情况：玩家把丢在地上的所有东西捡完后，服务端才刷新最新状态，所以造成首先获得道具的编号错误。
			///		  所以，若判断那个位置没有东西，就强制给它赋值。
			/// 因为：只要有数量，第一个位置也可赋值
			/// </summary>
			if(Quant==0 && aQuant>=1)	ID = (ushort)aID;

			/// <summary>
			/// 验证：是否可叠加
			/// 情况：若不可叠加，则把新获得道具的任何属性都强行顶替掉！
			/// </summary>
			if(!Game.Data.DataMgrs.ItemData.GetCanOverlap((ushort)aID))
			{
				Quant				= 1;
				Damage 				= aDamage;
				Element				= aElm;	
				ElementValue		= aElmValue;
				Durable 			= aDurable;	
				Firing 				= aFiring;			
				MagicSparId 		= aMagicSparId;
				AvailTime 			= aAvailTime;	
				BeatLv 				= aBeatLv;			
				SaddleBeatLv 		= bySaddleBeatLv;	
			    EnhanceLv			= wEnhanceLv;
				Differ 				= aDiffer;
				Modeling			= aModeling;
				GetItemID 			= aGetItemID;
				return Quant;
			}

			//-- 现存道具 与 新增道具 的数量之和大于 原定义叠加数量 的时，
			if(Quant + aQuant >= 50)
			{
				byte iQuant		= (byte)(50 - Quant);
				Quant			= 50;
				return iQuant;
			}

			Quant				+= (byte)aQuant;
			return (byte)aQuant;
		}

		protected override void OnEnable()
        {
			base.OnEnable();
		}

		protected override void OnDestroy()
        {
			base.OnDestroy();
		}

		/// <summary> 清除道具信息 </summary>
		public override void Clear()
		{
			// The base Clear also runs when Quant drops to 0, because Clear is virtual.
			base.Clear();
			isVender			= false;
			Price				= 0;
			isStallUtensil		= false;

			isUsed = E_TrafficUse.None;
		}

		/// <summary> 复制对象 </summary>
		public void CopyFrom(CThing cFrom)
        {
			if(!cFrom)
			{
				Clear();
				return;
			}

			// The base copy runs first, so a zero source quantity's Clear cannot wipe the CThing
			// fields set after it.
			base.CopyFrom(cFrom);
			isUsed				= cFrom.isUsed;
			isVender			= cFrom.isVender;
			Price				= cFrom.Price;
			isStallUtensil		= cFrom.isStallUtensil;
    }

		/// <summary>
		/// 设置为摆摊卖的道具
		/// </summary>
		/// <param name="iPrice">指定的价格</param>
		public void SetVender(int iPrice)
		{
			isVender	= true;
			Price		= iPrice;
		}

		/// <summary>
		/// 取消为摆摊卖的道具
		/// </summary>
		public void UnSetVender()
		{
			isVender	= false;
			Price		= 0;
		}
	}

	//----------------------------------------------------------   装备道具	----------------------------------------------
	public class TEquip : CThing
	{
		private byte	m_byEquip_Kind;


		public TEquip()
		{
		}
		//------------------------------------ Property -------------------------
		/// <summary> 装备的种类 </summary>
		public byte Equip_Kind
		{
			get{return m_byEquip_Kind;}
			set{m_byEquip_Kind = value;}
		}
		//------------------------------------ ~Property ------------------------


		/// <summary>
		/// 装备武器相关的初始化
		/// </summary>
		public void DoEquipInit(int iEquipKind)
		{
			// Convert.ToByte throws OverflowException for kinds outside 0..255. Clear runs
			// afterwards and does not touch the kind.
			Equip_Kind	= System.Convert.ToByte(iEquipKind);
			Clear();
		}

		protected override void OnEnable()
        {
			base.OnEnable();
		}

		protected override void OnDestroy()
        {
			base.OnDestroy();
		}

		public void CopyFrom(TEquip tFrom)
        {
			if(!tFrom)
			{
				Clear();
				return;
			}
			
			base.CopyFrom(tFrom);
			// The kind is copied after the base copy, so any Clear that copy triggers leaves it in
			// place.
			Equip_Kind	= tFrom.Equip_Kind;
		}
	}


	public class CBankThing : CBaseThing
	{
		public byte		HeadIdx;
		
		public CBankThing()
        {
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary> 清除道具信息 </summary>
		public override void Clear()
		{
			base.Clear();
			HeadIdx		= 0;
		}

		/// <summary> 复制对象 </summary>
		public void CopyFrom(CBankThing cFrom)
		{
			if(!cFrom)
			{
				Clear();
				return;
			}

			base.CopyFrom(cFrom);
			HeadIdx		= cFrom.HeadIdx;
		}

		/// <summary>
		/// 装载道具到无极之书道具栏
		/// </summary>
		/// <returns></returns>
		public override byte AddItem(int aid, int aQuant, byte aDamage, byte aElm, byte aElmValue, ushort aMagicSparId, double aAvailTime, int aDurable, ushort aFiring, byte aBeatLv, byte aDiffer, ushort aModeling, byte bySaddleBeatLv, ushort aGetItemID, ushort wEnhanceLv)
		{
			// After the base merge, a stacking item keeps only the incoming Durable and Firing;
			// every other attribute is zeroed. Non-stacking items keep the attributes the base
			// method set.
			byte iQuant = base.AddItem(aid, aQuant, aDamage, aElm, aElmValue, aMagicSparId, aAvailTime, aDurable, aFiring, aBeatLv, aDiffer, aModeling, bySaddleBeatLv, aGetItemID, wEnhanceLv);

			if(Game.Data.DataMgrs.ItemData.GetCanOverlap((ushort)aid))
			{
				Damage				= 0;
				Element				= 0;
				ElementValue		= 0;
				MagicSparId			= 0;
				AvailTime			= 0;
				BeatLv				= 0;
				SaddleBeatLv		= 0;
				EnhanceLv			= 0;
				Differ				= 0;
				Modeling			= 0;
				GetItemID			= 0;
				Durable				= aDurable;
				Firing				= aFiring;
			}

			return iQuant;
		}
	}
}
