/*
 * Saved entry with a name, a save time stored as a double, and its text.
 */
namespace Game.Type
{
    /// <summary>
    /// 记忆大的
    /// </summary>
    public struct rSaveBlackBoard
    {
        public string SaveName;
        public double SaveTime;
        public string SaveWord;
    }
}
