/*
 * Reads and writes three JSON files, for grids, inventory and points, under
 * Application.persistentDataPath using Json.NET, and overwrites each file whole on save. OnEnable
 * sets a scene-wide Instance together with the folder path, so every call needs that OnEnable to
 * have run first. Each load checks for its file and reports a missing one as null or a false flag.
 * The inventory and point systems use that result to choose their starting values, and
 * DeleteSaveFile removes all three files.
 */
using TalmeTec.GridSystem;
using Newtonsoft.Json;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
namespace TalmeTec.Save
{
    public class SaveLoadManager : MonoBehaviour
    {
        private bool deleteSaveFileOnLoad = false;
        private string _saveFilePath;
        public string SaveFilePath { get => _saveFilePath; set => _saveFilePath = value; }

        public static SaveLoadManager Instance;

        public enum SaveType
        {
            Grid,
            Inventory,
            Point,
        }

        /// <summary>
        /// Each SaveType maps to one file name under the save folder. DeleteSaveFile walks these
        /// keys, so any new entry added here is deleted with the rest.
        /// </summary>
        public Dictionary<SaveType, string> saveFileNames = new()
        {
            { SaveType.Grid, "grid.json" },
            { SaveType.Inventory, "inventory.json" },
            { SaveType.Point, "point.json" }
        };

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            // Ends with a slash so file names can be appended directly.
            _saveFilePath = Application.persistentDataPath + "/";

            if (deleteSaveFileOnLoad)
            {
                DeleteSaveFile();
            }
        }

        public void SavePointData(int point)
        {

            var pointSaveData = new PointSaveData(point);
            string json = JsonConvert.SerializeObject(pointSaveData, Formatting.Indented);
            // File.WriteAllText replaces any earlier file at that path.
            File.WriteAllText(_saveFilePath + saveFileNames[SaveType.Point], json);
            Debug.Log("Point Saved: " + _saveFilePath + saveFileNames[SaveType.Point]);

        }

        public (int point, bool success) LoadPointData()
        {
            if (File.Exists(_saveFilePath + saveFileNames[SaveType.Point]))
            {
                string json = File.ReadAllText(_saveFilePath + saveFileNames[SaveType.Point]);
                PointSaveData pointSaveData = JsonConvert.DeserializeObject<PointSaveData>(json);

                Debug.Log("Point Loaded: " + _saveFilePath + saveFileNames[SaveType.Point]);
                // The success flag separates a saved 0 from a missing file, which also returns 0.
                return (pointSaveData.point, true);
            }
            else
            {
                Debug.Log("Point Not Found: " + _saveFilePath + saveFileNames[SaveType.Point]);
                return (0, false);
            }

        }


        public void SaveInventoryData(Dictionary<InventoryType , int> inventoryItems)
        {
            var inventorySaveData = new InventorySaveData(inventoryItems);
            string json = JsonConvert.SerializeObject(inventorySaveData, Formatting.Indented);
            File.WriteAllText(_saveFilePath + saveFileNames[SaveType.Inventory], json);
            Debug.Log("Inventory Saved: " + _saveFilePath + saveFileNames[SaveType.Inventory]);
        }

        public Dictionary<InventoryType , int> LoadInventoryData()
        {
            if(File.Exists(_saveFilePath + saveFileNames[SaveType.Inventory]))
            {
                string json = File.ReadAllText(_saveFilePath + saveFileNames[SaveType.Inventory]);
                InventorySaveData inventorySaveData = JsonConvert.DeserializeObject<InventorySaveData>(json);
                // A null return means no file, which lets InventorySystem fall back to its
                // starting counts.
                return inventorySaveData.inventoryItems;
            }
            else
            {
                return null;
            }
        }

        public void SaveGridData(List<GridManager> gridManagers)
        {
            List<GridData> gridDatas = new List<GridData>();

            foreach (var gridManager in gridManagers)
            {
                // GridData's constructor guarantees a non-null PuzzleDataList, so each puzzle on
                // the grid can be appended. Grids keep the order of the input list.
                GridData newGridData = gridManager.GetGridSaveData();
                foreach(var puzzle in gridManager.CurrentPuzzleOnGrid)
                {
                    newGridData.PuzzleDataList.Add(puzzle.GetPuzzleSaveData());
                }
                gridDatas.Add(newGridData);
            }

            string json = JsonConvert.SerializeObject(new GridMainSaveData(gridDatas), Formatting.Indented);
            File.WriteAllText(_saveFilePath + saveFileNames[SaveType.Grid], json);
            Debug.Log("Grid Saved: " + _saveFilePath + saveFileNames[SaveType.Grid]);
        }

        public List<GridData> LoadGridData()
        {
            if (File.Exists(_saveFilePath + saveFileNames[SaveType.Grid]))
            {
                string json = File.ReadAllText(_saveFilePath + saveFileNames[SaveType.Grid]);
                GridMainSaveData gridDataArray = JsonConvert.DeserializeObject<GridMainSaveData>(json);
                // Returns the grids in the order they were saved, or null when no grid file
                // exists.
                return gridDataArray.gridData;
            }
            else
            {
                return null;
            }
        }

        public void DeleteSaveFile()
        {
            foreach (var saveFileType in saveFileNames.Keys) {
                string filePath = _saveFilePath + saveFileNames[saveFileType];
                // A missing file only logs a warning, and the loop moves on to the next file.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    Debug.Log("Deleted save file: " + filePath);
                }
                else
                {
                    Debug.LogWarning("Save file not found: " + filePath);
                }
            }
        }
    }
}
