using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Finds the connections through which the update server answers: the primary, secondary and tertiary proxy
    /// of the application (a null proxy is the direct connection) are tried at once with a HEAD request to the URL;
    /// every one that gets any answer from the server (also an HTTP error) counts as reached.
    /// </summary>
    public static class UpdateConnectionCheck
    {
        //***********************************************
        // types
        //***********************************************
        /// <summary>
        /// Input: URL and the proxies in order of preference. Result: the reached connections in that order
        /// (ResultProxyList), the first two of them as primary and secondary (the first twice if it is the only one). When none is reached, the results
        /// are the given proxies, so that the following request reports the real error.
        /// </summary>
        public class ConnectionCheckData
        {
            public string URL { get; set; }

            public IWebProxy ProxyPrimary { get; set; }

            public IWebProxy ProxySecondary { get; set; }

            public IWebProxy ProxyTertiary { get; set; }

            public IWebProxy ResultProxyPrimary { get; set; }

            public IWebProxy ResultProxySecondary { get; set; }

            public IWebProxy[] ResultProxyList { get; set; }
        }


        //***********************************************
        // public members - methods
        //***********************************************
        public static IEnumerator GetConnections(ConnectionCheckData data, AsyncTaskCancellation cancellation)
        {
            List<IWebProxy> candidates = new List<IWebProxy>();
            foreach (var proxy in new IWebProxy[] { data.ProxyPrimary, data.ProxySecondary, data.ProxyTertiary })
            {
                if (!candidates.Contains(proxy))
                {
                    candidates.Add(proxy);
                }
            }

            // results when no connection answers (or the check is cancelled)
            data.ResultProxyPrimary = data.ProxyPrimary;
            data.ResultProxySecondary = data.ProxySecondary;
            data.ResultProxyList = candidates.ToArray();

            List<UpdateOperation.Transfer> transfers = new List<UpdateOperation.Transfer>();
            foreach (var proxy in candidates)
            {
                UpdateOperation.Transfer transfer = UpdateOperation.Transfer.Create(data.URL, "HEAD", proxy, null, null, false, cancellation);
                if (transfer != null)
                {
                    transfer.Start();
                }
                transfers.Add(transfer);
            }

            while (!AllDone(transfers))
            {
                if (cancellation != null && cancellation.Cancel)
                {
                    foreach (var transfer in transfers)
                    {
                        if (transfer != null)
                        {
                            transfer.Abort();
                        }
                    }
                    Debug.Log("[UpdateConnectionCheck.GetConnections] cancelled: " + data.URL);
                    yield break;
                }
                yield return null;
            }

            List<IWebProxy> reached = new List<IWebProxy>();
            for (int i = 0; i < candidates.Count; ++i)
            {
                if (transfers[i] != null && transfers[i].Reached)
                {
                    reached.Add(candidates[i]);
                }
                else
                {
                    Debug.Log("[UpdateConnectionCheck.GetConnections] not reached through " + ProxyToString(candidates[i]) + ": "
                        + (transfers[i] != null ? transfers[i].Error : "no request possible for " + data.URL));
                }
            }

            Debug.Log("[UpdateConnectionCheck.GetConnections] " + data.URL + " reached through " + reached.Count + " of " + candidates.Count + " connections");

            if (reached.Count > 0)
            {
                data.ResultProxyPrimary = reached[0];
                // with one connection reached there is no other to fall back on
                data.ResultProxySecondary = reached.Count > 1 ? reached[1] : reached[0];
                data.ResultProxyList = reached.ToArray();
            }
        }


        /// <summary>
        /// A proxy for the log: its address, or "direct" for the direct connection.
        /// </summary>
        internal static string ProxyToString(IWebProxy proxy)
        {
            if (proxy == null)
            {
                return "direct";
            }

            WebProxy webProxy = proxy as WebProxy;
            if (webProxy != null && webProxy.Address != null)
            {
                return "proxy " + webProxy.Address;
            }

            return "proxy " + proxy;
        }


        //***********************************************
        // methods
        //***********************************************
        static bool AllDone(List<UpdateOperation.Transfer> transfers)
        {
            foreach (var transfer in transfers)
            {
                if (transfer != null && !transfer.Done)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
