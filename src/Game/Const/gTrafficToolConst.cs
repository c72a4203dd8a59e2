/*
 * Per-vehicle rider offset tables, one X and one Y array for each vehicle kind, all sized [5, 9].
 * With the column at 1 plus facing, facings 0..7 land in columns 1..8, so column 0 is never used.
 * No values are assigned anywhere, so every lookup returns 0 and riders keep the vehicle's own
 * position. A new vehicle needs both an X and a Y table of the same shape so callers can index
 * them alike.
 */
namespace Game.Const
{
    /// <summary>
    /// 交通工具座位的位移表
    /// </summary>
    public static class gTrafficToolConst
    {
        // 各交通工具乘坐者的位移 [性別 0~4, 1 + 朝向 0~7]; Y 向下為正. 這裡沒有位移資料, 全為 0.
        public static readonly float[,] MotorcycleX = new float[5, 9];
        /// <summary>
        /// Y pair of MotorcycleX. Since Y grows downward, a positive value here moves the rider
        /// lower on screen.
        /// </summary>
        public static readonly float[,] MotorcycleY = new float[5, 9];
        public static readonly float[,] BlanketX = new float[5, 9];
        public static readonly float[,] BlanketY = new float[5, 9];
        public static readonly float[,] CarX = new float[5, 9];
        public static readonly float[,] CarY = new float[5, 9];
        public static readonly float[,] RaftX = new float[5, 9];
        public static readonly float[,] RaftY = new float[5, 9];
        public static readonly float[,] CanoeX = new float[5, 9];
        public static readonly float[,] CanoeY = new float[5, 9];
        public static readonly float[,] BalloonX = new float[5, 9];
        public static readonly float[,] BalloonY = new float[5, 9];
        public static readonly float[,] SailBoatX = new float[5, 9];
        public static readonly float[,] SailBoatY = new float[5, 9];
        public static readonly float[,] AircraftX = new float[5, 9];
        public static readonly float[,] AircraftY = new float[5, 9];
        public static readonly float[,] AirplaneX = new float[5, 9];
        public static readonly float[,] AirplaneY = new float[5, 9];
        public static readonly float[,] SteamBoatX = new float[5, 9];
        public static readonly float[,] SteamBoatY = new float[5, 9];
        /// <summary>
        /// X table for the convertible, paired with ConvertibleY. The lower-case x is part of the
        /// name callers use.
        /// </summary>
        public static readonly float[,] Convertiblex = new float[5, 9];
        public static readonly float[,] ConvertibleY = new float[5, 9];
        public static readonly float[,] YachtX = new float[5, 9];
        public static readonly float[,] YachtY = new float[5, 9];
        public static readonly float[,] UFOX = new float[5, 9];
        public static readonly float[,] UFOY = new float[5, 9];
        public static readonly float[,] RobotX = new float[5, 9];
        public static readonly float[,] RobotY = new float[5, 9];
        public static readonly float[,] LifeBoatX = new float[5, 9];
        public static readonly float[,] LifeBoatY = new float[5, 9];
        public static readonly float[,] SubmarineX = new float[5, 9];
        public static readonly float[,] SubmarineY = new float[5, 9];
        public static readonly float[,] LandingCraftX = new float[5, 9];
        public static readonly float[,] LandingCraftY = new float[5, 9];
        /// <summary>
        /// Balloon NY has its own pair of tables, separate from BalloonX and BalloonY, so each
        /// balloon kind can be tuned on its own.
        /// </summary>
        public static readonly float[,] BalloonNYX = new float[5, 9];
        public static readonly float[,] BalloonNYY = new float[5, 9];
    }
}
