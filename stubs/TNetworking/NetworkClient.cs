// Stand-in for TNetworking's NetworkClient: runs requests over HttpClient in the background and, from Update() on the game's thread, hands their progress and ends to the listeners and calls the timed actions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

public class NetworkClient
{
	private static NetworkClient _instance;
	private static List<Action<double>> _timeActions = new List<Action<double>>();

	private HttpClient _http;
	private ConcurrentQueue<System.Action> _events = new ConcurrentQueue<System.Action>();
	private Dictionary<NetworkResponse, INetworkListener> _running = new Dictionary<NetworkResponse, INetworkListener>();
	private Stopwatch _clock = Stopwatch.StartNew();
	private double _lastUpdate;

	private NetworkClient()
	{
		_http = new HttpClient();
		_http.Timeout = Timeout.InfiniteTimeSpan;
	}

	public static NetworkClient Get
	{
		get
		{
			if (_instance == null)
				_instance = new NetworkClient();
			return _instance;
		}
	}

	public static void addTimeActions(Action<double> action)
	{
		if (!_timeActions.Contains(action))
			_timeActions.Add(action);
	}

	public static void removeTimeActions(Action<double> action)
	{
		_timeActions.Remove(action);
	}

	internal NetworkResponse startRequest(NetworkRequest request, INetworkListener listener, int timeout)
	{
		NetworkResponse response = new NetworkResponse(request);
		lock (_running)
			_running[response] = listener;
		if (timeout > 0)
			response.cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
		Task.Run(() => send(response, listener));
		return response;
	}

	private async Task send(NetworkResponse response, INetworkListener listener)
	{
		CancellationToken token = response.cancel.Token;
		byte[] data = null;
		string error = null;
		try
		{
			using (HttpRequestMessage message = response.request.makeMessage())
			using (HttpResponseMessage reply = await _http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
			{
				if (!reply.IsSuccessStatusCode)
				{
					error = string.Format("HTTP {0} {1}", (int)reply.StatusCode, reply.ReasonPhrase);
				}
				else
				{
					long total = reply.Content.Headers.ContentLength ?? -1;
					using (Stream stream = await reply.Content.ReadAsStreamAsync(token))
					using (MemoryStream ms = new MemoryStream())
					{
						byte[] buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							ms.Write(buffer, 0, n);
							if (total > 0)
							{
								float p = (float)ms.Length / total;
								_events.Enqueue(() => progress(response, listener, p));
							}
						}
						data = ms.ToArray();
					}
				}
			}
		}
		catch (OperationCanceledException)
		{
			error = "timeout";
		}
		catch (Exception e)
		{
			error = e.GetBaseException().Message;
		}
		_events.Enqueue(() => done(response, listener, data, error));
	}

	private void progress(NetworkResponse response, INetworkListener listener, float p)
	{
		bool running;
		lock (_running)
			running = _running.ContainsKey(response);
		if (running && listener != null && (listener.progress || response.request.wantsProgress))
			listener.networkProgress(p);
	}

	private void done(NetworkResponse response, INetworkListener listener, byte[] data, string error)
	{
		lock (_running)
		{
			if (!_running.Remove(response))
				return;
		}
		response.data = data ?? new byte[0];
		response.error = error ?? string.Empty;
		response.isDone = true;
		if (listener != null)
			listener.networkDone(response);
	}

	// Pumped once a frame by the game: delivers what the requests reported, then calls the timed actions with the seconds since the last call.
	public void Update()
	{
		System.Action evt;
		int count = _events.Count;
		while (count-- > 0 && _events.TryDequeue(out evt))
			evt();
		double now = _clock.Elapsed.TotalSeconds;
		double dTime = now - _lastUpdate;
		_lastUpdate = now;
		foreach (Action<double> action in new List<Action<double>>(_timeActions))
			action(dTime);
	}

	// Drops a running request; its listener is not called.
	public void stopRequest(NetworkResponse response)
	{
		if (response == null)
			return;
		lock (_running)
			_running.Remove(response);
		response.cancel.Cancel();
	}

	// Drops every running request and what they reported.
	public void stop()
	{
		List<NetworkResponse> running;
		lock (_running)
		{
			running = new List<NetworkResponse>(_running.Keys);
			_running.Clear();
		}
		foreach (NetworkResponse response in running)
			response.cancel.Cancel();
		System.Action evt;
		while (_events.TryDequeue(out evt))
		{
		}
	}
}
