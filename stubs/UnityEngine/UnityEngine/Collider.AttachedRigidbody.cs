// Stand-in for UnityEngine.Collider.attachedRigidbody (Unity engine): the Rigidbody on the collider's object or its nearest parent.
namespace UnityEngine
{
    public abstract partial class Collider
    {
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }
}
