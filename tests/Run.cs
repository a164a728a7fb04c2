/*
 * Drives one test run of the game through the host's engine. The constructor clears the static
 * login, challenge and tourney state and the debug log, so each run starts from the same point. It
 * then starts a CarrierPage that answers with the given number and points http_proxy at that page.
 * LogIn, World and Until move the engine forward frame by frame until a condition holds, and
 * Dispose stops the page and fails the test if the engine recorded any errors.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game through the host's engine, with the carrier's page answering with `number`.
sealed class Run : IDisposable
{
    /// <summary>
    /// Me is the default number the page answers with, and LogIn waits for exactly this ID; World
    /// makes Me the white player and Them the black player.
    /// </summary>
    public const string Me = "8801810000000", Them = "8801610000001";
    public readonly Engine engine = new Engine { frameMilliseconds = 2, output = TextWriter.Null };
    public readonly CarrierPage page;

    public Run(string number = Me)
    {
        // Started waits for MSISDN to become non-empty, so it must start empty or a value left by
        // an earlier run would end the wait at once.
        GameManager.MSISDN = GameManager.PUSH_ID = string.Empty;
        ChallengeInfo.MYPlayer = new PlayerInfo();
        ChallengeInfo.ENEMYPLAYER = new PlayerInfo();
        ChallengeInfo.SETSTATE(null);
        TourneyInfo.SETSTATUS(null);
        lock (Debug.lines) Debug.lines.Clear();
        page = new CarrierPage(number);
        // Set only after the page exists, because the proxy address comes from it.
        Environment.SetEnvironmentVariable("http_proxy", page.ProxyAddress);
    }

    public UIController UI { get { return GameManager.instance ? GameManager.instance.uiControl : null; } }
    /// <summary>
    /// Null while the panel is hidden; otherwise the Text two levels down, at child 0 and then its
    /// child 1.
    /// </summary>
    public string Message { get { return UI.MessagePanel.activeSelf ? Child(UI.MessagePanel, 0, 1).text : null; } }
    public string Info { get { return Child(UI.MainPanelInfo, 1).text; } }

    /// <summary>
    /// Follows child indices from go, so (panel, 1, 1) is the second child of the second child;
    /// GetChild throws if an index is out of range.
    /// </summary>
    public static Text Child(GameObject go, params int[] path)
    {
        Transform t = go.transform;
        foreach (int i in path) t = t.GetChild(i);
        return t.GetComponent<Text>();
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands) engine.Command(c);
    }

    public void Until(Func<bool> done)
    {
        // Checks before each frame, so a condition that already holds costs no frames; after 1000
        // frames the assert fails the test instead of letting it hang.
        for (int i = 0; i < 1000 && !done(); i++) engine.Frames(1);
        Assert.True(done());
    }

    public void Started() { Until(() => UI && GameManager.MSISDN != string.Empty && GameManager.instance.ConnectedToInternet); }

    public void LogIn()
    {
        Started();
        Do("tap UIController.InitializeLogin");
        Until(() => UI.ExistingPanel.activeSelf);
        Do("tap UIController.AuthenticateBtn");
        Until(() => UI.MainPanel.activeSelf && ChallengeInfo.MYPlayer.ID == Me);
    }

    // Loads a world where Rahim (Me, white) and Karim (Them) have joined; `me` adds fields to Rahim.
    public void World(string status, int live = 600, string state = null, string me = "", string winner = "", int turn = 90)
    {
        // With state null the challenges array stays empty. ENDDATE 300 minus STARTDATE 60 gives
        // the 240 that the match test expects, and turn sets both players' clocks.
        string challenge = state == null ? "" : "{\"CHALLENGEID\":\"C1\",\"STATE\":\"" + state + "\",\"WHITE\":\"" + Me + "\",\"BLACK\":\"" + Them +
            "\",\"EXPDATE\":120,\"STARTDATE\":60,\"ENDDATE\":300,\"WINNER_ID\":\"" + winner + "\",\"GAMEOVER_MSG_W\":\"You won\",\"GAMEOVER_MSG_L\":\"You lost\"," +
            "\"TURNTIMEINFO\":{\"whiteTime\":" + turn + ",\"blackTime\":" + turn + "}}";
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"tourney\":{\"TOURNEYID\":\"T\",\"STATUS\":\"" + status + "\",\"CURROUND\":1,\"LIVETIME\":" + live + "},\"players\":[" +
            "{\"ID\":\"" + Me + "\",\"PASSWORD\":\"" + Me + "\",\"NAME\":\"Rahim\",\"DISTRICT\":\"Dhaka\",\"DIVISION\":\"Dhaka\",\"POINT\":50,\"JOIN\":true" + me + "}," +
            "{\"ID\":\"" + Them + "\",\"PASSWORD\":\"" + Them + "\",\"NAME\":\"Karim\",\"DISTRICT\":\"Comilla\",\"DIVISION\":\"Chittagong\",\"POINT\":40,\"JOIN\":true}]," +
            "\"challenges\":[" + challenge + "]}");
        // Cleared so the wait below waits for this world to load, and does not match the "T" left
        // by an earlier World call.
        TourneyInfo.TOURNEYID = string.Empty;
        Do("world " + file);
        Until(() => TourneyInfo.TOURNEYID == "T" && ChallengeInfo.CHALLENGEID == (state == null ? "" : "C1"));
        // Two more frames let the panels redraw from the loaded data.
        engine.Frames(2);
    }

    public bool Logged(string line)
    {
        // Prefix match, so a caller can leave off the end of a line; the lock guards the shared
        // list.
        lock (Debug.lines) return Debug.lines.Exists(l => l.StartsWith(line));
    }

    public void Dispose()
    {
        // The page is disposed before the assert, so it is freed even when errors fail the test.
        page.Dispose();
        Assert.True(engine.errors.Count == 0, string.Join("\n", engine.errors));
    }
}
