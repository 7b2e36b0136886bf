/*
 * Packs a small integer grid into one int as base-13 digits and unpacks it again. It also parses
 * delimited text into a typed 2D array.
 */
using System;
using UnityEngine;
namespace TalmeTec.Utils
{
    public class UtilsArray
    {
        private const int prime = 13;

        /// <summary>
        /// convert array with multiplication of prime numbers
        /// </summary>
        public static int ConvertToHashArray2D(int[,] puzzleShape)
        {
            int hash = 0;
            int rows = puzzleShape.GetLength(0);
            int cols = puzzleShape.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Cell [i,j] is digit i*cols+j, so [[1,2],[0,3]] gives 1 + 2*13 + 0*169 +
                    // 3*2197 = 6618. The round trip holds only while every cell is 0..12 and the
                    // total fits an int. Any 8 cells fit, since 13^8 - 1 = 815730720.
                    hash += puzzleShape[i, j] * (int)Math.Pow(prime, i * cols + j);
                }
            }

            return hash;
        }

        /// <summary>
        /// convert array back from hash with base 13
        /// </summary>
        public static int[,] ConvertBackFromHashArray2D(int hash, int rows, int cols)
        {
            int[,] puzzleShape = new int[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    int position = i * cols + j;
                    // Integer division by 13^position, then the remainder by 13, reads one digit:
                    // for position 1, 6618 / 13 = 509 and 509 % 13 = 2.
                    int value = (hash / (int)Math.Pow(prime, position)) % prime;
                    puzzleShape[i, j] = value;
                }
            }
            return puzzleShape;
        }

        #region StringToArray
        public static T[,] StringTo2DArray<T>(string fromString, int row , int col) where T : IConvertible
        {
            T[,] arrayTargetType = new T[row, col];
            // Rows are split on ';' and cells on ','. Row and col come from the caller, and text
            // with fewer parts than that throws IndexOutOfRangeException.
            string[] _rows = fromString.Split(';');

            for (int i = 0; i < row; i++)
            {
                string[] _columns = _rows[i].Split(',');

                for (int j = 0; j < col; j++)
                {
                    T result;
                    if (ConvertStringToType<T>(_columns[j], out result))
                    {
                        arrayTargetType[i, j] = result;
                    }
                    else
                    {
                        // Cells that fail to convert become default(T), so "1,2;3,x" read as int
                        // gives [[1,2],[3,0]].
                        arrayTargetType[i, j] = default(T);
                    }
                }
            }

            return arrayTargetType;
        }

        static bool ConvertStringToType<T>(string value, out T result) where T : IConvertible
        {
            try
            {
                result = (T)Convert.ChangeType(value, typeof(T));
                return true;
            }
            catch
            {
                result = default(T);
                return false;
            }
        }
        #endregion





    }
}
