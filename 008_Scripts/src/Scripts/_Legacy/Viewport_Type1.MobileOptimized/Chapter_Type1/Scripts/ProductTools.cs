/// <summary>
/// The tools a product scene activates.
/// </summary>
[System.Flags]
public enum ProductTools
{
    None = 0,
    Camera = 1 << 0,
    Carousel = 1 << 1
}
