/*
 * Pairs a System.Type with a 64-bit Count.
 */
using System;

internal struct UsedTypeOverView
{
	public Type type;

	public long Count;
}
