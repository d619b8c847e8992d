using System;
using System.Text.RegularExpressions;
using System.IO;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
	/// <summary>
	/// Accepts local or mapped drive paths and UNC paths, returning the folder form that
	/// Directory.Exists can check.
	/// </summary>
	public class FolderValidator
	{
		private static bool IsMappedOrLocalDrive(string folderName)
		{
			// Any character other than a backslash followed by a colon counts, not only drive
			// letters at the start.
			Regex regLocalMappedDrive = new Regex(@"([^\\])\:(.*)|^/"); // a local path on Unix starts with "/"
			Match matchResult = regLocalMappedDrive.Match(folderName);
			if(matchResult.Success)
				return true;
			return false;
		}
		private static bool IsLocalUNCShare(string hostname, string remainder, out string finalname)
		{
			// A share on this machine named like C$ is turned into the local path, e.g. C$\dir
			// becomes C:\dir.
			if(System.Environment.MachineName.ToLower() == hostname.ToLower() && remainder.Length > 1 && remainder.Substring(1,1) == "$")
			{
				finalname = remainder.Replace("$", ":");
				return true;
			}
			finalname = "";
			return false;
		}
		private static bool IsUNCShareDrive(string folderName, out string finalname)
		{
			Regex regUNCShare = new Regex(@"\\\\([^\\]*)\\(.+)");
			Match matchResult = regUNCShare.Match(folderName);
			if(matchResult.Success)
			{
				if(IsLocalUNCShare(matchResult.Groups[1].Value,
					matchResult.Groups[2].Value, out finalname))
					return true;
				// A UNC host counts as reachable only when DNS resolves it to at least one
				// address.
				if(IsInDns(matchResult.Groups[1].Value) && CanPing(matchResult.Groups[1].Value))
				{
                    finalname = folderName;
					return true;
				}
				finalname = folderName;
				return false;
			}
			finalname = folderName;
			return false;
		}
		private static bool IsInDns(string hostname)
		{
			System.Net.IPHostEntry ipEntry;
			bool inDns = false;
			try
			{
				ipEntry = System.Net.Dns.GetHostEntry(hostname);
				if(ipEntry.AddressList.Length > 0)
					inDns = true;
			}
			catch(System.Security.SecurityException)
			{
				// Treated as found when DNS lookup is not permitted, so UNC paths are still
				// accepted.
				inDns = true; // to quite securityexception, not in intranet mode
			}
			catch(System.Net.Sockets.SocketException)
			{
				inDns = false;
			}
			return inDns;
		}
		private static bool CanPing(string hostname)
		{
			return true;
		}
		/// <summary>
		/// Returns an empty string when the folder is not an accepted form or does not exist.
		/// </summary>
		public static string GetValidFolder(string folderName)
		{
			string resultFolderName;
			bool validFolder = false;
			bool mapOrLocalDrive = IsMappedOrLocalDrive(folderName);
			bool uncShareDrive = IsUNCShareDrive(folderName, out resultFolderName);

			string useFolderName = "";
			if(mapOrLocalDrive || uncShareDrive)
			{
				if(mapOrLocalDrive)
					useFolderName = folderName;
				else if(uncShareDrive)
					useFolderName = resultFolderName;
				// Access errors are swallowed and reported as an invalid folder.
				try
				{
					validFolder = Directory.Exists(useFolderName);
				}
				catch
				{
				}
			}
			if(validFolder == false)
				return "";
			return useFolderName;
		}
		/// <summary>
		/// Valid only if the folder's files can be listed; the Directory.Exists result is not used.
		/// </summary>
		public static bool IsValidFolder(string folderName)
		{
			string resultFolderName;
			bool mapOrLocalDrive = IsMappedOrLocalDrive(folderName);
			bool uncShareDrive = IsUNCShareDrive(folderName, out resultFolderName);
			bool validFolder = false;
			// must be a mapped drive or a unc share drive
			if(mapOrLocalDrive || uncShareDrive)
			{
				string useFolderName = "";
				if(mapOrLocalDrive)
					useFolderName = folderName;
				else if(uncShareDrive)
					useFolderName = resultFolderName;
				try
				{
					bool b1 = Directory.Exists(useFolderName);
					string[] d = Directory.GetFiles(useFolderName);

					validFolder = true;
				}
				catch
				{
					//This exception does not mean that the path is invalid - it means that
					//the path does not exist.  We could not be able to create that directory
					//when we need it if that path is a valid path.  For the word case, we could
					//create a folder in the path that did not exist so at least for word DD
					//path does not need to exist.
				}
			}
			return validFolder;
		}
	}
}
