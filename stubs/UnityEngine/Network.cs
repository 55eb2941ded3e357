// Engine stand-in: WWW and WWWForm (real HTTP with HttpClient; a setting can send every request to one local base address).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		// application/x-www-form-urlencoded body.
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}

		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	// The request starts in the constructor; a coroutine that yields it waits until isDone.
	public class WWW : CustomYieldInstruction {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		// Base address (scheme, host, port) that replaces every request's own; takes precedence over GAME_SERVER_URL.
		public static string RedirectBase { get; set; }

		readonly string m_Url;
		volatile bool m_IsDone;
		byte[] m_Bytes;
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null) {}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {}

		// A null postData makes a GET, else a POST.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			m_Url = url;
			string target = RedirectBase;
			if (string.IsNullOrEmpty(target))
				target = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// The frame loop waits for tracked requests before it runs the coroutines that yield them.
			Host.Track(Task.Run(() => Send(url, target, postData, headers)));
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_IsDone; } }
		public override bool keepWaiting { get { return !m_IsDone; } }

		// Null on success; set on failure or an HTTP status of 400 and above.
		public string error { get { return m_IsDone ? m_Error : null; } }

		public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Header names in upper case, plus "STATUS" with the status line.
		public Dictionary<string, string> responseHeaders { get { return m_IsDone ? m_Headers : new Dictionary<string, string>(); } }

		// A blank texture once bytes arrived, else null.
		public Texture2D texture {
			get {
				if (m_Texture == null && error == null && bytes.Length > 0)
					m_Texture = new Texture2D();
				return m_Texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) {
			if (error == null && bytes.Length > 0)
				tex.LoadImage(bytes);
		}

		async Task Send(string url, string target, byte[] postData, Dictionary<string, string> headers) {
			try {
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, Redirect(url, target));
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (var header in headers) {
						if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request)) {
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					var received = new Dictionary<string, string>();
					received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var header in response.Headers.Concat(response.Content.Headers))
						received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					m_Headers = received;
					if ((int)response.StatusCode >= 400)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) {
				m_Error = e.Message;
			}
			m_IsDone = true;
		}

		// The url with its scheme, host and port replaced by those of target, when target is set.
		static Uri Redirect(string url, string target) {
			var uri = new Uri(url);
			if (string.IsNullOrEmpty(target))
				return uri;
			var baseUri = new Uri(target);
			return new UriBuilder(uri) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;
		}
	}
}
