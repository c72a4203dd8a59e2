namespace Game.Type
{
    /// <summary>
    /// 組織封包子類型 (主類型 EMsgClassify.EMC_Organ)
    /// </summary>
    public enum EOrganMsg
    {
        EOC_Create_Req_RandomOrg = 56,  // 要求隨機推薦名單 (+ 玩家 ID), 回應同為 56 (COrganManager.RevRandomOrgList)
    }
}
