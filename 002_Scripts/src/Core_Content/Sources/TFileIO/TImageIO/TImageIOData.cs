/*
 * Lists the image formats available for output.
 */
namespace NordaVan.TCoreContent.TFileIO.TImageIO
{
	public enum EOutputImageFormat
	{
		PNG,
		EXR,
		JPG
	}
}
