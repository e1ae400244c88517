// Stand-in for UnityEngine.WWW: reads a local file (path or file: address) or fetches an http(s) address in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes;
		string m_error;
		Texture2D m_texture;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (string.IsNullOrEmpty(url)) { Finish(null, "Empty URL"); return; }

			Uri uri;
			bool isUri = Uri.TryCreate(url, UriKind.Absolute, out uri);
			if (isUri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				// Frames wait for the reply (up to the host's limit), so runs in game time stay repeatable.
				SynchronizationContext work = EngineHost.BeginBackgroundWork();
				Task.Run(async () => { try { await Fetch(uri); } finally { work.OperationCompleted(); } });
			}
			else
			{
				string path = isUri && uri.IsFile ? uri.LocalPath : url;
				try { Finish(File.ReadAllBytes(path), null); }
				catch (Exception e) { Finish(null, "Cannot read " + path + ": " + e.Message); }
			}
		}

		async Task Fetch(Uri uri)
		{
			try
			{
				using (var resp = await s_http.GetAsync(uri, m_cancel.Token).ConfigureAwait(false))
				{
					byte[] body = await resp.Content.ReadAsByteArrayAsync(m_cancel.Token).ConfigureAwait(false);
					if (resp.IsSuccessStatusCode) Finish(body, null);
					else Finish(body, (int)resp.StatusCode + " " + resp.ReasonPhrase);
				}
			}
			catch (OperationCanceledException)
			{
				Finish(null, m_cancel.IsCancellationRequested ? "Aborted" : "Request timeout");
			}
			catch (Exception e)
			{
				Finish(null, e.GetBaseException().Message);
			}
		}

		void Finish(byte[] bytes, string error)
		{
			if (m_done) return;
			m_bytes = bytes ?? new byte[0];
			m_error = error;
			m_done = true;
		}

		public bool isDone { get { return m_done; } }

		/// <summary>Null when the request succeeded.</summary>
		public string error { get { return m_done ? m_error : null; } }

		public string text
		{
			get
			{
				if (!m_done) return "";
				byte[] b = m_bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>A texture made from the bytes (8x8 blank when they are no image).</summary>
		public Texture2D texture
		{
			get
			{
				if (!m_done) return new Texture2D(2, 2);
				if (m_texture == null)
				{
					m_texture = new Texture2D(2, 2);
					m_texture.name = url;
					m_texture.LoadImage(m_bytes);
				}
				return m_texture;
			}
		}

		public override bool keepWaiting { get { return !m_done; } }

		/// <summary>Aborts a request still running.</summary>
		public void Dispose()
		{
			if (!m_done)
			{
				m_cancel.Cancel();
				Finish(null, "Aborted");
			}
		}
	}
}
