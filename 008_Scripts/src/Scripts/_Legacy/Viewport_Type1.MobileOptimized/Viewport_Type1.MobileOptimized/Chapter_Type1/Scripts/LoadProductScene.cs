/*
 * Builds a product scene from the product data on top of the scene stack. It looks up that
 * product's ProductTier, instantiates the tier 1 or tier 2 prefab set under the content parent,
 * sets the default lights and product tools, and raises the matching tier event. The
 * ChapterProductResources found in the scene is initialized before its asset bundle and additional
 * content are loaded, because those loaders rely on the product that Initialize resolves.
 */
using UnityEngine;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TTools;

public class LoadProductScene : MonoBehaviour
{
    //  Methods:
    public void Initialize()
    {
        if(SingletonCSharp<SceneStack>.Instance == null)
        {
            return;
        }

        SceneDataProduct data = SingletonCSharp<SceneStack>.Instance.CurrentSceneData as SceneDataProduct;
        if(data == null)
        {
            Debug.LogError("Couldn't load SceneData.");
            return;
        }        

        // A product type missing from the tier asset stops here, before any prefab is
        // instantiated.
        ProductTier tier = _soProducts.GetProduct(data.ProductType);
        if(tier == null)
        {
            return;
        }

        if(tier.IsTier1)
        {
            foreach(GameObject go in _prefabTier1)
            {
                Instantiate(go, _contentParent);
            }
        }
        else
        {
            foreach(GameObject go in _prefabTier2)
            {
                Instantiate(go, _contentParent);
            }
        }

        if(!DotNetHelper.NullOrEmpty(_defaultLights))
        {
            foreach(Light light in _defaultLights)
            {
                // The default lights stay on unless the tier disables them.
                light.gameObject.SetActive(!tier.DisableDefaultLights);
            }
        }

        // The search runs after the tier prefabs are instantiated, so it can find a resources
        // script that sits inside those prefabs.
        ChapterProductResources script = FindObjectOfType<ChapterProductResources>();
        if(script != null)
        {
            script.Initialize(tier.ElementType);
        }

        // Set the active product tools:
        SetTool<ToolCamera>((tier.ActiveTools & ProductTools.Camera) != 0);
        SetTool<ToolRotateCarrousel>((tier.ActiveTools & ProductTools.Carousel) != 0);
        
        if(tier.IsTier1)
        {
            _productIsTier1?.Invoke();
        }
        else
        {
            _productIsTier2?.Invoke();
        }

        if(script != null)
        {
            script.LoadAssetBundle(_contentParent);
            script.LoadAdditionalContent(_contentParent);
        }
    }

    private void SetTool<T>(bool active) where T : Tool
    {
        if(SingletonCSharp<ToolManager>.Instance == null)
        {
            return;
        }

        T tool = SingletonCSharp<ToolManager>.Instance.GetTool<T>();
        if(tool != null)
        {
            tool.SetActive(active);
        }
    }

    //  Members:
    [SerializeField] private EProductType _productEditorTesting = EProductType.Module;
    [SerializeField] private GameObject[] _prefabTier1;
    [SerializeField] private GameObject[] _prefabTier2;
    [SerializeField] private SOProductTiers _soProducts;
    [SerializeField] private Transform _contentParent;
    [SerializeField] private Light[] _defaultLights;
    [SerializeField] private UnityEngine.Events.UnityEvent _productIsTier1;
    [SerializeField] private UnityEngine.Events.UnityEvent _productIsTier2;
}
