/*
 * Chooses update server URLs and HTTP credentials and pushes them into the UpdateCheck singleton.
 * Apply takes the mode from the serialized field, or from the -updateurlmode integer argument when
 * it is given. It then calls the matching Apply method, which builds a URL list that a
 * command-line argument may replace and sets the credentials. Alongside it, CSharpWebRequestTester
 * fetches a serialized URL through UpdateOperation.AcquireProxied, then logs the outcome and
 * appends it to a Text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;
using UnityEngine.UI;
namespace NordaVan.Albevex
{
	public class UpdateServerSelection : MonoBehaviour
	{
		[SerializeField]
		private Mode _mode;

		[SerializeField]
		private URIBuilder _uriOfficial = new URIBuilder();

		[SerializeField]
		private URIBuilder _uriOfficial2 = new URIBuilder();

		[SerializeField]
		private URIBuilder _uriOfficialTest = new URIBuilder();

		[SerializeField]
		private URIBuilder _uriOfficialTest2 = new URIBuilder();

		[SerializeField]
		private URIBuilder _uriCustom = new URIBuilder();

		[SerializeField]
		private PairStringString _httpAuthOfficial;

		[SerializeField]
		private PairStringString _httpAuthOfficialTest;

		[SerializeField]
		private PairStringString _httpAuthCustom;

		/// <summary>
		/// These are write-only pass-throughs, and each does nothing while the UpdateCheck
		/// singleton is null.
		/// </summary>
		public string URL
		{
			set
			{
				if (SingletonCSharp<UpdateCheck>.Instance != null)
				{
					SingletonCSharp<UpdateCheck>.Instance.URL = value;
				}
			}
		}

		public string[] URLs
		{
			set
			{
				if (SingletonCSharp<UpdateCheck>.Instance != null)
				{
					SingletonCSharp<UpdateCheck>.Instance.URLs = value;
				}
			}
		}

		public PairStringString HttpAuth
		{
			set
			{
				if (SingletonCSharp<UpdateCheck>.Instance != null)
				{
					SingletonCSharp<UpdateCheck>.Instance.HttpAuth = value;
				}
			}
		}

		public void ApplyOfficial()
		{
			// By default both official URIs are used. A readable -updateurl value replaces them
			// with that single URL.
			string[] urls = new string[2]
			{
				_uriOfficial.URI,
				_uriOfficial2.URI
			};
			if (CmdLineHelper.HasArgument("-updateurl"))
			{
				string value = null;
				if (CmdLineHelper.GetStringArgument("-updateurl", out value))
				{
					urls = new string[1]
					{
						value
					};
				}
			}
			URLs = urls;
			SetAuth(_httpAuthOfficial);
		}

		public void ApplyOfficialTest()
		{
			// This follows the same pattern as ApplyOfficial, with the test URIs and the
			// -updateurl1 argument.
			string[] urls = new string[2]
			{
				_uriOfficialTest.URI,
				_uriOfficialTest2.URI
			};
			if (CmdLineHelper.HasArgument("-updateurl1"))
			{
				string value = null;
				if (CmdLineHelper.GetStringArgument("-updateurl1", out value))
				{
					urls = new string[1]
					{
						value
					};
				}
			}
			URLs = urls;
			SetAuth(_httpAuthOfficialTest);
		}

		public void ApplyCustom(string value)
		{
			// _uriCustom.URI is a format string. Example: a pattern containing "{0}" with value
			// "7" yields one URL with "7" in that spot.
			URLs = new string[1]
			{
				string.Format(_uriCustom.URI, value)
			};
			SetAuth(_httpAuthCustom);
		}

		/// <summary>
		/// Key and Value are copied into a new pair, so UpdateCheck does not hold the serialized
		/// instance itself. A null auth passes on null.
		/// </summary>
		private void SetAuth(PairStringString auth)
		{
			PairStringString httpAuth;
			if (auth == null)
			{
				httpAuth = null;
			}
			else
			{
				httpAuth = new PairStringString
				{
					Key = auth.Key,
					Value = auth.Value
				};
			}
			HttpAuth = httpAuth;
		}

		public void Apply()
		{
			Mode mode = _mode;
			if (CmdLineHelper.HasArgument("-updateurlmode"))
			{
				int value = 0;
				// A missing, unreadable or out-of-range value, such as 5, keeps the serialized
				// mode.
				if (CmdLineHelper.GetIntArgument("-updateurlmode", out value) && value >= 0 && value <= 2)
				{
					mode = (Mode)value;
				}
			}
			switch (mode)
			{
			case Mode.Official:
				ApplyOfficial();
				break;
			case Mode.OfficialTest:
				ApplyOfficialTest();
				break;
			case Mode.Custom:
			{
				// This default is used unless -updateurl2 supplies a readable value.
				string customValue = "43";
				if (CmdLineHelper.HasArgument("-updateurl2"))
				{
					string argumentValue = null;
					if (CmdLineHelper.GetStringArgument("-updateurl2", out argumentValue))
					{
						customValue = argumentValue;
					}
				}
				ApplyCustom(customValue);
				break;
			}
			}
		}

		/// <summary>
		/// The numeric values match the 0 to 2 range accepted for -updateurlmode.
		/// </summary>
		private enum Mode
		{
			Official = 0,
			OfficialTest = 1,
			Custom = 2
		}
	}
}
namespace NordaVan.Albevex
{
	public class CSharpWebRequestTester : MonoBehaviour
	{
		[SerializeField]
		private string _url;

		[SerializeField]
		private PairStringString _auth;

		[SerializeField]
		private Text _text;

		/// <summary>
		/// This is shared with the running AcquireProxied, and Dont sets its Cancel flag.
		/// </summary>
		private AsyncTaskCancellation _cancellationToken;

		private Coroutine _coroutine;

		private Coroutine _coroutine2;

		public void Do()
		{
			_coroutine = StartCoroutine(DoCoroutine());
		}

		public void Dont()
		{
			// Stopping the outer coroutine skips its cleanup lines, so the handles are cleared
			// here. The cancellation object stays referenced with Cancel set.
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
				_coroutine = null;
				Debug.LogWarning("CSharpWebRequestTester.Dont] Stopped _coroutine");
			}
			if (_coroutine2 != null)
			{
				StopCoroutine(_coroutine2);
				_coroutine2 = null;
				Debug.LogWarning("CSharpWebRequestTester.Dont] Stopped _coroutine2");
			}
			if (_cancellationToken != null)
			{
				_cancellationToken.Cancel = true;
			}
		}

		public IEnumerator DoCoroutine()
		{
			// The request asks for the downloaded bytes and uses the serialized credentials and
			// the ApplicationProxy singleton's proxy.
			UpdateOperationDataAcquire data = new UpdateOperationDataAcquire
			{
				Source = _url,
				GetDownloadData = true,
				AuthUserPass = _auth,
				Proxy = SingletonCSharp<ApplicationProxy>.Instance.Proxy
			};
			Debug.Log("[CSharpWebRequestTester.DoCoroutine] [" + GetThreadID() + "] start. data: " + data);
			AddText("URL: " + data.Source);
			_cancellationToken = new AsyncTaskCancellation();
			_coroutine2 = StartCoroutine(UpdateOperation.AcquireProxied(data, _cancellationToken, HandleUpdateInfoDone, HandleUpdateInfoProgress));
			// Yielding a Coroutine waits until the acquire operation's coroutine finishes, and
			// only then are the handles cleared.
			yield return _coroutine2;
			_coroutine2 = null;
			_cancellationToken = null;
			Debug.Log("[CSharpWebRequestTester.DoCoroutine] [" + GetThreadID() + "] end");
		}

		private void HandleUpdateInfoProgress(UpdateOperationData data)
		{
			Debug.Log("[CSharpWebRequestTester.HandleUpdateInfoProgress] [" + GetThreadID() + "] progress: " + data.Progress);
		}

		private void HandleUpdateInfoDone(UpdateOperationData data)
		{
			Debug.Log("[CSharpWebRequestTester.HandleUpdateInfoDone] [" + GetThreadID() + "]");
			UpdateOperationDataAcquire updateOperationDataAcquire = data as UpdateOperationDataAcquire;
			Debug.Log("[CSharpWebRequestTester.HandleUpdateInfoDone] [" + GetThreadID() + "] ReturnCode: " + data.ReturnCode + " DownloadData: " + ((updateOperationDataAcquire.DownloadData != null) ? updateOperationDataAcquire.DownloadData.Length.ToString() : "null"));
			AddText("ReturnCode: " + data.ReturnCode + " DownloadData: " + ((updateOperationDataAcquire.DownloadData != null) ? updateOperationDataAcquire.DownloadData.Length.ToString() : "null"));
			// Only payloads under 51200 bytes are decoded as UTF-8 and shown.
			if (updateOperationDataAcquire != null && updateOperationDataAcquire.DownloadData != null && updateOperationDataAcquire.DownloadData.Length < 51200)
			{
				string text = System.Text.Encoding.UTF8.GetString(updateOperationDataAcquire.DownloadData);
				Debug.Log("[CSharpWebRequestTester.HandleUpdateInfoDone] [" + GetThreadID() + "] foo: " + text);
				AddText(text);
			}
		}

		public void AddText(string s)
		{
			if (_text != null)
			{
				// The Text is emptied once it passes 16384 characters. Each entry is cut to 256
				// characters plus "...", so a 300-character string shows its first 256, and
				// entries are separated by a blank line.
				if (_text.text.Length > 16384)
				{
					_text.text = "";
				}
				_text.text += ((s.Length < 256) ? s : (s.Substring(0, 256) + "...")) + "\n\n";
			}
		}

		/// <summary>
		/// Each log line is tagged with the managed thread ID of the code that wrote it.
		/// </summary>
		public static int GetThreadID()
		{
			return System.Threading.Thread.CurrentThread.ManagedThreadId;
		}
	}
}
