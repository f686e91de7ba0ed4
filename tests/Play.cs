// Plays the game as the host starts it, with typed commands, and returns what it printed.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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

    // A fresh start, a new account registered on the first server and logged in (no nickname yet); returns the login's output.
    public static string NewPlayer(string name)
    {
        Start();
        Run("press Window/selectServer/selectRect/#0", "open Window/register", "type Window/register/uname " + name,
            "type Window/register/pwd1 secret01", "type Window/register/pwd2 secret01", "call Register.submit");
        return Run("type Window/login/uname " + name, "type Window/login/pwd secret01", "call Login.LoginGo");
    }

    // the text shown at the path
    public static string Text(string path) => GameHost.Lookup(path).GetComponent<Text>().text;

    // the live script of a type (an active one first)
    public static T Live<T>() where T : Component => (T)GameHost.Live(typeof(T));

    // true when no object is at the path (GameHost.Lookup finds none)
    public static bool Gone(string path)
    {
        try { GameHost.Lookup(path); return false; }
        catch (ArgumentException) { return true; }
    }

    // how many of the bag item uWpId the player has (0 when none is left)
    public static int Count(string uWpId) => UserInfoJH.userWupinList.TryGetValue(uWpId, out WupinData w) ? w.count : 0;

    // Runs the action and returns what it printed.
    public static string Capture(Action a)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }
}
