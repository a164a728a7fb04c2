// A plain stand-in for the chess board asset (cgChessBoardScript, cgBoard, cgSimpleMove): it starts and stops
// play as the scripts ask and keeps what it is given; it plays no chess.
using System.Collections.Generic;
using UnityEngine;

public class cgSimpleMove
{
    public byte from, to;
    public int positionalVal;

    public cgSimpleMove(byte from, byte to, int positionalVal)
    {
        this.from = from;
        this.to = to;
        this.positionalVal = positionalVal;
    }
}

public class cgBoard
{
    public bool whiteTurnToMove, whiteHasCastled, blackHasCastled;
    public byte enPassantSquare, enPassantCapturesOn;
    public byte whiteARookMoves, whiteHRookMoves, blackARookMoves, blackHRookMoves, whiteKingMoves, blackKingMoves;
    public cgSimpleMove lastMove, previousMove;
    public List<sbyte> squares;

    public cgBoard(bool whiteTurnToMove, bool whiteHasCastled, bool blackHasCastled, byte enPassantSquare, byte enPassantCapturesOn,
        byte whiteARookMoves, byte whiteHRookMoves, byte blackARookMoves, byte blackHRookMoves, byte whiteKingMoves, byte blackKingMoves,
        cgSimpleMove lastMove, cgSimpleMove previousMove, List<sbyte> squares)
    {
        this.whiteTurnToMove = whiteTurnToMove;
        this.whiteHasCastled = whiteHasCastled;
        this.blackHasCastled = blackHasCastled;
        this.enPassantSquare = enPassantSquare;
        this.enPassantCapturesOn = enPassantCapturesOn;
        this.whiteARookMoves = whiteARookMoves;
        this.whiteHRookMoves = whiteHRookMoves;
        this.blackARookMoves = blackARookMoves;
        this.blackHRookMoves = blackHRookMoves;
        this.whiteKingMoves = whiteKingMoves;
        this.blackKingMoves = blackKingMoves;
        this.lastMove = lastMove;
        this.previousMove = previousMove;
        this.squares = squares;
    }
}

public class cgChessBoardScript : MonoBehaviour
{
    public bool whiteTurnToMove, playerCanMove;

    void Awake()
    {
        GameManager.instance.chessScript = this;
    }

    public void StartMulti()
    {
        whiteTurnToMove = true;
        playerCanMove = GameSparkManager.instance.isWhite;
        GameManager.instance.uiControl.SetLocalPlayerColors(GameSparkManager.instance.isWhite);
        GameManager.instance.uiControl.SetLocalPlayerTurnUI(playerCanMove);
    }

    public void HardcoreGameOver(string msg)
    {
        playerCanMove = false;
        Debug.Log("Game over: " + msg);
    }

    public void HardcoreGameOver_2(string msg, int won)
    {
        playerCanMove = false;
        Debug.Log("Game over (won " + won + "): " + msg);
    }
}
