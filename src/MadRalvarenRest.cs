using System;
using System.Net.Http;
using System.Text;

/// <summary>
/// The game's REST client: post() sends a JSON body with HTTP POST to {address}/{apiName}, and the
/// reply comes back through OnRalvarenResponse on the main thread, with a null reply when the
/// request fails.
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

	private static readonly HttpClient _http = new HttpClient() { Timeout = TimeSpan.FromSeconds(15) };

	public event MadRalvarenRestDelegate OnRalvarenResponse;

	public async void post(int id, string apiName, string jsonBody) {
		string url = address.TrimEnd('/') + "/" + apiName;
		string reply = null;
		try {
			using (StringContent content = new StringContent(jsonBody ?? "{}", Encoding.UTF8, "application/json")) {
				using (HttpResponseMessage res = await _http.PostAsync(url, content)) {
					if (res.IsSuccessStatusCode) {
						reply = await res.Content.ReadAsStringAsync();
					} else {
						UnityEngine.Debug.LogError("REST " + apiName + " failed : HTTP " + (int)res.StatusCode);
					}
				}
			}
		} catch (Exception e) {
			UnityEngine.Debug.LogError("REST " + apiName + " failed : " + e.Message);
		}
		MadRalvarenRestDelegate handlers = OnRalvarenResponse;
		if (handlers != null) {
			handlers(id, reply);
		}
	}
}
