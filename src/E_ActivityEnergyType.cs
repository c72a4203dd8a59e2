/// <summary>
/// 活力度的种类
/// </summary>
public enum E_ActivityEnergyType : byte
{
    PK = 1,
}
