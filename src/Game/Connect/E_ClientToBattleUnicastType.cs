namespace Game.Connect
{
    /// <summary>
    /// 家中寵物 (CIdleFNpcAIInHouse) 狀態單播的主類型, 同營地家具封包 (EGPacketType.gpt_CampUtensil)
    /// </summary>
    public enum E_ClientToBattleUnicastType : byte
    {
        Angry = (byte)Game.Type.EGPacketType.gpt_CampUtensil,    // 子類型見 E_MsgType
    }
}
