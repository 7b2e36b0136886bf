/*
 * Wraps two generated input action sets, player controls and UI, behind one instance and turns
 * them into events and polled values for the rest of the game. Presses of dash, escape and the
 * four attacks are polled each Update through InputAction.triggered and raised as events. Movement
 * and look values, and the per-attack start and end events, come from performed and canceled
 * callbacks instead. Those callbacks are added on enable and removed on disable through a recorded
 * list, so the lambdas can be detached again. GameManager subscribes to OnEscTriggered to toggle
 * pause.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    // Cached Components
    private PlayerInputActions playerInputActions;

    // Input Actions
    private InputAction movementAction;
    private InputAction dashAction;
    private InputAction lookAction;

    private InputAction attack1Action;
    private InputAction attack2Action;
    private InputAction attack3Action;
    private InputAction attack4Action;

    // UI Input Actions

    private UIInputActions uiInputActions;

    private InputAction escAction;

    /** Handlers added by registerInputActions, removed by unregisterInputActions */
    private readonly List<(InputAction action, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)> registeredHandlers = new();

    // Input Events
    public Action OnDashTriggered;

    public enum AttackInput
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// Each array has one slot per AttackInput value, four in all, indexed by casting the enum,
    /// e.g. AttackInput.Three reads slot 2. Triggered fires in the frame of the press, Started on
    /// performed and Ended on canceled.
    /// </summary>
    public Action[] OnAttackTriggered = new Action[Enum.GetValues(typeof(AttackInput)).Length];
    public Action[] OnAttackStarted = new Action[Enum.GetValues(typeof(AttackInput)).Length];
    public Action[] OnAttackEnded = new Action[Enum.GetValues(typeof(AttackInput)).Length];

    public Action OnEscTriggered;

    // Input States
    public Vector2 moveInput { get; private set; }
    public Vector2 lookInput { get; private set; }

    public Vector2 pointInput { get; private set; }

    /// <summary>
    /// The action wrappers are created here because Awake runs before OnEnable, which enables and
    /// subscribes to these cached actions.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }

        playerInputActions = new PlayerInputActions();

        movementAction = playerInputActions.Player.Movement;
        dashAction = playerInputActions.Player.Dash;
        lookAction = playerInputActions.Player.Look;

        attack1Action = playerInputActions.Player.Attack1;
        attack2Action = playerInputActions.Player.Attack2;
        attack3Action = playerInputActions.Player.Attack3;
        attack4Action = playerInputActions.Player.Attack4;

        uiInputActions = new UIInputActions();
        escAction = uiInputActions.UI.ESC;
    }

    private void OnEnable()
    {
        playerInputActions.Player.Enable();
        movementAction.Enable();
        dashAction.Enable();
        lookAction.Enable();
        attack1Action.Enable();
        attack2Action.Enable();
        attack3Action.Enable();
        attack4Action.Enable();
        uiInputActions.UI.Enable();
        escAction.Enable();

        // The handlers are removed again in OnDisable, so each enable holds one set.
        registerInputActions();
    }

    private void OnDisable()
    {
        unregisterInputActions();

        escAction.Disable();
        uiInputActions.UI.Disable();

        movementAction.Disable();
        dashAction.Disable();
        lookAction.Disable();
        attack1Action.Disable();
        attack2Action.Disable();
        attack3Action.Disable();
        attack4Action.Disable();
        playerInputActions.Player.Disable();
    }

    /// <summary>
    /// triggered is true only in the frame the action was performed, so each press raises its event
    /// once.
    /// </summary>
    private void Update()
    {
        if (dashAction.triggered)
        {
            OnDashTriggered?.Invoke();
        }

        if (escAction.triggered)
        {
            OnEscTriggered?.Invoke();
        }

        #region attack input update

        if (attack1Action.triggered)
        {
            OnAttackTriggered[(int)AttackInput.One]?.Invoke();
        }

        if (attack2Action.triggered)
        {
            OnAttackTriggered[(int)AttackInput.Two]?.Invoke();
        }

        if (attack3Action.triggered)
        {
            OnAttackTriggered[(int)AttackInput.Three]?.Invoke();
        }

        if (attack4Action.triggered)
        {
            OnAttackTriggered[(int)AttackInput.Four]?.Invoke();
        }

        #endregion
    }

    private void registerInputActions()
    {
        // Canceled zeros the value, so releasing the stick or keys reads as no movement rather
        // than the last direction.
        register(movementAction, context => moveInput = context.ReadValue<Vector2>(),
            context => moveInput = Vector2.zero);

        register(lookAction, context => lookInput = context.ReadValue<Vector2>(), context => lookInput = Vector2.zero);

        // Attack start and end follow performed and canceled, giving hold events alongside the
        // single press event raised in Update.
        register(attack1Action, context => OnAttackStarted[(int)AttackInput.One]?.Invoke(), context => OnAttackEnded[(int)AttackInput.One]?.Invoke());
        register(attack2Action, context => OnAttackStarted[(int)AttackInput.Two]?.Invoke(), context => OnAttackEnded[(int)AttackInput.Two]?.Invoke());
        register(attack3Action, context => OnAttackStarted[(int)AttackInput.Three]?.Invoke(), context => OnAttackEnded[(int)AttackInput.Three]?.Invoke());
        register(attack4Action, context => OnAttackStarted[(int)AttackInput.Four]?.Invoke(), context => OnAttackEnded[(int)AttackInput.Four]?.Invoke());
    }

    /** Adds the handlers to the action and keeps them so unregisterInputActions can remove them */
    private void register(InputAction action, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)
    {
        action.performed += performed;
        action.canceled += canceled;
        // Recording the pair lets unregisterInputActions subtract exactly these delegates.
        registeredHandlers.Add((action, performed, canceled));
    }

    private void unregisterInputActions()
    {
        foreach (var (action, performed, canceled) in registeredHandlers)
        {
            action.performed -= performed;
            action.canceled -= canceled;
        }
        // Clearing the record lets the next OnEnable start a fresh set.
        registeredHandlers.Clear();
    }
}
