/*
 * Drives a menu of icon buttons. LoadButtons copies a list of templates into the fixed set of
 * CrossMenuButton slots. Select moves the event-system selection and the localized description
 * text to one slot. ActivateButton, GetButton and ClearButton hold the index of the last clicked
 * slot so other code can poll it. Select reads the list that LoadButtons stored, so LoadButtons
 * has to run before any Select call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class CrossMenu : MonoBehaviour
{
    /// <summary>
    /// Data for one slot. Select uses name as the localization key for the description, LoadButtons
    /// copies icon and hint into the slot, and enabled becomes the slot's interactable flag.
    /// </summary>
    [System.Serializable]
    public class ButtonTemplate
    {
        public string name;
        public Sprite icon;
        public string hint = string.Empty;
        public bool enabled = true;
        public ButtonTemplate(string name, Sprite icon, string hint = "", bool enabled = true)
        {
            this.name = name;
            this.icon = icon;
            this.hint = hint;
            this.enabled = enabled;
        }
    }

    [HeaderAttribute("UI Field Setup")]
    [SerializeField] private Text description;
    [SerializeField] List<CrossMenuButton> buttons;

    [HeaderAttribute("Button Sounds")]
    [SerializeField] private AudioSource highlightChangePlayer;
    [SerializeField] private AudioSource submitChoicePlayer;

    [HeaderAttribute("Menu Layout Presets")]
    [TooltipAttribute("0:Attack, 1:Magic, 2:Item, 3:Stay")]
    public List<ButtonTemplate> commandMenu;

    /// <summary>
    /// Set only by LoadButtons; Select checks indexes against it.
    /// </summary>
    List<ButtonTemplate> templates;
    /// <summary>
    /// -1 means no button has been clicked since the last ClearButton.
    /// </summary>
    int _buttonClicked = -1;
    /// <summary>
    /// Lets Select tell a move to a new slot from a reselect of the same slot.
    /// </summary>
    GameObject previousSelectedButton;

    /// <summary>
    /// Missing references are only logged, and Awake carries on with the next line.
    /// </summary>
    void Awake()
    {
        foreach (CrossMenuButton button in buttons)
        {
            if (!button)
            {
                Debug.LogError("Cross Menu not set up, please fill in values");
            }
        }
        if (!description)
        {
            Debug.LogError("Cross Menu not set up, please fill in values");
        }
        description.text = string.Empty;
    }

    void Start() {
        // Overwrites the inspector value with the AudioSource on the object tagged "Audio" that
        // has this exact name.
        highlightChangePlayer = Array.Find( GameObject.FindGameObjectsWithTag("Audio"),(x)=> x.name=="Interface_ChangeSelection").GetComponent<AudioSource>();
        Show(false);
    }

    /// <summary>
    /// Alpha and interactable change together. blocksRaycasts is left as it is.
    /// </summary>
    public void Show(bool enabled)
    {
        var group = GetComponent<CanvasGroup>();
        if (enabled)
        {
            group.alpha = 1;
            group.interactable = true;
        }
        else
        {
            group.alpha = 0;
            group.interactable = false;
        }
    }

    /// <summary>
    /// Returns without any effect at the first failing check. For example, with 3 templates loaded
    /// into 4 slots, Select(3) stops at the range check. A slot that LoadButtons disabled also
    /// stops it.
    /// </summary>
    public void Select(int cmd, bool force = false)
    {
        //Bad selection error check
        if (cmd < 0 || cmd >= templates.Count) return;
        //Bad template error check
        if (templates[cmd] == null) return;

        //Check our required buttons list error
        if (cmd >= buttons.Count) return;
        //Check our required buttons is not null error
        if (buttons[cmd] == null) return;

        //Check if it's currently enabled error
        if (!buttons[cmd].button.interactable) return;

        //Sound only if we are switching to a new button, and not just reselecting the same one.
        if (previousSelectedButton!=buttons[cmd].button.gameObject && highlightChangePlayer)
            highlightChangePlayer.Play();

        //First step is to actually put it in as the current button, 
        UserInterfaceManager.Instance.eventSystem.SetSelectedGameObject(buttons[cmd].button.gameObject);
        //switch out the labelled item
        description.text = LocalizationManager.instance.GetLocalizedValue(templates[cmd].name);

        // Calls OnSelect directly, so the button runs its selection handling even when the event
        // system would not send it.
        if (force)
        {
            buttons[cmd].button.OnSelect(new BaseEventData(UserInterfaceManager.Instance.eventSystem));
        }

        // With this stored, a second Select on the same slot does not replay the highlight sound.
        previousSelectedButton = buttons[cmd].button.gameObject;
    }

    /// <summary>
    /// The index is only stored here. The caller reads it with GetButton and resets it with
    /// ClearButton.
    /// </summary>
    public void ActivateButton(int buttonIndex)
    {
        _buttonClicked = buttonIndex;
    }

    public int GetButton()
    {
        return _buttonClicked;
    }

    public void ClearButton()
    {
        _buttonClicked = -1;
    }

    /// <summary>
    /// Slot i takes template i, and any slots past the end of the list are blanked and disabled.
    /// For example, 2 templates on 4 slots clears slots 2 and 3. Extra templates beyond the slot
    /// count stay in templates, but Select rejects them through its buttons.Count check.
    /// </summary>
    public void LoadButtons(List<ButtonTemplate> buttonTemplates)
    {
        templates = buttonTemplates;

        // Clears the old label; it stays empty until the next Select.
        description.text = string.Empty;

        for (int i = 0; i < buttons.Count; i++)
        {
            if (i < buttonTemplates.Count)
            {
                buttons[i].icon.sprite = templates[i].icon;
                buttons[i].hint.text = templates[i].hint;
                // A clear colour stops an Image with no sprite from drawing as a plain white box.
                buttons[i].icon.color = buttons[i].icon.sprite ? Color.white : Color.clear;
                buttons[i].button.interactable = templates[i].enabled;
            }
            else
            {
                buttons[i].icon.sprite = null;
                buttons[i].hint.text = string.Empty;
                buttons[i].button.interactable = false;
                buttons[i].icon.color = Color.clear;
            }
        }
    }
}
