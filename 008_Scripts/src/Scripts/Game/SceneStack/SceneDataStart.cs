/// <summary>
/// Start scene entry with two request flags. MainResources never prompts while this type is on top
/// of the stack.
/// </summary>
public class SceneDataStart : SceneData
{
	public bool RequestResourceReload { get; set; }
	public bool RequestAdditionalScenes { get; set; }
}
