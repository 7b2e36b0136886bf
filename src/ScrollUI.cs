/*
 * Scrolls a ScrollRect vertically each frame from the shared mouse scroll input.
 */
using TalmeTec.GridSystem;
using UnityEngine;
using UnityEngine.UI;



public class ScrollUI : MonoBehaviour
{
    public ScrollRect scrollRect; 
    public float scrollSpeed = 0.1f;

    private void Start()
    {
        ComponentValidation();
    }

    void ComponentValidation()
    {
    }
    private void Update()
    {
        float scrollInput = GridInputManager.Instance.mouseScrollVector.y / 120;


        if (scrollInput != 0)
        {
            // A scroll y of 120 becomes 1, moving the position by 0.1 at the default speed; the
            // clamp keeps it within the 0 to 1 normalized range.
            float newPosition = scrollRect.verticalNormalizedPosition + (scrollInput * scrollSpeed);
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(newPosition);
        }

    }
}
