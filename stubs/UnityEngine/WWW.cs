// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP GET (a POST when a form is given) run in the background
// with HttpClient. A coroutine waits for it with `yield return www`; error is null on success, else the failure's
// message or the status ("404 Not Found").
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : string.Empty; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public override bool keepWaiting { get { return !done; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) { Start(url, form != null ? new ByteArrayContent(form.data) : null, form); }
		public WWW(string url, byte[] postData) { Start(url, postData != null ? new ByteArrayContent(postData) : null, null); }

		void Start(string address, HttpContent body, WWWForm form)
		{
			url = address;
			if (body != null && form != null) foreach (var h in form.headers) body.Headers.TryAddWithoutValidation(h.Key, h.Value);
			System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					using (HttpRequestMessage req = new HttpRequestMessage(body != null ? HttpMethod.Post : HttpMethod.Get, address) { Content = body })
					using (HttpResponseMessage resp = await client.SendAsync(req, cancel.Token))
					{
						data = await resp.Content.ReadAsByteArrayAsync();
						foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e is OperationCanceledException && cancel.IsCancellationRequested ? "Aborted" : e.Message; }
				done = true;
			});
		}

		public void Dispose() { if (!done) cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	// Fields sent url-encoded as the body of a POST.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (var f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
