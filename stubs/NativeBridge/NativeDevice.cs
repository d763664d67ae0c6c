// Stand-in for the device's native side of MessageToNativeBridge: keeps and prints each message it receives.
using System;
using System.Collections.Generic;

namespace NativeBridge
{
    public static class NativeDevice
    {
        public static readonly List<(string Message, string Data)> Messages = new List<(string, string)>();

        public static void ReceiveMessage(string message, string data)
        {
            lock (Messages) Messages.Add((message, data));
            Console.Error.WriteLine("[Native] " + message + " " + data);
        }
    }
}
