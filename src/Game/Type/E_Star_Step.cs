/*
 * Steps of the star sequence, numbered 0 to 3 in order.
 */
namespace Game.Type
{
    public enum E_Star_Step
    {
        None,
        StarToSky,
        InSky,
        ShowName,
    }
}
