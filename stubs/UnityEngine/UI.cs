// Stand-in for the Unity engine: UnityEvent, UI components and the EventSystem pointer raycast over RectTransform screen rects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> l = new();
        public void AddListener(UnityAction call) => l.Add(call);
        public void RemoveListener(UnityAction call) => l.Remove(call);
        public void Invoke() { foreach (var a in l.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> l = new();
        public void AddListener(UnityAction<T0> call) => l.Add(call);
        public void RemoveListener(UnityAction<T0> call) => l.Remove(call);
        public void Invoke(T0 arg0) { foreach (var a in l.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new();
        public class ButtonClickedEvent : UnityEvent { }
    }
    public class InputField : MonoBehaviour { public string text = ""; public UnityEvent<string> onEndEdit = new(); }
    /// <summary>
    /// A plain field: unlike Unity, there are no limits clamping it and no onValueChanged event.
    /// </summary>
    public class Slider : MonoBehaviour { public float value; }
    public class CanvasScaler : MonoBehaviour { public float scaleFactor = 1; }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public struct RaycastResult { public GameObject gameObject; }

    public class PointerEventData
    {
        public Vector2 position, pressPosition, delta;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
        // Active, enabled graphics that are raycast targets and whose screen rect holds the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Results come in component order, and no GraphicRaycaster is needed on the canvas;
            // Unity sorts them front to back and only raycasts canvases that carry one.
            foreach (var c in EngineHost.comps)
                if (c is UI.Graphic { raycastTarget: true, enabled: true, dead: false } g && g.gameObject.activeInHierarchy && g.rectTransform is RectTransform r && r.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}
