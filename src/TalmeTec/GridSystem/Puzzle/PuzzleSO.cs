using TalmeTec.GridSystem.Enum;
using UnityEngine;

namespace TalmeTec.GridSystem.Puzzle
{
    /// <summary>
    /// Data of one puzzle piece type: its inventory type, art, preview tile prefab and shape.
    /// A shape is indexed [i, j]; PuzzleBase lays cell (i, j) at (i, j) * cellSize from the piece's
    /// origin, so i runs along x and j along y, and grid cell (x + i, y + j) is the one it covers.
    /// </summary>
    public class PuzzleSO : ScriptableObject
    {
        public InventoryType inventoryType;
        public Sprite puzzleVisualImage;

        /** Preview tile prefab: an Image with a puzzleBackgroundController */
        public GameObject puzzlePreviewBackground;

        /** Shape as text, rows split by ';' and cells by ',', e.g. "1,0;1,1" */
        public string savedString;

        /** Size of the first index of the shape */
        public int rows;

        /** Size of the second index of the shape */
        public int cols;

        /// <summary>
        /// Returns a new array: the shape as it covers the grid when the piece is turned to the
        /// given direction, each direction after Up being one more quarter turn clockwise (the
        /// piece's rotation is -90 degrees about z per step). A cell at (i, j) from the origin
        /// moves to (j, -i) for Right, (-i, -j) for Down and (-j, i) for Left; the returned array
        /// starts at the lowest of those cells, which is getPuzzleRotationOffset from the origin.
        /// </summary>
        public int[,] PuzzleRotation(int[,] shape, PuzzleDirection direction)
        {
            int shapeRows = shape.GetLength(0);
            int shapeCols = shape.GetLength(1);
            bool isQuarterTurn = direction == PuzzleDirection.Right || direction == PuzzleDirection.Left;

            // A quarter turn swaps the two sizes, e.g. a 2x3 shape becomes 3x2.
            int[,] rotatedShape = isQuarterTurn ? new int[shapeCols, shapeRows] : new int[shapeRows, shapeCols];

            for (int a = 0; a < rotatedShape.GetLength(0); a++)
            {
                for (int b = 0; b < rotatedShape.GetLength(1); b++)
                {
                    switch (direction)
                    {
                        case PuzzleDirection.Right:
                            rotatedShape[a, b] = shape[shapeRows - 1 - b, a];
                            break;
                        case PuzzleDirection.Down:
                            rotatedShape[a, b] = shape[shapeRows - 1 - a, shapeCols - 1 - b];
                            break;
                        case PuzzleDirection.Left:
                            rotatedShape[a, b] = shape[b, shapeCols - 1 - a];
                            break;
                        default:
                            rotatedShape[a, b] = shape[a, b];
                            break;
                    }
                }
            }

            return rotatedShape;
        }

        /// <summary>
        /// Grid offset from the cell under the piece's origin to the cell of the rotated shape's
        /// [0, 0], matching PuzzleRotation. Example: a 2x2 shape turned Right gives (0, -1).
        /// </summary>
        public Vector2Int getPuzzleRotationOffset(PuzzleDirection direction)
        {
            switch (direction)
            {
                case PuzzleDirection.Right:
                    return new Vector2Int(0, -(rows - 1));
                case PuzzleDirection.Down:
                    return new Vector2Int(-(rows - 1), -(cols - 1));
                case PuzzleDirection.Left:
                    return new Vector2Int(-(cols - 1), 0);
                default:
                    return Vector2Int.zero;
            }
        }
    }
}
