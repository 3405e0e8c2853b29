namespace NordaVan.Albevex
{
    /// <summary>
    /// Cancellation request handed to a running asynchronous task (a download, a connection check):
    /// setting Cancel stops it; the task reads it from its worker as well.
    /// </summary>
    public class AsyncTaskCancellation
    {
        private volatile bool _cancel;

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
