/*
 * Runs an update check against a server as a singleton. Check picks a base URL, either the pinned
 * URL or the first entry of URLs. CheckIntern then either replays a response less than an hour old
 * or starts CheckCoroutine on the shared HelperMonoBehaviour. The coroutine probes proxies,
 * requests the check message and, when new content is reported, requests the file list, filling
 * one UpdateCheckResponse that is announced through UpdateCheckInit at the start and
 * UpdateCheckDone at the end. While _coroutine is set a second check is rejected, Active must be
 * true for any check to start, and a failed check moves on to the next entry of URLs.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;

namespace NordaVan.Albevex
{
    public class UpdateCheck : SingletonCSharp<UpdateCheck>
    {
        //
        // events
        //

        public event Action<UpdateCheckResponse> UpdateCheckInit;
        /// <summary>
        /// Raised once per accepted check: with the filled response, with the cached response, or
        /// from Cancel with a new response that has Aborted true and ReturnCode 1.
        /// </summary>
        public event Action<UpdateCheckResponse> UpdateCheckDone;
        /// <summary>
        /// Raised instead of the other events when CheckIntern turns a request away because a check
        /// is already running or Active is false.
        /// </summary>
        public event Action UpdateCheckRejected;
        /// <summary>
        /// Raised from the Active setter on its first assignment whatever the value, and afterwards
        /// only when the value changes.
        /// </summary>
        public event Action<bool> ActiveChanged;

        //
        // propert7
        //

        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// Setting URLs keeps the first occurrence of each entry in order, so [a, b, a] becomes [a,
        /// b].
        /// </summary>
        public string[] URLs
        {
            get
            {
                return _urls;
            }
            set
            {
                if (value == null)
                {
                    _urls = null;
                }
                else
                {
                    List<string> distinctUrls = new List<string>(value.Length);
                    foreach (string entry in value)
                    {
                        if (!distinctUrls.Contains(entry))
                        {
                            distinctUrls.Add(entry);
                        }
                    }
                    _urls = distinctUrls.ToArray();
                }
                // This runs for null as well, so any assignment to URLs drops a URL pinned by an
                // earlier successful check and makes the next Check start from URLs[0].
                URL = null;
            }
        }

        /// <summary>
        /// Set while a fetched check is in flight and cleared when it finishes or is cancelled; the
        /// cached path in CheckIntern returns before setting it.
        /// </summary>
        public UpdateCheckResponse ActiveResponse { get; private set; }
        /// <summary>
        /// Stored at the end of every completed coroutine run whatever its ReturnCode, so a failed
        /// response can also be replayed from the cache.
        /// </summary>
        public UpdateCheckResponse LastResponse { get; private set; }
        public DateTime LastCheck { get; private set; }
        public PairStringString HttpAuth { get; set; }

        public bool Active
        {
            get
            {
                // An Active that was never assigned reads as false, so CheckIntern rejects every
                // check until Active is set true.
                if (!_active.HasValue)
                {
                    return false;
                }
                return _active.Value;
            }
            set
            {
                if (_active.HasValue && value == _active.Value)
                {
                    return;
                }
                _active = value;
                if (ActiveChanged != null)
                {
                    ActiveChanged(value);
                }
            }
        }

        /*
         * fields
         */

        private AsyncTaskCancellation _cancellationToken;
        private Coroutine _coroutine;
        private Coroutine _coroutine2;
        private bool? _active;
        private string _url;
        private string[] _urls;

        /// <summary>
        /// Returns LastResponse only while LastCheck is under 60 minutes old: a check made 59
        /// minutes ago is reused, one made 60 minutes ago is not.
        /// </summary>
        public bool GetMostRecentResponse(out UpdateCheckResponse response)
        {
            bool result = false;
            response = null;
            if (LastResponse != null)
            {
                DateTime checkDate = DateTime.Now;
                if ((checkDate - LastCheck).TotalMinutes < 60)
                {
                    response = LastResponse;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the pinned URL if one is set, otherwise URLs[0]; with neither it logs and returns
        /// without raising any event.
        /// </summary>
        public void Check(bool force)
        {
            string urlBase = URL;
            if (urlBase == null && !DotNetHelper.NullOrEmpty(URLs))
            {
                urlBase = URLs[0];
            }
            if (urlBase == null)
            {
                Debug.Log("[UpdateCheck.Check] no URL");
                return;
            }
            CheckIntern(force, urlBase);
        }

        /// <summary>
        /// Takes an explicit base URL, which lets CheckCoroutine aim the failover retry at the next
        /// URL.
        /// </summary>
        public void CheckIntern(bool force, string urlBase)
        {
            // _coroutine stays set until the running coroutine clears it, so overlapping calls are
            // rejected rather than queued.
            if (_coroutine != null || !this.Active)
            {
                // invoke response unavailable
                if (UpdateCheckRejected != null)
                {
                    UpdateCheckRejected();
                }
                return;
            }

            UpdateCheckResponse response = null;
            if (!force)
            {
                // Without force, a fresh cached response is replayed through both events
                // synchronously and no request is made.
                if (GetMostRecentResponse(out response))
                {
                    OnUpdateCheckInit(response);
                    OnUpdateCheckDone(response);
                    return;
                }
            }
            response = new UpdateCheckResponse()
            {
                AppVersionCurrent = UpdateHelper.AppVersion,
                ContentVersionCurrent = UpdateHelper.ContentVersion,
                URL = urlBase,
                ReturnCode = 0,
                Aborted = false,
                URLs = URLs
            };

            ActiveResponse = response;

            OnUpdateCheckInit(response);

            // The query carries platform and the current app and content versions, giving
            // base?request=check&platform=P&version=V&content=C.
            string url = urlBase;
            url += "?request=check";
            url += "&platform="+ UpdateHelper.GetPlatform();
            url += "&version=" + response.AppVersionCurrent;
            url += "&content=" + response.ContentVersionCurrent;

            // The {0} placeholder is filled later through string.Format with the content version
            // that the check reports as available.
            string urlFilelist = urlBase;
            urlFilelist += "?request=get";
            urlFilelist += "&platform=" + UpdateHelper.GetPlatform();
            urlFilelist += "&content={0}";

            Debug.Log("[UpdateCheck.Check]" +
                "\nurl: " + url +
                "\nurlFilelist: " + urlFilelist +
                "\nresponse: " + response);

            // This class is not a MonoBehaviour, so the coroutine runs on the persistent
            // HelperMonoBehaviour.
            _coroutine = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.Instance.StartCoroutine(
                CheckCoroutine(url, urlFilelist, response));
        }

        /// <summary>
        /// Stops the outer coroutine and the current inner one and flags the inner task's token.
        /// Only when a check was running does it clear ActiveResponse and raise UpdateCheckDone
        /// with a new response marked Aborted and ReturnCode 1.
        /// </summary>
        public void Cancel()
        {
            // Captured before _coroutine is nulled below, because it decides whether the abort is
            // announced.
            bool canceled = _coroutine != null;

            // With no helper instance, nothing is stopped here, but the token below is still
            // flagged.
            HelperMonoBehaviour helperMonoBehaviourInstance = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.InstanceQuery;

            if (helperMonoBehaviourInstance != null)
            {
                if (_coroutine != null)
                {
                    helperMonoBehaviourInstance.StopCoroutine(_coroutine);
                    _coroutine = null;
                }

                if (_coroutine2 != null)
                {
                    helperMonoBehaviourInstance.StopCoroutine(_coroutine2);
                    _coroutine2 = null;
                }
            }

            if (_cancellationToken != null)
            {
                _cancellationToken.Cancel = true;
            }

            if (canceled)
            {
                ActiveResponse = null;
                OnUpdateCheckDone(new UpdateCheckResponse()
                {
                    Aborted = true,
                    ReturnCode = 1
                });
            }
        }

        /// <summary>
        /// Runs up to three stages. Each stage starts an inner coroutine and records it in
        /// _coroutine2 with a fresh token so Cancel can stop or flag it, waits for it, clears both
        /// and then waits one more frame.
        /// </summary>
        public IEnumerator CheckCoroutine(string url, string urlFilelist, UpdateCheckResponse response)
        {
            // The connection check gets the request URL and the three proxies from
            // ApplicationProxy; the proxies it settles on are read back from dataConnectionCheck
            // after it ends.
            UpdateConnectionCheck.ConnectionCheckData dataConnectionCheck = new UpdateConnectionCheck.ConnectionCheckData()
            {
                URL = url,
                ProxyPrimary = SingletonCSharp<ApplicationProxy>.Instance.Proxy,
                ProxySecondary = SingletonCSharp<ApplicationProxy>.Instance.ProxySecondary,
                ProxyTertiary = SingletonCSharp<ApplicationProxy>.Instance.ProxyTertiary
            };
            _cancellationToken = new AsyncTaskCancellation();
            _coroutine2 = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.Instance.StartCoroutine(
                UpdateConnectionCheck.GetConnections(dataConnectionCheck, _cancellationToken));
            yield return _coroutine2;
            _coroutine2 = null;
            _cancellationToken = null;
            yield return null;

            IWebProxy proxyPrimary = dataConnectionCheck.ResultProxyPrimary;
            IWebProxy proxySecondary = dataConnectionCheck.ResultProxySecondary;
            IWebProxy[] proxyList = dataConnectionCheck.ResultProxyList;

            // The check request uses the proxies found above and HttpAuth; GetDownloadData asks
            // for the body, which HandleResponse parses.
            UpdateOperationDataAcquire data = new UpdateOperationDataAcquire()
            {
                Source = url,
                GetDownloadData = true,
                Proxy = proxyPrimary,
                ProxySecondary = proxySecondary,
                ProxyList = proxyList,
                AuthUserPass = HttpAuth
            };
            _cancellationToken = new AsyncTaskCancellation();
            IEnumerator updateOp = UpdateOperation.GetProxiedOperation(data, _cancellationToken, null, null);
            _coroutine2 = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.Instance.StartCoroutine(updateOp);
            yield return _coroutine2;
            _coroutine2 = null;
            _cancellationToken = null;
            yield return null;

            // HandleResponse sets ReturnCode, so a non-negative code here means the check message
            // was parsed.
            this.HandleResponse(data.DownloadData, data.ReturnCode, response);
            if (response.ReturnCode >= 0)
            {
                // Pins the URL that answered, so later Check calls use it instead of URLs[0].
                URL = response.URL;
            }
            

            // The file list is fetched only when the check message was parsed and reports new
            // content. A failed file-list parse sets ReturnCode to -3, which starts the failover
            // below.
            if (response.ReturnCode >= 0 && response.NewContentAvailable)
            {
                data = new UpdateOperationDataAcquire()
                {
                    Source = string.Format(urlFilelist, response.ContentVersionAvailable),

                    GetDownloadData = true,
                    Proxy = proxyPrimary,
                    ProxySecondary = proxySecondary,
                    ProxyList = proxyList,
                    AuthUserPass = HttpAuth
                };
                _cancellationToken = new AsyncTaskCancellation();
                updateOp = UpdateOperation.GetProxiedOperation(data, _cancellationToken, null, null);
                _coroutine2 = SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.Instance.StartCoroutine(updateOp);
                yield return _coroutine2;
                _coroutine2 = null;
                _cancellationToken = null;
                yield return null;

                this.HandleFileListResponse(data.DownloadData, response);
            }

            // LastCheck and LastResponse are set before UpdateCheckDone fires, so handlers calling
            // GetMostRecentResponse see this result.
            LastCheck = DateTime.Now;
            LastResponse = response;

            ActiveResponse = null;
            OnUpdateCheckDone(response);

            // Cleared after UpdateCheckDone, so a Check called from a Done handler is rejected. It
            // is cleared before the failover call below, which would otherwise be rejected too.
            _coroutine = null;

            // Failover moves to the entry after the failed URL, or to the first entry if that URL
            // is not listed. With URLs [A, B, C], a failure at B checks C with force, and a
            // failure at C gives idx 3, so URL is cleared and the chain stops.
            if (response.ReturnCode < 0 && !DotNetHelper.NullOrEmpty(response.URLs))
            {
                int idx = Array.IndexOf(response.URLs, response.URL);
                idx = idx < 0 ? 0 : idx + 1;
                if (idx >= response.URLs.Length)
                {
                    Debug.Log("<color=green>[UpdateCheck.CheckCoroutine]</color> all URLs checked");
                    URL = null;
                }
                else
                {
                    Debug.Log("<color=green>[UpdateCheck.CheckCoroutine]</color> next URL: " + response.URLs[idx]);
                    CheckIntern(true, response.URLs[idx]);
                }
            }
        }

        private void OnUpdateCheckInit(UpdateCheckResponse response)
        {
            if (UpdateCheckInit != null)
            {
                UpdateCheckInit(response);
            }
        }

        private void OnUpdateCheckDone(UpdateCheckResponse response)
        {
            if (UpdateCheckDone != null)
            {
                UpdateCheckDone(response);
            }
        }

        /// <summary>
        /// If deserialization yields null or Status is negative, a negative transport code is kept
        /// and any other code becomes UpdateCheckInvalidStatus. On success, the available versions
        /// and archive are copied and ReturnCode is reset to 0.
        /// </summary>
        private void HandleResponse(byte[] data, int returnCode, UpdateCheckResponse response)
        {
            UpdateCheckMessage message = JsonHelper.Deserialize<UpdateCheckMessage>(data);
            if (message == null || message.Status < 0)
            {
                response.ReturnCode = returnCode < 0 ? returnCode : UpdateReturnCodes.UpdateCheckInvalidStatus;
                return;
            }
            response.AppVersionAvailable = message.Version;
            response.ContentVersionAvailable = message.Content;
            response.Archive = message.Archive;

            response.ReturnCode = 0;
        }

        /// <summary>
        /// On failure, ReturnCode becomes -3 and ContentVersionAvailable is cleared. On success,
        /// Files and Path are copied and ReturnCode stays as HandleResponse set it.
        /// </summary>
        private void HandleFileListResponse(byte[] data, UpdateCheckResponse response)
        {
            UpdateGetMessage message = JsonHelper.Deserialize<UpdateGetMessage>(data);
            if (message == null || message.Status < 0)
            {
                response.ReturnCode = -3;
                response.ContentVersionAvailable = null;
                return;
            }
            response.Files = message.Files;
            response.FilesPathPrefix = message.Path;
        }
    }
}
