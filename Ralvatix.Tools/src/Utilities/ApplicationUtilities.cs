/*
 * Returns the per-user application data folders without the last folder of the path that
 * Application gives, the one named for the version.
 */
using System.IO;
using System.Windows.Forms;

namespace Ralvatix.Tools.Utilities
{
	public static class ApplicationUtilities
	{
		public static string UserAppDataPathNoVersion
		{
			get
			{
				string path = Application.UserAppDataPath;
				if( path.Length == 0 )
				{
					return path;
				}
				// Dropping a trailing separator makes GetDirectoryName return the parent:
				// C:\Data\App\1.0\ gives C:\Data\App instead of C:\Data\App\1.0.
				if( path[ path.Length - 1 ] == Path.DirectorySeparatorChar )
				{
					path = path.Remove( path.Length - 1, 1 );
				}
				return Path.GetDirectoryName( path );
			}
		}

		public static string LocalUserAppDataPathNoVersion
		{
			get
			{
				string path = Application.LocalUserAppDataPath;
				if( path.Length == 0 )
				{
					return path;
				}
				if( path[ path.Length - 1 ] == Path.DirectorySeparatorChar )
				{
					path = path.Remove( path.Length - 1, 1 );
				}
				return Path.GetDirectoryName( path );
			}
		}
	}
}
