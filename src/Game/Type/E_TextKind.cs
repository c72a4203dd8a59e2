namespace Game.Type
{
    public enum E_TextKind
    {
        /// <summary>
        /// Values are implicit, from None at 0 to PlayerTitle at 11.
        /// </summary>
        None,
        PackageVer,//包裹版本
        Data,       //data位置
        DownloadUrlPath,//网址路径
        ServerIp,   //服务器IP
        UpgradeAPKFile, //更新APK档
        PreloadMap, //预计载的大图地图
        FightLight, //戦闘光点
        PreloadUI, //预计载UI
        ChangeItemColor,    // 改變道具顏色
        ItemAni,        //交易物转动底图(红框)
        PlayerTitle,    //稱號底圖
    }
}
