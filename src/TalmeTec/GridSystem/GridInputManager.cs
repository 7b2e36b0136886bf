using UnityEngine;
using UnityEngine.InputSystem;

namespace TalmeTec.GridSystem
{
    /// <summary>
    /// Singleton mouse input of the monster maker: pointer position, left and right buttons and the
    /// scroll wheel, read from InputActions enabled while this component is enabled.
    /// </summary>
    public class GridInputManager : MonoBehaviour
    {
        public static GridInputManager Instance { get; private set; }

        private InputAction _mousePositionAction;
        private InputAction _leftButtonAction;
        private InputAction _rightButtonAction;
        private InputAction _mouseScrollAction;

        /** Pointer position in screen pixels */
        public Vector2 mousePosition => _mousePositionAction.ReadValue<Vector2>();

        /** True while the left button is held */
        public bool isLeftButtonPressed => _leftButtonAction.IsPressed();

        /** True while the right button is held */
        public bool isRightButtonPressed => _rightButtonAction.IsPressed();

        /** True only in the frame the right button went down */
        public bool isRightButtonPressedThisFrame => _rightButtonAction.triggered;

        /** Scroll wheel this frame; one notch is 120 on y */
        public Vector2 mouseScrollVector => _mouseScrollAction.ReadValue<Vector2>();

        private void Awake()
        {
            // Created before the singleton check, so OnEnable and OnDisable of a duplicate that is
            // about to be destroyed still find them.
            _mousePositionAction = new InputAction("MousePosition", InputActionType.Value, "<Mouse>/position");
            _leftButtonAction = new InputAction("LeftButton", InputActionType.Button, "<Mouse>/leftButton");
            _rightButtonAction = new InputAction("RightButton", InputActionType.Button, "<Mouse>/rightButton");
            _mouseScrollAction = new InputAction("MouseScroll", InputActionType.Value, "<Mouse>/scroll");

            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnEnable()
        {
            _mousePositionAction.Enable();
            _leftButtonAction.Enable();
            _rightButtonAction.Enable();
            _mouseScrollAction.Enable();
        }

        private void OnDisable()
        {
            _mousePositionAction.Disable();
            _leftButtonAction.Disable();
            _rightButtonAction.Disable();
            _mouseScrollAction.Disable();
        }
    }
}
