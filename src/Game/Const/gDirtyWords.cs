namespace Game.Const
{
    /// <summary>
    /// 不雅字詞表 (字串表 70006). 這裡沒有字詞資料, 表是空的
    /// </summary>
    public static class gDirtyWords
    {
        public static readonly string[] Str_70006 = new string[0];
    }
}
