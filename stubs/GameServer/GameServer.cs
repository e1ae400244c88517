// Stands in for the game's own server (the REST service behind NetworkAPI and BillingManager): a small HTTP server on 127.0.0.1, its state kept in a JSON file (server.json) in the folder it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// Answers POST {Address}/{api} with a JSON body, for the APIs the game calls:
	/// getCurrentTime, userDataBackup, userDataRestore, confirmCoupon, getMailList, confirmMail,
	/// getGooglePayLoad, verifyGooglePayLoad. Every answer comes from what it was sent before
	/// (backups, used coupons, queued mails, issued payloads). Requests are handled one at a time.
	/// Given a folder, the state is read from folder/server.json when made and written there when it changes;
	/// mails are queued by adding them to that file's "mails" (see Mail).
	/// </summary>
	public class GameServerStandIn : IDisposable
	{
		// The coupon table: code -> fish granted. Each code can be used once per user.
		static readonly Dictionary<string, int> Coupons = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			{ "WELCOME100", 100 },
			{ "FISH500", 500 },
		};

		// A mail as written in the file: { "userId": "local_player", "gift": "fish", "amount": 100 }; gift is one of
		// Gifts (NetworkAPI.MAIL_REWARD_TYPE); amount is the count of fish or ice, or "id" the hero type or package (1, 2).
		class Mail
		{
			[JsonIgnore] public string MailId;
			public string UserId;
			public string Gift;
			public int? Amount;
			public int? Id;
		}

		static readonly string[] Gifts = { "fish", "ice", "hero", "package" };

		// All the server holds, as kept in the file.
		class State
		{
			public Dictionary<string, string> Backups = new Dictionary<string, string>();
			public Dictionary<string, HashSet<string>> UsedCoupons = new Dictionary<string, HashSet<string>>();
			public List<Mail> Mails = new List<Mail>();
			public Dictionary<string, Payload> Payloads = new Dictionary<string, Payload>();
		}

		static readonly JsonSerializerOptions FileFormat = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, PropertyNameCaseInsensitive = true,
			PropertyNamingPolicy = JsonNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

		class Payload
		{
			public string UserId;
			public int ItemId;
			public int Price;
			public bool Used;
		}

		readonly object _lock = new object();
		readonly State _state = new State();
		readonly string _path;
		readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

		HttpListener _listener;
		Task _loop;

		/// <summary>"http://127.0.0.1:PORT" once started.</summary>
		public string Address { get; private set; }

		/// <summary>Each request and reply are passed here when set (e.g. Console.WriteLine).</summary>
		public Action<string> Log;

		/// <summary>folder: where server.json is kept (null: nothing is kept).</summary>
		public GameServerStandIn(string folder = null)
		{
			_path = folder == null ? null : Path.Combine(folder, "server.json");
			if (_path == null || !File.Exists(_path))
				return;
			_state = JsonSerializer.Deserialize<State>(File.ReadAllText(_path), FileFormat) ?? _state;
			for (int i = 0; i < _state.Mails.Count; i++)
				_state.Mails[i].MailId = (i + 1).ToString();
		}

		// Writes the state to the file, called under _lock after each change.
		void Save()
		{
			if (_path == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonSerializer.Serialize(_state, FileFormat));
		}

		/// <summary>Starts listening on 127.0.0.1; port 0 picks a free port. Returns Address.</summary>
		public string Start(int port = 0)
		{
			if (_listener != null)
				return Address;
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (port != 0 || attempt >= 10)
						throw;
					continue;
				}
				_listener = listener;
				Address = "http://127.0.0.1:" + p;
				break;
			}
			var l = _listener;
			_loop = Task.Run(() => Serve(l));
			// The notices the game fetches (GameManager.LoadNotices): a text one, then an image one with a period and a link.
			string day = DateTime.UtcNow.ToString("yyyy-MM-dd"), end = DateTime.UtcNow.AddDays(3).ToString("yyyy-MM-dd");
			PutFile("notice/EN/notice_1.txt", Encoding.UTF8.GetBytes("Welcome to the penguins' jump!\nNew stages come every week."));
			PutFile("notice/EN/notice_2.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
			PutFile("notice/list", Encoding.UTF8.GetBytes("[{\"id\":1,\"start_date\":\"" + day + "\",\"end_date\":\"" + day + "\",\"image_url\":\"" + Address + "/notice/notice_1.txt\",\"notice_file_name\":\"notice_1.txt\"},"
				+ "{\"id\":2,\"start_date\":\"" + day + "\",\"end_date\":\"" + end + "\",\"linked_url\":\"https://social.example/event\",\"image_url\":\"" + Address + "/notice/notice_2.png\",\"notice_file_name\":\"notice_2.png\"}]"));
			return Address;
		}

		/// <summary>Serves bytes at GET {Address}/{path} (notice lists, images, texts); null removes the file.</summary>
		public void PutFile(string path, byte[] bytes)
		{
			lock (_lock)
			{
				if (bytes == null) _files.Remove(path.Trim('/'));
				else _files[path.Trim('/')] = bytes;
			}
		}

		public void Stop()
		{
			var l = _listener;
			if (l == null)
				return;
			_listener = null;
			try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
			try { _loop?.Wait(2000); } catch (AggregateException) { }
			_loop = null;
		}

		public void Dispose()
		{
			Stop();
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Serve(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				try
				{
					Answer(ctx);
				}
				catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
				{
					// the client went away
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string api = ctx.Request.Url.AbsolutePath.Trim('/');
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();

			int status = 200;
			string reply;
			byte[] file = null;
			if (ctx.Request.HttpMethod == "GET")
			{
				lock (_lock)
					_files.TryGetValue(api, out file);
				status = file == null ? 404 : 200;
				reply = file == null ? "not found" : file.Length + " bytes";
			}
			else if (ctx.Request.HttpMethod != "POST")
			{
				status = 405;
				reply = Json(new Dictionary<string, object> { { "success", false }, { "detail", "POST only" } });
			}
			else
			{
				JsonElement req;
				try
				{
					using (var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body))
						req = doc.RootElement.Clone();
				}
				catch (JsonException)
				{
					req = default;
				}
				if (req.ValueKind != JsonValueKind.Object)
				{
					status = 400;
					reply = Json(new Dictionary<string, object> { { "success", false }, { "detail", "body is not a JSON object" } });
				}
				else
				{
					lock (_lock)
						reply = Handle(api, req);
					if (reply == null)
					{
						status = 404;
						reply = Json(new Dictionary<string, object> { { "success", false }, { "detail", "unknown api " + api } });
					}
				}
			}
			Log?.Invoke("[server] " + api + " " + body + " -> " + status + " " + reply);

			byte[] bytes = file ?? Encoding.UTF8.GetBytes(reply);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = file != null ? "application/octet-stream" : "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		// One request; null for an unknown api. Called under _lock.
		string Handle(string api, JsonElement req)
		{
			switch (api)
			{
				case "getCurrentTime":
					// milliseconds since 1970-01-01 UTC; NetworkAPI adds elapsed seconds * 1000 to it
					return Json(new Dictionary<string, object> { { "currentTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } });
				case "userDataBackup": return Backup(Str(req, "uid"), Str(req, "data"));
				case "userDataRestore": return Restore(Str(req, "uid"));
				case "confirmCoupon": return ConfirmCoupon(Str(req, "userId"), Str(req, "coupon"));
				case "getMailList": return MailList(Str(req, "userId"), Int(req, "listCount", 0));
				case "confirmMail": return ConfirmMail(Str(req, "mailId"), Bool(req, "isDel"));
				case "getGooglePayLoad": return IssuePayload(Str(req, "userId"), Int(req, "itemId", 0), Int(req, "price", 0));
				case "verifyGooglePayLoad": return VerifyPurchase(req);
				default: return null;
			}
		}

		// Reply read by GUIOptionCtrl.OnSaveData: success, info (0 first backup, 1 replaced an older
		// one; 2 failed).
		string Backup(string uid, string data)
		{
			bool valid = !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(data);
			if (valid)
			{
				try { Convert.FromBase64String(data); }
				catch (FormatException) { valid = false; }
			}
			if (!valid)
				return Json(new Dictionary<string, object> { { "success", false }, { "info", 2 }, { "detail", "uid and Base64 data needed" } });
			int info = _state.Backups.ContainsKey(uid) ? 1 : 0;
			_state.Backups[uid] = data;
			Save();
			return Json(new Dictionary<string, object> { { "success", true }, { "info", info }, { "detail", "" } });
		}

		// Reply read by GUIOptionCtrl.OnLoadData: success, info (0 found: detail is the Base64 save;
		// 2 no backup for this uid), detail.
		string Restore(string uid)
		{
			string data;
			if (!string.IsNullOrEmpty(uid) && _state.Backups.TryGetValue(uid, out data))
				return Json(new Dictionary<string, object> { { "success", true }, { "info", 0 }, { "detail", data } });
			return Json(new Dictionary<string, object> { { "success", false }, { "info", 2 }, { "detail", "" } });
		}

		// Reply read by GUIOptionCtrl.OnCouponReward: success, detail (0 granted: item is the fish;
		// 2 already used -> coupon_err03; 3 unknown -> coupon_err02), item.
		string ConfirmCoupon(string userId, string coupon)
		{
			string code = (coupon ?? "").Trim();
			int fish;
			if (!Coupons.TryGetValue(code, out fish))
				return Json(new Dictionary<string, object> { { "success", false }, { "detail", 3 }, { "item", 0 } });
			HashSet<string> used;
			if (!_state.UsedCoupons.TryGetValue(userId ?? "", out used))
				_state.UsedCoupons[userId ?? ""] = used = new HashSet<string>();
			if (!used.Add(code.ToUpperInvariant()))
				return Json(new Dictionary<string, object> { { "success", false }, { "detail", 2 }, { "item", 0 } });
			Save();
			return Json(new Dictionary<string, object> { { "success", true }, { "detail", 0 }, { "item", fish } });
		}

		// Reply read by NetworkAPI.OnGetMailList: result[] of { mailId, item { id, amount } }, the
		// user's unconfirmed mails, oldest first, at most listCount (all when listCount <= 0).
		string MailList(string userId, int listCount)
		{
			var result = new List<object>();
			foreach (var mail in _state.Mails)
			{
				int type = Array.IndexOf(Gifts, (mail.Gift ?? "").ToLowerInvariant());
				if (mail.UserId != userId || type < 0)
					continue;
				if (listCount > 0 && result.Count >= listCount)
					break;
				result.Add(new Dictionary<string, object>
				{
					{ "mailId", mail.MailId },
					{ "item", new Dictionary<string, object> { { "id", type }, { "amount", mail.Amount ?? mail.Id ?? 0 } } },
				});
			}
			return Json(new Dictionary<string, object> { { "success", true }, { "result", result } });
		}

		// Reply read by NetworkAPI.OnConfirmMail: success (true once per mail). The mail leaves the
		// list when confirmed; isDel is accepted as the game always sends true.
		string ConfirmMail(string mailId, bool isDel)
		{
			int index = _state.Mails.FindIndex(m => m.MailId == mailId);
			if (index < 0)
				return Json(new Dictionary<string, object> { { "success", false }, { "detail", "no such mail" } });
			_state.Mails.RemoveAt(index);
			Save();
			return Json(new Dictionary<string, object> { { "success", true }, { "detail", "" } });
		}

		// Reply read by BillingManager.OnGetGooglePayLoad: developerPayLoad, a fresh random token
		// remembered with the user and item it was issued for.
		string IssuePayload(string userId, int itemId, int price)
		{
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			_state.Payloads[token] = new Payload { UserId = userId, ItemId = itemId, Price = price };
			Save();
			return Json(new Dictionary<string, object> { { "success", true }, { "developerPayLoad", token } });
		}

		// Reply read by BillingManager.OnCheckReceiptComplete: success, detail. purchaseData is the
		// store's purchase JSON (an object, or a string holding one); it passes only if its
		// developerPayload was issued here and not used yet, and its purchaseState (if given) is 0.
		string VerifyPurchase(JsonElement req)
		{
			JsonElement purchase;
			if (!req.TryGetProperty("purchaseData", out purchase))
				return Refuse("no purchaseData");
			if (purchase.ValueKind == JsonValueKind.String)
			{
				try
				{
					using (var doc = JsonDocument.Parse(purchase.GetString()))
						purchase = doc.RootElement.Clone();
				}
				catch (JsonException)
				{
					return Refuse("purchaseData is not JSON");
				}
			}
			if (purchase.ValueKind != JsonValueKind.Object)
				return Refuse("purchaseData is not an object");
			string token = Str(purchase, "developerPayload");
			Payload payload;
			if (string.IsNullOrEmpty(token) || !_state.Payloads.TryGetValue(token, out payload))
				return Refuse("unknown developerPayload");
			if (payload.Used)
				return Refuse("developerPayload already used");
			if (purchase.TryGetProperty("purchaseState", out var state) && state.ValueKind == JsonValueKind.Number && state.GetInt32() != 0)
				return Refuse("not purchased");
			payload.Used = true;
			Save();
			return Json(new Dictionary<string, object> { { "success", true }, { "detail", "verified" }, { "itemId", payload.ItemId } });
		}

		static string Refuse(string why)
		{
			return Json(new Dictionary<string, object> { { "success", false }, { "detail", why } });
		}

		static string Json(Dictionary<string, object> value)
		{
			return JsonSerializer.Serialize(value);
		}

		static string Str(JsonElement obj, string name)
		{
			JsonElement v;
			if (!obj.TryGetProperty(name, out v))
				return null;
			switch (v.ValueKind)
			{
				case JsonValueKind.String: return v.GetString();
				case JsonValueKind.Number: return v.GetRawText();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				default: return null;
			}
		}

		static int Int(JsonElement obj, string name, int fallback)
		{
			JsonElement v;
			int n;
			if (obj.TryGetProperty(name, out v))
			{
				if (v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out n))
					return n;
				if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out n))
					return n;
			}
			return fallback;
		}

		static bool Bool(JsonElement obj, string name)
		{
			JsonElement v;
			return obj.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.True;
		}
	}
}
