/// <summary>
/// 家具屋的楼层 (CPlayerInfo.NowFloorIdx; 0, 1 为一般楼层, 2, 3 有特殊门口道具)
/// </summary>
public class CStage
{
    public static class E_FloorIdx
    {
        public const byte GROUND = 2;       //地面
        public const byte UNDERGROUND = 3;  //地下
    }
}
