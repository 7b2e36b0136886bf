using System;
using System.Collections.Generic;
using TalmeTec.GridSystem.Enum;
using TalmeTec.Save;
using TalmeTec.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PuzzleDirection = TalmeTec.GridSystem.Enum.PuzzleDirection;

namespace TalmeTec.GridSystem.Puzzle
{
    /// <summary>
    /// A draggable UI puzzle piece. It builds its shape and preview tiles from its PuzzleSO,
    /// flashes the preview while over the grid, and can save its state.
    /// </summary>
    public class PuzzleBase : MonoBehaviour
    {
        [SerializeField] private PuzzleSO _puzzleSO;
        private int[,] _puzzleShape;
        private Sprite _puzzleVisualImage;
        private Image _puzzleImage; // Actual image of the puzzle piece

        private List<Image> _previewBackgroundList = new(); // List of Image components for preview display
        private List<GameObject> _previewObjectBackgroundList = new();
        private GameObject _previewBackground;

        [Header("Preview Flash Control")] [SerializeField]
        private float _previewFlashDuration = 0.5f;

        [SerializeField] private float _previewMaxAlpha = 1.0f;
        [SerializeField] private float _previewMinAlpha = 0.25f;
        /// <summary>
        /// Current alpha, driven by _flashSequence between the min and max values and read each
        /// time StartPreview runs.
        /// </summary>
        private float _previewFlashAlpha = 0.5f;

        private int _cellSize;

        private InventoryType _inventoryType;

        private bool _isDragging;
        private bool _isPlaced;
        private bool _isPlacedOnGrid;

        private RectTransform _rectTransform;

        /// <summary>
        /// Identifies this piece's grid cells, matching the UID given to GridBase.setPlacedPuzzle.
        /// </summary>
        private string _timeStamp;
        private Sequence _flashSequence;

        private Vector2 _originalPosition;

        [SerializeField] private PuzzleDirection _puzzleDirection;

        public int[,] PuzzleShape
        {
            get => _puzzleShape;
            set => _puzzleShape = value;
        }

        public Sprite PuzzleVisualImage
        {
            get => _puzzleVisualImage;
            set => _puzzleVisualImage = value;
        }


        public Image PuzzleImage
        {
            get => _puzzleImage;
            set => _puzzleImage = value;
        }

        public PuzzleDirection PuzzleDirection
        {
            get => _puzzleDirection;
            set => _puzzleDirection = value;
        }

        public Vector2 OriginalPosition
        {
            get => _originalPosition;
            set => _originalPosition = value;
        }

        public bool IsPlaced
        {
            get => _isPlaced;
            set => _isPlaced = value;
        }

        public GameObject PreviewBackground
        {
            get => _previewBackground;
            set => _previewBackground = value;
        }

        public bool IsPlacedOnGrid
        {
            get => _isPlacedOnGrid;
            set => _isPlacedOnGrid = value;
        }

        public PuzzleSO PuzzleSO
        {
            get => _puzzleSO;
            set => _puzzleSO = value;
        }

        public string TimeStamp
        {
            get => _timeStamp;
            set => _timeStamp = value;
        }

        public InventoryType InventoryType
        {
            get => _inventoryType;
            set => _inventoryType = value;
        }

        private void Awake()
        {
            // Initialize game object references
            _puzzleImage = GetComponentInChildren<Image>();
            // Order matters here: the RectTransform and PuzzleSO fields must be read before
            // SetDefaultAnchorPosition and the preview loop use them.
            _rectTransform = GetComponent<RectTransform>();


            // Assign the original position
            _originalPosition = _rectTransform.anchoredPosition;

            // Get the shape from the SO
            PreviewBackground = _puzzleSO.puzzlePreviewBackground;
            _inventoryType = PuzzleSO.inventoryType;
            _puzzleVisualImage = _puzzleSO.puzzleVisualImage;
            // Parses the saved string into a rows x cols shape; the shape must have exactly
            // rows*cols entries.
            _puzzleShape = UtilsArray.StringTo2DArray<int>(_puzzleSO.savedString, _puzzleSO.rows, _puzzleSO.cols);

            // Requires GridMainController.Instance to exist before this piece wakes. The cell size
            // is truncated to an int.
            _cellSize = GridMainController.Instance.GridCellSize; // Assign the cell size


            // Set the default anchor position (Image Visuals)
            SetDefaultAnchorPosition();


            // Generate preview background for the puzzle (the blocks that it's previewing after placing on grid)
            int[,] shape =
                getRotatePuzzleShape(PuzzleDirection
                    .Up); // Obtain the puzzle initial shape base on the "Scriptable Object!

            // One preview tile per cell equal to 1, laid out unrotated; values other than 1 get no
            // tile.
            for (int i = 0; i < shape.GetLength(0); i++)
            {
                for (int j = 0; j < shape.GetLength(1); j++)
                {
                    if (shape[i, j] == 1) // If there the puzzle shape is not empty
                    {
                        var previewObject = Instantiate(PreviewBackground, _rectTransform);
                        previewObject.GetComponent<puzzleBackgroundController>().PuzzleBase = this
                            ; // this is for detect when the puzzle is dragged by it own background

                        var previewBackground = previewObject.GetComponent<Image>();
                        _previewBackgroundList.Add(previewBackground);
                        _previewObjectBackgroundList.Add(
                            previewObject); // add those objec into a list so it can be easier when the player get off at the end of the puzzle
                        RectTransform previewBackgroundRect = previewObject.GetComponent<RectTransform>();
                        // Set the size of the preview background
                        previewBackgroundRect.sizeDelta = new Vector2(_cellSize, _cellSize);
                        // Set the position of the preview background
                        previewBackgroundRect.anchoredPosition = new Vector2(i, j) * _cellSize;

                        // Re-parented under the image after sizing; SetParent keeps world position
                        // by default, so the placement is kept as it appears.
                        previewObject.transform.SetParent(_puzzleImage.transform);
                    }
                }
            }
        }

        private void Start()
        {
            _puzzleImage.sprite = _puzzleVisualImage;
            // Keeps the piece image drawn above its preview tiles.
            _puzzleImage.transform.SetAsLastSibling();


            _isDragging = false;

            _flashSequence = DOTween.Sequence();

            _flashSequence.Append(DOTween.To(() => _previewFlashAlpha, x => _previewFlashAlpha = x,
                _previewMaxAlpha, _previewFlashDuration));

            _flashSequence.Append(DOTween.To(() => _previewFlashAlpha, x => _previewFlashAlpha = x,
                _previewMinAlpha, _previewFlashDuration));

            // -1 loops forever. The sequence only changes _previewFlashAlpha; colors update only
            // when StartPreview is called, e.g. every frame.
            _flashSequence.SetLoops(-1);
        }

        private void OnDestroy()
        {
            // The looping flash would otherwise run on after the piece is gone.
            // A piece destroyed before its Start has no flash yet.
            _flashSequence?.Kill();
        }

        // Update is called once per frame
        private void Update()
        {
            if (_isPlaced) return; // Return if the puzzle is placed 

            // Update click behavior
            if (GridMainController.Instance.IsLeftButtonPressed && !_isDragging)
            {
                GridMainController.Instance.StartDrag(this);
                _isDragging = true;
            }
            else if (!GridMainController.Instance.IsLeftButtonPressed && _isDragging)
            {
                GridMainController.Instance.StopDrag();
                _isDragging = false;
            }
        }


        /// <summary>
        /// Start the preview of the puzzle (the flashing effect)
        /// </summary>
        /// <param name="color"> The color of the preview</param>
        public void StartPreview(Color color)
        {
            if (_previewBackgroundList.Count == 0) return;
            // Unlike Stop, this resumes the paused sequence without restarting it, so the flash
            // continues from where it stopped.
            if (!_flashSequence.IsPlaying()) _flashSequence.Play(); //play the flash sequence

            // Start the preview update

            for (int i = 0; i < _previewBackgroundList.Count; i++) // Loop through the preview background list
            {
                // Keeps the caller's RGB and swaps in the flashing alpha.
                _previewBackgroundList[i].color = new Color(
                    color.r, color.g, color.b,
                    _previewFlashAlpha); // Set the color of the preview background
            }
        }

        /// <summary>
        ///  Stop the preview of the puzzle (the flashing effect)
        /// </summary>
        public void StopPreview()
        {
            _flashSequence.Pause();

            for (int i = 0; i < _previewBackgroundList.Count; i++) // Loop through the preview background list
            {
                // Hidden by alpha 0 rather than deactivation, so the tiles can still get pointer
                // events.
                _previewBackgroundList[i].color = new Color
                    (0, 0, 0, 0); // Set the background of preview background color to totally transparent
            }
        }

        /// <summary>
        /// Set the puzzle to "not placed in grid yet"
        /// </summary>
        public void startDragging()
        {
            _isPlaced = false;
        }

        /// <summary>
        /// Sets the default size, anchors and scale of the puzzle based on its shape. The shape's
        /// first index runs along x, as its preview tiles and the grid cells it takes do.
        /// </summary>
        public void SetDefaultAnchorPosition()
        {
            _puzzleImage.GetComponent<RectTransform>().sizeDelta =
                new Vector2(_cellSize * _puzzleSO.rows, _cellSize * _puzzleSO.cols);

            _rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            _rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            _rectTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Generates the rotated shape of the puzzle piece based on its direction.
        /// </summary>
        /// <param name="puzzleDirection">The current puzzle direction</param>
        /// <returns> The rotated puzzle shape array </returns>
        public int[,] getRotatePuzzleShape(PuzzleDirection puzzleDirection)
        {
            return _puzzleSO.PuzzleRotation(_puzzleShape, puzzleDirection);
        }

        /// <summary>
        /// Gets the rotation offset based on the current puzzle direction.
        /// </summary>
        /// <param name="puzzleDirection">The current puzzle direction</param>
        /// <returns> Returns the rotation offset </returns>
        public Vector2Int GetRotationOffset(PuzzleDirection puzzleDirection)
        {
            return _puzzleSO.getPuzzleRotationOffset(puzzleDirection);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void ResetPosition()
        {
            _rectTransform.anchoredPosition = _originalPosition;
        }

        public PuzzleData GetPuzzleSaveData() // Method to save the puzzle data for data persistence
        {
            // Saves the unrotated shape together with the direction, so the rotation must be
            // re-applied on load.
            return new PuzzleData(_puzzleShape, _rectTransform.anchoredPosition.ConvertVector2ToFloatArray(),
                _puzzleDirection, _isPlacedOnGrid, _timeStamp, _inventoryType);
        }
    }
}
