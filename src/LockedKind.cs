/// <summary>
/// 物品栏格子的锁定种类 (ItemImage[].isLockKind; 0 为未锁定, 其他介面已用 2, 3, 4, 6)
/// </summary>
public enum LockedKind : byte
{
    NoLock = 0,
    SmithLock = 5,      //锻造中
}
