using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Dradatix.Core.Properties;

namespace Dradatix.Core.Util
{
	/// <summary>
	/// Utility for determining information about files.
	/// </summary>
	public class File
	{
		/// <summary>
		/// Matched against the end of each manifest resource name, because the embedded name
		/// carries the default namespace and folder as a prefix.
		/// </summary>
		private const string ContentTypeMapResource = "ExtensionContentTypeMap.resources";

		private Dictionary<string, string> _table = new Dictionary<string, string>();

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly File _instance = new File();

		/// <summary>
		/// Initialises a new instance of the <see cref="File" /> class. 
		/// </summary>
		private File()
		{
			var names = Assembly.GetExecutingAssembly().GetManifestResourceNames();

			var resourceName = string.Empty;
			foreach (var name in names)
			{
				// The first match wins; any later resource with the same suffix is ignored.
				if (name.EndsWith(ContentTypeMapResource, StringComparison.OrdinalIgnoreCase))
				{
					resourceName = name;
					break;
				}
			}

			// With no matching resource the table stays empty and every lookup falls through to
			// the default content type.
			if (!resourceName.Equals(string.Empty))
			{
				using (var reader = new ResourceReader(
					Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)))
				foreach (DictionaryEntry entry in reader)
				{
					// Dictionary.Add throws on a duplicate key, so the map resource must hold each
					// extension only once.
					_table.Add(entry.Key as string, entry.Value as string);
				}
			}

			DefaultContentType = Resources.FileUtil_DefaultContentType;
		}

		/// <summary>
		/// Gets the default content type.
		/// </summary>
		public string DefaultContentType { get; private set; }

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static File Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Gets the content type for the specified file name.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>The content type for the specified file name.</returns>
		public string GetContentType(string fileName)
		{
			string contentType = null;
			// Takes the text after the last dot, so "report.tar.gz" looks up "gz". With no dot,
			// LastIndexOf gives -1 and the whole name is used as the suffix. A null file name
			// throws.
			var suffix = fileName.Substring(fileName.LastIndexOf('.') + 1);
			// The lookup is case-sensitive, so "PDF" and "pdf" are separate keys.
			if (_table.TryGetValue(suffix, out contentType))
			{
				return contentType;
			}
			return DefaultContentType;
		}
	}
}
