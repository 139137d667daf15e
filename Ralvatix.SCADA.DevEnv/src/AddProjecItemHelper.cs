/*
 * Lists the files and subdirectories of a directory, and checks a typed location string as either
 * a drive path or a UNC path. ValidateLocation normalizes the text with ClearEnteredPath and tests
 * the drive-letter shape before the UNC shape. It then hands a complete path to ValidateLocalPath
 * or ValidateUNCPath, and both of those end in CheckPathParts, which rejects any part holding an
 * invalid file-name character. Each validator reports at most one message through its errors
 * array. The listing methods swallow I/O failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Devenv.Resources;
using System.IO;
using System.Text.RegularExpressions;

namespace Ralvatix.SCADA.Devenv
{
	public static class AddProjecItemHelper
	{
		public static string[] FileNames(string dir)
		{
			Constraints.CheckNotNullOrEmpty(dir, nameof(dir));

			List<string> fileNames = new List<string>();
				
			DirectoryInfo directoryInfo = new DirectoryInfo(dir);
			// Any failure while listing returns the names gathered so far rather than throwing, so
			// callers cannot tell an unreadable directory from an empty one.
			try
			{
				foreach (FileInfo fileInfo in directoryInfo.GetFiles())
				{
					// Only the bare name without extension is kept, so "a.txt" and "a.cs" both
					// yield "a".
					fileNames.Add(Path.GetFileNameWithoutExtension(fileInfo.Name));
				}
			}
			catch
			{
				return fileNames.ToArray();
			}
			return fileNames.ToArray();
		}

		public static string[] Dirs(string dir)
		{
			Constraints.CheckNotNullOrEmpty(dir, nameof(dir));

			List<string> dirs = new List<string>();
			DirectoryInfo directory = new DirectoryInfo(dir);
			// A missing directory gives an empty array; the names returned are bare names, not
			// full paths.
			if (!directory.Exists)
			{
				return dirs.ToArray();
			}
			try
			{
				foreach (DirectoryInfo directoryInfo in directory.GetDirectories())
				{
					dirs.Add(directoryInfo.Name);
				}
			}
			catch
			{
				return dirs.ToArray();
			}
			return dirs.ToArray();
		}

		public static string[] Files(string dir)
		{
			Constraints.CheckNotNullOrEmpty(dir, nameof(dir));

			List<string> files = new List<string>();

			DirectoryInfo directoryInfo = new DirectoryInfo(dir);
			try
			{
				foreach (FileInfo fileInfo in directoryInfo.GetFiles())
				{
					// Unlike FileNames, the extension is kept here.
					files.Add(fileInfo.Name);
				}
			}
			catch
			{
				return files.ToArray();
			}
			return files.ToArray();
		}

		internal static bool ValidateLocation(string location, out string[] errors)
		{
			Constraints.CheckNotNull(location, nameof(location));

			// Null is rejected by the check above, so this branch only catches the empty string.
			if (string.IsNullOrEmpty(location))
			{
				errors = new string[] { Strings.FileNameIsEmpty };
				return false;
			}

			string clearLocation = ClearEnteredPath(location);
			// The drive shape is tested first, so text starting with a letter never reaches the
			// UNC branch; for example "C:" fits the shape but is not "C:\", which yields
			// PathMustAbsolute.
			if (IsCanLocalPath(clearLocation))
			{
				if (IsLocalPath(clearLocation))
				{
					return ValidateLocalPath(clearLocation, out errors);
				}
				else
				{
					errors = new string[] { Strings.PathMustAbsolute };
					return false;
				}
			}
			// "\\" fits the UNC shape but IsUNCPath rejects it because nothing but backslashes
			// remains, which yields PathMustAbsolute.
			if (IsCanUNCPath(clearLocation))
			{
				if (IsUNCPath(clearLocation))
				{
					return ValidateUNCPath(clearLocation, out errors);
				}
				else
				{
					errors = new string[] { Strings.PathMustAbsolute };
					return false;
				}
			}
			errors = new string[] { Strings.PathMustAbsolute };
			return false;

		}

		private static bool ValidateUNCPath(string path, out string[] errors)
		{
			errors = new string[] { };
			Uri location;
			try
			{
				location = new Uri(path);
			}
			catch (ArgumentNullException)
			{
				errors = new string[] { Strings.FileNameIsEmpty };
				return false;
			}
			catch (UriFormatException)
			{
				errors = new string[] { (Strings.PathContainsInvalidCharacters+Strings.IllegalSymbols) };
				return false;
			}
			
			// The Uri can parse without being UNC; that case reports the same invalid-characters
			// message.
			if (location.IsUnc)
			{
				// The rebuilt text starts with "\\", so the split yields two leading empty parts,
				// and CheckPathParts accepts those.
				string[] dirs = GetClearPath(location).Split(Path.DirectorySeparatorChar);
				return CheckPathParts(ref errors, dirs);
			}
			else
			{
				errors = new string[] { (Strings.PathContainsInvalidCharacters+Strings.IllegalSymbols) };
				return false;
			}
		}

		private static string GetClearPath(Uri uri)
		{
			if (!uri.IsUnc)
			{
				return string.Empty;
			}

			StringBuilder clearPath = new StringBuilder();
			clearPath.Append("\\\\");
			clearPath.Append(uri.Host);
			foreach (string segment in uri.Segments)
			{
				// Segments come back escaped and carry trailing slashes, e.g. "/", "share/",
				// "a%20b"; unescaping and trimming turns "\\srv\share\a b" back into
				// "\\srv\share\a b".
				string clearSegment = Uri.UnescapeDataString(segment).Trim(new char[] { '/' });
				if (string.IsNullOrEmpty(clearSegment) == false)
				{
					clearPath.Append(Path.DirectorySeparatorChar);
					clearPath.Append(clearSegment);
				}
			}
			return clearPath.ToString();
		}

		public static bool IsUNCPath(string path)
		{
			Constraints.CheckNotNull(path, nameof(path));

			// Counts as UNC only when it starts with "\\" and has at least one character that is
			// not a backslash; this method does not normalize forward slashes.
			string boolPath = path.Replace("\\", string.Empty);
			if (path.StartsWith(@"\\") && boolPath.Length != 0)
			{
				return true;
			}
			return false;

		}

		private static bool ValidateLocalPath(string path, out string[] errors)
		{
			Constraints.CheckNotNull(path, nameof(path));
			errors = new string[] { };
			Regex volumePathRegex = new Regex(@"^[a-zA-Z]:\\");
			Match volumePathRegexMatch = volumePathRegex.Match(path);
			if (volumePathRegexMatch.Success)
			{
				// Strips the "X:\" prefix; "C:\" alone leaves one empty part, which passes the
				// check.
				string pathWithourVolumePath = path.Remove(0, volumePathRegexMatch.Value.Length);
				string[] dirs = pathWithourVolumePath.Split(Path.DirectorySeparatorChar);
				return CheckPathParts(ref errors, dirs);
			}
			else
			{
				errors = new string[] { };
				return false;
			}



		}

		private static bool IsLocalPath(string path)
		{
			Regex volumePathRegex = new Regex(@"^[a-zA-Z]:\\");
			Match volumePathRegexMatch = volumePathRegex.Match(path);
			if (volumePathRegexMatch.Success)
			{
				return true;
			}
			return false;
		}

		private static string ClearEnteredPath(string path)
		{
			// An empty array makes TrimStart remove leading white space, so input that is only
			// spaces becomes empty and later gets PathMustAbsolute.
			path = path.TrimStart(new char[0]);
			return path.Replace('/', '\\');
		}

		private static bool IsCanLocalPath(string path)
		{
			// Accepts any prefix of "X:\..." such as "C", "C:" or "C:\dir"; empty text also falls
			// through to true.
			if (path.Length > 0 && Char.IsLetter(path, 0) == false)
			{
				return false;
			}

			if (path.Length == 1 && Char.IsLetter(path, 0))
			{
				return true;
			}

			if (path.Length > 1 && path[1] != Path.VolumeSeparatorChar)
			{
				return false;
			}

			if (path.Length == 2 && path[1] == Path.VolumeSeparatorChar)
			{
				return true;
			}

			if (path.Length > 2 && path[2] != '\\')
			{
				return false;
			}

			if (path.Length > 2)
			{
				return true;
			}

			return true;
		}

		private static bool IsCanUNCPath(string path)
		{

			// Accepts "\", "\\" and anything starting with "\\"; a single backslash therefore
			// counts as a possible UNC start.
			if (path.Length > 0 && path[0] != '\\')
			{
				return false;
			}
			if (path.Length == 1 && path[0] == '\\')
			{
				return true;
			}
			if (path.Length > 1 && path[1] != '\\')
			{
				return false;
			}
			if (path.Length == 2)
			{
				return true;
			}

			return true;
		}

		public static bool IsCompleteHostName(string path)
		{
			Constraints.CheckNotNull(path, nameof(path));

			path = ClearEnteredPath(path);
			if (path.StartsWith(@"\\"))
			{
				// After the leading backslashes are removed, a further backslash means the host
				// name has been ended; "\\srv" gives false, while "\\srv\" or "//srv/share" give
				// true.
				path = path.TrimStart(new char[] { '\\' });

				if (string.IsNullOrEmpty(path))
				{
					return false;
				}

				if (path.IndexOfAny(new char[] { '\\' }) != -1)
				{
					return true;
				}

			}
			return false;
		}

		private static bool CheckPathParts(ref string[] errors, string[] dirs)
		{
			// Stops at the first bad part with a single combined message; on success errors is
			// left as the caller set it.
			foreach (string dir in dirs)
			{
				if (dir.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
				{
					errors = new string[] {
						(Strings.PathContainsInvalidCharacters + Strings.IllegalSymbols)};
					return false;
				}
			}

			return true;
		}
	}
}
