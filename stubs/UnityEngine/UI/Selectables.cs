// Stand-in for the Unity engine (UnityEngine.UI Selectable, Button, Toggle, Slider, Scrollbar, InputField, ScrollRect):
// no input of their own; a button's click is its method run directly (the start's call command). A value set on a
// Toggle, Slider, Scrollbar or InputField raises onValueChanged when it changes, as in Unity.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn = true;
        [SerializeField] UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();
        public UnityEvent<bool> onValueChanged => m_OnValueChanged;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();
        public UnityEvent<float> onValueChanged => m_OnValueChanged;
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v; m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();
        public UnityEvent<float> onValueChanged => m_OnValueChanged;
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v; m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onValueChanged => m_OnValueChanged;
        public string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text == value) return; m_Text = value; m_OnValueChanged.Invoke(value); }
        }
    }

    /// <summary>
    /// Only stores the number it is given: Unity's ScrollRect moves its content when this position
    /// is set and works the value out from the content on get, while this stub moves nothing and
    /// reads back what was stored.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_HorizontalNormalizedPosition;
        public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set => m_HorizontalNormalizedPosition = value; }
    }
}
