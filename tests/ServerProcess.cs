using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>The game server stand-in, started by a test on a free port (keeping its state in dataFile where given); GAME_SERVER_URL points the client at it.</summary>
public sealed class ServerProcess : IDisposable
{
    readonly Process process;
    public readonly int Port;

    public ServerProcess(string dataFile = null)
    {
        var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); Port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll")) { RedirectStandardOutput = true, UseShellExecute = false };
        psi.Environment["GAME_SERVER_PORT"] = Port.ToString();
        if (dataFile != null) psi.Environment["GAME_SERVER_DATA"] = dataFile;
        process = Process.Start(psi);
        process.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port + "/");
    }

    public void Dispose()
    {
        try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
    }

    /// <summary>Points the client at a port where nothing listens.</summary>
    public static void PointAtNothing()
    {
        var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
    }
}
