/// <summary>
/// 主类型 62: 点选工厂储气槽的子类型
/// </summary>
public enum eClickFactGasStateType : byte
{
    Factory_120_SmallGas = 120,     //小储气槽
    Factory_120_BigGas = 121,       //大储气槽
}
