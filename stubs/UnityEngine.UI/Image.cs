// Stand-in for UnityEngine.UI.Image (Unity UI): sprite, type and fill amount held as values; SetNativeSize sizes the rect to the sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Unity's Image.Type also has Tiled and Filled; only Simple and Sliced exist here.
        /// </summary>
        public enum Type
        {
            Simple,
            Sliced
        }

        private Sprite m_Sprite;
        private Type m_Type = Type.Simple;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value)
                    return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v)
                    return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            // With no sprite this gives null, while Unity falls back to the material's texture or
            // a white texture.
            get { return m_Sprite != null ? m_Sprite.texture : null; }
        }

        public virtual void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
                return;
            Rect r = m_Sprite.rect;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
            SetVerticesDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetVerticesDirty();
            }
        }
    }
}
