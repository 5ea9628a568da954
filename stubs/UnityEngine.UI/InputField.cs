// Stand-in for UnityEngine.UI.InputField (Unity UI): text held and filtered by its content type and character limit when set; there is no keyboard, so selecting or clicking the field changes nothing.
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

        private string m_Text = string.Empty;
        private int m_CharacterLimit;
        private ContentType m_ContentType = ContentType.Standard;

        public string text
        {
            get { return m_Text; }
            set { m_Text = Accept(value ?? string.Empty); }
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

        // On a device this brings up the keyboard; the stand-in has none, so text comes only through the text property.
        public void ActivateInputField()
        {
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

        // Unity reads the keyboard here while the field is selected; the stand-in has none.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        // Keeps what the content type allows (digits and a leading minus for an integer), cut to the limit.
        private string Accept(string value)
        {
            string v = value;
            if (m_ContentType == ContentType.IntegerNumber)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (char ch in v)
                {
                    if ((ch >= '0' && ch <= '9') || (ch == '-' && sb.Length == 0))
                        sb.Append(ch);
                }
                v = sb.ToString();
            }
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                v = v.Substring(0, m_CharacterLimit);
            return v;
        }
    }
}
