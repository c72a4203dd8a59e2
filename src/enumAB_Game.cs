/// <summary>
/// 下载资源的用途 (WL.CallDownload 的 iUseType; 6 人物, 10/11 迷宫, 14 光影 ...)
/// </summary>
public enum enumAB_Game
{
    Particle = 37,      //粒子特效: 烟火与祝福气球 (E_PrefabUseType.FireWorks, 下载完成交给 CFireWorksManager)
}
