// Stand-in for TNetworking's NetworkRequest: an HTTP request (GET, URL-encoded or multipart POST) run through NetworkClient; the last constructor argument asks for download progress.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;

public class NetworkRequest
{
	public enum ContentType
	{
		URLENCODED,
		FORM,
		AMF
	}

	public enum Type
	{
		EMPTY,
		GET,
		POST
	}

	private string _url;
	private ContentType _ctype;
	private Type _type;
	private bool _progress;
	private List<KeyValuePair<string, string>> _params = new List<KeyValuePair<string, string>>();
	private string _fileName;
	private byte[] _fileData;

	public NetworkRequest(string url, ContentType ctype, Type type, bool progress)
	{
		_url = url;
		_ctype = ctype;
		_type = type;
		_progress = progress;
	}

	public Type type
	{
		get { return _type; }
	}

	public ContentType ctype
	{
		get { return _ctype; }
	}

	public string getUrl()
	{
		return _url;
	}

	public bool empty()
	{
		return _type == Type.EMPTY || string.IsNullOrEmpty(_url);
	}

	public void AddParam(string name, object value)
	{
		_params.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty));
	}

	// The file goes as the multipart part "file" of a FORM request.
	public void setFile(string fileName, byte[] data)
	{
		_fileName = fileName;
		_fileData = data;
	}

	public string getDataString()
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> p in _params)
		{
			if (sb.Length != 0)
				sb.Append('&');
			sb.Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value));
		}
		return sb.ToString();
	}

	// Starts the request; the listener hears of its end from NetworkClient.Update(). timeout is in seconds, 0 for none.
	public NetworkResponse run(INetworkListener listener, int timeout)
	{
		return NetworkClient.Get.startRequest(this, listener, timeout);
	}

	internal bool wantsProgress
	{
		get { return _progress; }
	}

	internal virtual HttpRequestMessage makeMessage()
	{
		if (_type == Type.GET)
		{
			string url = _url;
			if (_params.Count != 0)
				url += (url.IndexOf('?') < 0 ? "?" : "&") + getDataString();
			return new HttpRequestMessage(HttpMethod.Get, url);
		}
		HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, _url);
		if (_ctype == ContentType.FORM)
		{
			MultipartFormDataContent form = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> p in _params)
				form.Add(new StringContent(p.Value, Encoding.UTF8), p.Key);
			if (_fileData != null)
				form.Add(new ByteArrayContent(_fileData), "file", string.IsNullOrEmpty(_fileName) ? "file" : _fileName);
			message.Content = form;
		}
		else
		{
			message.Content = new FormUrlEncodedContent(_params);
		}
		return message;
	}
}
