/*
 * Wraps one server reply, holding its service, request, JSON data, status text, message and
 * numeric code, and works out once in the constructor whether the call succeeded.
 */
using System;
using Ionic.Zip;
using Ionic.Zlib;
using UnityEngine;
using Utilities;
using ICSharpCode.SharpZipLib.Zip;

public class WebServiceResponse
{
	private const string SuccessMessage = "success";
	
	public WebServiceResponse(ServerService service, ServerRequest request, JSONObject data, string status, string message, string code)
	{
		this.Service = service;
		this.Request = request;
		this.Data = data;
		this.Status = status;
		this.Message = message;
		// A null or empty code becomes -1, which can never count as success.
		this.Code = String.IsNullOrEmpty(code) ? -1 : StringParsing.ParseInt(code);
		// All four checks must pass: for example, status "SUCCESS" with code "0" and data
		// succeeds, while "success" with code "2" fails.
		this.Success = this.Status != null && this.Data != null && this.Code == 0 && this.Status.Equals(SuccessMessage, StringComparison.InvariantCultureIgnoreCase);
	}
	
	
	public ServerService Service { get; private set; }
	
	public ServerRequest Request { get; private set; }
	
	public JSONObject Data { get; private set; }
	
	public string Status { get; private set; }
	
	public string Message { get; private set; }
	
	public int Code { get; private set; }
	
	public bool Success { get; private set; }
	
	
	public override string ToString()
	{
		return string.Format("WebServiceResponse. Status: {0}. Message: {1}.\nData:\n{2}",
			this.Status, this.Message, (this.Data == null ? "null" : this.Data.ToString(true)));
	}
	
}
