namespace Game.Type
{
    /// <summary>
    /// 訊息語法解析後多出的附加資訊 (種類與內容)
    /// </summary>
    public struct rMsgExtraOut
    {
        public E_MsgSyntaxExtraKind Kind;
        public string Detail;
    }
}
