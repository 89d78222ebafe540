using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does (and the server stand-in in this process), and plays typed commands.</summary>
public static class Play
{
    /// <summary>
    /// False keeps the running server and everything it holds, such as a deleted character, across
    /// the restart.
    /// </summary>
    public static void Start(bool withServer)
    {
        if (withServer) GameServer.Start();
        EngineLoop.Reset();
        DisplayMap.mIsCrossAuto = false;//a new start: no route left from the last one
        Scene.LoadSettings(true);
        Scene.Build();
        EngineLoop.Step();
    }

    /// <summary>Runs frames until the condition holds (real time, for the network), failing after some seconds.</summary>
    public static void Until(Func<bool> condition, float seconds = 10f)
    {
        Assert.True(EngineLoop.RunUntil(condition, seconds), "timed out");
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var c in commands) Scene.Command(c, output);
        return output.ToString();
    }

    /// <summary>
    /// Arguments are split on spaces, so none can contain one; repeated spaces are ignored.
    /// </summary>
    public static string Server(string command) { return GameServer.Command(command.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
}
