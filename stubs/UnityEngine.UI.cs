// Stand-in for Unity UI (the com.unity.ugui package: UnityEngine.UI and UnityEngine.EventSystems): not the package itself; only the members this game calls, written from its callers.
// Nothing is drawn: components keep their state, and the host delivers a click by calling an object's IPointerDownHandlers.

using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerDownHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>0 is the bottom of the content, 1 the top.</summary>
        public float verticalNormalizedPosition = 1f;
    }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public Vector2 position { get; set; }
    }
}
