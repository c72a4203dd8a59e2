/// <summary>
/// Handles the game server's potential-energy result for the player or one of its NPCs, and turns a
/// potential level into a value through a fixed table. RevPacketFromGS reads a sub-command, and for
/// 0x01 RevPotentialEnergyResult reads a target number and the new value, then stores that value on
/// the player or NPC. When the target equals mNowNo, it also plays a sound for a rise or a non-rise
/// and refreshes the potential form if that form is visible. mNowNo, the grid index, the item ID
/// and the quantity are plain state set from outside.
/// </summary>
public class CPotentialEnergyManager : UnityEngine.MonoBehaviour
{
    private const string C_SuccessSound = "SEB0300";
    private const string C_FailedSound = "wav0152";

    /// <summary>
    /// Thirteen entries for levels 0 through C_MaxFireNum (12); GetPotential indexes it directly.
    /// </summary>
    public static readonly byte[] PotentialAry = { 0, 1, 2, 3, 4, 6, 9, 13, 18, 24, 31, 39, 48 };

    public const byte C_MaxFireNum = 12;
    public const byte C_UseLimitLv = 10;
    public const byte C_UseLimitLv2 = 7;
    public const byte C_MaxTargetNum = 5;

    private int m_NowNo;
    private byte m_byThingGridIdx;
    private ushort m_wItemID;
    private ushort m_wQuant;

    public int mNowNo
    {
        get { return m_NowNo; }
        set { m_NowNo = value; }
    }

    public byte mbyThingGridIdx
    {
        get { return m_byThingGridIdx; }
        set { m_byThingGridIdx = value; }
    }

    public ushort mwItemID
    {
        get { return m_wItemID; }
        set { m_wItemID = value; }
    }

    public ushort mwQuant
    {
        get { return m_wQuant; }
        set { m_wQuant = value; }
    }

    /// <summary>
    /// Sub-commands other than 0x01 are ignored once their sub-command byte has been consumed.
    /// </summary>
    public void RevPacketFromGS(string strPacket, ref int iPos)
    {
        byte bySubCmd = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (bySubCmd)
        {
            case 0x01:

                RevPotentialEnergyResult(strPacket, ref iPos);

                break;
        }
    }

    private void RevPotentialEnergyResult(string strPacket, ref int iPos)
    {
        byte byOldPotential = 0;
        byte byNewPotential = 0;
        Cplayer pTmpPlayer = WL.InGamePlayer;
        if (pTmpPlayer == null)
        {
            return;
        }

        byte byTarNo = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        switch (byTarNo)
        {
            case 0:
                byOldPotential = pTmpPlayer.PotentialEnergy;
                byNewPotential = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                pTmpPlayer.PotentialEnergy = byNewPotential;
                break;

            default:
                // Targets 1..4 index Npc; any other target reads no value byte, leaves old and new
                // at 0 and stores nothing.
                if (byTarNo > 0 && byTarNo <= 4)
                {
                    byOldPotential = pTmpPlayer.Npc[byTarNo].PotentialEnergy;
                    byNewPotential = Game.Connect.CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
                    pTmpPlayer.Npc[byTarNo].PotentialEnergy = byNewPotential;
                }
                break;
        }

        if (mNowNo == byTarNo)
        {
            // Equal values count as failure, so an unchanged potential plays C_FailedSound.
            if (byNewPotential > byOldPotential)
            {
                WL.PlaySEB(C_SuccessSound);
            }
            else
            {
                WL.PlaySEB(C_FailedSound);
            }
            if (Game.Logic.UIHandle.PotentialEnergyForm != null && Game.Logic.UIHandle.PotentialEnergyForm.GetVisible())
            {
                Game.Logic.UIHandle.PotentialEnergyForm.FreshPotentialResult();
            }
        }
    }


    /// <summary>
    /// Returns the table value for a level in 0..12 and 0 outside it; for example 5 gives 6, 12
    /// gives 48, and 13 or -1 give 0.
    /// </summary>
    public static byte GetPotential(int iNextPotentialLv)
    {
        if (iNextPotentialLv < 0 || iNextPotentialLv > CPotentialEnergyManager.C_MaxFireNum)
        {
            return (byte)0;
        }

        return CPotentialEnergyManager.PotentialAry[iNextPotentialLv];
    }

}
