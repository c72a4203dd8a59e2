/*
 * Serializable record of one interaction result, with type, group, result number, class, parameter
 * and value fields.
 */
using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 互动指令
    /// </summary>
    public struct TSingleResultInfo
    {
        //类型
        [UnityEngine.SerializeField]
        public byte ResultDiagnosis;
        //群号
        public ushort ResultGroupNo;
        //结果号
        public byte ResultNo;
        //结果占位符
        public byte ResultType;
        /// <summary>
        /// Stored as a byte, like ResultType.
        /// </summary>
        public byte ResultClass;
        //参数
        public ushort Parameter;

        public byte ParameterStyle;

        /// <summary>
        /// The only signed 32-bit field in this record.
        /// </summary>
        public int ResultValue;
        public ushort ResultMeanNo;
    }
}
