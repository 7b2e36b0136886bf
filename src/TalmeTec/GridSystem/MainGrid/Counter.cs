using TMPro;
using UnityEngine;

namespace TalmeTec.GridSystem.MainGrid
{
    /// <summary>
    /// Shows a number in a text field, e.g. the cost in the unlock popup.
    /// </summary>
    public class Counter : MonoBehaviour
    {
        [SerializeField] private TMP_Text _counterText;

        public void setCounter(int count)
        {
            _counterText.text = count.ToString();
        }
    }
}
