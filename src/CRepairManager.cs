/// <summary>
/// Holds the selected repair item slot, tool grid slot and repair ID; Clear zeroes all three, and
/// logout reset does the same through Clear.
/// </summary>
public class CRepairManager : CBaseManage
{
    private byte m_byRepairItemIdx;
    private byte m_byToolGridIdx;
    private ushort m_wRepairID;

    public byte mbyRepairItemIdx
    {
        get { return m_byRepairItemIdx; }
        set { m_byRepairItemIdx = value; }
    }

    public byte mbyToolGridIdx
    {
        get { return m_byToolGridIdx; }
        set { m_byToolGridIdx = value; }
    }

    public ushort mwRepairID
    {
        get { return m_wRepairID; }
        set { m_wRepairID = value; }
    }

    public void Clear()
    {
        mbyRepairItemIdx = 0;
        mbyToolGridIdx = 0;
        mwRepairID = 0;
    }

    public override void ResetOnLogout()
    {
        Clear();
    }
}
