// Part of the stand-in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup,
// Slider, Scrollbar, InputField). Plain values; invoking Button.onClick is a click, setting Toggle.isOn
// to a new value invokes onValueChanged, and a ToggleGroup switches the others off.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        Image _image;
        public Image image => _image != null ? _image : (_image = GetComponent<Image>());
        public bool interactable { get; set; } = true;
        internal bool Usable => IsActive() && interactable;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        /// <summary>
        /// eventData is ignored, so any pointer button clicks; Unity's Button reacts to the left
        /// button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) onClick.Invoke(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        ToggleGroup _group;
        ToggleEvent _onValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                if (_group != null) _group.toggles.Remove(this);
                _group = value;
                if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // in a group one toggle stays on: turning on switches the others off, the last one can't turn off
                if (_group != null && IsActive() && (_isOn || !_group.AnyOtherOn(this)))
                {
                    // Neither the group's own active state nor an allowSwitchOff option is
                    // checked, so this stub acts as Unity does with allowSwitchOff false.
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal bool AnyOtherOn(Toggle t) => toggles.Exists(o => o != t && o.isOn);

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in toggles.ToArray()) if (t != on) t.isOn = false;
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        float _max = 1f, _value;
        public float maxValue { get => _max; set { _max = value; _value = Mathf.Clamp(_value, 0f, _max); } }
        /// <summary>
        /// Setting value raises no event in this stub; Unity's Slider invokes onValueChanged when
        /// the value changes.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, 0f, _max); }
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        float _size = 0.2f, _value;
        public float size { get => _size; set => _size = Mathf.Clamp01(value); }
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class InputField : Selectable
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }
}
