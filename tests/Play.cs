// Plays the game as the host starts it, with typed commands, and returns what it printed.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static bool started;

    // A fresh start: the scene "loading", then "main" with the login screens.
    public static string Start()
    {
        return Capture(() =>
        {
            if (!started)
            {
                GameHost.Start();
                started = true;
                return;
            }
            EngineHost.Reset();
            AppGlobal.duiWuType = string.Empty;   // as a new process has it
            SceneManager.LoadScene("loading");
            GameHost.Settle();
        });
    }

    // Runs the commands as typed at the host.
    public static string Run(params string[] lines)
    {
        return Capture(() =>
        {
            foreach (string line in lines) GameHost.Run(line);
        });
    }

    // A fresh start, the first server chosen and the demo account logged in.
    public static string Login()
    {
        return Start() + Run(
            "press Window/selectServer/selectRect/#0",
            "type Window/login/uname demo",
            "type Window/login/pwd demo123",
            "call Login.LoginGo");
    }

    static string Capture(Action a)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }
}
