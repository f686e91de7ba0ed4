// The mini-games (issue 12): launched from the start, played through their own handlers, scores uploaded.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MiniGamesTests
{
    const string Dialog = "Window/dialog/";

    static T Live<T>() where T : Component => (T)GameHost.Live(typeof(T));

    [Fact]
    public void MatchThreeClearsALineAndSwapsBackOtherwise()
    {
        Play.Login();
        string o = Play.Run("open Window/ScenceWinowMain/maoXian/gmManager OtherGameManager",
            "call OtherGameManager.openSanXiao1", "press " + Dialog + "SanXiao(Clone)/startAndExitBtn", "frames 100");
        GameControl g = Live<GameControl>();
        // a board without lines: colour (r,c) = (c + 2r) % 6 + 1; then one move makes row 0 a line of 1s
        foreach (DiamondItem d in g.diamonds) d.setColor((d.colIndex + 2 * d.rowIndex) % 6 + 1);
        g.diamonds[1].setColor(1);
        g.diamonds[8].setColor(1);
        int before = int.Parse(g.scoreText.text);   // the random board may have cleared lines already
        DiamondItem a = g.diamonds[2], b = g.diamonds[8], c = g.diamonds[21], e = g.diamonds[22];
        c.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        e.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Play.Run("frames 30");
        Assert.Equal(21, c.rowIndex * 6 + c.colIndex);   // no line: swapped back
        Assert.Equal(before.ToString(), g.scoreText.text);
        a.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        b.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Play.Run("frames 50");
        Assert.True(int.Parse(g.scoreText.text) >= before + 45, g.scoreText.text);   // 3 tiles x 15
        Assert.True(b == null);   // the line was cleared
    }
}
