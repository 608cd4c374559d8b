// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, form fields posted as the engine posts them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields_.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal HttpContent Content()
		{
			return new FormUrlEncodedContent(fields_);
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client_ = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly Task task_;
		byte[] bytes_;
		string error_;
		AssetBundle bundle_;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpContent content = form != null ? form.Content() : null;
			task_ = Task.Run(() => Fetch(content));
		}

		public string url { get; private set; }
		public bool isDone { get { return task_.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 in this stub, unlike Unity, which reports the fraction downloaded.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Wait(); return error_; } }
		public byte[] bytes { get { Wait(); return bytes_ ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle_ == null && error == null) bundle_ = AssetBundle.FromBytes(Path.GetFileName(new Uri(url).LocalPath), bytes);
				return bundle_;
			}
		}
		/// <summary>
		/// Always an empty 0 by 0 texture named by the url, unlike Unity, which decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(0, 0) { name = url }; } }

		void Wait() { task_.Wait(); }

		async Task Fetch(HttpContent content)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					bytes_ = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpResponseMessage response = content == null ? await client_.GetAsync(url) : await client_.PostAsync(url, content);
				bytes_ = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error_ = e.GetBaseException().Message;
			}
		}

		public void Dispose() { }
	}
}
