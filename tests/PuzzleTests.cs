/*
 * These xUnit facts drive the puzzle through Program's Load and Run and inspect the scene through
 * Program's static fields, with clicks and key presses fed in through Engine. Every test starts
 * with a fresh scene load. The helpers find tile n through labels[n - 1], because Build parents
 * each label to its own tile. LoadOneMoveFromSolved rewrites the mover's tile array and gap into a
 * layout where a single click by tile 15 solves the board.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

public class PuzzleTests
{
    static TileSmoother Tile(int number) => labels[number - 1].GetComponentInParent<TileSmoother>();

    static bool Green(int number) => Tile(number).GetComponent<SpriteRenderer>().color == Color.green;

    static void AssertShuffled()
    {
        var board = new int[16];
        for (int n = 1; n <= 15; n++)
        {
            // Single throws unless the tile sits exactly on a cell, so tiles must have finished
            // sliding before this check.
            board[Enumerable.Range(0, 16).Single(i => Cell(i) == Tile(n).transform.position)] = n;
        }
        Assert.Equal(0, board[15]);
        // This counts inversions among the 15 cells in reading order. With the gap in the last
        // cell, a board is solvable only when that count is even. Swapping tiles 14 and 15, for
        // example, gives 1 inversion and fails.
        Assert.Equal(0, Enumerable.Range(0, 15).Sum(i => board.Skip(i).Take(15 - i).Count(n => n < board[i])) % 2);
    }

    static void Press(KeyCode key)
    {
        Engine.Press(key);
        Run(0.5f);
    }

    static void Click(int number)
    {
        Engine.Click(Tile(number).transform.position);
        Run(0.5f);
    }

    static void AssertEnded()
    {
        Assert.True(endPanel.activeSelf && !timeText.gameObject.activeSelf);
        Assert.Equal(timeText.text, endPanelTimeText.text);
    }

    static void LoadOneMoveFromSolved()
    {
        Load();
        for (int i = 0; i < 16; i++)
        {
            // Tiles 1–14 go on cells 0–13, the gap on cell 14 and tile 15 on cell 15.
            tiles[i] = i == 14 ? null : Tile(i < 14 ? i + 1 : 15);
            tiles[i]?.targetPosition = Cell(i);
        }
        emptyTile.position = Cell(14);
        Engine.SetField(mover, "emptyTileIndex", 14);
        Run(0.5f);
    }

    [Fact]
    public void StartShufflesASolvableBoardAndLabelsTheTiles()
    {
        Load();
        AssertShuffled();
        Assert.Equal("00:01", timeText.text);
        Assert.False(endPanel.activeSelf);
        foreach (var label in labels)
        {
            int n = label.GetComponentInParent<TileSmoother>().number;
            Assert.Equal($"{n} Tile ({n}) Label ({n})", $"{label.text} {label.transform.parent.name} {label.transform.name}");
        }
    }

    [Fact]
    public void ClickSlidesOnlyATileBesideTheGapAndGreenMarksTilesOnTheirOwnCell()
    {
        LoadOneMoveFromSolved();
        Click(1);
        // Tile 1 is not beside the gap, so the click leaves it on cell 0. Tile 15 sits one cell
        // past its own, so it is not green.
        Assert.Equal(Cell(0), Tile(1).transform.position);
        Assert.True(Green(1) && Green(14) && !Green(15));
        // Tile 14, on cell 13 next to the gap, slides into cell 14 and leaves the gap on cell 13.
        Click(14);
        Assert.Equal(Cell(14), Tile(14).transform.position);
        Assert.Equal(Cell(13), emptyTile.position);
        Assert.False(Green(14));
    }

    [Fact]
    public void TimerCarriesTheMinutes()
    {
        Load();
        // Load's 0.5 s plus these 61 s makes 61.5 s of frames in all.
        Run(61f);
        Assert.Equal("01:02", timeText.text);
    }

    [Fact]
    public void HotKeysReshuffleEndAndQuit()
    {
        LoadOneMoveFromSolved();
        Press(KeyCode.LeftShift);
        AssertShuffled();
        Press(KeyCode.R);
        AssertEnded();
        Press(KeyCode.Escape);
        Assert.True(Engine.quitAsked);
    }

    [Fact]
    public void SolvingTheBoardEndsTheGame()
    {
        LoadOneMoveFromSolved();
        Click(15);
        AssertEnded();
        // Two more seconds of frames must leave the shown time equal to the final time on the end
        // panel.
        Run(2f);
        Assert.Equal(endPanelTimeText.text, timeText.text);
    }

    [Fact]
    public void PlayAgainStartsAFreshShuffledGame()
    {
        Load();
        Run(2f);
        Press(KeyCode.R);
        mover.PlayAgain();
        Run(0.5f);
        Assert.Same(mover, Component.FindObjectOfType<TileMover>());
        AssertShuffled();
        Assert.Equal("00:01", timeText.text);
        Assert.False(endPanel.activeSelf);
    }
}
