/*
 * Static holder for the application's folder locations, its per-user registry key and the shared
 * ApplicationManager. The static constructor runs once before first use and fixes three things:
 * the per-user data folder, the writable registry key and the folder holding the executing
 * assembly. The directory properties build paths from these and create each folder when it is
 * requested, so callers get a folder that exists. ApplicationManager must be assigned before any
 * control or InternationalString that reads it is created.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Reflection;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for GlobalContext.
	/// </summary>
	public class GlobalContext
	{
		const String RESOURCES_DIRECTORY = "Resources";
		const string IMAGES_DIRECTORY = "Images";
		const String PACKAGES_DIRECTORY = "Packages";
		
		const String PROFILES_DIRECTORY = "Profiles";
		const String ASSESSMENTS_DIRECTORY = "Assessments";

		static String directory;
		static string localUserAppDataPath;
		static RegistryKey applicationUserRegistry;

		static ApplicationManager applicationManager;

		static GlobalContext()
		{
			localUserAppDataPath = Application.LocalUserAppDataPath;
			// Drops the last path segment of LocalUserAppDataPath, so the data folder is one level
			// up.
			localUserAppDataPath = Path.GetDirectoryName(localUserAppDataPath);

			RegistryKey userAppDataKey = Application.UserAppDataRegistry;
            String subKeyName = userAppDataKey.Name;
            userAppDataKey.Close();
            
            // Example: a key named HKEY_CURRENT_USER\A\B\C gives A\B\C here and A\B on the next
            // line. A\B is created if missing and opened writable, then A\B\C is deleted.
            String versionKeyName = subKeyName.Substring(subKeyName.IndexOf("\\") + 1);
            String mainKeyName = subKeyName.Substring(subKeyName.IndexOf("\\") + 1, subKeyName.LastIndexOf("\\") - subKeyName.IndexOf("\\") - 1);

			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(mainKeyName).Close();
			applicationUserRegistry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(mainKeyName, true);

			Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(versionKeyName);

			Uri uri = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase, true);
			// Removes the assembly's file name from its local path, leaving its folder with a
			// trailing separator.
			directory = uri.LocalPath.Replace(Path.GetFileName(uri.LocalPath), String.Empty);

			if (Directory.Exists(Application.LocalUserAppDataPath))
			{
				// Directory.Delete without recursion removes only an empty folder; any failure is
				// ignored.
				try
				{
					Directory.Delete(Application.LocalUserAppDataPath);
				}
				catch
				{
				}
			}
		}

		private GlobalContext()
		{
		}

		public static String ApplicationDirectory
		{
			get
			{
				return directory;
			}
		}

		public static String ResourcesDirectory
		{
			get
			{
				String path = ApplicationDirectory;
				// Resources and Packages sit beside the assembly, while Profiles and Assessments
				// sit under the data folder.
				path = Path.Combine(path, RESOURCES_DIRECTORY);

				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				return path;
			}
		}

		public static string ImagesDirectory
		{
			get
			{
				string path = Path.Combine(ResourcesDirectory, IMAGES_DIRECTORY);

				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);

				return path;
			}
		}

		public static String ProfilesDirectory 
		{
			get
			{
				String path = Path.Combine(ApplicationDataDirectory, PROFILES_DIRECTORY);


				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				return path;
			}
		}


		public static string PackagesDirectory
		{
			get
			{
				string path = ApplicationDirectory;
				path = Path.Combine(path, PACKAGES_DIRECTORY);

				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);

				return path;
			}
		}

        public static String ApplicationDataDirectory
		{
			get
			{
				if (!Directory.Exists(localUserAppDataPath))
					Directory.CreateDirectory(localUserAppDataPath);

				return localUserAppDataPath;
			}
		}

		public static RegistryKey ApplicationUserRegistry
		{
			get
			{
				return applicationUserRegistry;
			}
		}

		public static String AssessmentsDirectory 
		{
			get
			{
				String path = Path.Combine(ApplicationDataDirectory, ASSESSMENTS_DIRECTORY);


				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				return path;
			}
		}

		public static ApplicationManager ApplicationManager 
		{
			get
			{
				return applicationManager;
			}
			set
			{
				applicationManager = value;
			}
		}
	}
}
