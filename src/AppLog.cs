using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's log. Every message goes to the console; forced ones are also written, with time and
/// level, to Logs/current.log under persistentDataPath. At the first write of a run (or after
/// persistentDataPath changes) the file of the run before becomes Logs/previous.log.
/// </summary>
public static class AppLog
{
	private const string LogFolderName = "Logs";
	private const string CurrentLogName = "current.log";
	private const string PreviousLogName = "previous.log";

	private static string _startedFolder;

	public static void Log(string message, bool forceLog = false)
	{
		Debug.Log(message);
		if (forceLog)
		{
			Write("INFO", message);
		}
	}

	public static void LogError(string message, bool forceLog = false)
	{
		Debug.LogError(message);
		if (forceLog)
		{
			Write("ERROR", message);
		}
	}

	public static void LogException(Exception exception, bool forceLog = false)
	{
		Debug.LogError(exception.ToString());
		if (forceLog)
		{
			Write("EXCEPTION", exception.ToString());
		}
	}

	/// <summary>
	/// Hands the current (or the previous) log file to the platform's mail writer.
	/// </summary>
	public static void SendToEmail(bool current)
	{
		string path = Path.Combine(LogFolder, current ? CurrentLogName : PreviousLogName);
		if (!File.Exists(path))
		{
			Debug.LogError("AppLog: there is no log file " + path);
			return;
		}

		IEmailSender mailWriter;
		if (Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			mailWriter = new PCMailWriter();
		}
		else
		{
			mailWriter = new EtceteraMailWriter();
		}
		mailWriter.SendMail(string.Empty, current ? "Current log" : "Previous log",
			"Log file of the game, attached.", path);
	}

	private static string LogFolder
	{
		get { return Path.Combine(Application.persistentDataPath, LogFolderName); }
	}

	private static void Write(string level, string message)
	{
		try
		{
			string folder = LogFolder;
			string currentPath = Path.Combine(folder, CurrentLogName);
			if (_startedFolder != folder)
			{
				Directory.CreateDirectory(folder);
				if (File.Exists(currentPath))
				{
					File.Move(currentPath, Path.Combine(folder, PreviousLogName), true);
				}
				_startedFolder = folder;
			}
			File.AppendAllText(currentPath, string.Format("{0} [{1}] {2}{3}",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), level, message, Environment.NewLine));
		}
		catch (IOException e)
		{
			// The log must never stop the game.
			Debug.LogError("AppLog: cannot write the log file: " + e.Message);
		}
	}
}
