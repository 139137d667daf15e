using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;

namespace Ralvatix.Reporting.Designer.Resources
{
	/// <summary>
	/// Allows static access to the icons embedded in this assembly.
	/// </summary>
	internal static class LR
	{
		/// <summary>
		/// Weak references let unused icons be collected. An entry whose target was collected is
		/// reloaded and stored back into the same reference.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Gets the resource stream.
		/// </summary>
		/// <param name="folder">Folder name in resource assembly. It MUST NOT have "/" prefix or sufix</param>
		/// <param name="name">Name of resource stream.</param>
		public static Stream GetResourceStream(string folder, string name)
		{
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <param name="name">Name of icon resource.</param>
		/// <returns>Requested icon</returns>
		public static Icon GetIcon(string name)
		{
			Icon result;
			WeakReference keeper;

			if (IconCache.TryGetValue(name, out keeper))
			{
				result = keeper.Target as Icon;
				if (result == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						result = new Icon(stream);
					}
					keeper.Target = result;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					result = new Icon(stream);
				}
				IconCache[name] = new WeakReference(result);
			}

			return result;
		}
	}
}
