using System;

namespace Utilities
{
	/// <summary>
	/// The online service a response came from. Its address is a setting: the environment variable
	/// PROGRAM_SERVICE_URL, else this machine.
	/// </summary>
	public class ServerService
	{
		public const string UrlSetting = "PROGRAM_SERVICE_URL";
		public const string DefaultUrl = "http://127.0.0.1:8085/";

		public ServerService(string url)
		{
			this.Url = url.EndsWith("/") ? url : url + "/";
		}

		public string Url { get; private set; }

		public static ServerService FromSetting()
		{
			string url = Environment.GetEnvironmentVariable(UrlSetting);
			return new ServerService(string.IsNullOrEmpty(url) ? DefaultUrl : url);
		}
	}
}
