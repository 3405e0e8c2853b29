// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI package), its other members: where and by which raycaster
// an object was hit, and its drawing order for sorting.
namespace UnityEngine.EventSystems
{
    public partial struct RaycastResult
    {
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;

        public bool isValid
        {
            // Module is checked as a plain reference, so a destroyed raycaster still passes here;
            // Unity uses its overloaded null check and gives false.
            get { return (object)module != null && (object)gameObject != null && gameObject; }
        }

        public void Clear()
        {
            gameObject = null;
            module = null;
            distance = 0f;
            index = 0f;
            depth = 0;
            sortingLayer = 0;
            sortingOrder = 0;
            worldNormal = Vector3.up;
            worldPosition = Vector3.zero;
            screenPosition = Vector2.zero;
            displayIndex = 0;
        }

        public override string ToString()
        {
            if (!isValid)
            {
                return "";
            }
            return "Name: " + gameObject.name + "\nmodule: " + module + "\ndistance: " + distance + "\nindex: " + index
                + "\ndepth: " + depth + "\nworldNormal: " + worldNormal + "\nworldPosition: " + worldPosition
                + "\nscreenPosition: " + screenPosition + "\nsortingLayer: " + sortingLayer + "\nsortingOrder: " + sortingOrder;
        }
    }
}
