using System.Collections.Generic;
using UnityEngine;

namespace Game.Const
{
    /// <summary>
    /// 角色相關常數: 等級/經驗上限, 陰影與載具位置, 以及各種以 1 起算的對照表 (第 0 列不用).
    /// 對照表的大小依呼叫端的迴圈而定; 其中的物品/NPC ID 屬於遊戲資料, 第一版程式沒有寫出, 未填的格為 0 (不符合任何 ID).
    /// </summary>
    public static class gRoleConst
    {
        public const int Max_Lv = 150;                  // 未轉生的等級上限 (轉生後 190, 見 gGameRuleFunc.GetMaxLv)
        public const int Max_Exp = int.MaxValue;        // 未轉生的經驗上限

        public static readonly Vector3 C_V3Scale_BigShadow = new Vector3(2f, 2f, 1f);  // 大陰影的縮放
        public static readonly Vector3 C_V3Pos_BigShadow = Vector3.zero;               // 大陰影的位置
        public static readonly Vector3 C_V3Pos_Orig = Vector3.zero;                    // 一般陰影的位置
        public static readonly Vector3 C_V3Pos_Height = new Vector3(0f, 50f, 0f);      // 飛行載具上角色的高度

        // 創角初始裝備: 列 = gGameRuleFunc.GetInitialEquipIdx (0..15), 欄 = EquipShowParts (0..EnumEnd)
        public static readonly ushort[,] InitialEquip = new ushort[16, (int)Game.Type.EquipShowParts.EnumEnd + 1];
        // 創角初始能力: 列同 InitialEquip, 欄 1..5; 0 表示不顯示
        public static readonly ushort[,] InitialAttr = new ushort[16, 6];
        // 可轉職寵物: 列 E_GrowPetKind 1..22, 欄 E_PetArray (舊ID, 新ID, 動畫編號)
        public static readonly int[,] PetArray = new int[23, 3];
        // 混亂石: 列 1..16, 欄 1 為魔晶 ID
        public static readonly int[,] EquipAttrValueAry = new int[17, 2];
        // 強化加成: 列 3..7 為 ATK, DEF, MATK, MDEF, SPD, 欄為強化等級 1..5
        public static readonly int[,] AttrAddPlusAry = new int[8, 6];
        // 可給跟隨 NPC 使用的共用物品: 列 1..4, 欄 0 為物品 ID, 欄 1..2 為可用的 NPC
        public static readonly int[,] PublicItemToFNpc = new int[5, 3];
        // 可給跟隨 NPC 穿的共用裝備: 列 1, 欄 0 為物品 ID, 欄 1..2 為可用的 NPC
        public static readonly int[,] PublicEquipToFNpc = new int[2, 3];
        // 損壞後不能修理的裝備 ID
        public static readonly List<int> CBrokenEquipIDList = new List<int>();

        static gRoleConst()
        {
            // 內容附的可轉職寵物: 小狗 401 轉職為小貓 402 (Npc.dat 中舊 Npc 為 401 者), 無動畫
            PetArray[(int)Game.Type.E_GrowPetKind.GrowPet_1, (int)Game.Type.E_PetArray.OldID] = 401;
            PetArray[(int)Game.Type.E_GrowPetKind.GrowPet_1, (int)Game.Type.E_PetArray.NewID] = 402;
        }
    }
}
