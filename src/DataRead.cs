/*
 * Moves a chess position between JSON text and the engine's board type. BoardData holds the side
 * to move, castling flags, en passant squares and rook and king move bytes. MoveData holds a from,
 * to and positional triple. Both are serialized with JsonUtility. StateData pairs a BoardData with
 * the current and previous moves and a 64-entry board state kept in two parallel lists.
 * BoardDataToCGBoard passes all of these to the cgBoard constructor.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class StateData{
	public int CP;
	public cgSimpleMove 	sCurMove;
	public cgSimpleMove 	sPreMove;
	public BoardData sBoardData;
	public List<int> sBoardStateNums;
	public List<sbyte> sBoardStateSBytes;
	/// <summary>
	/// Each constructor takes the board state in one element type and builds the other with a
	/// helper below, so sBoardStateNums and sBoardStateSBytes start with the same 64 values. The
	/// list passed in is stored by reference and is not copied.
	/// </summary>
	public StateData (cgSimpleMove myCurMove, cgSimpleMove prevMove, BoardData boardData , List<sbyte>boardState)
	{
		this.sCurMove = myCurMove;
		this.sPreMove= prevMove;
		this.sBoardData = boardData;
		this.sBoardStateSBytes = boardState;
		this.sBoardStateNums= ListSbyteToInt (sBoardStateSBytes);
	}
	public StateData (cgSimpleMove myCurMove, cgSimpleMove prevMove, BoardData boardData , List<int>boardState)
	{
		this.sCurMove = myCurMove;
		this.sPreMove= prevMove;
		this.sBoardData = boardData;
		this.sBoardStateNums = boardState;
		this.sBoardStateSBytes = ListIntToSbyte (sBoardStateNums);
	}
	/// <summary>
	/// Reads only indices 0 to 63. A shorter list throws ArgumentOutOfRangeException, and entries
	/// past index 63 are dropped. Widening sbyte to int keeps every value, so -5 stays -5.
	/// </summary>
	List<int> ListSbyteToInt(List<sbyte>sbytes)
	{
		List<int> ints = new List<int> (64);
		for (int i = 0; i < 64; i++) {
			ints .Add( sbytes [i]);
		}
		return ints;
	}
	/// <summary>
	/// In C#'s default unchecked context the cast keeps only the low 8 bits, so 200 becomes -56.
	/// Values from -128 to 127 pass through unchanged. The same 64-entry bounds apply as in
	/// ListSbyteToInt.
	/// </summary>
	List<sbyte> ListIntToSbyte(List<int>ints)
	{
		List<sbyte> sbytes = new List<sbyte> (64);
		for (int i = 0; i < 64; i++) {
			sbytes.Add ((sbyte)ints [i]);
		}
		return sbytes;
	}
	/// <summary>
	/// Arguments follow the cgBoard constructor's parameter order and use the sbyte form of the
	/// state. sBoardData must therefore be set, and any edit made only to sBoardStateNums after
	/// construction is not seen here.
	/// </summary>
	public cgBoard BoardDataToCGBoard()
	{
		cgBoard initBoard = new cgBoard (
			sBoardData.bWhiteTurnToMove,
			sBoardData.bWhiteHasCastled,
			sBoardData.bBlackHasCastled,
			sBoardData.bEnPassantSquare,
			sBoardData.bEnPassantCapturesOn,
			sBoardData.bWhiteARookMoves,
			sBoardData.bWhiteHRookMoves,
			sBoardData.bBlackARookMoves,
			sBoardData.bBlackHRookMoves,
			sBoardData.bWhiteKingMoves,
			sBoardData.bBlackKingMoves,
			sCurMove,
			sPreMove,
			sBoardStateSBytes);

		return initBoard;
	}
	public void PrintData()
	{
		Debug.Log("From: "+this.sCurMove.from+"\n"+
			"To: "+this.sCurMove.to+"\n"+
			"Position: "+this.sCurMove.positionalVal+"\n"
		);
		

	}
}
[System.Serializable]
public class BoardData {
	public bool bWhiteTurnToMove;
	public bool bWhiteHasCastled;
	public bool bBlackHasCastled;
	public byte bEnPassantSquare;
	public byte bEnPassantCapturesOn;
	public byte bWhiteARookMoves;
	public byte bWhiteHRookMoves;
	public byte bBlackARookMoves;
	public byte bBlackHRookMoves;
	public byte bWhiteKingMoves;
	public byte bBlackKingMoves;
	/// <summary>
	/// The parameterless constructor gives the starting flags: white to move, and every castling
	/// flag and counter byte false or zero.
	/// </summary>
	public BoardData()
	{
		this.bWhiteTurnToMove=true;
		this.bWhiteHasCastled=false;
		this.bBlackHasCastled=false;
		this.bEnPassantSquare=0;
		this.bEnPassantCapturesOn=0;
		this.bWhiteARookMoves=0;
		this.bWhiteHRookMoves=0;
		this.bBlackARookMoves=0;
		this.bBlackHRookMoves=0;
		this.bWhiteKingMoves=0;
		this.bBlackKingMoves=0;
	}
	
	public BoardData(bool bWhiteTurnToMove, bool bWhiteHasCastled, 
		bool bBlackHasCastled, byte bEnPassantSquare, byte bEnPassantCapturesOn,
		byte bWhiteARookMoves, byte bWhiteHRookMoves, byte bBlackARookMoves,
		byte bBlackHRookMoves, byte bWhiteKingMoves, byte bBlackKingMoves)
	{
		this.bWhiteTurnToMove = bWhiteTurnToMove;
		this.bWhiteHasCastled = bWhiteHasCastled;
		this.bBlackHasCastled = bBlackHasCastled;
		this.bEnPassantSquare = bEnPassantSquare;
		this.bEnPassantCapturesOn = bEnPassantCapturesOn;
		this.bWhiteARookMoves = bWhiteARookMoves;
		this.bWhiteHRookMoves = bWhiteHRookMoves;
		this.bBlackARookMoves = bBlackARookMoves;
		this.bBlackHRookMoves = bBlackHRookMoves;
		this.bWhiteKingMoves = bWhiteKingMoves;
		this.bBlackKingMoves = bBlackKingMoves;
	}
	/// <summary>
	/// The object is serialized once for the log and once for the return value. Nothing changes in
	/// between, so both give the same text.
	/// </summary>
	public string BoardDataToJSON()
	{
		Debug.Log(JsonUtility.ToJson(this));
		return JsonUtility.ToJson(this);
	}
	/// <summary>
	/// Static, unlike the PlayerInfo parser, so it needs no instance. The result is a new object
	/// built from jData.
	/// </summary>
	public static BoardData JSONToBoardData(string jData)
	{
		BoardData data = JsonUtility.FromJson<BoardData>(jData);
		Debug.Log("JSONToBoardData: " + data.bWhiteTurnToMove);
		return data;
	}
}
[System.Serializable]
public class MoveData {
	public int mFrom;
	public int mTo;
	public int mPos;
	public MoveData()
	{
		this.mFrom=65;
		this.mTo=65;
		this.mPos=65;
	}
	/// <summary>
	/// Stores the three values as given, with no range check.
	/// </summary>
	public MoveData(int f, int t, int p)
	{
		this.mFrom=f;
		this.mTo=t;
		this.mPos=p;
	}
	public string MoveDataToJSON()
	{
		Debug.Log(JsonUtility.ToJson(this));
		return JsonUtility.ToJson(this);
	}
	public static MoveData JSONToMoveData(string jData)
	{
		MoveData data = JsonUtility.FromJson<MoveData>(jData);
		Debug.Log("JSONToMoveData: " + data.mFrom);
		return data;
	}
}
