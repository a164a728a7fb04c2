/*
 * Connects the player to the GameSparks backend: it logs in or registers with the phone number as
 * password, fetches player, challenge and tourney data through the GET_DATA event into the
 * ChallengeInfo and TourneyInfo statics, and loads leaderboards. Every request answers through a
 * callback, and login, registration, a returning connection and the server's DATA_CHANGED message
 * all end in GetLatestData, which refreshes the UI and moves GameManager's auth state. One
 * instance survives scene loads through the static instance. Every callback reads
 * GameManager.instance and its uiControl with no null check, so both must be set before replies
 * arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public class GameSparkManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake is kept; any later one destroys its own object.
    /// </summary>
    public static GameSparkManager instance;

    /// <summary>
    /// Both are worked out again from the server's data on every fetch.
    /// </summary>
    public bool isWhite;
    public bool chalRunning;

    public LeaderBoards leaderBoards = new LeaderBoards();

    /// <summary>
    /// Each leaderboard request asks for at most 10 rows.
    /// </summary>
    private const int lbPageRows = 10;

    #region UnityFunctions
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Kept across scene loads, so the event handlers below stay in place for the whole
            // run.
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // Returning before subscribing keeps a duplicate from adding second handlers, which
            // would make every event run twice.
            Destroy(gameObject);
            return;
        }

        GS.GameSparksAvailable += OnGameSparksAvailable;
        ScriptMessage.Listener += OnScriptMessage;
    }
    #endregion

    #region CONNECTION
    void OnGameSparksAvailable(bool available)
    {
        // GSInternet mirrors availability for the rest of the game.
        GameManager.instance.GSInternet = available;

        if (available)
        {
            GameManager.instance.uiControl.ConPrblmPanel.SetActive(false);
            GameManager.instance.uiControl.HideLeaderboardOnConnectionBack();

            // Data is fetched again only for a player already logged in; otherwise the returning
            // connection only hides the problem panel.
            if (GameManager.instance.isAuthenticated)
            {
                GetLatestData();
            }
        }
        else
        {
            GameManager.instance.uiControl.ConPrblmPanel.SetActive(true);
            GameManager.instance.uiControl.SetConPrblmText("Connection lost. Please check your mobile data connection.");
        }
    }
    #endregion

    #region AUTHENTICATION
    /// <summary>
    /// Players registered from the game log in with the password that Registration sets: their number.
    /// </summary>
    public void Authenticate(string userID)
    {
        // The one-argument form uses the number as the password too, matching the password that
        // Registration sets.
        Authenticate(userID, userID);
    }

    public void Authenticate(string userID, string pass)
    {
        new AuthenticationRequest().SetUserName(userID).SetPassword(pass).Send((response) =>
        {
            // Success goes on to OnLoggedIn; an UNRECOGNISED user is sent to registration; any
            // other error shows a warning and returns to the existing-user state.
            if (!response.HasErrors)
            {
                OnLoggedIn();
            }
            else if (response.Errors.GetString("DETAILS") == "UNRECOGNISED")
            {
                GameManager.instance.ChangeState(GameManager.AuthState.newReg);
            }
            else
            {
                GameManager.instance.uiControl.SetMessage("Warning", "\nLogin failed. Please check your number and password.\n");
                GameManager.instance.ChangeState(GameManager.AuthState.existing);
            }
        });
    }

    public void Registration(string displayName, string userID, string district)
    {
        // The server receives the district and its division with the registration.
        GSRequestData data = new GSRequestData();
        data.AddString("DISTRICT", district);
        data.AddString("DIVISION", GetDivision(district));

        new RegistrationRequest().SetDisplayName(displayName).SetUserName(userID).SetPassword(userID).SetScriptData(data).Send((response) =>
        {
            if (!response.HasErrors)
            {
                OnLoggedIn();
            }
            else
            {
                // A TAKEN user name gets its own message and every other error a general one; both
                // leave the player on the registration state.
                GameManager.instance.uiControl.SetMessage("Warning", response.Errors.GetString("USERNAME") == "TAKEN" ? "\nThis number is already registered.\n" : "\nRegistration failed. Please try again.\n");
                GameManager.instance.ChangeState(GameManager.AuthState.newReg);
            }
        });
    }

    private string GetDivision(string district)
    {
        // The "All" entry lists every district, so it is skipped; the first real division that
        // lists the district wins.
        foreach (KeyValuePair<string, List<string>> div in LeaderBoards.DistUnderDiv)
        {
            if (div.Key != "All" && div.Value.Contains(district))
            {
                return div.Key;
            }
        }
        // A district found in no division gives an empty division.
        return string.Empty;
    }

    private void OnLoggedIn()
    {
        // Set before any data arrives, so a returning connection re-fetches data even while this
        // login's fetch is still pending.
        GameManager.instance.isAuthenticated = true;
        GameManager.instance.PrevLogin = true;

        // Push registration runs only when a PUSH_ID is set; a failure is only logged, and the
        // data fetch below does not wait for its reply.
        if (!string.IsNullOrEmpty(GameManager.PUSH_ID))
        {
            new PushRegistrationRequest().SetDeviceOS("FCM").SetPushId(GameManager.PUSH_ID).Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError("PushRegistration: " + response.Errors.JSON);
                }
            });
        }

        GetLatestData();
    }
    #endregion

    #region DATA
    public void GetLatestData()
    {
        GetLatestData(null);
    }

    /// <summary>
    /// onData runs only after a successful fetch, after the UI and auth state have been updated.
    /// </summary>
    private void GetLatestData(Action onData)
    {
        new LogEventRequest().SetEventKey("GET_DATA").Send((response) =>
        {
            if (response.HasErrors)
            {
                // On an error nothing is updated and onData is skipped, so a DATA_CHANGED
                // follow-up never runs.
                Debug.LogError("GetLatestData: " + response.Errors.JSON);
                return;
            }

            // The statics are updated before any UI call, so the names and states shown come from
            // this reply.
            SetLatestData(response.ScriptData);
            GameManager.instance.uiControl.SetPlayerNames();
            // The opponent's name is animated only when the reply names an opponent.
            if (!string.IsNullOrEmpty(ChallengeInfo.ENEMYPLAYER.NAME))
            {
                GameManager.instance.uiControl.showPlayerNameAnim();
            }

            // The auth state moves to authenticated only in LoginScene; in other scenes the state
            // stays as it was.
            if (GameManager.instance.uiControl.IsCurrentScene("LoginScene"))
            {
                GameManager.instance.ChangeState(GameManager.AuthState.authenticated);
            }

            if (onData != null)
            {
                onData();
            }
        });
    }

    /// <summary>
    /// Dates come from the server in milliseconds and are kept in seconds, as the UI compares them with
    /// GameManager.GetCurEpochTime. Turn times stay in milliseconds: the UI divides them.
    /// </summary>
    private void SetLatestData(GSData data)
    {
        // The challenge and tourney objects are read without a null check; only TURNTIMEINFO has a
        // fallback.
        GSData chal = data.GetGSData("challenge");
        GSData tourney = data.GetGSData("tourney");
        GSData turnTime = chal.GetGSData("TURNTIMEINFO");

        ChallengeInfo.MYPlayer = ChallengeInfo.MYPlayer.JSONToPlayerInfo(data.GetGSData("player").JSON);
        ChallengeInfo.ENEMYPLAYER = ChallengeInfo.ENEMYPLAYER.JSONToPlayerInfo(data.GetGSData("enemy").JSON);

        ChallengeInfo.SETSTATE(chal.GetString("STATE"));
        ChallengeInfo.CHALLENGEID = chal.GetString("CHALLENGEID") ?? string.Empty;
        // A missing date is treated as 0.
        ChallengeInfo.EXPDATE = GameManager.instance.getDateTime(chal.GetLong("EXPDATE") ?? 0);
        ChallengeInfo.STARTDATE = GameManager.instance.getDateTime(chal.GetLong("STARTDATE") ?? 0);
        ChallengeInfo.ENDDATE = GameManager.instance.getDateTime(chal.GetLong("ENDDATE") ?? 0);
        ChallengeInfo.GAMEOVER_MSG_W = chal.GetString("GAMEOVER_MSG_W") ?? string.Empty;
        ChallengeInfo.GAMEOVER_MSG_L = chal.GetString("GAMEOVER_MSG_L") ?? string.Empty;
        ChallengeInfo.WINNER_ID = chal.GetString("WINNER_ID") ?? string.Empty;
        // A missing turn-time object is parsed as "{}".
        ChallengeInfo.TURNTIMEINFO = ChallengeInfo.TURNTIMEINFO.JSONToTurnTimeInfo(turnTime == null ? "{}" : turnTime.JSON);

        TourneyInfo.SETSTATUS(tourney.GetString("STATUS"));
        TourneyInfo.TOURNEYID = tourney.GetString("TOURNEYID") ?? string.Empty;
        TourneyInfo.CURROUND = tourney.GetInt("CURROUND") ?? 0;
        TourneyInfo.LIVETIME = GameManager.instance.getDateTime(tourney.GetLong("LIVETIME") ?? 0);

        // The player is white when the challenge's WHITE id equals the player's own id; a missing
        // WHITE gives null and so false for any player with an id.
        isWhite = chal.GetString("WHITE") == ChallengeInfo.MYPlayer.ID;
        chalRunning = ChallengeInfo.STATE == ChallengeInfo.ChallengeState.RUNNING;

        GameManager.instance.SetServerTime(data.GetLong("serverTime") ?? 0);
        // The certificate is offered when the player is national, division or district champion.
        GameManager.instance.showCertificate = ChallengeInfo.MYPlayer.NATCHAMP || ChallengeInfo.MYPlayer.DIVCHAMP || ChallengeInfo.MYPlayer.DISCHAMP;

        ChallengeInfo.DebugChallenge();
    }

    /// <summary>
    /// The server tells the client when its data changed: the challenge may have started, ended or expired.
    /// </summary>
    void OnScriptMessage(ScriptMessage message)
    {
        // Every server message except DATA_CHANGED is ignored.
        if (message.ExtCode != "DATA_CHANGED")
        {
            return;
        }

        // The new data is fetched first, and the reaction below reads the state it leaves.
        GetLatestData(() =>
        {
            UIController ui = GameManager.instance.uiControl;

            if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.RUNNING)
            {
                // A running match starts only from the Tournament scene's countdown panel;
                // anywhere else the refreshed data is all that changes.
                if (ui.IsCurrentScene("Tournament") && ui.MatchCountDownPanel.activeSelf)
                {
                    ui.StartMultiGame();
                }
            }
            else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.COMPLETE)
            {
                bool won = ChallengeInfo.MYPlayer.ID == ChallengeInfo.WINNER_ID;
                // The result passed is 1 for a win and 0 for a loss, each with its own message
                // from the server.
                ui.HardcoreGameOver_2(won ? ChallengeInfo.GAMEOVER_MSG_W : ChallengeInfo.GAMEOVER_MSG_L, won ? 1 : 0);
            }
            else if (ChallengeInfo.STATE == ChallengeInfo.ChallengeState.EXPIRED)
            {
                // An expired challenge ends the game with a fixed message.
                ui.HardcoreGameOver("The match has expired.");
            }
        });
    }
    #endregion

    #region TOURNAMENT
    public void JoinTournament()
    {
        // On success the data is fetched again so the new tourney state shows; on an error only a
        // warning appears.
        new LogEventRequest().SetEventKey("JOIN_TOURNEY").Send((response) =>
        {
            if (response.HasErrors)
            {
                GameManager.instance.uiControl.SetMessage("Warning", "\nSorry, you could not join the tournament.\n");
            }
            else
            {
                GetLatestData();
            }
        });
    }

    /// <summary>
    /// Only logs the reply, either the errors or the script data.
    /// </summary>
    public void TestEvent()
    {
        new LogEventRequest().SetEventKey("TEST_EVENT").Send((response) =>
        {
            Debug.Log("TestEvent: " + (response.HasErrors ? response.Errors.JSON : response.ScriptData.JSON));
        });
    }
    #endregion

    #region LEADERBOARD
    public void GetDivLeaderboardData(string lbCode)
    {
        new LeaderboardDataRequest().SetLeaderboardShortCode(lbCode).SetEntryCount(lbPageRows).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError("GetDivLeaderboardData: " + response.Errors.JSON);
                return;
            }

            List<LBEntry> entries = new List<LBEntry>();
            foreach (LeaderboardData row in response.Data)
            {
                // A missing POINT or rank becomes 0; the rank is cut from long to int.
                entries.Add(new LBEntry(lbCode, row.JSONData.GetInt("POINT") ?? 0, (int)(row.Rank ?? 0), row.UserName));
            }

            // The rows are stored under their code, then shown; an empty reply stores and shows an
            // empty list.
            leaderBoards.SetLeaderboard(lbCode, entries);
            GameManager.instance.uiControl.ShowLeaderboardData(entries);
        });
    }
    #endregion
}
