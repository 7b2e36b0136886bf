/*
 * Starts dragging a puzzle when its background is pressed.
 */
using TalmeTec.GridSystem.Puzzle;
using UnityEngine;
using UnityEngine.EventSystems;

public class puzzleBackgroundController : MonoBehaviour, IPointerDownHandler
{
    private PuzzleBase _puzzleBase;
    [SerializeField] private LayerMask clickableLayerMask;
    public PuzzleBase PuzzleBase { set => _puzzleBase = value; get => _puzzleBase; }
    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject clickedGameObject = eventData.pointerCurrentRaycast.gameObject;
        // Drags only when a puzzle is assigned, the press hit an object, and that object's layer
        // is outside clickableLayerMask. For example, layer 5 tests bit 32, and a mask containing
        // that bit blocks the drag.
        if (_puzzleBase && clickedGameObject != null && (clickableLayerMask.value & (1 << clickedGameObject.layer)) == 0)
        {
            _puzzleBase.startDragging();
        }
    }
}
