/// <summary>
/// 系统表单 (CUI_SystemForm) 送出的封包主类型
/// </summary>
public enum CSProto : byte
{
    /// <summary>
    /// The value 62 must stay equal to CUtensilManage.C_MT_House.
    /// </summary>
    C2G_FurNiture = 62,                         //家具操作, 同 CUtensilManage.C_MT_House (子类型 CSProto_FurSub)
    C2G_Prop = 109,                             //道具 (子类型 CSProto_PropSub)
    C2G_Title = 110,                            //称号 (子类型 CSProto_TitleSub)
}
