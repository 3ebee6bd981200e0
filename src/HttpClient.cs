/*
 * Runs one Unity WWW request per instance and watches it from a coroutine that flags a timeout
 * when progress stalls for longer than timeoutSeconds. Callers either use the startDownload or
 * post statics, or construct an instance and call download or post once. waitResponse calls the
 * callback when the request finishes, fails or times out, and the cancel handler calls it when the
 * coroutine is canceled. The result properties forward to the WWW and return null or zero when
 * there is no request. Dispose releases the WWW, after which isDone is true and error reports
 * "disposed".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiniJSON;
using UnityEngine;

public class HttpClient : IDisposable {
	public const float defaultTimeoutSeconds = 30f;
	private WWW wwwClient;
	private string wwwUrl;
	private CancelableCoroutine routine;
	private bool disposed;
	private bool isTimeout;
	private bool canceled;

	public HttpClient(string host, string path) {
		wwwUrl = host + path.Replace(" ", "%20");
		timeoutSeconds = defaultTimeoutSeconds;
	}

	public WWW www {
		get {
			return wwwClient;
		}
	}

	public bool isDone {
		get {
			// A timeout counts as done even though the WWW may still be loading.
			if (isTimeout) {
				return true;
			}

			if (www != null) {
				return www.isDone;
			}

			if (disposed) {
				return true;
			}

			return false;
		}
	}

	public byte[] bytes {
		get {
			// A timeout or any error makes this null, not a partial body.
			if (www != null && getLastError() == Result.OK) {
				return www.bytes;
			}

			return null;
		}
	}

	public string text {
		get {
			if (www != null && getLastError() == Result.OK) {
				return www.text;
			}

			return null;
		}
	}

	public string error {
		get {
			if (isTimeout) {
				return "timeout";
			}

			if (www != null) {
				return www.error;
			}

			if (disposed) {
				return "disposed";
			}

			return null;
		}
	}

	public Dictionary<string, string> responseHeaders {
		get {
			if (www != null) {
				return www.responseHeaders;
			}

			return null;
		}
	}

	public int size {
		get {
			if (www != null) {
				return www.size;
			}

			return 0;
		}
	}

	public string url {
		get {
			if (www != null) {
				return www.url;
			}

			return wwwUrl;
		}
	}

	public float progress {
		get {
			if (www != null) {
				return www.progress;
			}

			return 0f;
		}
	}

	public float uploadProgress {
		get {
			if (www != null) {
				return www.uploadProgress;
			}

			return 0f;
		}
	}

	public AudioClip audioClip {
		get {
			if (www != null) {
				return www.audioClip;
			}

			return null;
		}
	}

	public Texture2D texture {
		get {
			if (www != null) {
				return www.texture;
			}

			return null;
		}
	}

	public Texture2D textureNonReadable {
		get {
			if (www != null) {
				return www.textureNonReadable;
			}

			return null;
		}
	}

	public bool isCanceled {
		get {
			return canceled;
		}
	}

	public object json {
		get {
			return Json.Deserialize(Util.toUtf8String(bytes));
		}
	}

	public float timeoutSeconds {
		get;
		set;
	}

	~HttpClient() {
		Dispose(false);
	}

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The guard makes repeated calls do nothing. The finalizer passes false so the managed WWW is
	/// not touched.
	/// </summary>
	protected virtual void Dispose(bool disposing) {
		if (!disposed) {
			disposed = true;

			if (disposing && (wwwClient != null)) {
				wwwClient.Dispose();
				wwwClient = null;
			}
		}
	}

	public static HttpClient startDownload(string host, string path, Action<HttpClient> callback = null) {
		HttpClient client = new HttpClient(host, path);
		client.download(callback);
		return client;
	}

	public static HttpClient post(string host, string path, byte[] data, Hashtable headers, float timeout = defaultTimeoutSeconds, Action<HttpClient> callback = null) {
		HttpClient client = new HttpClient(host, path);
		client.timeoutSeconds = timeout;
		client.post(data, headers, callback);
		return client;
	}

	/// <summary>
	/// Any non-null error other than a timeout, including "disposed", maps to ERR_NOT_FOUND.
	/// </summary>
	public Result getLastError() {
		if (isTimeout) {
			return Result.ERR_TIMEOUT;
		}

		if (error == null) {
			return Result.OK;
		}

		return Result.ERR_NOT_FOUND;
	}

	/// <summary>
	/// This does nothing unless a coroutine is running. The isCanceled flag is set by the
	/// completion handler, not here.
	/// </summary>
	public void cancel() {
		if (routine != null) {
			routine.cancel();
		}
	}

	public void download(Action<HttpClient> callback = null) {
		// wwwClient is never cleared after a request finishes, so a second download or post on the
		// same instance always throws.
		if ((wwwClient != null) || (routine != null)) {
			throw new InvalidOperationException();
		}

		Hashtable headers = new Hashtable();
		headers.Add("user-agent", App.userAgent);

		wwwClient = new WWW(url, null, headers);
		// The callback is invoked here only on cancellation, because a normal finish invokes it
		// from waitResponse.
		routine = App.startCancelableCoroutine(waitResponse(callback), (canceled) => {
			this.canceled = canceled;

			if (canceled && (callback != null)) {
				callback(this);
			}

			routine = null;
		});
	}

	public void post(byte[] data, Hashtable headers, Action<HttpClient> callback = null) {
		if ((wwwClient != null) || (routine != null)) {
			throw new InvalidOperationException();
		}

		// The caller's headers are passed through unchanged, so no user-agent is added as download
		// does.
		wwwClient = new WWW(url, data, headers);
		routine = App.startCancelableCoroutine(waitResponse(callback), (canceled) => {
			this.canceled = canceled;

			if (canceled && (callback != null)) {
				callback(this);
			}

			routine = null;
		});
	}

	public AudioClip getAudioClipStream(bool threeD, [Optional, DefaultParameterValue(AudioType.UNKNOWN)] AudioType type) {
		if (wwwClient == null) {
			return null;
		}

		// The true argument requests a streamed clip.
		return wwwClient.GetAudioClip(threeD, true, type);
	}

	private IEnumerator waitResponse(Action<HttpClient> callback) {
		// lastTime resets whenever progress moves, so the timeout measures time without progress,
		// not total time. With a 30 s limit and progress stuck from t=10, it fires on the first
		// frame after t=40.
		float lastTime = Time.realtimeSinceStartup;
		float lastProgress = 0f;

		while (wwwClient != null) {
			if (wwwClient.isDone || (wwwClient.error != null)) {
				break;
			}

			float currentTime = Time.realtimeSinceStartup;
			float currentProgress = wwwClient.progress;

			// Comparing against Single.Epsilon amounts to exact equality.
			if (Math.Abs(currentProgress - lastProgress) < Single.Epsilon) {
				if ((currentTime - lastTime) > timeoutSeconds) {
					isTimeout = true;
					break;
				}
			} else {
				lastTime = currentTime;
				lastProgress = currentProgress;
			}

			// Waits one frame.
			yield return null;
		}

		// The loop also ends if Dispose nulls wwwClient, and the callback still runs then.
		if (callback != null) {
			callback(this);
		}
	}
}
