// Stand-in for the game engine's UI event system (UnityEngine.EventSystems). Not the engine itself: it keeps the
// selected object and, on a Submit press, clicks the selected button.
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        internal readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        /// <summary>The event system in use (the last one enabled).</summary>
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => selected ? selected : null;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (this.selected == selected) return;
            var previous = this.selected;
            this.selected = selected;
            if (previous)
                foreach (var c in previous.components.ToArray())
                    if (c is Selectable s && !s.destroyed) s.OnDeselect(new BaseEventData(this));
            if (selected)
                foreach (var c in selected.components.ToArray())
                    if (c is Selectable s && !s.destroyed) s.OnSelect(new BaseEventData(this));
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        void Update()
        {
            if (current != this || !Input.GetButtonDown("Submit")) return;
            var go = currentSelectedGameObject;
            if (go == null || !go.activeInHierarchy) return;
            var button = go.GetComponent<Button>();
            if (button && button.IsActive() && button.IsInteractable()) button.onClick.Invoke();
        }
    }
}
