/*
 * Byte codes for what a hot-key slot holds, plus the state of choosing a hot key.
 */
namespace Game.Type
{
    public enum E_HotKeyKind : byte
    {
        HotKey_None = 0,
        HotKey_Item,
        HotKey_Skill,
    }
    public enum E_HotKeyState
    {
        None = 0,
        Choosing,       //選擇快捷設定的道具或技能中
    }
}
