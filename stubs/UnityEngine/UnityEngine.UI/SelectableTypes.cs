// Stand-in for UnityEngine.UI.ColorBlock, SpriteState, Navigation and AnimationTriggers (Unity UI package): a Selectable's
// transition colours, sprites, navigation links and animation trigger names.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] Color m_NormalColor;
        [SerializeField] Color m_HighlightedColor;
        [SerializeField] Color m_PressedColor;
        [SerializeField] Color m_SelectedColor;
        [SerializeField] Color m_DisabledColor;
        [Range(1f, 5f)] [SerializeField] float m_ColorMultiplier;
        [SerializeField] float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color32(255, 255, 255, 255),
                    m_HighlightedColor = new Color32(245, 245, 245, 255),
                    m_PressedColor = new Color32(200, 200, 200, 255),
                    m_SelectedColor = new Color32(245, 245, 245, 255),
                    m_DisabledColor = new Color32(200, 200, 200, 128),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f
                };
            }
        }

        public override bool Equals(object obj)
        {
            return obj is ColorBlock other && Equals(other);
        }

        public bool Equals(ColorBlock other)
        {
            return normalColor == other.normalColor && highlightedColor == other.highlightedColor && pressedColor == other.pressedColor
                && selectedColor == other.selectedColor && disabledColor == other.disabledColor
                && colorMultiplier == other.colorMultiplier && fadeDuration == other.fadeDuration;
        }

        public static bool operator ==(ColorBlock point1, ColorBlock point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(ColorBlock point1, ColorBlock point2)
        {
            return !point1.Equals(point2);
        }

        public override int GetHashCode()
        {
            return normalColor.GetHashCode() ^ (pressedColor.GetHashCode() << 2);
        }
    }

    [Serializable]
    public partial struct SpriteState : IEquatable<SpriteState>
    {
        [SerializeField] Sprite m_HighlightedSprite;
        [SerializeField] Sprite m_PressedSprite;
        [SerializeField] Sprite m_SelectedSprite;
        [SerializeField] Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite selectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }

        public bool Equals(SpriteState other)
        {
            // Compares sprites by reference, so a destroyed sprite is unequal to null and to
            // another destroyed sprite here. Unity's SpriteState instead compares with the
            // UnityEngine.Object equality operator, which treats destroyed objects as null.
            return ReferenceEquals(m_HighlightedSprite, other.m_HighlightedSprite) && ReferenceEquals(m_PressedSprite, other.m_PressedSprite)
                && ReferenceEquals(m_SelectedSprite, other.m_SelectedSprite) && ReferenceEquals(m_DisabledSprite, other.m_DisabledSprite);
        }
    }

    [Serializable]
    public partial struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] Mode m_Mode;
        [SerializeField] bool m_WrapAround;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public bool wrapAround { get { return m_WrapAround; } set { m_WrapAround = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation
        {
            get { return new Navigation { m_Mode = Mode.Automatic, m_WrapAround = false }; }
        }

        public bool Equals(Navigation other)
        {
            // Compares the linked selectables by reference, so a destroyed selectable is not equal
            // to null here. Unity's Navigation instead uses the UnityEngine.Object equality
            // operator, where it is.
            return mode == other.mode && ReferenceEquals(selectOnUp, other.selectOnUp) && ReferenceEquals(selectOnDown, other.selectOnDown)
                && ReferenceEquals(selectOnLeft, other.selectOnLeft) && ReferenceEquals(selectOnRight, other.selectOnRight);
        }
    }

    [Serializable]
    public partial class AnimationTriggers
    {
        [SerializeField] string m_NormalTrigger = "Normal";
        [SerializeField] string m_HighlightedTrigger = "Highlighted";
        [SerializeField] string m_PressedTrigger = "Pressed";
        [SerializeField] string m_SelectedTrigger = "Selected";
        [SerializeField] string m_DisabledTrigger = "Disabled";

        public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
        public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
        public string pressedTrigger { get { return m_PressedTrigger; } set { m_PressedTrigger = value; } }
        public string selectedTrigger { get { return m_SelectedTrigger; } set { m_SelectedTrigger = value; } }
        public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
    }
}
