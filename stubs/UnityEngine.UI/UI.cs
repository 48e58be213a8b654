// Stand-in for the game engine's UI package (UnityEngine.UI). Not the engine itself: the widgets keep their
// state (text, colour, sprite, value, selection) and call their listeners; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => gameObject.EnsureRectTransform();
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        /// <summary>Setting it tells the host what the player would now read.</summary>
        public string text
        {
            get => _text;
            set
            {
                _text = value;
                StandIn.Engine.OnTextSet(this, value);
            }
        }

        /// <summary>Roughly: the longest line's characters at about half the 14-point font size each.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in (_text ?? "").Split('\n'))
                    if (line.Length > longest) longest = line.Length;
                return longest * 7f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        bool _interactable = true;

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };

        public bool interactable
        {
            get => _interactable;
            set
            {
                _interactable = value;
                if (!value && EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable, and no parent CanvasGroup forbids it.</summary>
        internal bool IsInteractable()
        {
            if (!_interactable) return false;
            // Unlike Unity, this stub's CanvasGroup has no ignoreParentGroups, so every enabled
            // group up to the root is checked; Unity stops the walk at a group that ignores its
            // parents.
            for (var t = transform; t != null; t = t._parent)
                foreach (var c in t._gameObject.components)
                    if (c is CanvasGroup g && !g.destroyed && g.enabled && !g.interactable) return false;
            return true;
        }

        internal bool IsActive() => ActiveAndEnabled;

        public virtual void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>0..1; a change calls onValueChanged.</summary>
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>A change calls onValueChanged.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (value == _isOn) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}
