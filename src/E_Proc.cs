/// <summary>
/// 封包主类型: 系统处理
/// </summary>
public enum E_Proc : byte
{
    eProc_SYSTEM_UTENSIL = 65,      //家具系统讯息 (捡起特殊门口道具)
}
