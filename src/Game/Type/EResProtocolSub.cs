namespace Game.Type
{
    /// <summary>
    /// 符文封包的子類
    /// </summary>
    public enum EResProtocolSub
    {
        RunesSubC = 1,  //生成屬性加成
    }
}
