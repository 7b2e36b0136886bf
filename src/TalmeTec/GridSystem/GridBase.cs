using System.Collections.Generic;
using System.Linq;
using TalmeTec.GridSystem.Enum;
using TalmeTec.Utils;
using UnityEngine;

namespace TalmeTec.GridSystem
{
    /// <summary>
    /// Abstract grid of cell states, with parallel per-cell arrays for the placed piece, its save
    /// tag, the base tile and debug text. All arrays are sized [rows, cols] and indexed [x, y] with
    /// x as the row.
    /// </summary>
    public abstract class GridBase
    {
        private int _cols;

        private int _rows;

        protected GameObject[,] _ObjectsOnGridArray;

        /// <summary>
        /// Holds the UID passed to setPlacedPuzzle for each cell; removePlacedPuzzleByTime matches
        /// on it to clear a piece's cells.
        /// </summary>
        private string[,] objectTimeStampOnGridArray;

        protected float _cellSize; // The size of each cell in the grid

        private GridState[,] _gridArray; // 2D array to represent the grid state, initialized with an enum class for clarity

        protected TextMesh[,] _debugTextArray; // 2D array to store debug text for the grid with the type of TextMesh from Utils Class

        protected GameObject[,] _placedObjectsArray; // 2D array to store placed objects on the grid

        /// <summary>
        /// Has no entry for GridState.Invalid, so coloring a cell whose state is Invalid would
        /// throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<GridState, Color> _gridStateToColorDict = new()
        {
            { GridState.Empty, Color.white },
            { GridState.Placed, Color.green },
            { GridState.Locked, Color.red }
        }; // Dictionary to map states to colors

        //? Determine the number of rows and columns in the grid
        public int cols
        {
            get => _cols;
            set => _cols = value;
        }

        public int rows
        {
            get => _rows;
            set => _rows = value;
        }

        public GridState[,] GridArray // 2D array to store the grid state
        {
            get => _gridArray;
            set => _gridArray = value;
        }

        //?Determine the cellSize of the grid
        public float CellSize
        {
            get => _cellSize;
            set => _cellSize = value;
        }

        //? 2D array to store the grid object on the grid
        public GameObject[,] GridObjectsArray
        {
            get => _ObjectsOnGridArray;
            set => _ObjectsOnGridArray = value;
        }

        public string[,] ObjectTimeStampOnGridArray
        {
            get => objectTimeStampOnGridArray;
            set => objectTimeStampOnGridArray = value;
        }


        /// <summary>
        /// Constructor to initialize the grid with a specified number of rows and columns, and cell size.
        /// </summary>
        /// <param name="x"> The number of rows in the grid </param>
        /// <param name="y"> The number of columns in the grid </param>
        /// <param name="cellSize"> The size of each cell in the grid </param>
        public GridBase(int x, int y, float cellSize, GridState gridState) // Add a parameter to initialize the grid with a specific state
        {
            // x becomes the row count and bounds the first index; y becomes the column count and
            // bounds the second.
            rows = x;
            cols = y;
            _cellSize = cellSize;

            GridArray = new GridState[x, y]; // Initialize the grid array
            _debugTextArray = new TextMesh[x, y]; // Initialize the debug text array
            _placedObjectsArray = new GameObject[x, y]; // Initialize the placed objects array
            _ObjectsOnGridArray = new GameObject[x, y]; // Initialize the grid object array

            ObjectTimeStampOnGridArray = new string[x, y];



            // Every cell starts in the given state; starterGridRegion can then open a square block
            // as Empty.
            for (int i = 0; i < _rows; i++) // Loop through the grid array
            {
                for (int j = 0; j < _cols; j++) // Loop through the grid array
                {
                    GridArray[i, j] =
                        gridState; // Initialize the grid array with the provided state (using the GridState enum)
                }
            }
        }

        //? Class specific function to choose what kind of starter grid to be initialied
        public void starterGridRegion(int x, int y, int offset)
        {
            // Opens an x by y block shifted diagonally by offset, e.g. x=3, y=3, offset=2 opens
            // cells (2..4, 2..4). Cells past the edge are skipped by SetTargetCell's bounds check.
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    // SetTargetCell also recolors the base tile, so PlaceBaseGridPrefab must have
                    // run first or _placedObjectsArray[x, y] is null.
                    SetTargetCell(i + offset, j + offset, GridState.Empty); // Initialize the cell state
                }
            }
        }

        /// <summary>
        /// Converts grid coordinates to world position.
        /// </summary>
        /// <param name="x"> The x-coordinate of the grid </param>
        /// <param name="y"> The y-coordinate of the grid </param>
        /// <param name="z"> The z-coordinate of the grid (default is 0) </param>s
        public virtual Vector3 GridToWorldPosition(int x, int y, int z = 0)
        {
            // No bounds check here, unlike the 2D version; with cellSize 100, (2, 3) gives (200,
            // 300, 0).
            return new Vector3(x, y, z) * _cellSize; // Convert grid coordinates to world position
        }

        public virtual Vector3 GridToWorldPosition2D(int x, int y)
        {
            // Out-of-range cells return the origin, which is also the position of cell (0, 0).
            if (!isGridValid(x, y)) return Vector3.zero; // Check if the coordinates are within bounds

            return new Vector2(x, y) * _cellSize; // Convert grid coordinates to world position
        }

        /// <summary>
        /// Converts world position to grid coordinates.
        /// </summary>
        /// <param name="worldPosition"> Determine the world position of the grid </param>
        /// <returns> The grid coordinates of the world position </returns>
        public virtual Vector2Int WorldToGridPosition(Vector3 worldPosition)
        {
            // Rounds to the nearest cell centre, so with cellSize 100 a world x of 149 gives 1 and
            // 151 gives 2. The result may be out of range; callers must check it with isGridValid.
            int x = Mathf.RoundToInt(worldPosition.x / _cellSize); // Convert world position to grid coordinates
            int y = Mathf.RoundToInt(worldPosition.y / _cellSize); // Convert world position to grid coordinates
            return new Vector2Int(x, y); // Return the grid coordinates
        }

        /// <summary>
        /// If the target cell is empty, return true, otherwise return false.
        /// </summary>
        /// <param name="x"> The x-coordinate of the grid </param>
        /// <param name="y"> The y-coordinate of the grid </param>
        /// <returns></returns>
        public bool isGridAvailable(int x, int y)
        {
            if (!isGridValid(x, y)) return false; // Check if the coordinates are within bounds

            // Compare the value with the enum state (GridState.Empty)
            return GridArray[x, y] == GridState.Empty; // Return true if the cell is empty
        }


        //? Setter function to modify the state of the target cell
        public void SetTargetCell(int x, int y, GridState gridType)
        {
            if (!isGridValid(x, y)) return; // Check if the coordinates are within bounds

            GridArray[x, y] = gridType; // Set the cell state using the enum class GridState
            SetTargetCellDebugText(x, y, gridType); // Update debug text (optional)
            // Debug text and tile color are refreshed after the state is written because both read
            // the new state.
            SetTargetCellGameObjectColor(x, y); // Update the color of the GameObject
        }

        public void SetTargetCell(Vector3 worldPosition, GridState gridType)
        {
            // Same as the integer overload, but converts from world space first.
            Vector2 gridPosition = WorldToGridPosition(worldPosition);
            if (!isGridValid((int)gridPosition.x, (int)gridPosition.y)) return;

            GridArray[(int)gridPosition.x, (int)gridPosition.y] = gridType;
            SetTargetCellDebugText((int)gridPosition.x, (int)gridPosition.y, gridType);
            SetTargetCellGameObjectColor((int)gridPosition.x, (int)gridPosition.y);
        }


        public int GetTargetCellValue(int x, int y)
        {
            // -1 marks out of range, so callers must not treat it as a GridState value.
            if (!isGridValid(x, y))
                return -1; // Return -1 if out of bounds

            return (int)GridArray[x, y]; // Return the numeric representation of the enum
        }


        // Getter function to get the state of the target cell
        public GridState GetTargetCellState(int x, int y)
        {
            if (!isGridValid(x, y))
                return GridState.Invalid; // Return Invalid if out of bounds

            return GridArray[x, y]; // Directly return the enum value
        }

        // Helper function to check if the target cell is within the bounds of the grid
        public bool isGridValid(int x, int y)
        {
            // x is checked against rows and y against cols, matching the [x, y] layout of every
            // array.
            if (x >= 0 && x < _rows && y >= 0 && y < _cols)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Off-grid cells count as unavailable, so a piece with a filled cell past the edge is
        /// rejected. Zero cells in the shape may overlap anything.
        /// </summary>
        public bool isPuzzlePlaceable(int[,] shape, Vector2Int gridPos) // Helper function to check if the puzzle is placeable
        {
            for (int i = 0; i < shape.GetLength(0); i++) // Loop through the shape array
            {
                for (int j = 0; j < shape.GetLength(1); j++) // Loop through the shape array
                {
                    // The shape's i runs along x and j along y, so shape[i, j] covers grid cell
                    // (gridPos.x + i, gridPos.y + j).
                    if (!isGridAvailable(gridPos.x + i, gridPos.y + j) && shape[i, j] != 0) // Check if the cell is empty and the shape is not empty
                    {
                        return false; // Return false if the puzzle is not placeable
                    }
                }
            }

            return true; // Return true if the puzzle is placeable
        }

        /// <summary>
        /// Sets the puzzle object on the grid.
        /// </summary>
        /// <param name="shape"> Determine the shape of the puzzle to place on the grid</param>
        /// <param name="gridPos"> Determine the position of the puzzle on the grid</param>
        /// <param name="puzzlePrefab"> reference to the instantiate original puzzle prefab</param>
        /// <param name="rotation"> Determine the rotation of the puzzle</param>
        /// <param name="offset"> Determine the offset of the puzzle</param>
        public virtual void setPlacedPuzzle(int[,] shape, Vector2Int gridPos, GameObject puzzlePrefab,
            Quaternion rotation,
            Vector2Int offset = default(Vector2Int),
            string UID = null) // Helper function to set the puzzle on the grid
        {
            // A new instance is created at the anchor cell each call; the caller's prefab argument
            // itself is not placed.
            GameObject placedPuzzle = Object.Instantiate(puzzlePrefab,
                GridToWorldPosition(gridPos.x, gridPos.y, 0), rotation);

            for (int i = 0; i < shape.GetLength(0); i++) // Loop through the shape array
            {
                for (int j = 0; j < shape.GetLength(1); j++) // Loop through the shape array
                {
                    // Only Empty cells are written, so cells already Placed or Locked keep their
                    // state and owner. Zero entries in the shape are written too, as state 0.
                    if (isGridAvailable(gridPos.x + i, gridPos.y + j)) // Check if the cell is empty
                    {
                        // The shape value is cast straight to GridState, so shape entries must be
                        // valid GridState numbers.
                        SetTargetCell(gridPos.x + i, gridPos.y + j, (GridState)shape[i, j]); // Set the cell state
                        _ObjectsOnGridArray[gridPos.x + i, gridPos.y + j] =
                            placedPuzzle; // Set the GameObject on the grid

                        // A null UID leaves any earlier timestamp in those cells in place.
                        if (UID != null)
                            ObjectTimeStampOnGridArray[gridPos.x + i, gridPos.y + j] = UID;
                    }
                }
            }
        }

        public virtual void removePlacedPuzzle(GameObject puzzlePrefab) // Helper function to remove the puzzle from the grid
        {
            // The state is reset and the timestamp cleared; _ObjectsOnGridArray still points at
            // the piece after it is destroyed.
            for (int i = 0; i < _ObjectsOnGridArray.GetLength(0); i++) // Loop through the grid object array
            {
                for (int j = 0; j < _ObjectsOnGridArray.GetLength(1); j++) // Loop through the grid object array
                {
                    if (_ObjectsOnGridArray[i, j] == puzzlePrefab) // Check if the object is the same as the puzzle prefab
                    {
                        // Reset the grid state to empty
                        SetTargetCell(i, j, GridState.Empty);
                        ObjectTimeStampOnGridArray[i, j] = null;
                    }
                }
            }

            // Destroy the puzzle object
            Object.Destroy(puzzlePrefab);
        }

        public virtual void
            removePlacedPuzzleByTime(
                string
                    placedTime) // Helper function to remove the puzzle from the grid by timestamp
        {
            // Locked cells are skipped, so a locked cell keeps its state even when its timestamp
            // matches. A null placedTime matches every cell without a UID. A cleared cell's
            // timestamp is dropped, so a later piece placed there without a UID is not cleared
            // by the old one.
            for (int i = 0; i < ObjectTimeStampOnGridArray.GetLength(0); i++)
            {
                for (int j = 0; j < ObjectTimeStampOnGridArray.GetLength(1); j++)
                {
                    if (ObjectTimeStampOnGridArray[i, j] == placedTime)
                        if (GridArray[i, j] != GridState.Locked)
                        {
                            SetTargetCell(i, j, GridState.Empty);
                            ObjectTimeStampOnGridArray[i, j] = null;
                        }
                }
            }
        }

        /// <summary>
        /// Must run before any SetTargetCell, because recoloring reads _placedObjectsArray.
        /// </summary>
        public virtual void PlaceBaseGridPrefab(Transform parent, GameObject prefab)
        {
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _cols; j++)
                {
                    _placedObjectsArray[i, j] =
                        Object.Instantiate(prefab, GridToWorldPosition(i, j, 0), Quaternion.identity);
                    _placedObjectsArray[i, j].transform.SetParent(parent);
                }
            }
        }

        /// <summary>
        /// Sets the color of the target cell GameObject based on its state.
        /// </summary>
        public virtual void SetTargetCellGameObjectColor(int x, int y)
        {
            if (!isGridValid(x, y)) return;
            // Needs a Renderer on the base tile prefab. The .material getter gives each tile its
            // own material instance.
            _placedObjectsArray[x, y].GetComponent<Renderer>().material.color = _gridStateToColorDict[GetTargetCellState(x, y)]; // Set the color based on the state
        }

        /// <summary>
        /// Sets the color of the target cell GameObject to the given color.
        /// </summary>
        public virtual void SetTargetCellGameObjectColor(int x, int y, Color color)
        {
            if (!isGridValid(x, y)) return;
            _placedObjectsArray[x, y].GetComponent<Renderer>().material.color = color;
        }

        /// <summary>
        /// Sets the debug text of the target cell.
        /// </summary>
        public void SetTargetCellDebugText(int x, int y, GridState gridType)
        {
            if (!isGridValid(x, y)) return; // Check if the coordinates are within bounds

            // Debug text exists only after DisplayTextGrid, so before that this does nothing.
            if (_debugTextArray[x, y] == null)
            {
                return;
            }

            _debugTextArray[x, y].text = ((int)gridType).ToString(); // Set the debug text of the target cell
        }

        /// <summary>
        /// Displays the debug text of the target cell.
        /// </summary>
        public void DisplayTextGrid(Transform parent)
        {
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _cols; j++)
                {
                    _debugTextArray[i, j] = UtilsClass.CreateWorldText(parent,
                        i + "," + j + "," + GetTargetCellState(i, j), GridToWorldPosition(i, j, 0), 10,
                        Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
                }
            }
        }
    }
}
