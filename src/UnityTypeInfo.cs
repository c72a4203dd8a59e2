/*
 * A per-type tally: name, Type, object count, and current and peak memory as longs.
 */
using System;

internal struct UnityTypeInfo
{
	public string TypeName;

	public Type ObjectType;

	public int ObjectCount;

	public long MemoryUsed;

	public long MaxMemoryUsed;
}
