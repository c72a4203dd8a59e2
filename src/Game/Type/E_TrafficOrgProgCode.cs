namespace Game.Type
{
    /// <summary>
    /// 共乘交通工具的讯息 (CTrafficOrgManager.RevMessage)
    /// </summary>
    public enum E_TrafficOrgProgCode : byte
    {
        /// <summary>
        /// These are byte codes 1 to 5 in declaration order, and 0 is not defined.
        /// </summary>
        eMsg_CrewFull = 1,              //乘员已满
        eMsg_BoardSucc,                 //上车成功
        eMsg_BoardLeave,                //下车
        eMsg_MasterRetrieveTraffic,     //主人收回交通工具
        eMsg_TrafficNotWork,            //交通工具无法使用
    }
}
