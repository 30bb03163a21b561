// Stands in for Unity's UI graphics: Graphic, Text, Image, RawImage and GraphicRaycaster.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public int fontSize { get; } = 14;

        // No font is loaded: wide (CJK) characters count a full font size, the others half of it.
        public virtual float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (char c in m_Text)
                    w += c >= 0x2E80 ? fontSize : fontSize / 2f;
                return w;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        // Nothing is rendered, so no graphic is ever hit.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
