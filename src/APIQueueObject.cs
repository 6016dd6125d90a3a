using System;
using System.Collections.Generic;

/// <summary>
/// One web service call waiting in APIBaseClass's queue: the request, its fields and who gets the answer.
/// </summary>
public class APIQueueObject
{
	public APIQueueObject(ServerRequest request, Dictionary<string, string> parameters, Action<WebServiceResponse> callback)
	{
		this.Request = request;
		this.Parameters = parameters;
		this.Callback = callback;
	}

	public ServerRequest Request { get; private set; }

	public Dictionary<string, string> Parameters { get; private set; }

	public Action<WebServiceResponse> Callback { get; private set; }

	// Set once the call has gone out; it stays at the head of the queue until EndWebServiceCall.
	public bool Sent { get; set; }
}
