/*
 * PK mode sign with explicit values 0 to 2.
 */
namespace Game.Type
{
    public enum E_PKSign
    {
        None = 0,
        Single = 1, //单人
        Team = 2    //组队
    }
}
