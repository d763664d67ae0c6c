using NativeBridge;

/// <summary>
/// Hands a named message and its JSON data to the app's native side.
/// </summary>
public static class MessageToNativeBridge
{
    public static void SendMessageToNative(string message, string data)
    {
        NativeDevice.ReceiveMessage(message, data);
    }
}
