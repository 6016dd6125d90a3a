using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Utilities;

/// <summary>
/// Base of the online service clients (Account, User, Registration). Their requests wait in one queue and
/// go out one at a time, each as an HTTP POST of its fields to the service address followed by the request
/// name; the answer, an envelope of status, message, code and data, reaches the caller's callback, which
/// ends the call with EndWebServiceCall so that the next one can go.
/// </summary>
public class APIBaseClass
{
	private static Queue<APIQueueObject> _queue;
	private static bool _isPaused;
	private static QueueRunner _runner;
	private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

	protected static void InitializeQueueMemory()
	{
		if (_queue == null)
		{
			_queue = new Queue<APIQueueObject>();
		}
	}

	protected static void AddToQueue(ServerRequest request, Dictionary<string, string> parameters, Action<WebServiceResponse> callback)
	{
		InitializeQueueMemory();
		_queue.Enqueue(new APIQueueObject(request, parameters, callback));

		if (_runner == null)
		{
			GameObject go = new GameObject("APIRequestsQueue");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<QueueRunner>();
		}
	}

	/// <summary>
	/// Ends the call that was sent last and hands it back; the next request in the queue goes out on a
	/// later frame.
	/// </summary>
	protected static APIQueueObject EndWebServiceCall()
	{
		if (_queue == null || _queue.Count == 0 || !_queue.Peek().Sent)
		{
			return null;
		}
		return _queue.Dequeue();
	}

	/// <summary>
	/// Requests already queued, and new ones, wait until ResumeRequestsQueue; a call already sent still
	/// gets its answer.
	/// </summary>
	public static void PauseRequestsQueue()
	{
		_isPaused = true;
	}

	public static void ResumeRequestsQueue()
	{
		_isPaused = false;
	}

	protected static string VerifyStringFromDictionary(string key, Dictionary<string, string> dict)
	{
		string value;
		return dict != null && dict.TryGetValue(key, out value) && value != null ? value : string.Empty;
	}

	private static WebServiceResponse Send(APIQueueObject call)
	{
		ServerService service = ServerService.FromSetting();
		try
		{
			// Some callers put %20 in place of spaces themselves (UIRegistration), so a value is unescaped
			// before it is escaped, and reaches the service as the caller meant it.
			string form = string.Join("&", call.Parameters.Select(p =>
				Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Uri.UnescapeDataString(p.Value ?? string.Empty))));
			StringContent content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");

			// The service runs on this machine; the answer is waited for here, within the frame.
			using (HttpResponseMessage reply = _client.PostAsync(service.Url + call.Request, content).GetAwaiter().GetResult())
			{
				JSONObject json = new JSONObject(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
				JSONObject code = json.GetField("code");
				string message = FieldText(json, "message");
				return new WebServiceResponse(service, call.Request, json.GetField("data"), FieldText(json, "status"),
					message ?? reply.ReasonPhrase, code == null ? null : (code.str ?? code.ToString()));
			}
		}
		catch (Exception e)
		{
			// No answer: no status and no code, so the response counts as failed with code -1.
			return new WebServiceResponse(service, call.Request, null, null, e.Message, null);
		}
	}

	private static string FieldText(JSONObject json, string name)
	{
		JSONObject field = json.GetField(name);
		return field == null ? null : field.str;
	}

	/// <summary>
	/// Sends the request at the head of the queue, one at a time, unless the queue is paused. Lives on a
	/// hidden object that survives scene loads.
	/// </summary>
	private class QueueRunner : MonoBehaviour
	{
		void Update()
		{
			if (_isPaused || _queue.Count == 0 || _queue.Peek().Sent)
			{
				return;
			}

			APIQueueObject call = _queue.Peek();
			call.Sent = true;
			WebServiceResponse response = Send(call);
			Debug.Log(string.Format("APIBaseClass {0}: {1}", call.Request, response));
			call.Callback(response);
		}

		// The runner goes only when the program restarts, and the queue with it.
		void OnDestroy()
		{
			_queue.Clear();
			_isPaused = false;
			_runner = null;
		}
	}
}
