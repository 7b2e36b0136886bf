using System.Collections.Generic;
using TalmeTec.Points;
using UnityEngine;
using UnityEngine.UI;

namespace TalmeTec.GridSystem.MainGrid
{
    /// <summary>
    /// Drives the unlock popup: shows the cost, enables confirm only when points are enough, and
    /// unlocks on confirm.
    /// </summary>
    [RequireComponent(typeof(GridManager))]
    public class GridUIController : MonoBehaviour
    {
        [SerializeField] private GridManager _gridManager;
        /// <summary>
        /// An expression-bodied property, so it looks up the Counter under the popup on every
        /// access.
        /// </summary>
        private Counter _counter => _targetPopup.GetComponentInChildren<Counter>();
        [SerializeField] private GameObject _targetPopup;
        [SerializeField] private Button ComfirmButton;
        [SerializeField] private List<Button> CancelButton;
        [SerializeField] private GameObject ErrorMessage;

        /// <summary>
        /// The cell whose popup is open. It is overwritten on each ShowPopup, and Confirm uses the
        /// latest one.
        /// </summary>
        private GridManager.TargetUnlockable targetUnlockableFields;

        void Start()
        {
            CheckComponent(); // Check for missing components

            // Both the C# event and the UnityEvent are subscribed, so ShowPopup may run twice for
            // one click; it is idempotent.
            _gridManager.onGridElementInteractionEvent +=
                ShowPopup; // Subscribe to the grid element interaction event
            _gridManager.onGridElementInteractionUnityEvent
                .AddListener(ShowPopup); // Subscribe to the grid element interaction event

            for (int i = 0; i < CancelButton.Count; i++)
            {
                // A lambda per button; every cancel button just hides the popup without changing
                // the grid.
                CancelButton[i].onClick.AddListener(() =>
                {
                    UIAudioManager.Instance.playClickSFX();
                    _targetPopup.gameObject.SetActive(false);
                });
            }

            ComfirmButton.onClick.AddListener(() =>
            {
                UIAudioManager.Instance.playClickSFX();
                UnlockTargetGrid();
            });
        }

        /// <summary>
        /// Check if the user has enough points to unlock the grid element
        /// </summary>
        private void CheckBalance()
        {
            // Confirm is gated only here, when the popup opens; the balance is not checked again
            // at confirm time.
            if (PointSystem.Instance.CheckIsSufficientPoint(
                    targetUnlockableFields.cost)) // Check if the user has enough available point
            {
                ComfirmButton.interactable =
                    true; // If the user has enough points to unlock the grid element, enable the comfirm button
                ErrorMessage.SetActive(false); // Deactivate the error message
            }
            else
            {
                ComfirmButton.interactable =
                    false; // If the user does not have enough points to unlock the grid element, disable the comfirm button
                ErrorMessage.SetActive(
                    true); // If the user does not have enough points to unlock the grid element, activate the error message
            }
        }

        private void UnlockTargetGrid() // Unlock the grid element
        {
            // Cost handling, if any, lives in GridManager; this only passes the coordinates.
            _gridManager.unlockTargetGridElement(targetUnlockableFields.row, targetUnlockableFields.col);

            // Raised after the unlock so every cell re-reads its state, including neighbours that
            // may have become unlockable.
            _gridManager.OnGridElementStateChanged(); // Call the event to update the grid element state

            this._targetPopup.gameObject.SetActive(false); // Deactivate the popup if the user has enough points
        }

        private void CheckComponent()
        {
        }

        private void ShowPopup(GridManager.TargetUnlockable
            targetUnlockable) // Show the popup when the grid element is clicked
        {
            targetUnlockableFields = targetUnlockable;

            _targetPopup.SetActive(true); // Activate the popup
            // Must come after the fields are set, because CheckBalance reads
            // targetUnlockableFields.cost.
            CheckBalance();
            _counter.setCounter(targetUnlockable.cost);
        }
    }
}
