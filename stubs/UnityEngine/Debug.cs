// Stand-in for the Unity engine's Debug (headless): log lines printed to the console with their level; drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		private static void Write(string zLevel, object zMessage, Object zContext)
		{
			string text = zMessage == null ? "Null" : zMessage.ToString();
			// The context's name is appended to the printed text here; the engine keeps the
			// context apart from the message.
			if ((object)zContext != null)
			{
				text += "  [" + zContext.GetName() + "]";
			}
			Console.WriteLine("[" + zLevel + "] " + text);
		}

		public static void Log(object message)
		{
			Write("Log", message, null);
		}

		public static void Log(object message, Object context)
		{
			Write("Log", message, context);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message, null);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning", message, context);
		}

		public static void LogError(object message)
		{
			Write("Error", message, null);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error", message, context);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			Write("Exception", exception, context);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
