/*
 * Plain serializable shapes for the grid save file. One GridMainSaveData holds a GridData per
 * grid. Each GridData holds its cell states, a string array of object time stamps, and a
 * PuzzleData for each puzzle. SaveLoadManager builds these and writes them with Json.NET.
 */
using TalmeTec.GridSystem.Enum;
using TalmeTec.GridSystem.Puzzle;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;

namespace TalmeTec.Save
{
    [Serializable]
    public class GridMainSaveData
    {
        public List<GridData> gridData { get; set; }

        public GridMainSaveData(List<GridData> gridData)
        {
            this.gridData = gridData;
        }

        /// <summary>
        /// The parameterless form starts with an empty list, so a new root never holds null.
        /// </summary>
        public GridMainSaveData()
        {
            gridData = new List<GridData>();
        }
    }

    [Serializable]
    public class PuzzleData
    {
        public string puzzleID;
        /// <summary>
        /// Json.NET writes multidimensional arrays as nested JSON arrays.
        /// </summary>
        public int[,] puzzleShape;
        public float[,] worldposition;
        public PuzzleDirection puzzleDirection;
        public bool isPlacedOnGrid;
        public string TimeStamp;
        public InventoryType InventoryType { get; set; }
        /// <summary>
        /// puzzleShape is in int array format
        /// </summary>
        public PuzzleData(int[,] puzzleShape, float[,] worldposition, PuzzleDirection puzzleDirection, bool isPlacedOnGrid, string TimeStamp , InventoryType inventoryType)
        {
            this.puzzleShape = puzzleShape;
            this.worldposition = worldposition;
            this.puzzleDirection = puzzleDirection;
            this.isPlacedOnGrid = isPlacedOnGrid;
            this.TimeStamp = TimeStamp;

            this.InventoryType = inventoryType;
        }
    }

    [Serializable]
    public class GridData
    {
        public int width;
        public int height;
        public GridState[,] gridState;
        public string[,] _ObjectTimeStampOnGridArray;
        public List<PuzzleData> PuzzleDataList { get; set; }

        public GridData(int width,
            int height,
            GridState[,] gridState,
            string[,] objectTimeStampOnGridArray,
            List<PuzzleData> puzzleDataList)
        {
            this.width = width;
            this.height = height;
            this.gridState = gridState;
            this._ObjectTimeStampOnGridArray = objectTimeStampOnGridArray;

            // Replacing a null list with an empty one lets SaveLoadManager.SaveGridData append
            // puzzles to PuzzleDataList without a null check.
            if(puzzleDataList == null)
            {
                puzzleDataList = new List<PuzzleData>();
            }
            PuzzleDataList = puzzleDataList;
        }

    }




}
