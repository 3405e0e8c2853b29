/*
 * Options for taking one or a sequence of screenshots, at a fixed or relative size.
 */
namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
	public enum EScreenshotTakerMode
	{
		Single,
		Sequence
	}

	public enum EScreenshotSizeMode
	{
		Fixed,
		Relative
	}
}
