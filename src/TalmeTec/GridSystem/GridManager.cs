using System;
using System.Collections.Generic;
using TalmeTec.GridSystem.Enum;
using TalmeTec.GridSystem.Puzzle;
using TalmeTec.ObjectPoolUtils;
using TalmeTec.Points;
using TalmeTec.Save;
using TalmeTec.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace TalmeTec.GridSystem
{
    /// <summary>
    /// Owns the monster maker's grid: builds its tiles, opens the starter region for a new player
    /// or restores the saved cells and pieces, unlocks cells for points and saves the grid.
    /// Tile (row i, col j) sits at world (i, j) * cellSize, as GridBase.GridToWorldPosition gives.
    /// </summary>
    public class GridManager : MonoBehaviour
    {
        /// <summary>
        /// A locked cell the player clicked and what unlocking it costs.
        /// </summary>
        public struct TargetUnlockable
        {
            public int row;
            public int col;
            public int cost;

            public TargetUnlockable(int row, int col, int cost)
            {
                this.row = row;
                this.col = col;
                this.cost = cost;
            }
        }

        [Header("Grid Settings")]
        [SerializeField] private int _rows = 8;
        [SerializeField] private int _cols = 8;
        /** Tile prefab: an Image with a GridElementInteraction */
        [SerializeField] private GameObject _gridElementPrefab;

        [Header("Starter region for a new player")]
        [SerializeField] private int _starterRegionRows = 3;
        [SerializeField] private int _starterRegionCols = 3;
        [SerializeField] private int _starterRegionOffset = 2;

        [Header("References")]
        /** Gives the cost of the next unlock */
        [SerializeField] private ProgressivePointSystem _progressivePointSystem;
        /** The pool PuzzlePool fills; saved pieces are taken from it */
        [SerializeField] private ObjectPool _puzzleObjectPool;

        private GridSystemUI _gridSystemUI;

        private List<PuzzleBase> _currentPuzzleOnGrid = new List<PuzzleBase>();

        /** Raised, together with its UnityEvent, when cells changed state */
        public event Action onGridElementStateChangeEvent;
        public UnityEvent onGridElementStateChangeUnityEvent = new UnityEvent();

        /** Raised, together with its UnityEvent, when a locked unlockable cell is clicked */
        public event Action<TargetUnlockable> onGridElementInteractionEvent;
        public UnityEvent<TargetUnlockable> onGridElementInteractionUnityEvent = new UnityEvent<TargetUnlockable>();

        public GridSystemUI GridSystemUI
        {
            get => _gridSystemUI;
        }

        /** Pieces placed on this grid, saved with it */
        public List<PuzzleBase> CurrentPuzzleOnGrid
        {
            get => _currentPuzzleOnGrid;
            set => _currentPuzzleOnGrid = value;
        }

        /// <summary>
        /// Built in Start, once every Awake has run: GridMainController gives the cell size,
        /// SaveLoadManager the saved grid and PuzzlePool has filled the pool of pieces.
        /// </summary>
        private void Start()
        {
            _gridSystemUI = new GridSystemUI(_rows, _cols, GridMainController.Instance.GridCellSize, GridState.Locked);
            // Tiles first: setting a cell recolours its tile.
            _gridSystemUI.PlaceBaseGridPrefab(transform, _gridElementPrefab, this);

            List<GridData> savedGrids = SaveLoadManager.Instance.LoadGridData();
            if (savedGrids != null && savedGrids.Count > 0)
            {
                loadGridData(savedGrids[0]);
            }
            else
            {
                // New player: everything Locked except the starter region.
                _gridSystemUI.starterGridRegion(_starterRegionRows, _starterRegionCols, _starterRegionOffset);
            }
        }

        /// <summary>
        /// Restores the saved cell states and timestamps, then takes each saved piece from the pool
        /// and puts it back where it was, placed, with its direction. The cells are not placed
        /// again: their saved states already hold the pieces.
        /// </summary>
        private void loadGridData(GridData gridData)
        {
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _cols; j++)
                {
                    _gridSystemUI.SetTargetCell(i, j, gridData.gridState[i, j]);
                }
            }
            _gridSystemUI.ObjectTimeStampOnGridArray = gridData._ObjectTimeStampOnGridArray;

            foreach (PuzzleData puzzleData in gridData.PuzzleDataList)
            {
                string puzzleName = System.Enum.GetName(typeof(InventoryType), puzzleData.InventoryType);
                GameObject puzzleObject = _puzzleObjectPool.SpawnFromPoolDynamic(puzzleName, Vector3.zero,
                    GridMainController.GetPuzzleRotation(puzzleData.puzzleDirection));
                PuzzleBase puzzleBase = puzzleObject.GetComponent<PuzzleBase>();

                // Placed before its first Update, so it does not start dragging.
                puzzleBase.IsPlaced = true;
                puzzleBase.IsPlacedOnGrid = puzzleData.isPlacedOnGrid;
                puzzleBase.PuzzleDirection = puzzleData.puzzleDirection;
                puzzleBase.TimeStamp = puzzleData.TimeStamp;
                puzzleObject.GetComponent<RectTransform>().anchoredPosition =
                    UtilsClass.ConvertFloatArrayToVector2(puzzleData.worldposition);

                _currentPuzzleOnGrid.Add(puzzleBase);
            }
        }

        /** The GridSystemUI rule: a neighbour of the cell is Empty or Placed */
        public bool IsTargetCellUnlockable(int row, int col)
        {
            return _gridSystemUI.isTargetCellUnlockable(row, col);
        }

        /** State of the cell; Invalid off the grid */
        public GridState getTargetGridState(int row, int col)
        {
            return _gridSystemUI.GetTargetCellState(row, col);
        }

        /// <summary>
        /// A locked cell was clicked: raises the interaction events with the cost of the next
        /// unlock.
        /// </summary>
        public void OnGridElementInteractionStart(int row, int col)
        {
            TargetUnlockable targetUnlockable = new TargetUnlockable(row, col, _progressivePointSystem.GetProgressivePoints());
            onGridElementInteractionEvent?.Invoke(targetUnlockable);
            onGridElementInteractionUnityEvent.Invoke(targetUnlockable);
        }

        /// <summary>
        /// Spends the current unlock cost, opens the cell, moves the cost on to the next round and
        /// saves the grid. The caller raises the state-change events.
        /// </summary>
        public void unlockTargetGridElement(int row, int col)
        {
            int cost = _progressivePointSystem.GetProgressivePoints();
            PointSystem.Instance.AddPoint(-cost);
            _gridSystemUI.SetTargetCell(row, col, GridState.Empty);
            _progressivePointSystem.IncrementCounter();
            SaveGrid();
        }

        /** Tells every listener that cells changed state */
        public void OnGridElementStateChanged()
        {
            onGridElementStateChangeEvent?.Invoke();
            onGridElementStateChangeUnityEvent.Invoke();
        }

        /// <summary>
        /// The grid's size, cell states and timestamps, with an empty piece list that
        /// SaveLoadManager fills from CurrentPuzzleOnGrid.
        /// </summary>
        public GridData GetGridSaveData()
        {
            return new GridData(_gridSystemUI.rows, _gridSystemUI.cols, _gridSystemUI.GridArray,
                _gridSystemUI.ObjectTimeStampOnGridArray, new List<PuzzleData>());
        }

        /** Writes this grid and its pieces to the grid save file */
        public void SaveGrid()
        {
            SaveLoadManager.Instance.SaveGridData(new List<GridManager> { this });
        }
    }
}
