namespace Game.Type
{
    /// <summary>
    /// Declaration order gives None the value 0, which is the default of an unset field of this
    /// type.
    /// </summary>
    public enum E_GameScene
    {
        None,				//无
        LoginScreen,		//LOGIN画面
        GameScene,			//游戏场景
        InHouse,			//房屋场景
        Fight,
        SelectCharacter,    //选角画面
    }
}
