/*
 * Turns mouse clicks into tile moves by raycasting in 2D and swapping the hit tile with the empty
 * tile when it is close enough. Each frame it counts tiles whose TileSmoother reports inRightPlace
 * and opens the end panel with the Timer's time once the count reaches the target. The tiles array
 * mirrors the board: an index is a board slot, and the empty slot holds null at emptyTileIndex.
 * Swaps only change targetPosition, and TileSmoother animates the actual movement. Shuffle puts
 * the blank at index 15, then permutes the tiles until the inversion count is even.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TileMover : MonoBehaviour
{
    [SerializeField] Transform emptyTile;
    [SerializeField] TileSmoother[] tiles;
    [Tooltip("The distance at which two tiles can be moved. If you put 6 or more, you can make it move diagonally.")]
    [SerializeField] int unityGridSize = 5;

    [SerializeField] GameObject endPanel;
    [SerializeField] Text endPanelTimeText;

    Camera sceneCamera;
    bool isFinished;
    /// <summary>
    /// Array slot of the empty tile. Shuffle moves the blank back to this starting slot, 15.
    /// </summary>
    int emptyTileIndex = 15;



    void Start()
    {
        sceneCamera = Camera.main;

        endPanel.SetActive(false);

        Shuffle();
    }


    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = sceneCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit)
            {
                SwapTiles(hit);
            }
        }

        if (!isFinished)
        {
            int correctTiles = 0;
            foreach (var tile in tiles)
            {
                if (tile != null && tile.inRightPlace)
                {
                    correctTiles++;
                }
            }

            // The empty slot holds no tile, so a solved board has Length - 1 correct tiles.
            int targetTileCount = tiles.Length - 1;
            if (correctTiles == targetTileCount)
            {
                ShowEndScreen();
            }
        }

        HotKeys();
    }




    void HotKeys()
    {
        // Quit
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // Open end screen
        if (Input.GetKeyDown(KeyCode.R))
        {
            ShowEndScreen();
        }
        // Shuffle
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            Shuffle();
        }
    }

    void ShowEndScreen()
    {
        isFinished = true;
        endPanel.SetActive(true);

        Timer sceneTimer = GetComponent<Timer>();
        sceneTimer.StopTimer();

        // Pads each part to two digits, so 3 minutes 7 seconds shows as "03:07".
        endPanelTimeText.text = (sceneTimer.minutes < 10 ? "0" : "") + sceneTimer.minutes.ToString() + ":" + (sceneTimer.seconds < 10 ? "0" : "") + sceneTimer.seconds.ToString();
    }

    void SwapTiles(RaycastHit2D hit)
    {
        // Uses the clicked tile's current transform position, which may be mid-animation, while
        // the empty tile takes over the tile's targetPosition.
        if (Vector2.Distance(emptyTile.position, hit.transform.position) < unityGridSize)
        {
            Vector2 newPosition = emptyTile.position;
            var tileToMove = hit.transform.GetComponent<TileSmoother>();
            emptyTile.position = tileToMove.targetPosition;
            tileToMove.targetPosition = newPosition;

            // Keeps the array in step: the moved tile takes the old empty slot, and its former
            // slot becomes the new empty one.
            int tileIndex = FindIndex(tileToMove);
            SwapEmptyTileIndex(tileIndex);
        }
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    // Randomly shuffle the tiles untill puzzle is shuffable to the correct answer
    public void Shuffle()
    {
        // Move blank tile to bottom right corner if it is not there already

        if (emptyTileIndex != 15)
        {
            // The position swap must come first, because SwapEmptyTileIndex(15) nulls tiles[15],
            // and SwapEmptyTilePosition reads that tile.
            SwapEmptyTilePosition(15);
            SwapEmptyTileIndex(15);
        }

        int inversions;

        do
        {
            // Swap one tile with another tile randomly
            for (int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i] != null)
                {
                    // The upper bound is exclusive, so with 16 slots randomIndex is 0..14 and
                    // never picks the empty slot 15.
                    int randomIndex = Random.Range(0, tiles.Length - 1);

                    // Positions and array entries are swapped together so each index still matches
                    // the tile's board slot.
                    SwapTilePosition(i, randomIndex);
                    SwapTileArray(i, randomIndex);
                }
            }

            // With the blank in the bottom-right corner, an even inversion count is accepted. An
            // odd count runs another full pass.
            inversions = GetInversions();
            Debug.Log("Puzzle shuffled");

        }
        while (inversions % 2 != 0);
    }

    void SwapTilePosition(int currentIndex, int randomIndex)
    {
        Vector3 tempPosition = tiles[currentIndex].targetPosition;
        tiles[currentIndex].targetPosition = tiles[randomIndex].targetPosition;
        tiles[randomIndex].targetPosition = tempPosition;
    }

    void SwapTileArray(int currentIndex, int randomIndex)
    {
        TileSmoother temp = tiles[currentIndex];
        tiles[currentIndex] = tiles[randomIndex];
        tiles[randomIndex] = temp;
    }

    void SwapEmptyTileIndex(int tileIndex)
    {
        // The tile at tileIndex moves into the current empty slot, and tileIndex becomes empty.
        tiles[emptyTileIndex] = tiles[tileIndex];
        tiles[tileIndex] = null;
        emptyTileIndex = tileIndex;
    }

    void SwapEmptyTilePosition(int tileIndex)
    {
        Vector3 tempPosition = tiles[tileIndex].targetPosition;
        tiles[tileIndex].targetPosition = emptyTile.position;
        emptyTile.position = tempPosition;
    }

    /// <summary>
    /// Returns -1 when the tile is not in the array.
    /// </summary>
    public int FindIndex(TileSmoother currentTile)
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] != null)
            {
                if (tiles[i] == currentTile)
                {
                    return i;
                }
            }
        }
        return -1;
    }



    int GetInversions()
    {
        int inversionCount = 0;

        for (int i = 0; i < tiles.Length; i++)
        {
            // j starts at i, but a tile never counts against itself because the numbers are equal;
            // null slots are skipped. For example, the order 2, 1, 3 gives one inversion.
            for (int j = i; j < tiles.Length; j++)
            {
                if (tiles[j] != null)
                {
                    if (tiles[i].number > tiles[j].number)
                    {
                        inversionCount++;
                    }
                }
            }
        }
        return inversionCount;
    }
}
