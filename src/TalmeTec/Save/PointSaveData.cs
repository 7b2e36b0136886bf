/*
 * Holds one point total as the JSON body of the point save file.
 */
using System;
using UnityEngine;

namespace TalmeTec.Save
{
    [Serializable]
    public class PointSaveData
    {
        public int point;

        public PointSaveData(int point)
        {
            this.point = point;
        }
    }
}
