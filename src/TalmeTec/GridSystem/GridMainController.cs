using TalmeTec.GridSystem.Enum;
using TalmeTec.GridSystem.Puzzle;
using TalmeTec.Inventory;
using TalmeTec.ObjectPoolUtils;
using UnityEngine;

namespace TalmeTec.GridSystem
{
    /// <summary>
    /// Singleton that drags puzzle pieces over the grid. The UI is a screen-space overlay, so a
    /// piece's world position is the mouse's screen position, and grid cell (i, j) is the one whose
    /// tile sits at world (i, j) * cellSize. A piece's shape cell (i, j) lies at (i, j) * cellSize
    /// from its origin, turned with the piece.
    /// </summary>
    public class GridMainController : MonoBehaviour
    {
        public static GridMainController Instance { get; private set; }

        /** Size of a grid cell and of a piece cell, in pixels */
        [SerializeField] private int _gridCellSize = 100;

        /** The grid pieces are placed on */
        [SerializeField] private GridManager _gridManager;

        /** The pool PuzzlePool fills; dropped pieces go back to it */
        [SerializeField] private ObjectPool _puzzleObjectPool;

        /** The piece following the mouse; null when none */
        private PuzzleBase _draggedPuzzle;

        /** Last timestamp handed out, so two placements never share one */
        private long _lastTimeStamp;

        public int GridCellSize
        {
            get => _gridCellSize;
        }

        public bool IsLeftButtonPressed
        {
            get => GridInputManager.Instance.isLeftButtonPressed;
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Moves the dragged piece with the mouse, turns it a quarter turn on each right-button
        /// press, and previews green where it can be placed, red elsewhere.
        /// </summary>
        private void Update()
        {
            if (_draggedPuzzle == null) return;

            followMouse(_draggedPuzzle);

            if (GridInputManager.Instance.isRightButtonPressedThisFrame)
            {
                _draggedPuzzle.PuzzleDirection = (PuzzleDirection)(((int)_draggedPuzzle.PuzzleDirection + 1) % 4);
                _draggedPuzzle.transform.rotation = GetPuzzleRotation(_draggedPuzzle.PuzzleDirection);
            }

            int[,] rotatedShape = _draggedPuzzle.getRotatePuzzleShape(_draggedPuzzle.PuzzleDirection);
            Vector2Int gridPos = getOriginCell(_draggedPuzzle) + _draggedPuzzle.GetRotationOffset(_draggedPuzzle.PuzzleDirection);

            _draggedPuzzle.StartPreview(_gridManager.GridSystemUI.isPuzzlePlaceable(rotatedShape, gridPos)
                ? Color.green
                : Color.red);
        }

        /// <summary>
        /// Picks up a piece. A piece lifted off the grid frees its cells and goes back to the
        /// inventory count, and the grid is saved.
        /// </summary>
        public void StartDrag(PuzzleBase puzzle)
        {
            _draggedPuzzle = puzzle;
            puzzle.transform.rotation = GetPuzzleRotation(puzzle.PuzzleDirection);

            if (!puzzle.IsPlacedOnGrid) return;

            _gridManager.GridSystemUI.removePlacedPuzzleByTime(puzzle.TimeStamp);
            _gridManager.CurrentPuzzleOnGrid.Remove(puzzle);
            puzzle.IsPlacedOnGrid = false;
            InventorySystem.Instance.AddOneToInventory(puzzle.InventoryType);
            _gridManager.OnGridElementStateChanged();
            _gridManager.SaveGrid();
        }

        /// <summary>
        /// Drops the dragged piece. Over free cells it is placed: its cells turn Placed under a new
        /// timestamp, it snaps onto them, one is taken from the inventory and the grid is saved.
        /// Anywhere else it goes back to the pool, facing Up again.
        /// </summary>
        public void StopDrag()
        {
            if (_draggedPuzzle == null) return;

            PuzzleBase puzzle = _draggedPuzzle;
            _draggedPuzzle = null;
            puzzle.StopPreview();

            // The mouse may have moved since the last Update.
            followMouse(puzzle);

            int[,] rotatedShape = puzzle.getRotatePuzzleShape(puzzle.PuzzleDirection);
            Vector2Int originCell = getOriginCell(puzzle);
            Vector2Int offset = puzzle.GetRotationOffset(puzzle.PuzzleDirection);
            Vector2Int gridPos = originCell + offset;
            GridSystemUI grid = _gridManager.GridSystemUI;

            if (grid.isPuzzlePlaceable(rotatedShape, gridPos))
            {
                string timeStamp = createTimeStamp();
                grid.setPlacedPuzzle(rotatedShape, gridPos, puzzle.gameObject, puzzle.transform.rotation, offset, timeStamp);

                puzzle.IsPlaced = true;
                puzzle.IsPlacedOnGrid = true;
                puzzle.TimeStamp = timeStamp;
                // Snap the origin onto its cell, so every tile lies on the cell it took.
                puzzle.transform.position = grid.GridToWorldPosition(originCell.x, originCell.y);

                _gridManager.CurrentPuzzleOnGrid.Add(puzzle);
                InventorySystem.Instance.RemoveOneFromInventory(puzzle.InventoryType);
                _gridManager.OnGridElementStateChanged();
                _gridManager.SaveGrid();
            }
            else
            {
                // The pool spawns it unturned next time, so its direction starts over too.
                puzzle.PuzzleDirection = PuzzleDirection.Up;
                string puzzleName = System.Enum.GetName(typeof(InventoryType), puzzle.InventoryType);
                _puzzleObjectPool.ReturnToPool(puzzleName, puzzle.gameObject);
            }
        }

        /// <summary>
        /// Rotation of a piece facing the direction: a quarter turn clockwise per step after Up,
        /// as PuzzleSO.PuzzleRotation expects.
        /// </summary>
        public static Quaternion GetPuzzleRotation(PuzzleDirection direction)
        {
            return Quaternion.Euler(0f, 0f, -90f * (int)direction);
        }

        /** Puts the piece's origin at the mouse */
        private void followMouse(PuzzleBase puzzle)
        {
            Vector2 mousePosition = GridInputManager.Instance.mousePosition;
            puzzle.transform.position = new Vector3(mousePosition.x, mousePosition.y, puzzle.transform.position.z);
        }

        /** The grid cell under the piece's origin (nearest cell, may be off the grid) */
        private Vector2Int getOriginCell(PuzzleBase puzzle)
        {
            return _gridManager.GridSystemUI.WorldToGridPosition(puzzle.transform.position);
        }

        /** A new placement UID from the current time in ticks */
        private string createTimeStamp()
        {
            long timeStamp = System.DateTime.Now.Ticks;
            if (timeStamp <= _lastTimeStamp)
            {
                timeStamp = _lastTimeStamp + 1;
            }
            _lastTimeStamp = timeStamp;
            return timeStamp.ToString();
        }
    }
}
