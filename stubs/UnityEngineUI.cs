// Stand-in for the engine's UI (UnityEngine.UI), its events (UnityEngine.Events) and its pointer
// handlers (UnityEngine.EventSystems): plain values that the start reads and presses; nothing drawn.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>Clamps its value to its range, 0 to 1, as the engine's slider does.</summary>
    public class Slider : Behaviour
    {
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
