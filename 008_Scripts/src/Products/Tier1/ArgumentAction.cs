/// <summary>
/// What a product argument button does with its args: open a gallery or a scene (the "_action" value in the content JSON).
/// </summary>
public enum ArgumentAction
{
    None = 0,
    Gallery = 1,
    Scene = 2
}
