/// <summary>
/// Kind of a gallery item, taken from its file extension.
/// </summary>
public enum EGalleryType
{
    Image = 0,
    Video = 1
}
