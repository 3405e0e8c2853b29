using System.Net;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;

namespace NordaVan.Albevex
{
    /// <summary>
    /// The kinds of single update operations (see UpdateOperation).
    /// </summary>
    public enum UpdateOperationCommand
    {
        Acquire,
        Move,
        Delete,
        Wait
    }


    /// <summary>
    /// One update operation: its command, source and target, and its outcome.
    /// Move: Source file to Target file. Delete: Source file or folder. Wait: one frame.
    /// </summary>
    public class UpdateOperationData
    {
        //***********************************************
        // public members - properties
        //***********************************************
        public UpdateOperationCommand Command { get; set; }

        public string Source { get; set; }

        public string Target { get; set; }

        /// <summary>
        /// 0 when the operation succeeded, else one of UpdateReturnCodes.
        /// </summary>
        public int ReturnCode { get; set; }

        /// <summary>
        /// Progress of the running operation in percent (0 at its start, 100 when it succeeded).
        /// </summary>
        public float Progress { get; set; }

        public int RetryCount { get; set; }

        /// <summary>
        /// Set to stop the running operation.
        /// </summary>
        public bool Abort
        {
            get { return _abort; }
            set { _abort = value; }
        }

        private volatile bool _abort;


        //***********************************************
        // methods
        //***********************************************
        public override string ToString()
        {
            return Command + " source: " + Source + " target: " + Target + " returnCode: " + ReturnCode
                + " progress: " + Progress + " retryCount: " + RetryCount + (Abort ? " aborted" : "");
        }
    }


    /// <summary>
    /// A download: Source (URL) to Target (file) and/or to DownloadData (GetDownloadData),
    /// with HTTP basic authentication (AuthUserPass: Key user, Value password) and the connections to try:
    /// Proxy, then ProxySecondary, then ProxyList (a null proxy is the direct connection).
    /// </summary>
    public class UpdateOperationDataAcquire : UpdateOperationData
    {
        public UpdateOperationDataAcquire()
        {
            Command = UpdateOperationCommand.Acquire;
        }

        public bool GetDownloadData { get; set; }

        public byte[] DownloadData { get; set; }

        public PairStringString AuthUserPass { get; set; }

        public IWebProxy Proxy { get; set; }

        public IWebProxy ProxySecondary { get; set; }

        public IWebProxy[] ProxyList { get; set; }

        public override string ToString()
        {
            return base.ToString()
                + " auth: " + (AuthUserPass != null && !string.IsNullOrEmpty(AuthUserPass.Key) ? AuthUserPass.Key : "none")
                + " proxy: " + UpdateConnectionCheck.ProxyToString(Proxy)
                + " downloadData: " + (DownloadData != null ? DownloadData.Length.ToString() : "null");
        }
    }
}
