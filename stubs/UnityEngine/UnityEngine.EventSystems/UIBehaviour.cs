// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI package): the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
    }
}
