namespace Game.Type
{
	/// <summary>
	/// Byte-backed; the implicit values run up to 16 for LandingCraft.
	/// </summary>
	public enum E_TrafficKind : byte
	{
		None = 0,			//从无所乘物开始
		Motor,				//机车
		Blanket,			//毯子
		Car,				//汽车
		Raft,				//筏
		Canoe,				//独木舟
		Balloon,			//热气球
		SailBoat,			//ｐ船
        Aircraft,           //飞机
        AirPlane,           //飞机
		SteamBoat,			//汽艇
		Convertible,        //敞篷车
		Yacht,              //游艇
        UFO,                //飞碟
		Robot,				//机器人
        LifeBoat,           //救生艇
        Submarine,			//潜水艇
        LandingCraft,		//登陆舟艇
		/// <summary>
		/// Pinned to 22, so Max is 23 and not a count of the members.
		/// </summary>
		BalloonNY=22,		//气球新年活动专用(数字对应图档)
		Max,
		Gundam = Max,			//钢弹, 设定资料里的第一种
		TrafficNext = Gundam,	//从这里起的种类都来自设定资料
	}
}
