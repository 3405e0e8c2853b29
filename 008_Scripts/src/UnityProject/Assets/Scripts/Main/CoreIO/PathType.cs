namespace NordaVan.Albevex
{
    /// <summary>
    /// The local folders of the content update (PersistentDataIO.GetPath):
    /// content (in use), download (new files) and temporary (files moved out of the content).
    /// </summary>
    public enum PathType
    {
        Content,
        Download,
        Temporary
    }
}
