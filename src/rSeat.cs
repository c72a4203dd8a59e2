/*
 * Holds a two-dimensional grid of sit positions; the array is null until it is allocated.
 */
using UnityEngine;

public struct rSeat
{
	public Vector2[,] SitPosition;
}
