// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, Slider and Scrollbar (Unity UI): values that raise their events when changed, and the pointer handlers a tap runs.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        private Graphic m_TargetGraphic;

        // The graphic the selectable tints; Unity takes the one on the same object when none is set.
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic as Image;
            }
        }

        // Makes this the selected object, as the event system does.
        public virtual void Select()
        {
            OnSelect(new BaseEventData());
        }

        // A press selects the object.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive())
                OnSelect(eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive())
                return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
        }

        // A tap switches the toggle.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive())
                return;
            m_IsOn = !m_IsOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private readonly SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // The value is kept between the bounds; a change is announced to the listeners.
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v)
                return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        // The handle's share of the bar, 0 to 1; Unity's default for a new scrollbar.
        private readonly float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
        }
    }
}
