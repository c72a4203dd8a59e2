/*
 * A named light record with byte Type and Num fields and ushort Width and Height.
 */
using System;
using UnityEngine;

public struct rLightInfo
{
	[SerializeField]
	public string Name;

	public byte Type;

	public byte Num;

	public ushort Width;

	public ushort Height;
}
