/*
 * Holds one fighter's battle stats and keeps HP and SP clamped between zero and their maximums,
 * while the maximums are raised to at least one.
 */
using Game.Type;
using Game.Type.Role;
using UnityEngine;

public class COneFighterInfo : CBaseClientObj
{
	public byte WarStyle;

	public E_HumKind HumanKind;

	public int PID;

	private ushort m_wPetModelingID;

	public ushort NPCIdx;

	public int MasterID;

	public byte Col;

	public byte Row;

	public int MaxHP;

	public ushort MaxSP;

	public int HP;

	public ushort SP;

	public byte LV;

	public E_ElementType Element;

	public byte Degree;

	public E_CareerType Job;

	public ushort PetModelingID
	{
		get
		{
			// A zero stored ID falls back to PID cast to ushort, so a PID of 70000 yields 4464.
			if (m_wPetModelingID > 0)
			{
				return m_wPetModelingID;
			}
			return (ushort)PID;
		}
		set
		{
			m_wPetModelingID = value;
		}
	}

	public void SetHP(int iHP)
	{
		HP = iHP;
		if (HP > MaxHP)
		{
			HP = MaxHP;
		}
		if (HP < 0)
		{
			HP = 0;
		}
	}

	public void SetSP(ushort wSP)
	{
		SP = wSP;
		if (SP > MaxSP)
		{
			SP = MaxSP;
		}
		if (SP < 0)
		{
			SP = 0;
		}
	}

	public void SetMaxHP(int iMaxHP)
	{
		if (iMaxHP < 1)
		{
			iMaxHP = 1;
		}
		MaxHP = iMaxHP;
		// Lowering the maximum trims the current HP so it never exceeds the new cap.
		if (HP > MaxHP)
		{
			HP = MaxHP;
		}
	}

	public void SetMaxSP(int iMaxSP)
	{
		if (iMaxSP < 1)
		{
			iMaxSP = 1;
		}
		MaxSP = (ushort)iMaxSP;
		if (SP > MaxSP)
		{
			SP = MaxSP;
		}
	}
}
