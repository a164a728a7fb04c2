/*
 * Tests the tournament flow end to end through Run. Each test logs in and then loads worlds with
 * different tourney statuses and challenge states, or taps UI handlers by name. It then checks
 * panel texts, button states, leaderboard rows and log lines once the engine has caught up. Waits
 * use Until where the result arrives over several frames, and plain asserts where World or a tap
 * has already settled the state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    [Fact]
    public void MainPanelFollowsTheTournamentAndTheChallenge()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            // Status OPEN with the default LIVETIME of 600 shows the countdown text and keeps the
            // play button disabled.
            run.World("OPEN");
            Assert.Equal("You have joined the tournament.\nTournament begins in...", run.Info);
            Assert.False(run.UI.btnMainPanelPlayTourney.interactable);

            // A LIVETIME of -1 is already past, so the game switches to LIVE on its own; one more
            // frame lets the info text catch up.
            run.World("OPEN", live: -1);
            run.Until(() => TourneyInfo.STATUS == TourneyInfo.TourneyStatus.LIVE);
            run.engine.Frames(1);
            Assert.Equal("Tournament is live.", run.Info);
            Assert.True(run.UI.btnMainPanelPlayTourney.interactable);

            run.World("LIVE", state: "ISSUED");
            Assert.False(run.UI.btnChalPlay.interactable);
            // Both 00:01:59 and 00:02:00 match, so a second spent loading the world does not fail
            // the check.
            Assert.Matches("^00:01:[15]\\d$|^00:02:00$", run.UI.matchCountText.text);
            Assert.StartsWith("Match Time: ", run.UI.matchInfoText.text);

            run.World("LIVE", state: "WAITING");
            Assert.True(run.UI.btnChalPlay.interactable);
            Assert.Equal("Please press the play button immediately.\nOtherwise you will be disqualified.", run.UI.matchInfoText.text);

            // me adds OUT true to the own player, which selects the knocked-out text.
            run.World("LIVE", state: "COMPLETE", me: ",\"OUT\":true");
            Assert.Equal("You have lost the match and you are out of the tournament.", run.Info);
            Assert.Equal("You lost", run.UI.matchInfoText.text);

            run.World("FINISHED");
            Assert.Equal(("Tournament is over.", "Tournament is over."), (run.Info, run.UI.matchInfoText.text));
            Assert.False(run.UI.btnCertificate.gameObject.activeSelf);
        }
    }

    [Fact]
    public void JoinAndTheTournamentPanelWithTheOpponentsName()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            // With no world loaded, joining sets the own JOIN flag; one frame later the main panel
            // shows the joined text.
            run.Do("tap UIController.JoinTournament");
            run.Until(() => ChallengeInfo.MYPlayer.JOIN);
            run.engine.Frames(1);
            Assert.Equal("You have joined the tournament.\nTournament begins in...", run.Info);

            run.World("LIVE", state: "WAITING");
            run.Do("tap UIController.ShowTournamentPanel");
            Assert.True(run.UI.NatTourPanel.activeSelf && !run.UI.MainPanel.activeSelf);
            Assert.Equal(("Rahim", "Karim"), (run.UI.p1NameText.text, run.UI.p2NameText.text));
            // The name labels move into place over several frames, so the test waits until they
            // reach -300 and 300.
            run.Until(() => run.UI.refference.p1Text.position.x == -300 && run.UI.refference.p2Text.position.x == 300);

            // Joining again while the tournament is LIVE brings up the failure message instead.
            run.Do("tap UIController.JoinTournament");
            run.Until(() => run.Message == "\nSorry, you could not join the tournament.\n");
            run.Do("tap UIController.HideMessagePanel", "tap UIController.ShowMainPanel");
            Assert.True(run.UI.MainPanel.activeSelf && !run.UI.NatTourPanel.activeSelf);
        }
    }

    [Fact]
    public void LeaderboardsOfEachScope()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            run.Do("tap UIController.ShowLeaderboard");
            // Child index 1 is the first row of the list, and within a row column 0 is the rank, 1
            // the name and 2 the score.
            run.Until(() => Run.Child(run.UI.LBPlayerList, 1, 1).text == "Rahim Uddin");
            Assert.True(run.UI.LeaderboardPanel.activeSelf && !run.UI.NatTourPanel.activeSelf);
            Assert.Equal(9, GameSparkManager.instance.leaderBoards.GetLeaderboard("NAT_LB").Count);
            Assert.Equal(("1", "120"), (Run.Child(run.UI.LBPlayerList, 1, 0).text, Run.Child(run.UI.LBPlayerList, 1, 2).text));

            // Sets division index 1, then calls the handler with the dropdown. The district list
            // is then that division's districts plus one extra option, and an empty third row
            // means the division has two players.
            run.Do("set UIController.divDropdownLB.value 1", "tap UIController.GetLeaderboardDataDiv divDropdownLB");
            Assert.Equal(LeaderBoards.DistUnderDiv["Dhaka"].Count + 1, run.UI.distDropdownLB.options.Count);
            run.Until(() => Run.Child(run.UI.LBPlayerList, 2, 1).text == "Shirin Sultana");
            Assert.Equal("", Run.Child(run.UI.LBPlayerList, 3, 1).text);

            // Plus one skips the extra first option; a missing district gives IndexOf -1 and so
            // picks index 0.
            int gazipur = LeaderBoards.DistUnderDiv["Dhaka"].IndexOf("Gazipur") + 1;
            run.Do("set UIController.distDropdownLB.value " + gazipur, "tap UIController.GetLeaderboardDataDist distDropdownLB");
            run.Until(() => Run.Child(run.UI.LBPlayerList, 1, 1).text == "Shirin Sultana");
            Assert.Equal("", Run.Child(run.UI.LBPlayerList, 2, 1).text);
            // Single throws unless the district board holds exactly one entry.
            Assert.Equal("75", GameSparkManager.instance.leaderBoards.GetLeaderboard("DIST_LB.Dist.Gazipur").Single().Score.ToString());

            run.Do("tap UIController.HideLeaderboard");
            // Hiding the leaderboard returns to the tournament panel, not the main panel.
            Assert.True(!run.UI.LeaderboardPanel.activeSelf && run.UI.NatTourPanel.activeSelf);
        }
    }

    [Fact]
    public void AMatchFromCountdownToGameOver()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            run.World("LIVE", state: "WAITING", turn: 900);
            run.Do("tap UIController.LoadScene Tournament");
            run.Until(() => run.UI && run.UI.IsCurrentScene("Tournament") && run.UI.MatchCountDownPanel.activeSelf);
            run.engine.Frames(1);
            // The start countdown shows from 00:01:00 down through 00:00:50, so a few frames of
            // delay still match.
            Assert.Matches("^00:(00:[56]\\d|01:00)$", run.UI.matchCountDownTxt.text);
            Assert.False(GameManager.instance.chessScript.playerCanMove);

            run.World("LIVE", state: "RUNNING", turn: 900);
            run.Until(() => !run.UI.MatchCountDownPanel.activeSelf);
            Assert.True(GameSparkManager.instance.isWhite && GameSparkManager.instance.chalRunning && GameManager.instance.chessScript.playerCanMove);
            // 240 is ENDDATE 300 minus STARTDATE 60 from World.
            Assert.Equal((ChallengeInfo.ChallengeState.RUNNING, "C1", 240L), (ChallengeInfo.STATE, ChallengeInfo.CHALLENGEID, ChallengeInfo.ENDDATE - ChallengeInfo.STARTDATE));
            Assert.Equal(("Rahim", "Karim"), (run.UI.p1NameText.text, run.UI.p2NameText.text));
            // The sprites sit on the Image components above the own timer and the CP label, which
            // shows the player is white and the turn is theirs.
            Assert.Equal((run.UI.myTurnSprite, run.UI.whiteTurnSprite), (run.UI.p1TimerTxt.GetComponentInParent<UnityEngine.UI.Image>().sprite, run.UI.cpTextp1.GetComponentInParent<UnityEngine.UI.Image>().sprite));
            Assert.Matches("^0[45]:\\d\\d$", run.UI.matchEndTimerTxt.text);
            Assert.Equal("YOUR TURN", run.UI.TurnText.text);
            Assert.Matches("^Time: 0[45]:\\d\\d$", run.UI.p1TimerTxt.text);
            // After the turn passes to black, the own timer text keeps the same format.
            run.Do("set cgChessBoardScript.whiteTurnToMove false", "frames 1");
            Assert.Matches("^Time: 0[45]:\\d\\d$", run.UI.p1TimerTxt.text);

            // After one frame the taps give CP 70 and 90, a count of 2 in the white dead-pieces
            // panel, and an active fifth slot in the black one.
            run.Do("tap GameManager.SetChesspoint 10 30", "tap UIController.SetDeadPiecesUI 1,1,-5", "frames 1");
            Assert.Equal(("CP: 70", "CP: 90"), (run.UI.cpTextp1.text, run.UI.cpTextp2.text));
            Assert.Equal("2", Run.Child(run.UI.WDeadPcsPanel, 0, 1, 0).text);
            Assert.True(run.UI.BDeadPcsPanel.transform.GetChild(4).gameObject.activeSelf);

            // With WINNER_ID set to Me, the game-over log line includes "won 1" and the winning
            // message.
            run.World("LIVE", state: "COMPLETE", winner: Run.Me);
            run.Until(() => run.Logged("Game over (won 1): You won"));
            // A later EXPIRED state logs its own game-over line.
            run.World("LIVE", state: "EXPIRED");
            run.Until(() => run.Logged("Game over: The match has expired."));

            run.Do("tap UIController.BackToMainMenu");
            run.Until(() => run.UI.IsCurrentScene("LoginScene") && run.UI.MainPanel.activeSelf);
            // Once back on the login scene, the Practice scene loads within a single frame.
            run.Do("tap UIController.LoadScene Practice", "frames 1");
            Assert.True(run.UI.IsCurrentScene("Practice"));
        }
    }

    [Fact]
    public void NoTournamentSceneWithoutInternet()
    {
        using (Run run = new Run())
        {
            run.LogIn();
            // With the page disposed, the connection check fails, so the tournament scene is
            // refused with a message and the start panel stays on the login scene.
            run.page.Dispose();
            run.Do("tap UIController.LoadScene Tournament");
            run.Until(() => run.Message == "Please ensure you are using Velrolor/Taltanex mobile data.");
            Assert.True(run.UI.IsCurrentScene("LoginScene") && run.UI.StartPanel.activeSelf);
        }
    }
}
