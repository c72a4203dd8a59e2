/*
 * Lays out ten unsigned 32-bit counters in declaration order, filling exactly the declared 40
 * bytes to match the Win32 process memory counters record.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct PROCESS_MEMORY_COUNTERS
{
	public uint cb;

	public uint PageFaultCount;

	public uint PeakWorkingSetSize;

	public uint WorkingSetSize;

	public uint QuotaPeakPagedPoolUsage;

	public uint QuotaPagedPoolUsage;

	public uint QuotaPeakNonPagedPoolUsage;

	public uint QuotaNonPagedPoolUsage;

	public uint PagefileUsage;

	public uint PeakPagefileUsage;
}
