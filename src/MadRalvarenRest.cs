using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// The game's REST client: post() sends a JSON body with HTTP POST to {address}/{apiName} on a
/// background task, and the reply comes back through OnRalvarenResponse on the frame loop, with a
/// null reply when the request fails.
/// </summary>
public class MadRalvarenRest {
	public delegate void MadRalvarenRestDelegate(int id, string resJson);

	/// <summary>
	/// The server's base address, e.g. "http://127.0.0.1:8088". The host and the tests set it.
	/// </summary>
	public static string address = DefaultAddress();

	/// <summary>
	/// The environment variable GAME_SERVER_ADDRESS when set, else the local stand-in's usual port.
	/// </summary>
	private static string DefaultAddress() {
		string env = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS");
		return string.IsNullOrEmpty(env) ? "http://127.0.0.1:8088" : env;
	}

	private static MadRalvarenRest _instance;
	public static MadRalvarenRest Instance {
		get {
			if (_instance == null) {
				_instance = new MadRalvarenRest();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Drops the client and its subscribers (for a fresh start in tests); replies still on their
	/// way to the old client are not raised.
	/// </summary>
	public static void Reset() {
		_instance = null;
	}

	private static readonly HttpClient _http = new HttpClient() { Timeout = TimeSpan.FromSeconds(15) };

	public event MadRalvarenRestDelegate OnRalvarenResponse;

	public void post(int id, string apiName, string jsonBody) {
		string url = address.TrimEnd('/') + "/" + apiName;
		// Frames wait for the reply (up to the host's limit), so runs in game time stay repeatable.
		UnityEngine.EngineHost.BeginBackgroundWork();
		Task.Run(async () => {
			string reply = null;
			try {
				using (StringContent content = new StringContent(jsonBody ?? "{}", Encoding.UTF8, "application/json")) {
					using (HttpResponseMessage res = await _http.PostAsync(url, content)) {
						if (res.IsSuccessStatusCode) {
							reply = await res.Content.ReadAsStringAsync();
						} else {
							int status = (int)res.StatusCode;
							UnityEngine.EngineHost.Post(() => UnityEngine.Debug.LogError("REST " + apiName + " failed : HTTP " + status));
						}
					}
				}
			} catch (Exception e) {
				UnityEngine.EngineHost.Post(() => UnityEngine.Debug.LogError("REST " + apiName + " failed : " + e.Message));
			}
			UnityEngine.EngineHost.Post(() => Raise(id, reply));
			UnityEngine.EngineHost.EndBackgroundWork();
		});
	}

	private void Raise(int id, string reply) {
		if (_instance != this) {
			return;
		}
		MadRalvarenRestDelegate handlers = OnRalvarenResponse;
		if (handlers != null) {
			handlers(id, reply);
		}
	}
}
