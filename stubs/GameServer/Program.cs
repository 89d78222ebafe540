// Stand-in for the game server: answers the client's TCP frames and serves its HTTP files from data/, on 127.0.0.1.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine("game server stand-in");
    }
}
