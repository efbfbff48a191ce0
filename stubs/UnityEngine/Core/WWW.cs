// Stand-in for UnityEngine.WWW: real HTTP through HttpClient (and file://), completing in the background; AssetBundle is a blank holder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		CancellationTokenSource m_Cancel = new CancellationTokenSource();

		public WWW(string url)
			: this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				string file = LocalPath(url);
				if (file != null)
				{
					if (File.Exists(file))
						m_Bytes = File.ReadAllBytes(file);
					else
						m_Error = "Couldn't open file " + file;
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if ((int)response.StatusCode >= 400)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		static string LocalPath(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = url.Substring(7);
				if (path.Length > 2 && path[0] == '/' && path[2] == ':')
					path = path.Substring(1);
				return Uri.UnescapeDataString(path);
			}
			if (url.Contains("://"))
				return null;
			return url;
		}

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			// Unity reports partial progress while a download runs; this stub gives only 0 until
			// the request ends and 1 after.
			get { return m_Done ? 1f : 0f; }
		}

		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_Done ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				if (!m_Done)
					return "";
				byte[] b = m_Bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public AssetBundle assetBundle
		{
			// Always null in this stub, where Unity builds an AssetBundle from the downloaded
			// data.
			get { return null; }
		}

		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// The version is ignored and nothing is cached here, unlike Unity, which keeps the
			// download in its cache by version.
			return new WWW(url);
		}
	}
}
