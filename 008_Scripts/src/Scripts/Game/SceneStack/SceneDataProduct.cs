/// <summary>
/// A scene stack entry that also carries a product type value.
/// </summary>
public class SceneDataProduct : SceneData
{
    public EProductType ProductType { get; set; }
}
