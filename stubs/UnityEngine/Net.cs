// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient; file: and
// jar:file:///<dataPath>!/assets/X (as an Android build packs src/StreamingAssets/X) read local files.
// GAME_HOSTS (host=address:port, comma-separated) points a host that the code names at another address.
// AndroidJavaClass: there is no Java VM here, so its calls do nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		readonly Task task;
		byte[] result;
		string failure;
		public readonly string url;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			// A local file is read at once; a request runs in the background until isDone.
			task = LocalPath(url) != null ? Fetch(url, postData) : Task.Run(() => Fetch(url, postData));
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				string file = LocalPath(url);
				if (file != null)
				{
					result = File.ReadAllBytes(file);
					return;
				}
				url = MapHost(url);
				HttpResponseMessage res;
				if (postData == null) res = await client.GetAsync(url);
				else
				{
					ByteArrayContent body = new ByteArrayContent(postData);
					body.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					res = await client.PostAsync(url, body);
				}
				result = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.GetBaseException().Message;
				result = new byte[0];
			}
		}

		static string MapHost(string url)
		{
			Uri uri = new Uri(url);
			foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] hostAddress = pair.Split('=');
				if (hostAddress[0] == uri.Host) return uri.Scheme + "://" + hostAddress[1] + uri.PathAndQuery;
			}
			return url;
		}

		static string LocalPath(string url)
		{
			if (url.StartsWith("jar:file://"))
			{
				int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
				string root = url.Substring("jar:file://".Length, bang - "jar:file://".Length).TrimStart('/');
				return Path.Combine("/" + root, "StreamingAssets", url.Substring(bang + "!/assets/".Length));
			}
			if (url.StartsWith("file://")) return new Uri(url).LocalPath;
			return null;
		}

		readonly int frame = Time.frameCount;
		/// <summary>As in Unity, a WWW is updated between frames: never done in the frame it was made.</summary>
		public bool isDone { get { return Time.frameCount != frame && task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0.5f; } }
		public string error { get { task.Wait(); return failure; } }
		public byte[] bytes { get { task.Wait(); return result; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void CallStatic(string method, params object[] args) { Debug.Log("No Java VM: " + className + "." + method + " not called"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
