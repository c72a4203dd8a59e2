/// <summary>
/// GPS 视窗点选後送出的动作.
/// </summary>
public enum eClickGPSState
{
    Locate = 1,
    Deliver,
}
