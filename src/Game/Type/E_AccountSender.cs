namespace Game.Type
{
    /// <summary>
    /// MT_ACCOUNT 封包的种类.
    /// </summary>
    public enum E_AccountSender
    {
        AddCard = 1,
    }
}
