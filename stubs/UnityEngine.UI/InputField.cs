// Stand-in for UnityEngine.UI.InputField (Unity UI): text held and filtered by its content type and character limit when set, shown on its text component and announced to its listeners; activated (by its code or a tap), it takes what the stand-in keyboard types (StandInInput.Type) until the edit ends (StandInInput.EndEdit).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;
        private ContentType m_ContentType = ContentType.Standard;
        // The Text that shows the field's text (the scene's child of the field; set by the start).
        private Text m_TextComponent;
        private readonly OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private readonly SubmitEvent m_OnEndEdit = new SubmitEvent();
        // Activated and editing; what the keyboard holds until the field takes it.
        private bool m_Editing;
        private string m_Keyboard;

        // A change is shown on the text component and announced to the listeners.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Accept(value ?? string.Empty);
                if (m_Text == v)
                    return;
                m_Text = v;
                if (m_TextComponent != null)
                    m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // Raised with the text when it changes (the scene's On Value Changed).
        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // Raised with the text when an edit ends (the scene's On End Edit).
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        // 0 means no limit.
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = value < 0 ? 0 : value; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        // On a device this brings up the keyboard: the field edits until the edit ends.
        public void ActivateInputField()
        {
            if (IsActive())
                m_Editing = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }

        // Unity reads the keyboard here while the field is selected: an editing field takes the keyboard's text.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!m_Editing || m_Keyboard == null)
                return;
            text = m_Keyboard;
            m_Keyboard = null;
        }

        // The keyboard of an editing field holds this text (StandInInput.Type); whether the field took it.
        internal bool Type(string typed)
        {
            m_Keyboard = typed;
            OnUpdateSelected(new BaseEventData());
            bool taken = m_Keyboard == null;
            m_Keyboard = null;
            return taken;
        }

        // The keyboard closes: an editing field ends its edit, raising onEndEdit (StandInInput.EndEdit); whether it was editing.
        internal bool EndEdit()
        {
            if (!m_Editing)
                return false;
            m_Editing = false;
            m_OnEndEdit.Invoke(m_Text);
            return true;
        }

        // Keeps what the content type allows (digits and a leading minus for an integer), cut to the limit.
        private string Accept(string value)
        {
            if (m_ContentType == ContentType.IntegerNumber)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (char ch in value)
                {
                    if ((ch >= '0' && ch <= '9') || (ch == '-' && sb.Length == 0))
                        sb.Append(ch);
                }
                value = sb.ToString();
            }
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
                value = value.Substring(0, m_CharacterLimit);
            return value;
        }
    }
}
