using UnityEngine;

// Loads the product scene for the set EProductType.
public class LoadProductSceneInfo : MonoBehaviour
{
    //  Methods:
    public void Activate()
    {
        // The serialized product type is passed straight to the scene stack.
        SceneStackInterface.LoadProductStatic(_action);
    }

    //  Members:
    [SerializeField] private EProductType _action;
}
