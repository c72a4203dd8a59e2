namespace Game.Connect
{
    /// <summary>
    /// 封包主類型 (仓库表單送出的物品存取)
    /// </summary>
    public enum ConstCmdHead : byte
    {
        ThingConnClientHead = (byte)E_Sendtype.fmTYPE__Storage,   // 仓库 (子類型見 ThingConnClientBody)
    }
}
