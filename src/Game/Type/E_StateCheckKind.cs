/*
 * Byte state check kinds 0 to 4. Eat is another name for 1 and Max is another name for 4.
 */
namespace Game.Type
{
    public enum E_StateCheckKind : byte
    {
        None,
        PlayerHP,
        PlayerSP,
        FNpcHP,//跟隨寵hp
        FNpcSP,//跟隨寵sp
        Eat = PlayerHP,//自動吃藥檢查的第一項
        Max = FNpcSP,
    }
}
