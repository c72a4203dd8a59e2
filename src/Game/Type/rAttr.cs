/*
 * Seven int bonus fields kept together in one value-type record.
 */
namespace Game.Type
{
    public struct rAttr
    {
        public int EMAtkEx, EMDefEx; //宠物物魔攻防加成
        public int EAtkEx, EDefEx, ESpdEx, EMHpEx, EMSpEx; //宠物穿戴屬性加成
    }
}
