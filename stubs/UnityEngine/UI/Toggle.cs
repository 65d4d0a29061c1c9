// Stand-in for Unity's Toggle (UnityEngine.UI), written for this project's scripts.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn = false;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get => m_OnValueChanged;
        }

        // A change raises onValueChanged.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                // Unlike Unity, this stub updates no checkmark graphic and notifies no toggle
                // group.
                m_IsOn = value;
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }
    }
}
