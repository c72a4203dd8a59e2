namespace Game.Type.Events
{
    /// <summary>
    /// 讯息资料的格式定义.
    /// </summary>
    public static class FMSG_FORMAT
    {
        /// <summary>
        /// 句子的种类, 依序对应 TSection 的 ObjStyle 1 ~ 4.
        /// </summary>
        public enum KindSentence : byte
        {
            SENTENCE_PURE_STRING = 1,   // 文字
            SENTENCE_PARA_INT,          // 数值
            SENTENCE_PARA_STR,          // 参数
            SENTENCE_COLOR,             // 颜色
        }
    }
}
