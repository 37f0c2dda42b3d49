using System.Diagnostics;

namespace Dradatix.Core.Util
{
	/// <summary>
	/// Extensions to the <see cref="Trace" /> class.
	/// </summary>
	public static class Logger
	{
		private static TraceSwitch traceSwitch = new TraceSwitch("DRADATIX_SDK_CS_logger", "DRADATIX SDK Core Services logging");

		/// <summary>
		/// The switch levels are read once, when the class is first used. Later changes to the
		/// switch level do not take effect until the process restarts.
		/// </summary>
		private static bool traceError = traceSwitch.TraceError;
		private static bool traceInfo = traceSwitch.TraceInfo;
		private static bool traceVerbose = traceSwitch.TraceVerbose;
		private static bool traceWarning = traceSwitch.TraceWarning;

		/// <summary>
		/// Gets a value indicating whether logger has the error level.
		/// </summary>
		public static bool TraceError
		{
			get
			{
				return traceError;
			}
		}

		/// <summary>
		/// Gets a value indicating whether logger has the info level.
		/// </summary>
		public static bool TraceInfo
		{
			get
			{
				return traceInfo;
			}
		}

		/// <summary>
		/// Gets a value indicating whether logger has the verbose level.
		/// </summary>
		public static bool TraceVerbose
		{
			get
			{
				return traceVerbose;
			}
		}

		/// <summary>
		/// Gets a value indicating whether logger has the warning level.
		/// </summary>
		public static bool TraceWarning
		{
			get
			{
				return traceWarning;
			}
		}

		/// <summary>
		/// Writes trace information if the given <paramref name="condition" /> is met. 
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="condition">The condition.</param>
		public static void Write(string message, bool condition)
		{
			Trace.WriteLineIf(condition, message);
		}

		/// <summary>
		/// Writes method entering trace information if the given <paramref name="condition" /> is met. 
		/// </summary>
		/// <param name="condition">The condition.</param>
		public static void Enter(bool condition)
		{
			// Frame 1 is the direct caller. If the JIT inlines the caller, a different method name
			// may be logged.
			StackTrace stackTrace = new StackTrace();
			string methodName = stackTrace.GetFrame(1).GetMethod().Name;

			// The stack trace is built even when the condition is false, so these calls have a
			// cost when logging is off.
			Trace.WriteLineIf(condition, "Entering: " + methodName);
		}

		/// <summary>
		/// Writes method exiting trace information if the given <paramref name="condition" /> is met. 
		/// </summary>
		/// <param name="condition">The condition.</param>
		public static void Exit(bool condition)
		{
			StackTrace stackTrace = new StackTrace();
			string methodName = stackTrace.GetFrame(1).GetMethod().Name;

			Trace.WriteLineIf(condition, "Exiting: " + methodName);
		}
	}
}
