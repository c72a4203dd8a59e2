namespace Game.Type.Events
{
    /// <summary>
    /// 自言自語的轉向對象 (ParameterStyle)
    /// </summary>
    public enum E_T_SelfType
    {
        Self = 1,        // 自己
        Otrhers = 2,        // 他人
        Location = 3,        // 方位
    }
}
