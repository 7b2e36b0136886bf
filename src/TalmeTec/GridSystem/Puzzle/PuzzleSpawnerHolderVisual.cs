/*
 * Shows one inventory type's sprite and count in the spawner's scroll view and turns a click into
 * a spawn request. Every holder subscribes to the same inventory event, so OnInventoryChanged
 * filters by type and refreshes only its own count. A click spawns a piece only while the stored
 * count is above zero.
 */
using TalmeTec.GridSystem.Args;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalmeTec.GridSystem.Puzzle
{
    public class PuzzleSpawnerHolderVisual : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private AspectRatioFitter _ratioFitter;
        [SerializeField] private Image _holderImage;
        [SerializeField] private TMP_Text _countText;

        private int _count;

        private PuzzleSpawner _puzzleSpawner;

        private InventoryType _inventoryType;

        public TMP_Text CountText
        {
            get => _countText;
            set => _countText = value;
        }

        public Image HolderImage
        {
            get => _holderImage;
            set => _holderImage = value;
        }

        public PuzzleSpawner PuzzleSpawner
        {
            get { return _puzzleSpawner; }
            set { _puzzleSpawner = value; }
        }

        public InventoryType PuzzleType
        {
            get { return _inventoryType; }
            set { _inventoryType = value; }
        }

        public int Count
        {
            get => _count;
            // Setting Count here changes only the stored value; the shown text is updated only
            // through SetProperties.
            set
            {
                _count = value;
            }
        }


        // Start is called once before the first execution of Update after the MonoBehaviour is created
        private void Start()
        {
        }


        public void SetProperties(Sprite sprite, int count = 0)
        {
            _holderImage.sprite = sprite;
            _count = count;
            _countText.text = count.ToString();

            // Calculate ratio
            float ratio = sprite.rect.width / sprite.rect.height;
            _ratioFitter.aspectRatio = ratio;
        }

        public void OnInventoryChanged(object sender, InventoryManageArgs args)
        {
            // Events for other puzzle types arrive here too and are ignored.
            if (PuzzleType != args.inventoryType)
                return;

            SetProperties(_holderImage.sprite,
                args.count); // Set the count of the puzzle number on the holder that display on inventory
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Unity's object check fails for a missing or destroyed spawner, and the count is not
            // lowered here.
            if (this.PuzzleSpawner && _count > 0)
            {
                this.PuzzleSpawner.SpawnPuzzle(PuzzleType);
            }
        }
    }
}
