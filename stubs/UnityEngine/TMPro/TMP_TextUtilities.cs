// Stand-in for TMPro.TMP_TextUtilities (TextMeshPro package): which link or character of a text lies under a screen point,
// from the character boxes of the text's layout.
using UnityEngine;

namespace TMPro
{
    public static partial class TMP_TextUtilities
    {
        static bool LocalPoint(TMP_Text text, Vector3 position, Camera camera, out Vector2 local)
        {
            local = Vector2.zero;
            // A null text makes the finders return -1 here, whereas TextMeshPro's read
            // text.textInfo straight away and throw a NullReferenceException.
            return (object)text != null && text && RectTransformUtility.ScreenPointToLocalPointInRectangle(text.rectTransform, position, camera, out local);
        }

        /// <summary>
        /// Tests the axis-aligned box from bottomLeft to topRight; TextMeshPro tests the quad of
        /// all four corners, so a sheared italic character can match slightly different points.
        /// </summary>
        static bool Inside(TMP_CharacterInfo c, Vector2 p)
        {
            return p.x >= c.bottomLeft.x && p.x <= c.topRight.x && p.y >= c.bottomLeft.y && p.y <= c.topRight.y;
        }

        public static bool IsIntersectingRectTransform(RectTransform rectTransform, Vector3 position, Camera camera)
        {
            return (object)rectTransform != null && rectTransform && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position, camera);
        }

        // The index in textInfo.linkInfo of the link whose characters contain the point, or -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            Vector2 p;
            if (!LocalPoint(text, position, camera, out p))
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            for (int i = 0; i < info.linkCount; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                for (int j = 0; j < link.linkTextLength; j++)
                {
                    int ci = link.linkTextfirstCharacterIndex + j;
                    if (ci >= 0 && ci < info.characterCount && Inside(info.characterInfo[ci], p))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // The index in textInfo.characterInfo of the character containing the point, or -1.
        public static int FindIntersectingCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly)
        {
            Vector2 p;
            if (!LocalPoint(text, position, camera, out p))
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            for (int i = 0; i < info.characterCount; i++)
            {
                TMP_CharacterInfo c = info.characterInfo[i];
                if (visibleOnly && !c.isVisible)
                {
                    continue;
                }
                if (Inside(c, p))
                {
                    return i;
                }
            }
            return -1;
        }

        // The character whose box is nearest to the point (0 inside it), or -1 for an empty text.
        public static int FindNearestCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly)
        {
            Vector2 p;
            if (!LocalPoint(text, position, camera, out p))
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            int best = -1;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < info.characterCount; i++)
            {
                TMP_CharacterInfo c = info.characterInfo[i];
                if (visibleOnly && !c.isVisible)
                {
                    continue;
                }
                float dx = Mathf.Max(0f, Mathf.Max(c.bottomLeft.x - p.x, p.x - c.topRight.x));
                float dy = Mathf.Max(0f, Mathf.Max(c.bottomLeft.y - p.y, p.y - c.topRight.y));
                float d = dx * dx + dy * dy;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = i;
                }
            }
            return best;
        }
    }
}
