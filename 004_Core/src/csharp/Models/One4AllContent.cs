/*
 * Lists the kinds of content, with Unknown as the default value.
 */
namespace NordaVan.CoreOne4All.GUI
{
    public enum EContentType
    {
        Unknown,
        Text,
        Image,
        Video,        
        PDF,
        Link,
    };
}
