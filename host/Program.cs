// The start of the game on the desktop: starts the server stand-in (unless the settings name a
// main server), loads the scene "loading", then reads the player's commands from standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Start();
        string line;
        while (!GameHost.Quitting && (line = Console.ReadLine()) != null)
        {
            GameHost.Run(line);
        }
        GameHost.Stop();
        return 0;
    }
}
