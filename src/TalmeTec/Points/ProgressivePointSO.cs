using UnityEngine;

namespace TalmeTec.Points
{
    /// <summary>
    /// Cost of each unlock round: a base amount plus a fixed increment per round, so round 0 costs
    /// basePoints and every later round costs more.
    /// </summary>
    public class ProgressivePointSO : ScriptableObject
    {
        [SerializeField] private int _basePoints = 10;
        [SerializeField] private int _pointsPerRound = 10;

        /// <summary>
        /// Example: base 10 and 10 per round give 10, 20, 30 for rounds 0, 1, 2.
        /// </summary>
        public int GetPointsForRound(int round)
        {
            return _basePoints + _pointsPerRound * round;
        }
    }
}
