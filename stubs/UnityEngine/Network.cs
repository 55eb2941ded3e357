// Engine stand-in: WWW and WWWForm (real HTTP with HttpClient; a setting can send every request to one local base address).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		/// <summary>The application/x-www-form-urlencoded body.</summary>
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}

		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	/// <summary>The request starts in the constructor; a coroutine that yields it waits until it is done.</summary>
	public class WWW : CustomYieldInstruction
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		private volatile bool done;
		private byte[] received;
		private string failure;
		private Dictionary<string, string> receivedHeaders = new Dictionary<string, string>();
		private Texture2D loadedTexture;

		public WWW(string url) : this(url, null, null) {}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {}

		/// <summary>A null postData makes a GET, else a POST. GAME_SERVER_URL, when set, replaces the url's scheme, host and port.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string target = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// The frame loop waits for tracked requests before it runs the coroutines that yield them.
			Host.Track(Task.Run(() => Send(url, target, postData, headers)));
		}

		public override bool keepWaiting { get { return !done; } }

		/// <summary>Null on success; set on failure or an HTTP status of 400 and above.</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done && received != null ? received : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>Header names in upper case, plus "STATUS" with the status line.</summary>
		public Dictionary<string, string> responseHeaders { get { return done ? receivedHeaders : new Dictionary<string, string>(); } }

		/// <summary>A blank texture once bytes arrived, else null.</summary>
		public Texture2D texture {
			get {
				if(loadedTexture == null && error == null && bytes.Length > 0) {
					loadedTexture = new Texture2D();
				}
				return loadedTexture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if(error == null && bytes.Length > 0) {
				tex.LoadImage(bytes);
			}
		}

		private async Task Send(string url, string target, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, Redirect(url, target));
				if(postData != null) {
					request.Content = new ByteArrayContent(postData);
				}
				if(headers != null) {
					foreach(var header in headers) {
						if(!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null) {
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				using(HttpResponseMessage response = await client.SendAsync(request)) {
					received = await response.Content.ReadAsByteArrayAsync();
					var names = new Dictionary<string, string>();
					names["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach(var header in response.Headers.Concat(response.Content.Headers)) {
						names[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					receivedHeaders = names;
					if((int)response.StatusCode >= 400) {
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch(Exception e) {
				failure = e.Message;
			}
			done = true;
		}

		/// <summary>The url with its scheme, host and port replaced by those of target, when target is set.</summary>
		private static Uri Redirect(string url, string target)
		{
			var uri = new Uri(url);
			if(string.IsNullOrEmpty(target)) {
				return uri;
			}
			var baseUri = new Uri(target);
			return new UriBuilder(uri) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port }.Uri;
		}
	}
}
