/// <summary>
/// A scene stack entry: the scene name that SceneStack loads, plus a back-button flag and a header
/// string.
/// </summary>
public class SceneData
{
    public string SceneName { get; set; }
    public bool HasBackButton { get; set; }
    public string UIHeader { get; set; }
}
