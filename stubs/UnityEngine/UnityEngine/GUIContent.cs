// Stand-in for UnityEngine.GUIContent (Unity engine, immediate-mode GUI): the text and image of a GUI element.
namespace UnityEngine
{
    public partial class GUIContent
    {
        public string text { get; set; }
        public Texture image { get; set; }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
    }
}
