// The Unity editor's and player's part: builds the puzzle's scene in code and plays it from commands on standard input.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Build fills these on every scene load, and the tests read them through a static import. The
    /// tiles array has 16 slots for 15 tiles, so its last slot stays null for the gap.
    /// </summary>
    public static TileMover mover;
    public static TileSmoother[] tiles;
    public static TextMeshPro[] labels;
    public static Transform emptyTile;
    public static GameObject endPanel;
    public static Text timeText, endPanelTimeText;

    static void Main()
    {
        Load();
        Print();
        // The loop ends when the puzzle calls Application.Quit, which sets Engine.quitAsked, or
        // when standard input runs out.
        for (string line; !Engine.quitAsked && (line = Console.ReadLine()) != null;)
        {
            // The extra space makes sure word[1] exists even for a one-word command: "again"
            // splits into "again" and "", so the branches below never index past the end.
            string[] word = (line + " ").Split(' ');
            // This is how long the game runs after a click, key or "again". A valid "wait N"
            // overwrites it through TryParse.
            float seconds = 0.5f;
            if (word[0] == "click")
            {
                // This clicks every tile whose label text matches exactly, at the tile's position.
                // For "click 20", nothing matches, yet frames still run and the board is printed.
                foreach (var label in labels.Where(l => l.text == word[1]))
                {
                    Engine.Click(label.transform.parent.position);
                }
            }
            else if (word[0] == "key" && Enum.TryParse(word[1], out KeyCode key))
            {
                Engine.Press(key);
            }
            else if (line == "again")
            {
                mover.PlayAgain();
            }
            else if (word[0] != "wait" || !float.TryParse(word[1], out seconds))
            {
                continue;
            }
            Run(seconds);
            Print();
        }
    }

    public static void Load()
    {
        // The hook must be set before LoadScene, because the stub's LoadScene calls it at once to
        // build the scene.
        Engine.buildScene = Build;
        SceneManager.LoadScene("9-Puzzle");
        Run(0.5f);
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds divided by the fixed step, rounded. With 0.5 s and a 0.02
        // step, that is 25 frames.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// This maps cell 0–15 onto a 4×4 grid, left to right and then downwards, 4 units apart. For
    /// example, cell 6 gives (8, -4, 0).
    /// </summary>
    public static Vector3 Cell(int i) => new Vector3(4 * (i % 4), -4 * (i / 4), 0);

    static void Build(string scene)
    {
        // While isPlaying is false, the single Frame below runs only behaviours marked
        // ExecuteAlways. The rest first get Awake and Start in the frames after it is set to true.
        Application.isPlaying = false;
        new GameObject("Main Camera").AddComponent<Camera>();
        tiles = new TileSmoother[16];
        labels = new TextMeshPro[15];
        for (int i = 0; i < 15; i++)
        {
            var tile = new GameObject("Tile");
            tile.transform.position = Cell(i);
            tile.AddComponent<SpriteRenderer>();
            tile.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            tiles[i] = tile.AddComponent<TileSmoother>();
            tiles[i].number = i + 1;
            var label = new GameObject("Label");
            label.transform.parent = tile.transform;
            labels[i] = label.AddComponent<TextMeshPro>();
            label.AddComponent<Label>();
        }
        emptyTile = new GameObject("Empty Tile").transform;
        emptyTile.position = Cell(15);
        timeText = new GameObject("Time Text").AddComponent<Text>();
        endPanel = new GameObject("End Panel");
        endPanelTimeText = new GameObject("End Panel Time Text").AddComponent<Text>();
        endPanelTimeText.transform.parent = endPanel.transform;
        var game = new GameObject("Game");
        mover = game.AddComponent<TileMover>();
        // The fields are set by reflection, so non-public fields of the mover and timer get filled
        // too.
        Engine.SetField(mover, "emptyTile", emptyTile);
        Engine.SetField(mover, "tiles", tiles);
        Engine.SetField(mover, "endPanel", endPanel);
        Engine.SetField(mover, "endPanelTimeText", endPanelTimeText);
        Engine.SetField(game.AddComponent<Timer>(), "timeText", timeText);
        Engine.Frame();
        Application.isPlaying = true;
    }

    static void Print()
    {
        var cells = Enumerable.Repeat(" . ", 16).ToArray();
        foreach (var label in labels)
        {
            var tile = label.transform.parent;
            // This inverts Cell. Position (8, -4) gives 2 - 4·(-1) = 6. Rounding snaps a tile that
            // is still sliding to the nearest cell.
            int cell = (int)Math.Round(tile.position.x / 4) - 4 * (int)Math.Round(tile.position.y / 4);
            // Each cell shows the number right-aligned in two characters, with a "*" when the
            // tile's sprite is green. A cell no tile covers keeps " . ".
            cells[cell] = label.text.PadLeft(2) + (tile.GetComponent<SpriteRenderer>().color == Color.green ? "*" : " ");
        }
        for (int row = 0; row < 4; row++)
        {
            // TrimEnd drops the padding of the last cell, so a row ending in a one-digit tile or a
            // blank star column has no trailing spaces.
            Console.WriteLine(string.Join(" ", cells, row * 4, 4).TrimEnd());
        }
        // The time and end lines are printed only while their objects are active.
        if (timeText.gameObject.activeSelf)
        {
            Console.WriteLine("time " + timeText.text);
        }
        if (endPanel.activeSelf)
        {
            Console.WriteLine("end " + endPanelTimeText.text);
        }
    }
}
