// Stands in for Unity's UI selectables: Selectable, Button, Toggle, ToggleGroup, InputField, Scrollbar and Slider.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }

        // Joining a group while on and active turns the group's other toggles off.
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                ToggleGroup old = m_Group;
                m_Group = value;
                if (value != null && value != old && m_IsOn && IsActive())
                    value.NotifyToggleOn(this);
            }
        }

        // A change raises onValueChanged. In a group, switching on turns the others off; switching
        // the last one off is refused (it stays on and raises true) unless the group allows it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        // The group's members: the active toggles whose group is this one.
        private List<Toggle> Toggles()
        {
            List<Toggle> list = new List<Toggle>();
            foreach (Toggle t in FindAll<Toggle>())
                if (t.group == this && t.IsActive()) list.Add(t);
            return list;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles())
                if (t != toggle) t.isOn = false;
        }

        internal bool AnyTogglesOn()
        {
            return Toggles().Exists(t => t.isOn);
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; }

        public float size { get; } = 0.2f;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        // A change raises onValueChanged.
        public float value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
