// Stand-in for Unity.VectorGraphics.SVGImage (Vector Graphics package): a UI graphic showing a (vector) sprite; it emits a plain quad.
using UnityEngine;
using UnityEngine.UI;

namespace Unity.VectorGraphics
{
    public partial class SVGImage : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }
    }
}
