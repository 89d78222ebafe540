// The start: `dotnet run --project host`, then typed commands on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scene.LoadSettings(false);
        Scene.Build();
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Scene.Command(line, Console.Out)) break;
        return 0;
    }
}
