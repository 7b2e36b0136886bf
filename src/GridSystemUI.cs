/*
 * Holds a rows-by-columns grid of cell states, with parallel arrays for each cell's UI object, the
 * puzzle object occupying it and a UID, and builds an image-based UI for it. The constructor sets
 * every cell to one initial state. PlaceBaseGridPrefab then spawns, wires and colours one prefab
 * per cell, and SetTargetCellGameObjectColor can repaint those objects only after that. Puzzle
 * placement writes a shape's values into the cell states and records the occupying object.
 * Coordinates are (row, column) throughout, except WorldToGridPosition, which returns the column
 * in x.
 */
using System.Collections.Generic;
using TalmeTec.GridSystem.Enum;
using UnityEngine;
using UnityEngine.UI;

public class GridSystemUI : TalmeTec.GridSystem.GridBase
{
    /// <summary>
    /// Row offsets grow downward, so Up is (-1, 0); isTargetCellUnlockable walks these to reach the
    /// four orthogonal neighbours.
    /// </summary>
    public static readonly Dictionary<Direction, (int rowOffset, int colOffset)> DirectionOffsets = new()
    {
        { Direction.Up, (-1, 0) },
        { Direction.Down, (1, 0) },
        { Direction.Left, (0, -1) },
        { Direction.Right, (0, 1) }
    };
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
    /// <summary>
    /// x becomes the row count and y the column count, and every cell of GridArray starts as
    /// gridState.
    /// </summary>
    public GridSystemUI(int x, int y, float cellSize, GridState gridState) : base(x, y, cellSize, gridState)
    {
        rows = x;
        cols = y;
        _cellSize = cellSize;
        GridArray = new GridState[x, y];
        _debugTextArray = new TextMesh[x, y];
        _placedObjectsArray = new GameObject[x, y];
        _ObjectsOnGridArray = new GameObject[x, y];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                GridArray[i, j] = gridState;
            }
        }
    }

    #region Validation

    /// <summary>
    /// Returns true as soon as any neighbour that passes isGridValid is Empty or Placed. For
    /// example, (2, 3) checks (1, 3), (3, 3), (2, 2) and (2, 4), and a cell with no such neighbour
    /// returns false. The cell's own state is not checked.
    /// </summary>
    public bool isTargetCellUnlockable(int x, int y)
    {
        foreach (var offset in DirectionOffsets.Values)
        {
            if (isGridValid(x + offset.rowOffset, y + offset.colOffset))
            {
                if (GridArray[x + offset.rowOffset, y + offset.colOffset] == GridState.Empty || GridArray[x + offset.rowOffset, y + offset.colOffset] == GridState.Placed)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion



    #region SETTER

    /// <summary>
    /// Paints the cell's Image with the colour mapped to its current state; the cell's object must
    /// already exist, so call PlaceBaseGridPrefab first.
    /// </summary>
    public override void SetTargetCellGameObjectColor(int x, int y)
    {
        if (!isGridValid(x, y)) return;
        _placedObjectsArray[x, y].GetComponent<Image>().color = _gridStateToColorDict[GetTargetCellState(x, y)];
    }
    public override void SetTargetCellGameObjectColor(int x, int y, Color color)
    {
        if (!isGridValid(x, y)) return;
        _placedObjectsArray[x, y].GetComponent<Image>().color = color;
    }


    #endregion

    #region Initialisation

    /// <summary>
    /// Spawns one prefab per cell at its world position, then parents it and resets its local scale
    /// to one, since parenting keeps the world transform and can leave the scale changed. Each
    /// GridElementInteraction gets the manager and its row and column so it can report which cell
    /// it is.
    /// </summary>
    public void PlaceBaseGridPrefab(Transform parent, GameObject prefab, TalmeTec.GridSystem.GridManager gridManager)
    {
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                _placedObjectsArray[i, j] = Object.Instantiate(prefab, GridToWorldPosition(i, j,0), Quaternion.identity);
                _placedObjectsArray[i, j].transform.SetParent(parent);
                _placedObjectsArray[i, j].transform.localScale = Vector3.one;
                if (_placedObjectsArray[i, j].TryGetComponent(out TalmeTec.GridSystem.MainGrid.GridElementInteraction gridElementInteraction))
                {
                    gridElementInteraction.GridManager = gridManager;
                    gridElementInteraction.Row = i;
                    gridElementInteraction.Col = j;
                }
                SetTargetCellGameObjectColor(i, j);
            }
        }
    }

    #endregion

    #region Grid <-> World Conversions
    public override Vector2Int WorldToGridPosition(Vector3 worldPosition)
    {
        // x maps to column and y to row, rounded to the nearest cell: with cell size 100, (230,
        // 140) gives column 2, row 1, returned as (2, 1).
        int col = Mathf.RoundToInt(worldPosition.x / _cellSize);
        int row = Mathf.RoundToInt(worldPosition.y / _cellSize);
        return new Vector2Int(col, row);


    }
    #endregion

    #region Puzzle Places

    /// <summary>
    /// Each shape entry is cast straight to a GridState and written at gridPos plus its (row,
    /// column) index. Cells that fail isGridAvailable are skipped rather than rejecting the whole
    /// placement. The UID is stored only when one is given.
    /// </summary>
    public override void setPlacedPuzzle(int[,] shape, Vector2Int gridPos, GameObject puzzleUIElement, Quaternion rotation, Vector2Int offset = default, string UID = null)
    {
        for (int i = 0; i < shape.GetLength(0); i++)
        {
            for (int j = 0; j < shape.GetLength(1); j++)
            {
                if (isGridAvailable(gridPos.x + i, gridPos.y + j))
                {
                    SetTargetCell(gridPos.x + i, gridPos.y + j, (GridState)shape[i, j]);
                    _ObjectsOnGridArray[gridPos.x + i, gridPos.y + j] = puzzleUIElement;
                    if (UID != null)
                    {
                        ObjectTimeStampOnGridArray[gridPos.x + i, gridPos.y + j] = UID;
                    }
                }
            }
        }
    }

    #endregion
}
