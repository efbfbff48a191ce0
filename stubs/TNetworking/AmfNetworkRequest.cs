// Stand-in for TNetworking's AmfNetworkRequest: a POST whose body is one AMF3 value.
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Amf;

public class AmfNetworkRequest : NetworkRequest
{
	private byte[] _body = new byte[0];

	public AmfNetworkRequest(string url) : base(url, ContentType.AMF, Type.POST, false)
	{
	}

	public void setData(Amf3Array data)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			new Amf3Writer(ms).Write(data);
			_body = ms.ToArray();
		}
	}

	// The body is the single AMF3 undefined marker.
	public void SetAmf3UndefinedData()
	{
		_body = new byte[] { 0 };
	}

	internal override HttpRequestMessage makeMessage()
	{
		HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, getUrl());
		message.Content = new ByteArrayContent(_body);
		message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-amf");
		return message;
	}
}
