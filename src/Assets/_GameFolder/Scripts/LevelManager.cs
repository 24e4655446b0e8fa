/*
 * Turns text layouts into a board of cube cells and tracks which floor cells are painted. Awake
 * reads two lists of layouts from Resources, Start builds the saved LEVEL, and buildLevel or
 * buildImpuzzlebleLevel replace the board through buildMap. buildMap fills floorCells and
 * paintedCells, both indexed [x, z]. The rolling, painting and completion queries read those
 * arrays, so they belong after a build, and they go by the ball's position rounded to a cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Color wallColor;
    public Color floorColor;

    [HideInInspector]
    public List<string> levelList = new List<string>();
    [HideInInspector]
    public List<string> levelImpuzzlebleList = new List<string>();

    public static LevelManager instance;

    /// <summary>
    /// Every cube of the current board, walls included, so the next build can destroy them.
    /// </summary>
    List<GameObject> cellList = new List<GameObject>();
    string[] rows = new string[0];
    /// <summary>
    /// The floor renderer per cell, null for walls. x runs along a text row, and z counts rows from
    /// the bottom of the text.
    /// </summary>
    MeshRenderer[,] floorCells = new MeshRenderer[0, 0];
    /// <summary>
    /// Painted flags on the same grid, reset by each build.
    /// </summary>
    bool[,] paintedCells = new bool[0, 0];

    /// <summary>
    /// The saved normal-mode level, 0 for a new player.
    /// </summary>
    public int LEVEL
    {
        get { return PlayerPrefs.GetInt("LEVEL", 0); }
        set { PlayerPrefs.SetInt("LEVEL", value); }
    }

    void Awake()
    {
        instance = this;
        levelList = readLevels("Levels");
        levelImpuzzlebleList = readLevels("ImpuzzlebleLevels");
    }

    void Start()
    {
        buildLevel(true, false);
    }

    List<string> readLevels(string resourceName)
    {
        // Carriage returns are dropped so that CRLF files split too. A blank line ends each
        // layout, and empty pieces from extra blank lines are dropped.
        string text = Resources.Load<TextAsset>(resourceName).text.Replace("\r", "");
        return new List<string>(text.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries));
    }

    public void buildLevel(bool isRestart, bool canShowAd)
    {
        if (!isRestart)
        {
            // LEVEL is advanced and saved before the board is built.
            LEVEL++;
        }
        if (canShowAd)
        {
            AdManager.instance.showAd();
        }
        // Wraps past the end: with 30 layouts, LEVEL 31 builds layout 1.
        buildMap(levelList[LEVEL % levelList.Count]);
    }

    public void buildImpuzzlebleLevel(int level, bool canShowAd)
    {
        if (canShowAd)
        {
            AdManager.instance.showAd();
        }
        // Impuzzle levels are numbered from 1, so level 1 is the first layout.
        buildMap(levelImpuzzlebleList[level - 1]);
    }

    void buildMap(string level)
    {
        foreach (GameObject cell in cellList)
        {
            Destroy(cell);
        }
        cellList.Clear();

        PlayerController player = GameController.instance.myPlayerController;
        // Leading and trailing newlines are trimmed. The width comes from the first row, so every
        // row must be at least that long.
        rows = level.Trim('\n').Split('\n');
        int width = rows[0].Length;
        floorCells = new MeshRenderer[width, rows.Length];
        paintedCells = new bool[width, rows.Length];

        for (int z = 0; z < rows.Length; z++)
        {
            for (int x = 0; x < width; x++)
            {
                // The last text row becomes z 0, so the top row of the text is the far side of the
                // board.
                char c = rows[rows.Length - 1 - z][x];
                GameObject cell = GameObject.CreatePrimitive(PrimitiveType.Cube);
                cell.transform.position = new Vector3(x, 0, z);
                MeshRenderer meshRenderer = cell.GetComponent<MeshRenderer>();
                // Only # is wall; every other character, the start o included, is floor.
                meshRenderer.material.color = c == '#' ? wallColor : floorColor;
                cellList.Add(cell);

                if (c != '#')
                {
                    floorCells[x, z] = meshRenderer;
                }
                if (c == 'o')
                {
                    // The ball sits half a unit above its cell. A layout with no o leaves the ball
                    // where it was.
                    player.transform.position = new Vector3(x, 0.5f, z);
                }
            }
        }

        player.trailRenderer.gameObject.SetActive(true);
        GameController.instance.minX = 0;
        GameController.instance.maxX = width - 1;
        GameController.instance.minZ = 0;
        GameController.instance.maxZ = rows.Length - 1;
        player.updatePlayerColor();
        ImpuzzlebleManager.instance.closePanel();
    }

    bool isFloor(int x, int z)
    {
        // Bounds are checked before indexing, so a cell off the board counts as not floor.
        return x >= 0 && z >= 0 && x < floorCells.GetLength(0) && z < floorCells.GetLength(1) && floorCells[x, z] != null;
    }

    public void checkPlayerMovement(Vector3 position)
    {
        int x = Mathf.RoundToInt(position.x);
        int z = Mathf.RoundToInt(position.z);

        // A cell is painted once, in the ball's colour at that moment; later passes over it do
        // nothing here.
        if (isFloor(x, z) && !paintedCells[x, z])
        {
            paintedCells[x, z] = true;
            floorCells[x, z].material.color = GameController.instance.myPlayerController.playerColor;
        }
    }

    public Vector3 getPlayerMaxPositionToReach(Vector3 position, Direction direction)
    {
        int x = Mathf.RoundToInt(position.x);
        int z = Mathf.RoundToInt(position.z);
        // Example: from (1, 0.5, 1) moving RIGHT, with floor at x 2 and 3 and a wall at x 4, the
        // loop stops at (3, 0.5, 1). The input's y is kept.
        int dx = direction == Direction.RIGHT ? 1 : direction == Direction.LEFT ? -1 : 0;
        int dz = direction == Direction.UP ? 1 : direction == Direction.DOWN ? -1 : 0;

        while (isFloor(x + dx, z + dz))
        {
            x += dx;
            z += dz;
        }
        return new Vector3(x, position.y, z);
    }

    public void controlForUnPaintedCells()
    {
        for (int x = 0; x < floorCells.GetLength(0); x++)
        {
            for (int z = 0; z < floorCells.GetLength(1); z++)
            {
                if (isFloor(x, z) && !paintedCells[x, z])
                {
                    // The first unpainted floor cell ends the check. The level completes only when
                    // none is left and the game is IN_GAME.
                    return;
                }
            }
        }

        if (GameController.instance.gameState == GameStates.IN_GAME)
        {
            GameController.instance.levelCompleted();
        }
    }

    public void updateMapColors()
    {
        for (int x = 0; x < floorCells.GetLength(0); x++)
        {
            for (int z = 0; z < floorCells.GetLength(1); z++)
            {
                if (paintedCells[x, z])
                {
                    // Repaints every painted cell in the current player colour, for example after
                    // a skin change.
                    floorCells[x, z].material.color = GameController.instance.myPlayerController.playerColor;
                }
            }
        }
    }
}
