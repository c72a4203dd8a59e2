/*
 * Holds one pillar cell: its item ID (0 means empty), fixed grid indices, the indexes of furniture
 * hung on its two sides and its visual, plus a per-floor mask of 49 bytes, of which bytes 1..48
 * cover 384 cells.
 */
using System;
using Game.Logic;
using Game.Utility;
using Game.Const;
using UnityEngine;

public class THomePillar
{
    public ushort ID;
    public int IdxX;
    public int IdxY;
    public ushort FurIdx_LB;
    public ushort FurIdx_RB;
    
    public CPillarUtensil GdUtensil;
    
    public THomePillar(int i, int j)
    {
        ID = 0;
        IdxX = i;
        IdxY = j;
        FurIdx_LB = 0;
        FurIdx_RB = 0;
        GdUtensil = null;
    }
    public void Clear()
    {
        ID = 0;
        FurIdx_LB = 0;
        FurIdx_RB = 0;

        if (GdUtensil != null)
        {
            GdUtensil.rdFur = new rdRE_Furniture();
            GdUtensil.ID = 0;
            GdUtensil.Index = 0;
            GdUtensil.MapX = 0;
            GdUtensil.MapY = 0;
            GdUtensil.FurIdx = 0;
            GdUtensil.DnFurID = 0;
            g_Func.SetGOActive(GdUtensil, false);


            if (GdUtensil != null && WL.GameManager != null && WL.GameManager.PillarManage != null)
            {
                // Destroy receives the component, so the deactivated GameObject remains without a
                // CPillarUtensil.
                UnityEngine.Object.Destroy(GdUtensil);
                GdUtensil = null;
            }
        }
    }
}

public class CPillarBitAryInfo
{
    private byte[] m_PillarBitAry = new byte[49];
    public byte[] mPillarBitAry
    {
        get
        {
            return m_PillarBitAry;
        }
    }
    public void Clear()
    {
        m_PillarBitAry = new byte[49];
    }
}
