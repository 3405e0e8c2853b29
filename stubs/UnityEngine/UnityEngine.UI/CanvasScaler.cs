// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI package): the canvas's scale settings (held, not applied here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }
}
