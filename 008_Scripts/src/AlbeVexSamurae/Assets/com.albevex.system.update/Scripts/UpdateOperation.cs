/*
 * Runs the update's file steps as coroutines that share one lifecycle: Begin resets ReturnCode and
 * Progress and reports 0, and End stores the result, reports 100 on success and calls done.
 * Downloads go through AcquireIntern, which builds a Transfer, starts its worker thread and polls
 * it each frame, then copies the worker's ReturnCode and Data into the operation data.
 * GetProxiedOperation repeats AcquireIntern over a deduplicated connection list, while
 * AcquireProxied makes a single attempt. Move and Delete finish on their first step, and Wait
 * finishes after one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.Albevex
{
    /// <summary>
    /// The single update operations as coroutines: each reports its progress (progressed, 0 at the start, 100 when it
    /// succeeded) and its end (done), and leaves its outcome in data.ReturnCode (0 or one of UpdateReturnCodes).
    /// Downloads run on a worker thread; the coroutine waits for them frame by frame and stops them on request
    /// (AsyncTaskCancellation.Cancel or data.Abort).
    /// </summary>
    public static class UpdateOperation
    {
        //***********************************************
        // members
        //***********************************************
        const int TimeoutMilliseconds = 30000;


        //***********************************************
        // public members - methods
        //***********************************************
        /// <summary>
        /// Download through the connections the data names, in order: Proxy, ProxySecondary, then ProxyList
        /// (a null proxy is the direct connection). The next connection is tried only when the server was not
        /// reached at all; an answer of the server (also an HTTP error) ends the operation.
        /// </summary>
        public static IEnumerator GetProxiedOperation(UpdateOperationData data, AsyncTaskCancellation cancellation, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            // Only acquire data carries the proxies, credentials and download fields; any other
            // data ends at once with a cast failure, and End still calls done.
            UpdateOperationDataAcquire acquire = data as UpdateOperationDataAcquire;
            if (acquire == null)
            {
                End(data, UpdateReturnCodes.UpdateOperationDataCastFail, done, progressed);
                yield break;
            }

            // Connections are collected in preference order with repeats dropped, e.g. Proxy null,
            // ProxySecondary null, ProxyList [p, null] gives [null, p], so no connection is tried
            // twice.
            List<IWebProxy> connections = new List<IWebProxy>();
            AddConnection(connections, acquire.Proxy);
            AddConnection(connections, acquire.ProxySecondary);
            if (acquire.ProxyList != null)
            {
                foreach (var proxy in acquire.ProxyList)
                {
                    AddConnection(connections, proxy);
                }
            }

            // The list always holds at least Proxy (possibly null, the direct connection), so at
            // least one attempt is made.
            for (int i = 0; i < connections.Count; ++i)
            {
                Transfer transfer = null;
                // The callback captures the attempt's Transfer so its Reached flag can be read
                // afterwards; it stays null when cancellation was set before a request was
                // created.
                IEnumerator attempt = AcquireIntern(acquire, connections[i], cancellation, progressed, t => transfer = t);
                // The inner enumerator is stepped by hand and each value it yields is passed on,
                // so the attempt runs inside this coroutine's frames.
                while (attempt.MoveNext())
                {
                    yield return attempt.Current;
                }

                bool reached = transfer != null && transfer.Reached;
                // Stops on success, on any server answer (an HTTP error is final rather than a
                // reason to switch) or on cancellation. Only an unreached server moves on, and
                // after the last connection its ReturnCode remains.
                if (acquire.ReturnCode == 0 || reached || IsCancelled(acquire, cancellation))
                {
                    break;
                }

                // The next connection is named in the log only when one remains.
                if (i + 1 < connections.Count)
                {
                    Debug.Log("[UpdateOperation.GetProxiedOperation] " + acquire.Source + " not reached through "
                        + UpdateConnectionCheck.ProxyToString(connections[i]) + ", trying " + UpdateConnectionCheck.ProxyToString(connections[i + 1]));
                }
            }

            // done is called once, after all attempts, so listeners see only the final ReturnCode
            // and DownloadData.
            if (done != null)
            {
                done(acquire);
            }
        }


        /// <summary>
        /// Download through the data's Proxy (null: the direct connection).
        /// </summary>
        public static IEnumerator AcquireProxied(UpdateOperationData data, AsyncTaskCancellation cancellation, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            UpdateOperationDataAcquire acquire = data as UpdateOperationDataAcquire;
            if (acquire == null)
            {
                End(data, UpdateReturnCodes.UpdateOperationDataCastFail, done, progressed);
                yield break;
            }

            // No started callback is needed, since a single attempt never decides on retrying.
            IEnumerator attempt = AcquireIntern(acquire, acquire.Proxy, cancellation, progressed, null);
            while (attempt.MoveNext())
            {
                yield return attempt.Current;
            }

            if (done != null)
            {
                done(acquire);
            }
        }


        /// <summary>
        /// Move the Source file to the Target file (replacing it, creating its folder).
        /// </summary>
        public static IEnumerator Move(UpdateOperationData data, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            Begin(data, progressed);
            // The move happens on the first MoveNext; a false result from MoveAndReplaceFile
            // becomes UpdateOperationWriteFail.
            bool moved = PersistentDataIO.MoveAndReplaceFile(data.Source, data.Target);
            End(data, moved ? 0 : UpdateReturnCodes.UpdateOperationWriteFail, done, progressed);
            yield break;
        }


        /// <summary>
        /// Delete the Source file or folder (with its content); nothing there counts as deleted.
        /// </summary>
        public static IEnumerator Delete(UpdateOperationData data, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            Begin(data, progressed);
            bool deleted = PersistentDataIO.DeleteFileOrDirectory(data.Source);
            End(data, deleted ? 0 : UpdateReturnCodes.UpdateOperationWriteFail, done, progressed);
            yield break;
        }


        /// <summary>
        /// Wait one frame.
        /// </summary>
        public static IEnumerator Wait(UpdateOperationData data, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            // Progress is reported as 0 before the one-frame pause and 100 after it, and
            // ReturnCode is always 0.
            Begin(data, progressed);
            yield return null;
            End(data, 0, done, progressed);
        }


        //***********************************************
        // methods
        //***********************************************
        static IEnumerator AcquireIntern(UpdateOperationDataAcquire data, IWebProxy proxy, AsyncTaskCancellation cancellation, Action<UpdateOperationData> progressed, Action<Transfer> started)
        {
            Begin(data, progressed);
            // Clearing DownloadData first means a failed or retried attempt never leaves bytes
            // from an earlier attempt behind.
            data.DownloadData = null;

            // Cancellation before a request exists ends the attempt with WebClientCancelled;
            // started is never called, so the caller's transfer stays null.
            if (IsCancelled(data, cancellation))
            {
                data.ReturnCode = UpdateReturnCodes.WebClientCancelled;
                yield break;
            }

            // The body is written to Target when it is non-empty and kept in memory when
            // GetDownloadData is true; both, one or neither may apply.
            Transfer transfer = Transfer.Create(data.Source, "GET", proxy, data.AuthUserPass, data.Target, data.GetDownloadData, cancellation);
            if (started != null)
            {
                started(transfer);
            }
            // Without a request nothing is started, so WebClientNull is final and the caller sees
            // no reached server.
            if (transfer == null)
            {
                Debug.LogWarning("[UpdateOperation.Acquire] no request possible for " + data.Source);
                data.ReturnCode = UpdateReturnCodes.WebClientNull;
                yield break;
            }

            transfer.Start();
            // Cancellation is rechecked every frame. Repeated Abort calls return early, and the
            // loop keeps waiting for Done so ReturnCode is read only after the worker has set it.
            while (!transfer.Done)
            {
                if (IsCancelled(data, cancellation))
                {
                    transfer.Abort();
                }

                yield return null;

                // Progress is reported only when the percent changes while the transfer runs; with
                // an unknown length Percent stays 0, so no intermediate progress appears before
                // the final 100.
                float progress = transfer.Percent;
                if (progress != data.Progress && !transfer.Done)
                {
                    data.Progress = progress;
                    if (progressed != null)
                    {
                        progressed(data);
                    }
                }
            }

            // ReturnCode is copied before the check so callers see the transfer's code on failure
            // too, while DownloadData then stays null.
            data.ReturnCode = transfer.ReturnCode;
            if (transfer.ReturnCode != 0)
            {
                Debug.LogWarning("[UpdateOperation.Acquire] " + data.Source + " through " + UpdateConnectionCheck.ProxyToString(proxy)
                    + ": " + transfer.Error + " (ReturnCode " + transfer.ReturnCode + ")");
                yield break;
            }

            // Data is null when GetDownloadData was false, even on success.
            data.DownloadData = transfer.Data;
            data.Progress = 100;
            if (progressed != null)
            {
                progressed(data);
            }
        }


        /// <summary>
        /// Every operation starts here with ReturnCode and Progress reset to 0, reported once
        /// through progressed.
        /// </summary>
        static void Begin(UpdateOperationData data, Action<UpdateOperationData> progressed)
        {
            data.ReturnCode = 0;
            data.Progress = 0;
            if (progressed != null)
            {
                progressed(data);
            }
        }


        /// <summary>
        /// Progress is raised to 100 only on success; a failure keeps the last progress and is
        /// logged with the data's ToString before done is called.
        /// </summary>
        static void End(UpdateOperationData data, int returnCode, Action<UpdateOperationData> done, Action<UpdateOperationData> progressed)
        {
            data.ReturnCode = returnCode;
            if (returnCode == 0)
            {
                data.Progress = 100;
                if (progressed != null)
                {
                    progressed(data);
                }
            }
            else
            {
                Debug.LogWarning("[UpdateOperation] failed: " + data);
            }

            if (done != null)
            {
                done(data);
            }
        }


        /// <summary>
        /// Either stop signal counts: the operation's own Abort flag or the shared cancellation.
        /// </summary>
        static bool IsCancelled(UpdateOperationData data, AsyncTaskCancellation cancellation)
        {
            return data.Abort || (cancellation != null && cancellation.Cancel);
        }


        /// <summary>
        /// A proxy already in the list (by Equals, so null matches null) is skipped, keeping
        /// first-seen order.
        /// </summary>
        static void AddConnection(List<IWebProxy> connections, IWebProxy proxy)
        {
            if (!connections.Contains(proxy))
            {
                connections.Add(proxy);
            }
        }


        //***********************************************
        // worker
        //***********************************************
        /// <summary>
        /// One web request on a worker thread: the response body goes to a file (Target) and/or into memory.
        /// Reached tells whether the server (or the proxy in its place) answered at all.
        /// </summary>
        internal sealed class Transfer
        {
            readonly WebRequest _request;
            readonly string _target;
            readonly bool _keepData;
            readonly AsyncTaskCancellation _cancellation;
            /// <summary>
            /// _received and _total are written by the worker and read on the main thread through
            /// Interlocked, since 64-bit reads are not atomic on every platform.
            /// </summary>
            long _received;
            /// <summary>
            /// Stays -1 until a response arrives, and also when the response's length is unknown;
            /// Percent then reports 0.
            /// </summary>
            long _total = -1;
            volatile bool _done;
            /// <summary>
            /// Set by Abort from the main thread or by the worker when it sees the cancellation;
            /// either way the outcome becomes WebClientCancelled.
            /// </summary>
            volatile bool _aborted;
            /// <summary>
            /// Marks that this worker opened Target, so cleanup deletes Target only then, and an
            /// earlier failure leaves an existing file untouched.
            /// </summary>
            bool _created;

            public bool Done { get { return _done; } }

            /// <summary>
            /// Reached, ReturnCode, Error and Data are written only by the worker, and the
            /// coroutines read them after Done.
            /// </summary>
            public bool Reached { get; private set; }

            public int ReturnCode { get; private set; }

            public string Error { get; private set; }

            public byte[] Data { get; private set; }

            public float Percent
            {
                get
                {
                    long total = Interlocked.Read(ref _total);
                    // Example: 40960 of 163840 bytes gives 25; the clamp keeps a body longer than
                    // its declared length at 100.
                    return total > 0 ? Mathf.Clamp(100f * Interlocked.Read(ref _received) / total, 0f, 100f) : 0f;
                }
            }

            Transfer(WebRequest request, string target, bool keepData, AsyncTaskCancellation cancellation)
            {
                _request = request;
                _target = target;
                _keepData = keepData;
                _cancellation = cancellation;
            }

            /// <summary>
            /// The request for a URL, or null when none can be made (no URL, unknown scheme).
            /// The worker stops reading once the cancellation is set, even when no coroutine waits for it any more.
            /// </summary>
            public static Transfer Create(string url, string method, IWebProxy proxy, PairStringString auth, string target, bool keepData, AsyncTaskCancellation cancellation)
            {
                // Any exception while building the request, such as a malformed URL or an
                // unsupported scheme, turns into a null Transfer.
                WebRequest request;
                try
                {
                    request = WebRequest.Create(url);
                    request.Method = method;
                    request.Proxy = proxy;
                    // Timeout bounds waiting for the response; for HTTP, ReadWriteTimeout also
                    // bounds each read of the body, both 30 seconds.
                    request.Timeout = TimeoutMilliseconds;
                    // Basic authentication is sent up front as base64 of user:password in UTF-8,
                    // e.g. user u with a null password gives u: and the header Basic dTo=; no
                    // header is added without a user name.
                    if (auth != null && !string.IsNullOrEmpty(auth.Key))
                    {
                        string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(auth.Key + ":" + (auth.Value ?? "")));
                        request.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;
                    }
                    HttpWebRequest http = request as HttpWebRequest;
                    if (http != null)
                    {
                        http.ReadWriteTimeout = TimeoutMilliseconds;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                // An empty target becomes null, which means no file is written.
                return new Transfer(request, string.IsNullOrEmpty(target) ? null : target, keepData, cancellation);
            }

            public void Start()
            {
                // A background thread does not keep the process alive at exit if the request
                // hangs.
                Thread worker = new Thread(Run) { IsBackground = true, Name = "UpdateOperation " + _request.RequestUri };
                worker.Start();
            }

            public void Abort()
            {
                // A finished or already aborted transfer is left alone. Exceptions from
                // WebRequest.Abort are ignored, since the worker reports the outcome as cancelled
                // once _aborted is set.
                if (_done || _aborted)
                {
                    return;
                }
                _aborted = true;
                try
                {
                    _request.Abort();
                }
                catch (Exception)
                {
                }
            }

            void Run()
            {
                // Marks the spans where a failure is a local file error rather than a network one;
                // the general catch then reports UpdateOperationWriteFail.
                bool writing = false;
                try
                {
                    using (WebResponse response = _request.GetResponse())
                    {
                        // Any response obtained here counts as reached; HTTP error statuses arrive
                        // as a WebException instead and are handled below.
                        Reached = true;
                        Interlocked.Exchange(ref _total, response.ContentLength);
                        using (Stream input = response.GetResponseStream())
                        {
                            MemoryStream memory = _keepData ? new MemoryStream() : null;
                            FileStream file = null;
                            try
                            {
                                if (_target != null)
                                {
                                    writing = true;
                                    // GetFullPath lets a bare file name resolve to the working
                                    // directory's folder instead of an empty directory name.
                                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_target)));
                                    // FileMode.Create truncates an existing file, so a retry
                                    // starts from an empty file.
                                    file = new FileStream(_target, FileMode.Create, FileAccess.Write);
                                    _created = true;
                                    writing = false;
                                }

                                byte[] buffer = new byte[81920];
                                int read;
                                // A null response stream reads as an empty body.
                                while (input != null && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    // The shared cancellation is polled once per buffer, so the
                                    // worker stops even when no coroutine calls Abort any more.
                                    if (_cancellation != null && _cancellation.Cancel)
                                    {
                                        _aborted = true;
                                    }
                                    if (_aborted)
                                    {
                                        // Throwing leads to the WebException catch with
                                        // RequestCanceled, which gives WebClientCancelled and
                                        // deletes the partial file.
                                        throw new WebException("The request was canceled.", WebExceptionStatus.RequestCanceled);
                                    }
                                    writing = true;
                                    if (file != null)
                                    {
                                        file.Write(buffer, 0, read);
                                    }
                                    if (memory != null)
                                    {
                                        memory.Write(buffer, 0, read);
                                    }
                                    writing = false;
                                    // Bytes are counted only after both writes, so Percent never
                                    // runs ahead of what was stored.
                                    Interlocked.Add(ref _received, read);
                                }
                            }
                            finally
                            {
                                // The file is closed before the cleanup below tries to delete it.
                                if (file != null)
                                {
                                    file.Dispose();
                                }
                            }
                            // Data is set only after the whole body was read; after an exception
                            // it stays null.
                            Data = memory != null ? memory.ToArray() : null;
                        }
                    }
                    // An Abort arriving after the last read still turns a complete body into
                    // WebClientCancelled, and the file is then deleted below.
                    ReturnCode = _aborted ? UpdateReturnCodes.WebClientCancelled : 0;
                    Error = _aborted ? "The request was canceled." : null;
                }
                catch (WebException e)
                {
                    // A response inside the exception means the server or proxy answered with an
                    // error status, so the connection counts as reached and GetProxiedOperation
                    // does not switch; closing the response releases the connection.
                    if (e.Response != null)
                    {
                        Reached = true;
                        HttpWebResponse http = e.Response as HttpWebResponse;
                        Error = http != null ? "HTTP " + (int)http.StatusCode + " " + http.StatusDescription : e.Message;
                        e.Response.Close();
                    }
                    else
                    {
                        // No response, e.g. a timeout or failed connect, leaves Reached false so
                        // the next connection may be tried.
                        Error = e.Status + ": " + e.Message;
                    }
                    // Example: a timeout gives WebClientError, an unresolvable host or proxy name
                    // gives WebClientServerNameResolutionFailure, and any cancellation gives
                    // WebClientCancelled whatever the status.
                    ReturnCode = _aborted || e.Status == WebExceptionStatus.RequestCanceled ? UpdateReturnCodes.WebClientCancelled
                        : e.Status == WebExceptionStatus.NameResolutionFailure || e.Status == WebExceptionStatus.ProxyNameResolutionFailure ? UpdateReturnCodes.WebClientServerNameResolutionFailure
                        : UpdateReturnCodes.WebClientError;
                }
                catch (Exception e)
                {
                    Error = e.GetType().Name + ": " + e.Message;
                    // A failure while creating the folder, opening or writing the file gives
                    // UpdateOperationWriteFail; a failure reading the body gives
                    // WebClientGeneralError.
                    ReturnCode = _aborted ? UpdateReturnCodes.WebClientCancelled
                        : writing ? UpdateReturnCodes.UpdateOperationWriteFail
                        : UpdateReturnCodes.WebClientGeneralError;
                }

                // a failed download leaves no partial file behind
                if (ReturnCode != 0 && _created)
                {
                    // Errors while deleting are ignored, since ReturnCode already reports the
                    // failure.
                    try
                    {
                        if (File.Exists(_target))
                        {
                            File.Delete(_target);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Set last, so a reader that sees Done true finds every result property final.
                _done = true;
            }
        }
    }
}
