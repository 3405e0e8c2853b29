/// <summary>
/// A house scene entry with an added pair of integer From and To times.
/// </summary>
public class SceneData24h : SceneDataHouse
{
    public int TimeFrom { get; set; }
    public int TimeTo { get; set; }
}
