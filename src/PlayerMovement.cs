using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// Small player controller: walks by the move input relative to its facing, turns about y
    /// with the look input and dashes on the dash input.
    /// </summary>
    public class PlayerMovement : MonoBehaviour
    {
        /** Walking speed in units per second */
        [SerializeField] private float moveSpeed = 5f;

        /** Degrees turned per unit of horizontal look input */
        [SerializeField] private float lookSensitivity = 0.1f;

        /** Dash time left, in seconds */
        private float dashTimer;

        private InputManager inputManager;

        private void Start()
        {
            inputManager = InputManager.Instance;
            inputManager.OnDashTriggered += onDashTriggered;
        }

        private void OnDestroy()
        {
            if (inputManager)
            {
                inputManager.OnDashTriggered -= onDashTriggered;
            }
        }

        private void Update()
        {
            // Nothing moves or turns while time is frozen (pause, tutorial).
            if (Time.deltaTime == 0f)
            {
                return;
            }

            // The part of this frame that falls inside a dash moves at the dash speed, so a dash
            // lasts exactly BASE_DASH_DURATION whatever the frame length.
            float dashTime = Mathf.Min(dashTimer, Time.deltaTime);
            dashTimer -= dashTime;
            float travelTime = Time.deltaTime + dashTime * (Constants.BASE_DASH_SPEED_MULTIPLIER - 1f);

            // x walks sideways and y forward, both relative to the player's facing.
            Vector2 move = inputManager.moveInput;
            transform.Translate(new Vector3(move.x, 0f, move.y) * moveSpeed * travelTime);

            // Mouse delta is already per frame, so the turn is not scaled by deltaTime.
            transform.Rotate(0f, inputManager.lookInput.x * lookSensitivity, 0f);
        }

        private void onDashTriggered()
        {
            dashTimer = Constants.BASE_DASH_DURATION;
        }
    }
}
