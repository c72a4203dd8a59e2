/// <summary>
/// Callback with no arguments and no result; invoking a null instance throws.
/// </summary>
public delegate void FVoidProc();
