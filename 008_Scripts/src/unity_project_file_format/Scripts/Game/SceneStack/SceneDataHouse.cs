/// <summary>
/// A scene stack entry carrying a house type value.
/// </summary>
public class SceneDataHouse : SceneData
{
    public SceneDataHouseType Type { get; set; }
}
