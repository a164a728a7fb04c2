/*
 * Holds the shared state of one challenge and one tournament in static fields, plus small
 * serializable types built from JSON text with Unity's JsonUtility. Callers set the static fields
 * of ChallengeInfo and TourneyInfo directly, or through SETSTATE and SETSTATUS, which turn status
 * strings into enum values. PlayerInfo and TurnTimeInfo objects come from JSON through their
 * JSONTo methods. DebugChallenge reads the shared state, including MYPlayer, WINNER_ID and
 * TourneyInfo.STATUS, and logs it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerInfo{
	public enum PlayerState{NONE, EXPIRED, WON, LOSS};
	/// <summary>
	/// JsonUtility matches JSON keys to field names exactly, so these upper-case names must match
	/// the keys in the incoming text.
	/// </summary>
	public string ID = string.Empty, NAME =string.Empty,DISTRICT=string.Empty,DIVISION=string.Empty;
	public int POINT =0, LEVEL=1, CP=0;
	public bool JOIN=false, OUT=false, NATCHAMP=false, DIVCHAMP=false, DISCHAMP= false;
	public PlayerInfo(){}
	/// <summary>
	/// Returns a new object parsed from jData and does not fill the instance it is called on, so
	/// the receiver's own fields stay as they were.
	/// </summary>
	public PlayerInfo JSONToPlayerInfo(string jData)
	{
		PlayerInfo data = JsonUtility.FromJson<PlayerInfo>(jData);
		Debug.Log("JSONToPlayerInfo: " + jData);
		Debug.LogError ("PlayerInfo: "+data.NAME
			+":JOIN:"+data.JOIN
			+": DIVISION:"+data.DIVISION
			+":LEVEL :"+data.LEVEL
			+":POINT :"+data.POINT
			+":OUT: "+data.OUT
			+":DIVWIN: "+data.DIVCHAMP
			+":NATCHAMP: "+data.NATCHAMP);
		return data;
	}
}


[System.Serializable]
public class ChallengeInfo{
	public enum ChallengeState{ISSUED,WAITING,RUNNING,COMPLETE,EXPIRED,NONE};
	/// <summary>
	/// All challenge fields are static, so every caller reads and writes the same single challenge
	/// no matter how many ChallengeInfo instances exist.
	/// </summary>
	public static ChallengeState STATE=ChallengeState.NONE;
	public static string CHALLENGEID =string.Empty;
	public static long EXPDATE =0, STARTDATE=0, ENDDATE =0;
	public static string GAMEOVER_MSG_W = string.Empty,GAMEOVER_MSG_L = string.Empty,WINNER_ID = string.Empty;
	public static PlayerInfo MYPlayer = new PlayerInfo();
	public static PlayerInfo ENEMYPLAYER = new PlayerInfo();
	public static TurnTimeInfo TURNTIMEINFO= new TurnTimeInfo();
	public ChallengeInfo(){}
	/// <summary>
	/// The match is exact and case-sensitive. Any other value, such as "running", an empty string
	/// or null, falls to default and sets NONE, which overwrites the previous state.
	/// </summary>
	public static void SETSTATE(string val)
	{
		switch (val) {
		case "ISSUED":
			STATE=ChallengeState.ISSUED;
			break;
		case "WAITING":
			STATE=ChallengeState.WAITING;
			break;
		case "RUNNING":
			STATE=ChallengeState.RUNNING;
			break;
		case "COMPLETE":
			STATE=ChallengeState.COMPLETE;
			break;
		case "EXPIRED":
			STATE=ChallengeState.EXPIRED;
			break;
		default:
			STATE=ChallengeState.NONE;
			break;
		}
	}
	public static void DebugChallenge()
	{
		Debug.LogError ("CHALLENGEID: "+CHALLENGEID+":EXPDATE: "+EXPDATE+":STARTDATE: "+STARTDATE+":ENDDATE: "+ENDDATE);
		// Picks the win message only when the local player's ID equals WINNER_ID. For example, ID
		// "p1" with WINNER_ID "p2" logs GAMEOVER_MSG_L.
		Debug.LogError ("Challenge GO Msg: "+((MYPlayer.ID==WINNER_ID)?GAMEOVER_MSG_W:GAMEOVER_MSG_L));
		DebugTourney ();
	}
	public static void DebugTourney()
	{
		Debug.LogError ("TOURNEY: "+TourneyInfo.STATUS+"\nJOIN: "+MYPlayer.JOIN);

	}
}
[System.Serializable]
public class TourneyInfo{
	public enum TourneyStatus {OPEN,LIVE,FINISHED,NONE};
	public static string TOURNEYID =string.Empty;
	public static TourneyInfo.TourneyStatus STATUS =TourneyStatus.NONE;
	public static int CURROUND =0;
	public static long LIVETIME =0;
	public TourneyInfo(){}
	/// <summary>
	/// Works like ChallengeInfo.SETSTATE: only the exact strings "OPEN", "LIVE" and "FINISHED"
	/// match, and anything else, including null, sets NONE.
	/// </summary>
	public static void SETSTATUS(string val)
	{
		switch (val) {
		case "OPEN":
			STATUS=TourneyStatus.OPEN;
			break;
		case "LIVE":
			STATUS=TourneyStatus.LIVE;
			break;
		case "FINISHED":
			STATUS=TourneyStatus.FINISHED;
			break;
		default:
			STATUS=TourneyStatus.NONE;
			break;
		}
	}
}

[System.Serializable]
public class TurnTimeInfo{
	public long blackTime;
	public long whiteTime;
	/// <summary>
	/// {"blackTime":3321091,"whiteTime":0}
	/// </summary>
	public TurnTimeInfo(){}
	/// <summary>
	/// Like PlayerInfo.JSONToPlayerInfo, it returns a new object, so the caller must use the return
	/// value.
	/// </summary>
	public TurnTimeInfo JSONToTurnTimeInfo(string jData)
	{
		TurnTimeInfo data = JsonUtility.FromJson<TurnTimeInfo>(jData);
		Debug.LogError("JSONToTurnTimeInfo: " + jData);
		return data;
	}
}
