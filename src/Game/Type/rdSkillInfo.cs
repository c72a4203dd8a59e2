/*
 * Stores one skill's level and experience; the level setters cast to byte, so 256 becomes 0 and
 * 300 becomes 44.
 */
namespace Game.Type
{
    /// <summary>
    /// 一個技能的等級與經驗
    /// </summary>
    public struct rdSkillInfo
    {
        public byte Lv;
        public int Exp;

        public rdSkillInfo(int iLv, int iExp)
        {
            Lv = (byte)iLv;
            Exp = iExp;
        }

        public void Clear()
        {
            Lv = 0;
            Exp = 0;
        }

        public void SetLv(int iLv)
        {
            Lv = (byte)iLv;
        }

        /// <summary>
        /// bAdd 為 true 時累加, 否則直接設定
        /// </summary>
        public void SetExp(int iExp, bool bAdd)
        {
            if (bAdd)
            {
                // Adding a negative iExp lowers Exp; no floor is applied.
                Exp += iExp;
            }
            else
            {
                Exp = iExp;
            }
        }
    }
}
