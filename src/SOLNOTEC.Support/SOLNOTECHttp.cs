using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SOLNOTEC.Support
{
	/// <summary>HTTP client of the SOLNOTEC drivers (System.Net.Http underneath): requests relative to a base address, JSON in and out; failures are reported through onException, not thrown.</summary>
	public class SOLNOTECHttp : IDisposable
	{
		readonly HttpClient oClient;
		Uri oBase;
		string strContent;

		public Action<string> onConsole;
		public Action<string, Exception> onException;

		/// <summary>The last answer; null when the request failed (no connection, timeout).</summary>
		public HttpResponseMessage Response { get; private set; }

		/// <param name="bauth">Sign-in client: redirects are not followed automatically, but by <see cref="landed" />.</param>
		/// <param name="bcookies">Keeps cookies between requests.</param>
		public SOLNOTECHttp(bool bauth, bool bcookies) {
			oClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = !bauth, UseCookies = bcookies });
		}

		/// <summary>Sets the base address that paths are relative to (an absolute URL is used as it is), and the timeout.</summary>
		public void Link(string url, int timeoutSeconds) {
			oBase = new Uri(url);
			oClient.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
		}

		/// <summary>Sends "Authorization: Bearer token" with every later request.</summary>
		public void AddBearerAuthentication(string token) {
			oClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
		}

		/// <summary>Sends one request and keeps its answer; returns the answer's body, null when there was none.</summary>
		string send(HttpMethod oMethod, string strPath, HttpContent oContent) {
			if (onConsole != null) onConsole($"SOLNOTECHttp {oMethod} {strPath}");
			Response = null;
			strContent = null;
			try {
				Response = oClient.SendAsync(new HttpRequestMessage(oMethod, new Uri(oBase, strPath)) { Content = oContent }).GetAwaiter().GetResult();
				strContent = Response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			} catch (Exception e) {
				Response = null;
				if (onException != null) onException($"SOLNOTECHttp {oMethod} {strPath}", e);
			}
			return strContent;
		}

		public string getString(string path) {
			return send(HttpMethod.Get, path, null);
		}

		/// <summary>Posts an url-encoded form.</summary>
		public string postString(string url, string body) {
			return send(HttpMethod.Post, url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"));
		}

		/// <summary>The page where the last request ended: follows the last answer's redirects (GET), putting each page's body into html,
		/// and stops at a redirect to another host, which is returned unfetched with html empty; null when there was no answer.</summary>
		public Uri landed(ref string html) {
			while (Response != null) {
				Uri oUrl = Response.RequestMessage.RequestUri;
				if ((int)Response.StatusCode / 100 != 3 || Response.Headers.Location == null) return oUrl;
				Uri oNext = new Uri(oUrl, Response.Headers.Location);
				if (oNext.Host != oUrl.Host) {
					html = "";
					return oNext;
				}
				html = getString(oNext.AbsoluteUri);
			}
			return null;
		}

		public T getJSON<T>(string path) where T : class {
			getString(path);
			return getContentJSON<T>();
		}

		/// <summary>Posts body as JSON, or with replace 1 a Dictionary&lt;string, string&gt; as an url-encoded form in its place; returns the answer as T.</summary>
		public T postJSON<T>(string path, object body, int replace = 0) where T : class {
			send(HttpMethod.Post, path, replace == 1 ? new FormUrlEncodedContent((Dictionary<string, string>)body)
				: (HttpContent)new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
			return getContentJSON<T>();
		}

		/// <summary>Reads the last answer's body as T; null when there is none or it isn't JSON.</summary>
		public T getContentJSON<T>() where T : class {
			try {
				return string.IsNullOrEmpty(strContent) ? null : JsonConvert.DeserializeObject<T>(strContent);
			} catch (JsonException) {
				return null;
			}
		}

		public void Dispose() {
			oClient.Dispose();
		}
	}
}
