namespace Game.Type
{
    /// <summary>
    /// Byte-backed; None is 0.
    /// </summary>
    public enum E_TrafficWay : byte
    {
        None = 0,
        Land,//路面
        Sea, //海面
        Sky, //天上
    }
}
