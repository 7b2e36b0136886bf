/*
 * Tracks a round counter saved in PlayerPrefs and turns it into a point value through
 * progressivePointSO. The counter is read once in Start, and IncrementCounter and ResetCounter
 * write it back immediately.
 */
using UnityEngine;

namespace TalmeTec.Points
{
    public class ProgressivePointSystem : MonoBehaviour
    {
        public ProgressivePointSO progressivePointSO;
        [Header("Progressive Point Setting")]
        private string _savingKey = "ProgressiveRoundCounter";
        private int _currentCounter = 0;

        private void Start()
        {
            _currentCounter = PlayerPrefs.GetInt(_savingKey, 0);
        }

        public int GetProgressivePoints()
        {
            int totalPoints = progressivePointSO.GetPointsForRound(_currentCounter);
            Debug.Log("totalPoints: " + totalPoints);
            return totalPoints;          
        }

        public int IncrementCounter()
        {
            _currentCounter ++;
            PlayerPrefs.SetInt(_savingKey, _currentCounter);
            PlayerPrefs.Save();
            // Returns the points for the new round: a counter of 2 becomes 3, and the value for
            // round 3 is returned.
            return GetProgressivePoints();
        }

        public void ResetCounter()
        {
            _currentCounter = 0;
            PlayerPrefs.SetInt(_savingKey, _currentCounter);
            PlayerPrefs.Save();
        }
    }
}
