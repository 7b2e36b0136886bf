using UnityEngine.InputSystem;

/// <summary>
/// The UI input actions, written plainly in place of the class Unity generates from the UI input
/// asset: one UI map with the escape key.
/// </summary>
public class UIInputActions
{
    public UIActions UI { get; }

    public UIInputActions()
    {
        UI = new UIActions();
    }

    /// <summary>
    /// The UI action map and its actions.
    /// </summary>
    public class UIActions
    {
        private readonly InputActionMap map;

        /** Pause and resume */
        public InputAction ESC { get; }

        public UIActions()
        {
            map = new InputActionMap("UI");
            ESC = map.AddAction("ESC", InputActionType.Button, "<Keyboard>/escape");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
