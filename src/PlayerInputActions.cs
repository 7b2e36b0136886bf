using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions, written plainly in place of the class Unity generates from the
/// player input asset: one Player map with movement, dash, look and four attacks.
/// </summary>
public class PlayerInputActions
{
    public PlayerActions Player { get; }

    public PlayerInputActions()
    {
        Player = new PlayerActions();
    }

    /// <summary>
    /// The Player action map and its actions.
    /// </summary>
    public class PlayerActions
    {
        private readonly InputActionMap map;

        /** WASD as a 2D vector: x sideways, y forward */
        public InputAction Movement { get; }
        public InputAction Dash { get; }
        /** Mouse movement since the last frame */
        public InputAction Look { get; }
        public InputAction Attack1 { get; }
        public InputAction Attack2 { get; }
        public InputAction Attack3 { get; }
        public InputAction Attack4 { get; }

        public PlayerActions()
        {
            map = new InputActionMap("Player");

            Movement = map.AddAction("Movement", InputActionType.Value);
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");

            Dash = map.AddAction("Dash", InputActionType.Button, "<Keyboard>/space");
            Look = map.AddAction("Look", InputActionType.Value, "<Mouse>/delta");

            Attack1 = map.AddAction("Attack1", InputActionType.Button, "<Mouse>/leftButton");
            Attack2 = map.AddAction("Attack2", InputActionType.Button, "<Mouse>/rightButton");
            Attack3 = map.AddAction("Attack3", InputActionType.Button, "<Keyboard>/q");
            Attack4 = map.AddAction("Attack4", InputActionType.Button, "<Keyboard>/e");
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
