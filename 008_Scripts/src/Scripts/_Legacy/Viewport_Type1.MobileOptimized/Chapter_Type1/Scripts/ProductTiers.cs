/*
 * Holds per-product settings as serialized ProductTier entries in an SOProductTiers asset, which
 * looks up an entry by EProductType and answers tier and tool queries from it. Lookups scan the
 * array and return the first entry whose type matches, so a duplicated type is shadowed by the
 * earlier entry. A missing or empty array, or an unmatched type, makes GetProduct return null,
 * which IsTier1 turns into false and GetActiveToolsForProduct into ProductTools.None.
 */
using UnityEngine;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;

[System.Serializable]
public class ProductTier : ISerializationCallbackReceiver
{
    //  Properties:
    public EProductType ElementType => _elementType;
    public bool IsTier1 => _isTier1;
    public ProductTools ActiveTools => _activeTools;
    public bool DisableDefaultLights => _disableDefaultLights;

    //  Members:
    [HideInInspector] public string _nameHidden;
    [SerializeField] private EProductType _elementType;
    [SerializeField] private bool _isTier1;
    /// <summary>
    /// Flags field: several tools can be combined here, and callers test each one with a bitwise
    /// AND.
    /// </summary>
    [SerializeField, EnumFlags] private ProductTools _activeTools;
    [SerializeField] private bool _disableDefaultLights;

    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // Copies the enum's name into the hidden string after every deserialization, so each entry
        // also carries its type as text.
        _nameHidden = _elementType.ToString();
    }
}

public class SOProductTiers : ScriptableObject
{
    //  Methods:
    public ProductTier GetProduct(EProductType type)
    {
        if(DotNetHelper.NullOrEmpty(_products))
        {
            return null;
        }

        return System.Array.Find(_products, x => x.ElementType == type); 
    }

    public bool IsTier1(EProductType type)
    {
        ProductTier product = GetProduct(type);
        if(product == null)
        {
            return false;
        }

        return product.IsTier1;
    }

    public ProductTools GetActiveToolsForProduct(EProductType type)
    {
        ProductTier product = GetProduct(type);
        if(product == null)
        {
            return ProductTools.None;
        }

        return product.ActiveTools;
    }

    //  Memebers:
    [SerializeField] private ProductTier[] _products;
}
