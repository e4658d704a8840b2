// Stand-in for UnityEngine's WWW (Unity 4 API): http(s) through HttpClient on a background task, file:// read at once; a coroutine waits on it as on a nested IEnumerator, written for this project's scripts.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IEnumerator
	{
		static readonly HttpClient client = new HttpClient();
		public readonly string url;
		volatile bool done;
		byte[] data;
		string err;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				Task.Run(async () =>
				{
					try
					{
						using (HttpResponseMessage r = await client.GetAsync(url))
						{
							data = await r.Content.ReadAsByteArrayAsync();
							if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
						}
					}
					catch (Exception e) { err = e.Message; }
					done = true;
				});
			else
			{
				try
				{
					if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) throw new IOException("unsupported URL");
					string path = Uri.UnescapeDataString(url.Substring(7));
					data = File.ReadAllBytes(Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path));
				}
				catch (Exception e) { err = "Couldn't open file " + url + ": " + e.Message; }
				done = true;
			}
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public string text { get { return done && data != null ? TextAsset.Decode(data) : ""; } }

		// A coroutine yielding this waits while MoveNext is true.
		public bool MoveNext() { return !done; }
		public object Current { get { return null; } }
		public void Reset() { }
	}
}
