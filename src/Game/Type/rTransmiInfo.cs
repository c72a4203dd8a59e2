/*
 * Named teleport target with a scene number, X and Y coordinates, and an index.
 */
namespace Game.Type
{
    public struct rTransmiInfo
    {
        public string strName;
        public int iSceneNum, iX, iY;
        public byte byIdx;
    }
}
