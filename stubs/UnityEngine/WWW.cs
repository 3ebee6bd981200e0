// Unity engine stand-in: WWW over real HTTP (System.Net.Http) or a local file:// path. A request with post data is a POST, otherwise a GET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMinutes(5) };
		readonly Task task;
		byte[] body;
		string failure;

		public string url { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, (Hashtable)null) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Hashtable)null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, ToTable(headers)) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string path = url.Substring(7);
				if (System.IO.File.Exists(path)) body = System.IO.File.ReadAllBytes(path); else failure = "Couldn't open file " + path;
				task = Task.CompletedTask;
				return;
			}
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string key = h.Key.ToString(), value = Convert.ToString(h.Value);
					if (!request.Headers.TryAddWithoutValidation(key, value) && request.Content != null)
					{
						request.Content.Headers.Remove(key);
						request.Content.Headers.TryAddWithoutValidation(key, value);
					}
				}
			task = Send(request);
			EngineLoop.Track(this);
		}

		static Hashtable ToTable(Dictionary<string, string> headers)
		{
			var table = new Hashtable();
			if (headers != null) foreach (var h in headers) table[h.Key] = h.Value;
			return table;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await http.SendAsync(request).ConfigureAwait(false))
				{
					var headers = new Dictionary<string, string>();
					foreach (var h in response.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					foreach (var h in response.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					responseHeaders = headers;
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					body = bytes;
				}
			}
			catch (Exception ex)
			{
				failure = ex.GetBaseException().Message;
			}
		}

		internal void Wait(TimeSpan limit)
		{
			try { task.Wait(limit); } catch (AggregateException) { }
		}

		// As in Unity, a request is never done in the frame that starts it (code attaches its handlers after starting).
		readonly int startFrame = Time.frameCount;
		public bool isDone { get { return task.IsCompleted && Time.frameCount > startFrame; } }
		/// <summary>
		/// Only 0 or 1 in this stub, jumping when isDone turns true; Unity reports the fraction
		/// sent or received along the way.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public int size { get { return bytes.Length; } }

		public Texture2D texture
		{
			get
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public AudioClip audioClip { get { return GetAudioClip(false); } }

		/// <summary>Sound is a blank placeholder named after the file.</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream = false, AudioType audioType = AudioType.UNKNOWN)
		{
			return (AudioClip)Resources.Blank(typeof(AudioClip), System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath));
		}

		/// <summary>
		/// Does nothing in this stub; Unity's Dispose also aborts a request still running, while
		/// here the request runs on and stays tracked by EngineLoop.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}
