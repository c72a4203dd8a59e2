namespace Game.Type
{
    /// <summary>
    /// 营地用的封包主类型.
    /// </summary>
    public enum EGPacketType
    {
        gpt_CampUtensil = 66,
    }
}
