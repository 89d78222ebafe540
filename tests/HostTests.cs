/*
 * Resets the engine loop, loads settings and builds the scene, then runs text commands that print
 * into one StringWriter; each command returns true to go on, while "quit" returns false.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void BuildsTheRootObjectsAndAnswersCommands()
    {
        EngineLoop.Reset();
        Scene.LoadSettings(true);
        Scene.Build();
        var output = new StringWriter();
        Assert.True(Scene.Command("wait 0.1", output));
        Assert.True(Scene.Command("show", output));
        Assert.Contains("AF_Recieve", output.ToString());
        Assert.Contains("Poor", output.ToString());
        Assert.False(Scene.Command("quit", output));
    }
}
