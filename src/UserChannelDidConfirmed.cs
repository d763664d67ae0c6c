/// <summary>
/// Parameterless callback with no return value, for user channel confirmation.
/// </summary>
public delegate void UserChannelDidConfirmed();
