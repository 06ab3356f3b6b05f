// Stand-in for the Unity engine: Debug and its logger (errors always reach stderr; the rest only while logEnabled).
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public static class Debug
	{
		sealed class UnityLogger : ILogger { public bool logEnabled { get; set; } = true; }

		public static ILogger unityLogger { get; } = new UnityLogger();

		/// <summary>
		/// Log and LogWarning hand logMessageReceived an empty stack trace, where Unity by default
		/// captures one for these types too.
		/// </summary>
		public static void Log(object message) => Write(LogType.Log, message?.ToString(), "");
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString(), "");
		public static void LogError(object message) => Write(LogType.Error, message?.ToString(), Environment.StackTrace);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

		static void Write(LogType type, string message, string stackTrace)
		{
			bool on = unityLogger.logEnabled;
			if (on || type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				Console.Error.WriteLine(type + ": " + message + (type == LogType.Exception ? Environment.NewLine + stackTrace : ""));
			if (on) Application.RaiseLog(message, stackTrace, type);
		}
	}
}
