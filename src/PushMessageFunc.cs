/// <summary>
/// Callback that receives one message as a byte array and returns nothing.
/// </summary>
public delegate void PushMessageFunc(byte[] Message);
