namespace NordaVan.Albevex
{
    /// <summary>
    /// States of a whole update process (UpdateClient2/UpdateClient3).
    /// </summary>
    public enum UpdateProcessState
    {
        Started,
        Running,
        Done
    }


    /// <summary>
    /// A whole update process: what it applies (content hash, change list, local and remote files) and how it stands.
    /// ReturnCode: 0 success, 1 aborted, negative an error (UpdateReturnCodes or -1 for invalid update data).
    /// </summary>
    public class UpdateProcessData
    {
        public string URL { get; set; }

        public string ContentHash { get; set; }

        public ChangeList Changelist { get; set; }

        public FileMetaData[] FilesLocal { get; set; }

        public FileMetaData[] FilesRemote { get; set; }

        public UpdateProcessState State { get; set; }

        public int ReturnCode { get; set; }

        public bool Abort { get; set; }

        /// <summary>
        /// The operation running now.
        /// </summary>
        public UpdateOperationData CommandCurrent { get; set; }

        public override string ToString()
        {
            return "State: " + State + " ReturnCode: " + ReturnCode + " Abort: " + Abort
                + " URL: " + URL + " ContentHash: " + ContentHash
                + " Changelist: " + (Changelist != null ? Changelist.ToString() : "null")
                + " FilesLocal: " + (FilesLocal != null ? FilesLocal.Length.ToString() : "null")
                + " FilesRemote: " + (FilesRemote != null ? FilesRemote.Length.ToString() : "null");
        }
    }


    /// <summary>
    /// Progress of a whole update process: operations done of all operations.
    /// </summary>
    public class UpdateProcessProgressData
    {
        public int CommandCount { get; set; }

        public int CommandsDoneCount { get; set; }

        public long TotalDownloadSize { get; set; }

        /// <summary>
        /// Fraction of the operations done, 0 to 1 (a progress slider's range).
        /// </summary>
        public float Progress
        {
            get
            {
                if (CommandCount <= 0)
                {
                    return 0f;
                }

                float progress = (float)CommandsDoneCount / CommandCount;
                return progress < 0f ? 0f : (progress > 1f ? 1f : progress);
            }
        }
    }
}
