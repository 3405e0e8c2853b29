/*
 * Runs the chapter start logic from the scene stack's current start data. When the current entry
 * is not start data, it builds start data and pushes it. It then fires UnityEvents for the
 * requests that the data carries.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;

/// <summary>
/// General starting point for the chapter scene.
/// </summary>
public class ChapterStartResources : MonoBehaviour
{
    //  Methods:
    public void Initialize()
    {
        SceneDataStart current = SingletonCSharp<SceneStack>.Instance.CurrentSceneData as SceneDataStart;

        // Try to get it from the stack, maybe load it as we're going backwards:
        if(current == null)
        {
            current = SceneStackInterface.GetSceneDataStart(true, true);
            SingletonCSharp<SceneStack>.Instance.PushDebug(current);
        }

        Debug.Log("[ChapterStartResources.Initialize] RequestAdditionalScenes: " + RequestAdditionalScenes + " data.RequestResourceReload: " + current.RequestResourceReload + " data.RequestAdditionalScenes: " + current.RequestAdditionalScenes);
        // The static flag persists across scene loads while the application runs, so additional
        // scenes are requested at most once, even when the start scene is entered again.
        if(RequestAdditionalScenes && current.RequestAdditionalScenes && AdditionalScenesRequested != null)
        {
            RequestAdditionalScenes = false;
            AdditionalScenesRequested.Invoke();
        }

        // Unlike the additional-scene request, a resource reload fires every time the data asks
        // for it.
        if(current.RequestResourceReload && ReloadResourcesRequested != null)
        {
            ReloadResourcesRequested.Invoke();
        }
    }

    //  Members:
    private static bool RequestAdditionalScenes = true;

    [SerializeField] public UnityEvent AdditionalScenesRequested;
    [SerializeField] public UnityEvent ReloadResourcesRequested;
}
