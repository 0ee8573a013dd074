using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;
using President.App;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// Sends Api requests to the game server and reads the answers, on the frame loop.
	/// A request is a POST of api.GetURL() whose body is a JSON object of the Api's [PostParam]
	/// fields, each written by ObjSerializer. The player's token, region, database number and the
	/// application versions go in X-BRAROVIK-PRESIDENT-* headers, the session cookie in Cookie.
	/// The answer is the JSON envelope ApiResponse describes; its "data" is read with ObjSerializer
	/// as the Api's response type. Transport failures come back as Error.WWWError (retried by
	/// ApiRequestRetryer), server refusals as the server's error, unreadable answers as an unknown
	/// error.
	/// </summary>
	public class ApiRequester : SingletonBehaviour<ApiRequester>, IApiRequester
	{
		public const string HEADER_TOKEN = "X-BRAROVIK-PRESIDENT-TOKEN";
		public const string HEADER_REGION = "X-BRAROVIK-PRESIDENT-REGION";
		public const string HEADER_DBNO = "X-BRAROVIK-PRESIDENT-DBNO";
		public const string HEADER_BUNDLENAME = "X-BRAROVIK-PRESIDENT-BUNDLENAME";
		public const string HEADER_APV = "X-BRAROVIK-PRESIDENT-APV";
		public const string HEADER_ACV = "X-BRAROVIK-PRESIDENT-ACV";
		public const string HEADER_AMV = "X-BRAROVIK-PRESIDENT-AMV";

		private static Logger logger = new Logger("api");

		private int m_working;
		/// <summary>
		/// Set once an answer has set the authorized clock; until cleared, later answers only
		/// adjust it the ordinary way.
		/// </summary>
		private bool m_timeAdjustMask;

		/// <summary>
		/// The region of the city being played; the server region list may route requests to it
		/// ("CITY_REGION").
		/// </summary>
		public string cityRegion { get; set; }

		public bool isWorking
		{
			get { return m_working > 0; }
		}

		/// <summary>
		/// Every readable answer, before the caller's callback runs.
		/// </summary>
		public event Action<ApiResponse> OnReceiveResponse = delegate { };

		/// <summary>
		/// The next answer sets the authorized clock outright (used when logging in).
		/// </summary>
		public void ClearTimeAdjustMask()
		{
			m_timeAdjustMask = false;
		}

		public YieldInstruction Request<T>(Api api, Action<Error, T> callback)
		{
			return Request<T>(api, (error, response, headers) => callback(error, response));
		}

		public YieldInstruction Request<T>(Api api, Action<Error, T, Dictionary<string, string>> callback)
		{
			++m_working;
			return StartCoroutine(_Request(api, callback));
		}

		private IEnumerator _Request<T>(Api api, Action<Error, T, Dictionary<string, string>> callback)
		{
			Api.Add(api);

			string transportError = null;
			string text = null;
			Dictionary<string, string> headers = null;
			bool done = false;
			byte[] body = null;
			Exception encodingError = null;

			try
			{
				body = EncodeBody(api);
			}
			catch (Exception e)
			{
				ExceptionDebugger.DetectUnsupportedException(e);
				encodingError = e;
			}
			if (encodingError != null)
			{
				Finish(api, callback, Error.CreateUnknown("failed to encode " + api.GetType().Name, encodingError), default(T), new Dictionary<string, string>());
				yield break;
			}

			logger.Debug("request {0}", api);
			HTTP.Instance.Post(api.GetURL(), body, CreateHeaders(), (e, t, h) =>
			{
				transportError = e;
				text = t;
				headers = h;
				done = true;
			});

			while (!done)
			{
				yield return null;
			}

			// A request may hold its answer back until the client is ready for it (the login
			// answer while master data is still loading).
			while (api.waitSignal)
			{
				yield return null;
			}

			if (transportError != null)
			{
				logger.Error("{0}: {1}", api.GetType().Name, transportError);
				Finish(api, callback, Error.WWWError(transportError), default(T), headers);
				yield break;
			}

			string setCookie;
			if (headers.TryGetValue("Set-Cookie", out setCookie))
			{
				CookieManager.StoreFromSetCookie(setCookie);
			}

			Error error;
			T result = default(T);
			try
			{
				var envelope = Json.Deserialize(text) as Dictionary<string, object>;
				if (envelope == null)
				{
					throw new FormatException("the answer is not a JSON object");
				}

				var response = (ApiResponse)ObjSerializer.Deserialize(typeof(ApiResponse), new DeserializationRoot(envelope));
				error = response.error;
				if (!error.hasError)
				{
					object data;
					envelope.TryGetValue(ApiResponse.DATA_KEY, out data);
					result = (T)ObjSerializer.Deserialize(typeof(T), new DeserializationRoot(data));
				}

				AdjustTime(api, response);
				if (response.assetVersions != null)
				{
					Singleton<AssetVersionManager>.Instance.UpdateAssetVersionInfo(response.assetVersions);
				}
				OnReceiveResponse(response);
			}
			catch (Exception e)
			{
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("{0}: unreadable answer: {1}", api.GetType().Name, e);
				error = Error.CreateUnknown("unreadable answer from " + api.GetPartialURL(), e);
				result = default(T);
			}

			if (error.hasError)
			{
				logger.Error("{0}: {1}", api.GetType().Name, error);
			}
			Finish(api, callback, error, result, headers);
		}

		private void Finish<T>(Api api, Action<Error, T, Dictionary<string, string>> callback, Error error, T result, Dictionary<string, string> headers)
		{
			Api.Remove(api);
			--m_working;
			callback(error, result, headers);
		}

		/// <summary>
		/// The first answer after ClearTimeAdjustMask, or an answer to an Api that asks for it,
		/// sets the authorized clock outright; others adjust it.
		/// </summary>
		private void AdjustTime(Api api, ApiResponse response)
		{
			if (!response.time.HasValue)
			{
				return;
			}
			if (!m_timeAdjustMask || api.forceAdjustTime)
			{
				TimeProvider.authorizedProvider.ForceSetAuthorizedTime(response.time.Value);
				m_timeAdjustMask = true;
			}
			else
			{
				TimeProvider.authorizedProvider.SetAuthorizedTime(response.time.Value);
			}
		}

		private static byte[] EncodeBody(Api api)
		{
			var body = new Dictionary<string, object>();
			var parameters = api.GetPostParams();
			foreach (var key in parameters.Keys)
			{
				body[(string)key] = ObjSerializer.Serialize(parameters[key]);
			}
			return Encoding.UTF8.GetBytes(Json.Serialize(body));
		}

		private Dictionary<string, string> CreateHeaders()
		{
			var headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";

			var main = SingletonBehaviour<Main>.Instance;
			var prefs = main != null ? main.playerPrefsModel : null;
			if (prefs != null)
			{
				if (!string.IsNullOrEmpty(prefs.token))
				{
					headers[HEADER_TOKEN] = prefs.token;
				}
				headers[HEADER_REGION] = prefs.region;
				if (!string.IsNullOrEmpty(prefs.dbno))
				{
					headers[HEADER_DBNO] = prefs.dbno;
				}
			}
			headers[HEADER_BUNDLENAME] = HTTPEntry.GetPackageName();
			headers[HEADER_APV] = NetworkNative.getNativeVersionName();
			headers[HEADER_ACV] = Env.compatibilityVersion.ToString();
			headers[HEADER_AMV] = Env.minorVersion.ToString();

			if (CookieManager.HasCookie())
			{
				headers["Cookie"] = CookieManager.GetCookie();
			}
			return headers;
		}
	}
}
