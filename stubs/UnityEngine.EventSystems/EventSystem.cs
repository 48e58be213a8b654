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
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        /// <summary>The event system in use (the last one enabled).</summary>
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => selected ? selected : null;

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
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
