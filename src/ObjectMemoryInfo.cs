/*
 * Records a Unity object with its memory size as a 64-bit long and a file path.
 */
using UnityEngine;

internal struct ObjectMemoryInfo
{
	public Object Object;

	public long MemoryUsed;

	public string FilePath;
}
