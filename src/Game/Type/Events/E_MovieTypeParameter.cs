namespace Game.Type.Events
{
    /// <summary>
    /// 播放動畫的方式 (ParameterStyle)
    /// </summary>
    public enum E_MovieTypeParameter
    {
        Way1 = 1,
        Way3 = 3,
        Way2 = 2,
        Way4 = 4,
    }
}
