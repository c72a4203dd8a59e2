namespace Game.Type
{
    /// <summary>
    /// Values are implicit; Max marks the end of the list, so append new kinds just above it.
    /// </summary>
    public enum E_PrefabUseType
    {
        None,
        Background,
        RoleAtlas, //角色路径
        NpcAtlas,  //Npc路径
        MapAtlas,   //map与三点一线角落和rect路径
        FightBGAtlas, //FightBG背景
        UI,     //UI
        Element,    //element特效
        FightAtlas, //戦闘用路径
        FightLightAtlas,//戦闘光点特效
        MazeAtlas,  //迷宫块上的象素特效
        MazeBlockAtlas,//迷宫块本体
        TrafficAtlas,//交通工具路径
        MovieMap,//剧情
        MovieLight,//移动特效
        MovieSty,//变身
        NpcHeadAtlas,//Npc头不能用Npc继续路径的原因是因为与原本图鉴的图重复了
        MiniMap,//角色移动小地图
        MovieCG,//剧情cg
        MazeWorld,//世界大地图
        NpcWeapon,//Npc武器
        Preload_MapAtlas,//预计载大图单位(MapAtlas用来烘培地板的角落用的)
        FightLight3D,//戦闘预先用到的光点
        VacuumAtlas,    //吸尘
		MovieBathPic,   //洗澡正面背面
        SceneLight,    //场景上灯火效果
		LoginForms,		//桌面，登入，选角
		FightBGPrefab, //FightBG背景
        OneMapData, //小飞侠缩减索引png
        PreloadUI,
        MiniMapObj,//角色移动小地图预置物件
        ItemAtlas,//道具
        TrafficDesignDraw,//交通工具设计图
        TrafficAtlasForHomeApron,

        /// <summary>
        /// The members after this blank line keep counting from the ones above it.
        /// </summary>
        ItemAni,//红色交易物转动动画
        Star,//开场星星
        PlayerTitle,
        FireWorks,  //烟火
        SceneEffect,
        Wedding,    //婚礼
        RouteHappy,
        DownloadAll, 
        Max,
    }
}
