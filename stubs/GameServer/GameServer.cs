// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the api.php calls of
// the game's scripts from what it keeps in memory, the root page (its Date header is the time the game
// trusts), the survey page and images (a blank PNG). Its data comes from the code that starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class GameServer
{
	private static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

	private readonly object gate = new object();
	private HttpListener listener;

	private readonly Dictionary<string, int> codes = new Dictionary<string, int>();
	// Item id → { price in diamonds, count delivered }
	private readonly Dictionary<string, int[]> shopItems = new Dictionary<string, int[]>();
	private readonly List<Dictionary<string, object>> popups = new List<Dictionary<string, object>>();
	private readonly List<string> banners = new List<string>();
	private Dictionary<string, object> competition;

	/// <summary>The base address ("http://127.0.0.1:port/") once started.</summary>
	public string Url { get; private set; }

	/// <summary>The time the root page's Date header gives; null for the clock's.</summary>
	public DateTime? Now { get; set; }

	/// <summary>The newest version of the game (above 3 asks for an update).</summary>
	public int Version { get; set; } = 3;

	/// <summary>The code pane's form for players without Facebook: its link and the text beside it.</summary>
	public string CodeFormLink { get; set; } = "";
	public string CodeFormText { get; set; } = "";

	/// <summary>Listens on 127.0.0.1 at a free port.</summary>
	public void Start()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		HttpListener current = listener;
		new Thread(() => Serve(current)) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	/// <summary>A promo code worth the diamonds; each player may use it once.</summary>
	public void AddCode(string code, int diamonds)
	{
		lock(gate) { codes[code] = diamonds; }
	}

	/// <summary>A shop item bought with diamonds (item ids as ShopItemID, outfits 101 and up), delivered count at a time.</summary>
	public void AddShopItem(int itemID, int diamondPrice, int count)
	{
		lock(gate) { shopItems[itemID.ToString()] = new[] { diamondPrice, count }; }
	}

	/// <summary>A popup for a menu location (PopupManager.MenuLocation) of a type (PopupData.Type), without link or share; later popups get higher ids.</summary>
	public void AddPopup(int location, int type, string title, string message)
	{
		lock(gate) {
			popups.Add(new Dictionary<string, object> {
				{ "popup_id", popups.Count + 1 }, { "popup_type", type }, { "popup_location", location },
				{ "popup_title", title }, { "popup_message", message }, { "popup_link", "" }, { "popup_fb_share_id", 0 }
			});
		}
	}

	/// <summary>A billboard image's address; the first is billboard 1.</summary>
	public void AddBanner(string imageUrl)
	{
		lock(gate) { banners.Add(imageUrl); }
	}

	/// <summary>The running contest: its id, the texts of the ranking's notice, its page and its prize image.</summary>
	public void SetCompetition(int id, string title, string message, string url, string imageUrl)
	{
		lock(gate) {
			competition = new Dictionary<string, object> {
				{ "id", id }, { "rank_title", title }, { "rank_message", message }, { "rank_url", url }, { "image", imageUrl }
			};
		}
	}

	private void Serve(HttpListener current)
	{
		while(true) {
			HttpListenerContext context;
			try {
				context = current.GetContext();
			} catch(Exception) {
				return;
			}
			try {
				lock(gate) { Answer(context.Request, context.Response); }
				context.Response.Close();
			} catch(Exception) {
				// A failed answer, or the listener closed under it: the request is dropped.
				context.Response.Abort();
			}
		}
	}

	private void Answer(HttpListenerRequest request, HttpListenerResponse response)
	{
		string path = request.Url.AbsolutePath;
		string type = "text/html; charset=utf-8";
		byte[] body;
		if(request.HttpMethod == "POST" && path.StartsWith("/api.php/")) {
			string reply = Call(path.Substring("/api.php/".Length), Form(request));
			if(reply == null) {
				response.StatusCode = 404;
				return;
			}
			type = "application/json; charset=utf-8";
			body = Encoding.UTF8.GetBytes(reply);
		} else if(path.EndsWith(".png") || path.EndsWith(".jpg")) {
			type = "image/png";
			body = blankPng;
		} else if(path == "/index/recform") {
			// The survey page: the player who opens it is taken to have sent the form.
			Player player;
			if(!users.TryGetValue(request.QueryString["user_id"] ?? "", out player)) {
				response.StatusCode = 404;
				return;
			}
			player.surveySent = true;
			body = Encoding.UTF8.GetBytes("<html><body>Dziękujemy za wypełnienie ankiety!</body></html>");
		} else if(path == "/") {
			response.Headers["Date"] = (Now ?? DateTime.UtcNow).ToUniversalTime().ToString("r");
			body = Encoding.UTF8.GetBytes("<html><body>OK</body></html>");
		} else {
			response.StatusCode = 404;
			return;
		}
		response.ContentType = type;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
	}

	// The fields of a form body (application/x-www-form-urlencoded)
	private static Dictionary<string, string> Form(HttpListenerRequest request)
	{
		var fields = new Dictionary<string, string>();
		string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		foreach(string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = pair.IndexOf('=');
			if(eq > 0) {
				fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
		return fields;
	}
}
