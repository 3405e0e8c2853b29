namespace NordaVan.Albevex
{
    /// <summary>
    /// How a file's path or hash must compare with its counterpart for the file to be selected
    /// (UpdateHelper.FileMetaDataSelect).
    /// </summary>
    public enum FileCompareFlags
    {
        Any,
        RequireEqual,
        RequireNotEqual
    }
}
