// Stand-in for UnityEngine.Sprite.Create (Unity engine): a sprite made from a rectangle of a texture; nothing is drawn.
namespace UnityEngine
{
    public partial class Sprite
    {
        internal Rect m_Rect;
        internal Texture2D m_Texture;

        public Rect rect
        {
            get { return m_Rect; }
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if ((object)texture == null)
            {
                Debug.LogError("Sprite.Create: the texture is null");
                return null;
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            // The pivot argument is dropped, so this stub's sprite keeps no pivot, unlike Unity,
            // which keeps it in pixels in Sprite.pivot.
            return new Sprite { m_Rect = rect, m_Texture = texture };
        }
    }
}
