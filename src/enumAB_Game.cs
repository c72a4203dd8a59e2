/// <summary>
/// 下载资源的用途 (WL.CallDownload 的 iUseType; 6 人物, 10/11 迷宫, 14 光影 ...)
/// </summary>
public enum enumAB_Game
{
    Particle = (int)Game.Type.E_PrefabUseType.FireWorks,      //粒子特效: 烟火与祝福气球 (下载完成交给 CFireWorksManager)
}
