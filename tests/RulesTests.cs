/*
 * Checks the game's data classes without a Run: reading players, turn times, boards and moves from
 * JSON, turning saved state into a cgBoard, exact-word parsing of states and statuses,
 * leaderboards and district lists, countdown texts, and SecurityManager's encrypted PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void PlayerAndTurnTimesReadFromJson()
    {
        PlayerInfo p = new PlayerInfo().JSONToPlayerInfo("{\"ID\":\"1\",\"NAME\":\"Rahim\",\"POINT\":7,\"JOIN\":true,\"DISCHAMP\":true}");
        // LEVEL reads 1 and OUT false though the JSON has neither key, so missing keys must keep
        // the class defaults.
        Assert.Equal(("Rahim", 7, 1, true, true, false), (p.NAME, p.POINT, p.LEVEL, p.JOIN, p.DISCHAMP, p.OUT));
        TurnTimeInfo t = new TurnTimeInfo().JSONToTurnTimeInfo("{\"blackTime\":3321091,\"whiteTime\":0}");
        // Times are longs; 3321091 comes through unchanged.
        Assert.Equal((3321091L, 0L), (t.blackTime, t.whiteTime));
    }

    [Fact]
    public void BoardAndMoveDataRoundTrip()
    {
        BoardData b = BoardData.JSONToBoardData(new BoardData(false, true, false, 20, 28, 1, 2, 3, 4, 5, 6).BoardDataToJSON());
        Assert.Equal((false, true, (byte)20, (byte)28, (byte)6), (b.bWhiteTurnToMove, b.bWhiteHasCastled, b.bEnPassantSquare, b.bEnPassantCapturesOn, b.bBlackKingMoves));
        // An empty object gives true here and mFrom 65 below, so missing keys fall back to
        // defaults rather than to false or zero.
        Assert.True(BoardData.JSONToBoardData("{}").bWhiteTurnToMove);
        MoveData m = MoveData.JSONToMoveData(new MoveData(12, 28, 40).MoveDataToJSON());
        Assert.Equal((12, 28, 40), (m.mFrom, m.mTo, m.mPos));
        Assert.Equal(65, MoveData.JSONToMoveData("{}").mFrom);
    }

    [Fact]
    public void StateDataBecomesBoard()
    {
        // Seventy values cycling from -6 to 6 (i % 13 - 6: 0 gives -6, 6 gives 0, 12 gives 6);
        // only the first 64 must become the board's squares.
        List<int> squares = Enumerable.Range(0, 70).Select(i => i % 13 - 6).ToList();
        StateData s = new StateData(new cgSimpleMove(12, 28, 5), null, new BoardData(false, false, true, 0, 0, 0, 0, 0, 0, 0, 1), squares);
        cgBoard board = s.BoardDataToCGBoard();
        Assert.Equal(squares.Take(64).Select(i => (sbyte)i), board.squares);
        // blackHasCastled comes from the third flag, blackKingMoves from the last number and
        // lastMove.to from the move's 28.
        Assert.Equal((false, true, (byte)1, (byte)28), (board.whiteTurnToMove, board.blackHasCastled, board.blackKingMoves, board.lastMove.to));
    }

    [Fact]
    public void StatesAndStatusesAreExactWords()
    {
        ChallengeInfo.SETSTATE("RUNNING");
        Assert.Equal(ChallengeInfo.ChallengeState.RUNNING, ChallengeInfo.STATE);
        // Parsing is case-sensitive: a lower-case word falls to NONE, as does WAITING, which is no
        // status.
        ChallengeInfo.SETSTATE("running");
        Assert.Equal(ChallengeInfo.ChallengeState.NONE, ChallengeInfo.STATE);
        TourneyInfo.SETSTATUS("OPEN");
        Assert.Equal(TourneyInfo.TourneyStatus.OPEN, TourneyInfo.STATUS);
        TourneyInfo.SETSTATUS("WAITING");
        Assert.Equal(TourneyInfo.TourneyStatus.NONE, TourneyInfo.STATUS);
    }

    [Fact]
    public void Leaderboards()
    {
        LeaderBoards lb = new LeaderBoards();
        lb.SetLeaderboard("NAT_LB", new List<LBEntry> { new LBEntry("NAT_LB", 5, 1, "a") });
        // Setting a key again replaces its list, while an unknown key throws rather than giving an
        // empty one.
        lb.SetLeaderboard("NAT_LB", new List<LBEntry>());
        Assert.Empty(lb.GetLeaderboard("NAT_LB"));
        Assert.Throws<KeyNotFoundException>(() => lb.GetLeaderboard("DIV_LB.Div.Dhaka"));

        LeaderBoards.PopulateDistUnderDiv();
        List<string> all = LeaderBoards.DistUnderDiv["All"];
        // 64 distinct districts, and the divisions together hold exactly the All list, each
        // district once.
        Assert.Equal(64, all.Distinct().Count());
        Assert.Equal(all.OrderBy(d => d), LeaderBoards.DistUnderDiv.Where(d => d.Key != "All").SelectMany(d => d.Value).OrderBy(d => d));
    }

    [Fact]
    public void Countdowns()
    {
        // 3665 seconds is 1 h 1 min 5 s; by default only minutes and seconds show, with true hours
        // too, and a day or more adds a day count, plural from two.
        Assert.Equal("01:05", GameManager.GetCountdownFromSeconds(3665));
        Assert.Equal("01:01:05", GameManager.GetCountdownFromSeconds(3665, true));
        Assert.Equal("1 day 00:00:09", GameManager.GetCountdownFromSeconds(86409, true));
        Assert.Equal("2 days 10:00:00", GameManager.GetCountdownFromSeconds(2 * 86400 + 36000, true));
    }

    [Fact]
    public void SecurityManagerKeepsIntsUnderEncryptedKeys()
    {
        Assert.Equal(SecurityManager.Encrypt("PlayerID"), SecurityManager.Encrypt("PlayerID"));
        Assert.NotEqual("PlayerID", SecurityManager.Encrypt("PlayerID"));
        Assert.Equal("8801812345678", SecurityManager.Decrypt(SecurityManager.Encrypt("8801812345678")));
        // Cleared first because PlayerPrefs is static and shared with other tests.
        PlayerPrefs.DeleteAll();
        Assert.False(SecurityManager.HasKeyValue("IOS_LIVE"));
        // SaveInt keys by the encrypted name, so the plain name is not a PlayerPrefs key.
        SecurityManager.SaveInt("IOS_LIVE", 1);
        Assert.True(SecurityManager.HasKeyValue("IOS_LIVE"));
        Assert.Equal(1, SecurityManager.RetrieveInt("IOS_LIVE"));
        Assert.False(PlayerPrefs.HasKey("IOS_LIVE"));
    }
}
