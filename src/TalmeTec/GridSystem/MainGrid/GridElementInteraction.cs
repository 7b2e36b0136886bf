using TalmeTec.GridSystem.Enum;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalmeTec.GridSystem.MainGrid
{
    /// <summary>
    /// Grid cell UI. Shows focus and lock overlays from the manager's state and sends clicks on
    /// locked, unlockable cells to the manager.
    /// </summary>
    public class GridElementInteraction : MonoBehaviour, IPointerDownHandler
    {
        private GridManager _gridManager;
        /// <summary>
        /// Not read here; the shown state always comes from GridManager through checkGridState.
        /// </summary>
        private GridState _currentGridState; // Store the available state of the grid (Locked or Empty)

        [SerializeField] private GameObject _targetFocusImage;
        [SerializeField] private GameObject _targetLockImage;
        private int row; // Row of the grid element (default 0x0 coordinate is at the top left corner)
        private int col; // Col of the grid element

        private Image _lockedImage;

        public GridManager GridManager
        {
            get => _gridManager;
            set => _gridManager = value;
        }

        public GridState CurrentGridState
        {
            get => _currentGridState;
            set => _currentGridState = value;
        }

        public int Row
        {
            get => row;
            set => row = value;
        }

        public int Col
        {
            get => col;
            set => col = value;
        }

        private void Start()
        {
            CheckComponent(); // Check for missing components
            activeFocusImage(false); // Initially deactivate the focus image
            activeLockImage(false); // Initially deactivate the lock image

            // Subscribes to both the C# event and the UnityEvent; if the manager raises both, this
            // handler runs twice per change. Nothing unsubscribes, so a destroyed cell would still
            // receive the event.
            _gridManager.onGridElementStateChangeEvent +=
                OnGridElementInteractionEvent; // Subscribe to the grid element state change event
            _gridManager.onGridElementStateChangeUnityEvent
                .AddListener(OnGridElementInteractionEvent); // Subscribe to the grid element state change event

            // Runs once at start so the overlays match the state before any event fires.
            OnGridElementInteractionEvent(); // Call the event handler to update the grid element state
        }

        private void OnGridElementInteractionEvent() // When the grid element state changes (event handler)
        {
            _lockedImage = _targetLockImage.GetComponent<Image>(); // Get the lock image component
            GridState newGridState = checkGridState(); // Get the new grid state


            switch (newGridState) // Check the state of the grid element after state change 
            {
                case GridState.Invalid:
                    break;
                case GridState.Locked: // If the grid element is locked
                    activeFocusImage(false); // Deactivate the focus image
                    activeLockImage(true); // Activate the lock image

                    // The red tint is set only when unlockable. It is not reset here, but the
                    // default branch clears it when the state changes.
                    if (GridManager.IsTargetCellUnlockable(row, col))
                    {
                        _lockedImage.color = Color.red;
                    }

                    break;
                default:
                    activeFocusImage(checkGridState() == GridState.Placed); // Switch the image based on the state
                    activeLockImage(false);
                    _lockedImage.color = Color.clear;
                    break;
            }
        }

        private void CheckComponent() // Check for missing components
        {
        }

        public GridState checkGridState() // Get the current state of the grid element
        {
            return GridManager.getTargetGridState(row, col);
        }

        public void activeFocusImage(bool active) // Activate or Deactivate the focus image
        {
            _targetFocusImage.gameObject.SetActive(active);
        }

        public void activeLockImage(bool active) // Activate or Deactivate the lock image
        {
            _targetLockImage.gameObject.SetActive(active);
        }

        public void OnPointerDown(PointerEventData eventData) // When the grid element is clicked
        {
            // Checked before the locked test, so clicks on cells that are not unlockable always
            // log and stop.
            if (!GridManager.IsTargetCellUnlockable(row, col))
            {
                Debug.Log("Target Cell can;t be unlocked");
                return;
            }

            if (checkGridState() == GridState.Locked) // If the grid element is locked
                GridManager.OnGridElementInteractionStart(row, col);
        }
    }
}
