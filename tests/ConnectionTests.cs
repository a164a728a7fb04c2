/*
 * Checks how the game reacts when the app is paused and resumed, when the backend goes offline and
 * comes back, and when a push token and a message arrive. Each test opens a Run, feeds it text
 * commands through Do, waits with Until for a condition, and asserts on panels, messages, the log
 * and static fields of GameManager, TourneyInfo and PlayerPrefs.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void PauseStopsTheClockAndResumeFetchesAgain()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            run.Do("pause");
            DateTime paused = GameManager.instance.GetCurTime();
            // Sleeping over a second while paused would move a running clock past paused, so
            // equality shows the clock is held.
            Thread.Sleep(1100);
            Assert.Equal(paused, GameManager.instance.GetCurTime());
            run.Do("tap UIController.ShowTournamentPanel", "resume");
            Assert.True(run.UI.MainPanel.activeSelf);
            run.Until(() => GameManager.instance.GetCurTime() > paused.AddSeconds(1));
        }
        // A second run pauses and resumes before logging in; resume must leave the start panel up
        // instead of jumping to the main panel.
        using (Run run = new Run())
        {
            run.Started();
            run.Do("tap UIController.InitializeLogin", "pause", "resume");
            Assert.True(run.UI.StartPanel.activeSelf);
        }
    }

    [Fact]
    public void GameSparksGoingOfflineAndBack()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            run.Do("offline");
            Assert.False(GameManager.instance.GSInternet);
            Assert.True(run.UI.ConPrblmPanel.activeSelf);
            Assert.Equal("Connection lost. Please check your mobile data connection.", Run.Child(run.UI.ConPrblmPanel, 1).text);
            // Cleared so that the wait below proves going online fetches the tournament again.
            TourneyInfo.TOURNEYID = string.Empty;
            run.Do("online");
            Assert.True(GameManager.instance.GSInternet && !run.UI.ConPrblmPanel.activeSelf && !run.UI.LeaderboardPanel.activeSelf);
            run.Until(() => TourneyInfo.TOURNEYID == "NATIONAL-2026");
            // Offline, asking for the leaderboard drops back to the start panel and the player
            // stops being authenticated.
            run.Do("offline", "tap UIController.ShowLeaderboard");
            Assert.Equal("Please ensure you are using Velrolor/Taltanex mobile data.", run.Message);
            Assert.True(run.UI.StartPanel.activeSelf && !GameManager.instance.isAuthenticated);
        }
    }

    [Fact]
    public void PushTokenMessagesTestEventAndPlayerPrefs()
    {
        using (Run run = new Run())
        {
            run.Started();
            run.Do("token T1", "message sender Hello Tournament starts soon");
            Assert.Equal(("T1", "T1"), (PlayerPrefs.GetString("PUSH_ID"), GameManager.PUSH_ID));
            Assert.True(run.Logged("title: Hello") && run.Logged("body: Tournament starts soon"));

            run.Do("tap UIController.InitializeLogin");
            run.Until(() => run.UI.ExistingPanel.activeSelf);
            run.Do("tap UIController.AuthenticateBtn");
            // The token saved before login reaches the first player record in
            // GameSparksBackend.world only after authenticating.
            run.Until(() => (string)GameSparksBackend.world["players"][0]["PUSH_ID"] == "T1");

            run.Do("tap UIController.TestEvent");
            run.Until(() => run.Logged("TestEvent: {\"player\":\"Rahim Uddin\",\"serverTime\":"));
            run.Do("tap UIController.ShowCurTime matchInfoText");
            Assert.Equal(GameManager.instance.GetCurTime().ToString(), run.UI.matchInfoText.text);
            run.Do("tap UIController.ClearPlayerPref");
            Assert.False(PlayerPrefs.HasKey("PUSH_ID") || PlayerPrefs.HasKey(SecurityManager.Encrypt("PlayerID")));
        }
    }
}
