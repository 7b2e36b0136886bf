/*
 * Holds the player's point total behind a scene-wide Instance. It loads the total from
 * SaveLoadManager in Start and saves it on each change when auto-save is on. Each change and each
 * load raises OnPointsChangedEvent with the new total. When no point file exists, the total falls
 * back to the starting points, the progressive round counter in PlayerPrefs is zeroed, and the
 * result is saved at once.
 */
using UnityEngine;

namespace TalmeTec.Points
{
    public class PointSystem : MonoBehaviour
    {

        [Header("Starting Points")]
        [SerializeField] int _startingPoints;

        [Header("Debug for point")]
        [SerializeField] int _currentPoints;

        [Header("Point Save Options")]
        [SerializeField] bool _isAutoSave = true;

        public static PointSystem Instance { get; private set; }

        public event System.Action<int> OnPointsChangedEvent;

        public void ActiveAutoSave(bool active){
            _isAutoSave = active;
        }

        private void Awake()
        {
            if(Instance == null){
                Instance = this;
            } else {
                Destroy(gameObject);
                return;
            }

        }

        void Start()
        {
            // For objects loaded with the scene, Start runs after every Awake and OnEnable, so
            // SaveLoadManager.Instance is set by then.
            LoadPointData();
        }

        public void LoadPointData()
        {
            var getPointResults = Save.SaveLoadManager.Instance.LoadPointData();

            if (getPointResults.success){
                _currentPoints = getPointResults.point;
            } else {
                ResetPoint();
                SavePointData();
            }
            onPointsChangedEventActive();
        }

        public void onPointsChangedEventActive()
        {
            OnPointsChangedEvent?.Invoke(_currentPoints);
        }

        public void ResetPoint()
        {
            _currentPoints = _startingPoints;
            // Writes the same PlayerPrefs key that ProgressivePointSystem reads in its Start,
            // which restarts its round count.
            PlayerPrefs.SetInt("ProgressiveRoundCounter", 0);
            PlayerPrefs.Save();
        }

        public void SavePointData()
        {
            Save.SaveLoadManager.Instance.SavePointData(_currentPoints);
        }

        public bool CheckIsSufficientPoint(int point)
        {
            // Equal is enough: 10 points against a cost of 10 returns true.
            if(_currentPoints < point)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Negative amounts are not rejected here.
        /// </summary>
        public void AddPoint(int point)
        {
            CheckIsSufficientPoint(point);
            _currentPoints += point;
            OnPointsChangedEvent?.Invoke(_currentPoints);
            if (_isAutoSave)
            {
                SavePointData();
            }
        }

        public void ModifyPoint(int point)
        {
            if(point < 0)
            {
                return;
            }
            // Replaces the total rather than adding to it. Negative totals are refused and raise
            // no event.
            _currentPoints = point;
            OnPointsChangedEvent?.Invoke(_currentPoints);
            if (_isAutoSave)
            {
                SavePointData();
            }
        }

    }
}
