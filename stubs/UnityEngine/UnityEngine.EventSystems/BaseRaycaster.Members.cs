// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI package), its other members: the camera and priorities by
// which the event system orders the hits of different raycasters.
namespace UnityEngine.EventSystems
{
    public abstract partial class BaseRaycaster
    {
        public virtual Camera eventCamera
        {
            get { return null; }
        }

        public virtual int sortOrderPriority
        {
            get { return int.MinValue; }
        }

        public virtual int renderOrderPriority
        {
            get { return int.MinValue; }
        }

        public virtual BaseRaycaster rootRaycaster
        {
            get { return this; }
        }

        public override string ToString()
        {
            return "Name: " + name + "\neventCamera: " + eventCamera + "\nsortOrderPriority: " + sortOrderPriority + "\nrenderOrderPriority: " + renderOrderPriority;
        }
    }
}
