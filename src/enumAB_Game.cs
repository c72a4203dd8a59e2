/// <summary>
/// 下载资源的用途 (WL.CallDownload 的 iUseType; 6 人物, 10/11 迷宫, 14 光影 ...)
/// </summary>
public enum enumAB_Game
{
    Particle = 40,      //粒子特效 (CUI_RouteHappyForm 亦以 40 下载 Particle/)
}
