// Stand-in for Unity's UI package (UnityEngine.UI): the controls keep their values and raise their events;
// there is no pointer input - the start clicks a button by invoking its onClick.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable { get { return _interactable; } set { _interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool _isOn;

        // As in Unity, a changed value is reported to the listeners.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private Text _textComponent;
        [SerializeField] private string _text = "";
        [SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();

        public Text textComponent { get { return _textComponent; } set { _textComponent = value; } }

        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }

        // The text component shows what the field holds.
        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                if (_textComponent != null) _textComponent.text = _text;
            }
        }
    }
}
