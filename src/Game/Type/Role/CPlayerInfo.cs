/*
 * Holds a player character's stats, looks, equipment and map display object on top of CHuman.
 * Equip is filled at construction with seven TEquip objects, each initialised with its slot
 * number. OnDestroy frees them and drops the equipment and role references before the base
 * cleanup. DataSceneNum falls back to SceneNum while unset.
 */
using System;
using UnityEngine;
using Game.Type.Thing;

namespace Game.Type.Role
{
    /// <summary>
    /// 玩家角色的基本資料 (屬性, 外觀, 裝備與顯示物件).
    /// CBasePlayer 由此衍生.
    /// </summary>
    public class CPlayerInfo : CHuman
    {
        /// <summary>裝備格數 (0 ~ 6, 0 不使用)</summary>
        public const int C_EquipNum = 7;

        public byte BodyStyle;
        public byte Degree;
        public ushort DestX;
        public ushort DestY;
        public byte Direction;
        public byte Element;
        /// <summary>
        /// The field initialiser runs on every construction, so each instance gets its own seven
        /// equipment objects.
        /// </summary>
        public TEquip[] Equip = NewEquips();
        public int Exp;
        public byte Face;
        public int Gold;
        public byte HeadStyle;
        public int Hp;
        public E_CareerType Job;
        public byte Lv;
        public int Patt1;
        public int Patt2;
        public rPallet PlayerPallet;
        public int Sp;
        /// <summary>力, 體, 智, 魔, 速</summary>
        public ushort Stg;
        public ushort Con;
        public ushort Int;
        public ushort Wis;
        public ushort Agi;
        /// <summary>溫泉增加的 HP / SP 上限</summary>
        public ushort SpringHp;
        public ushort SpringSp;
        /// <summary>所在樓層 (同場景不同樓層互相看不到)</summary>
        public byte NowFloorIdx { get; set; }
        /// <summary>擁有的稱號 (封包字串, 每個稱號一個位元組)</summary>
        public string PlayerTitleData = string.Empty;

        private ushort m_wDataSceneNum;
        /// <summary>場景資料用的場景號 (副本等共用另一個場景的資料); 沒有設定時同 SceneNum</summary>
        public ushort DataSceneNum
        {
            // Zero means unset: with 0 stored and SceneNum 12 this returns 12; after storing 30 it
            // returns 30 whatever SceneNum is.
            get { return m_wDataSceneNum != 0 ? m_wDataSceneNum : SceneNum; }
            set { m_wDataSceneNum = value; }
        }

        private int m_iMaxHp;
        private int m_iMaxSp;
        private ushort m_wSceneNum;
        private CRoleAction m_cRole;

        /// <summary>人物GID</summary>
        public new virtual int ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        public virtual int MaxHp
        {
            get { return m_iMaxHp; }
            set { m_iMaxHp = value; }
        }

        public virtual int MaxSp
        {
            get { return m_iMaxSp; }
            set { m_iMaxSp = value; }
        }

        /// <summary>人物所在場景號</summary>
        public virtual ushort SceneNum
        {
            get { return m_wSceneNum; }
            set { m_wSceneNum = value; }
        }

        /// <summary>地圖上的顯示物件</summary>
        public virtual CRoleAction Role
        {
            get { return m_cRole; }
            set { m_cRole = value; }
        }

        /// <summary>
        /// 每一格裝備都先建立並以格號初始化 (建構時: 以 new 建立的也有, 如結婚介面複製的玩家)
        /// </summary>
        static TEquip[] NewEquips()
        {
            TEquip[] aryEquip = new TEquip[C_EquipNum];
            for (int i = 0; i < C_EquipNum; i++)
            {
                // CreateInstance<T> requires a ScriptableObject type, so TEquip is built here
                // rather than with new.
                aryEquip[i] = ScriptableObject.CreateInstance<TEquip>();
                aryEquip[i].DoEquipInit(i);
            }
            return aryEquip;
        }

        protected override void OnDestroy()
        {
            // Frees the equipment objects before nulling the array, then clears the role reference
            // and lets CHuman finish.
            Game.Utility.g_Func.gDeleteThings(Equip);
            Equip = null;
            m_cRole = null;
            base.OnDestroy();
        }
    }
}
