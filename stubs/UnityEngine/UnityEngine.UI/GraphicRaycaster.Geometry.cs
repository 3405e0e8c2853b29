// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI package), its geometry part: the hit test over the Graphics of
// its Canvas (raycast targets, active, not culled, whose rectangle contains the screen point and whose raycast filters
// pass), topmost first, and the camera and priorities the event system sorts the hits of several canvases by.
// Blocking by 2D/3D physics objects is not done.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("Event/Graphic Raycaster")]
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        [SerializeField] bool m_IgnoreReversedGraphics = true;
        [SerializeField] BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField] protected LayerMask m_BlockingMask = -1;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        public LayerMask blockingMask { get { return m_BlockingMask; } set { m_BlockingMask = value; } }

        Canvas canvas
        {
            get { return GetComponent<Canvas>(); }
        }

        /// <summary>
        /// With a World Space canvas that has no world camera this gives null, unlike Unity, which
        /// falls back to Camera.main there; Unity likewise gives null for Screen Space - Camera
        /// without a camera.
        /// </summary>
        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if ((object)c == null || c.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return null;
                }
                Camera cam = c.worldCamera;
                return (object)cam != null && cam ? cam : null;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                Canvas c = canvas;
                if ((object)c != null && c.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return c.RootSortingCanvas().sortingOrder;
                }
                return base.sortOrderPriority;
            }
        }

        // Among overlay canvases of equal sorting order, the one later among the scene's roots is drawn on top.
        public override int renderOrderPriority
        {
            get
            {
                Canvas c = canvas;
                if ((object)c != null && c.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    return c.rootCanvas.transform.root.GetSiblingIndex();
                }
                return base.renderOrderPriority;
            }
        }

        public override BaseRaycaster rootRaycaster
        {
            get
            {
                Canvas c = canvas;
                if ((object)c == null)
                {
                    return this;
                }
                GraphicRaycaster root = c.rootCanvas.GetComponent<GraphicRaycaster>();
                return (object)root != null ? root : this;
            }
        }

        partial void RaycastGraphics(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if ((object)c == null || !c.isActiveAndEnabled || eventData == null)
            {
                return;
            }
            // Unity turns the point into viewport space (screen size when there is no camera),
            // checks the canvas's target display and drops points outside 0..1; this stub tests
            // every point as given.
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            Dictionary<Graphic, int> order = Graphic.DrawingOrder(c.rootCanvas);
            List<Graphic> hits = new List<Graphic>();
            foreach (KeyValuePair<Graphic, int> entry in order)
            {
                Graphic g = entry.Key;
                if (!g.raycastTarget || !g.IsActive() || !ReferenceEquals(g.canvas, c) || g.canvasRenderer.cull)
                {
                    continue;
                }
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam, g.raycastPadding))
                {
                    continue;
                }
                if (!g.Raycast(pos, cam))
                {
                    continue;
                }
                hits.Add(g);
            }
            hits.Sort((a, b) => order[b].CompareTo(order[a]));

            Ray ray = RectTransformUtility.ScreenPointToRay(cam, pos);
            Vector3 viewForward = (object)cam != null ? cam.transform.rotation * Vector3.forward : Vector3.forward;
            int sortingOrder = c.RootSortingCanvas().sortingOrder;
            foreach (Graphic g in hits)
            {
                Transform t = g.transform;
                Vector3 graphicForward = t.rotation * Vector3.forward;
                if (m_IgnoreReversedGraphics && Vector3.Dot(viewForward, graphicForward) <= 0f)
                {
                    continue;
                }
                float distance = 0f;
                Vector3 worldPosition = new Vector3(pos.x, pos.y, t.position.z);
                // Unity sets the distance to 0 for an orthographic camera as well as for none,
                // while this stub measures it along the ray for any camera.
                if ((object)cam != null)
                {
                    float along = Vector3.Dot(graphicForward, ray.direction);
                    if (Mathf.Abs(along) > 1e-8f)
                    {
                        distance = Vector3.Dot(graphicForward, t.position - ray.origin) / along;
                    }
                    if (distance < 0f)
                    {
                        continue;
                    }
                    worldPosition = ray.origin + ray.direction * distance;
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    distance = distance,
                    screenPosition = pos,
                    worldPosition = worldPosition,
                    worldNormal = -graphicForward,
                    index = resultAppendList.Count,
                    depth = order[g],
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = sortingOrder
                });
            }
        }
    }
}
