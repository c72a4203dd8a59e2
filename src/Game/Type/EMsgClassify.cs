namespace Game.Type
{
    /// <summary>
    /// 封包主類型 (推薦組織表單送出), 組織與 NetMessageState.NJ_GuildOperate 同一主類型
    /// </summary>
    public enum EMsgClassify
    {
        EMC_Organ = (int)NetMessageState.NJ_GuildOperate,    // 組織 (子類型見 EOrganMsg)
    }
}
