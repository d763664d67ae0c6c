/*
 * Starts a local game server when the configured URL points at this machine and nothing accepts
 * connections on its port, and kills that server when this process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

/// <summary>Starts the game server stand-in (stubs/Server) beside the game where none answers on the server URL.</summary>
public static class ServerLauncher
{
    static Process server;

    public static void EnsureRunning()
    {
        var url = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/");
        // A remote host, or a port that already accepts connections, leaves everything as it is.
        if (!url.IsLoopback || Answers(url.Port)) return;
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll")) { RedirectStandardOutput = true, UseShellExecute = false };
        psi.Environment["GAME_SERVER_PORT"] = url.Port.ToString();
        server = Process.Start(psi);
        // Blocks until the server writes its first line, so later requests find it started.
        server.StandardOutput.ReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
    }

    static bool Answers(int port)
    {
        try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
        catch (SocketException) { return false; }
    }
}
