/// <summary>
/// Delegate type for a callback that takes no parameters and returns nothing.
/// </summary>
public delegate void ClearDataEventHandler();
