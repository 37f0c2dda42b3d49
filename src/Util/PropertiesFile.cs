using System.Configuration;

namespace Dradatix.Core.Util
{
	/// <summary>
	/// Utils for reading System Properties files.
	/// </summary>
	public static class PropertiesFile
	{
		/// <summary>
		/// Extracts the property from the resource bundle.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>The value for the key, or default value if not present.</returns>
		public static string GetProperty(string key, string defaultValue)
		{
			// Missing keys and keys set to an empty value are treated the same way, and both use
			// the default.
			var result = ConfigurationManager.AppSettings[key];
			if (string.IsNullOrEmpty(result))
			{
				// Values are written to the trace in full, so anything stored in these settings
				// shows up in verbose logs.
				Logger.Write("Returning default value (" + defaultValue + ") for property key: " + key, Logger.TraceVerbose);
				result = defaultValue;
			}
			else
			{
				Logger.Write("Returning value (" + result + ") for property key: " + key, Logger.TraceVerbose);
			}

			return result;
		}
	}
}
