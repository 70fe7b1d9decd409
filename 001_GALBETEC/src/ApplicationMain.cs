/*
 * Entry point that lets only one instance run, using a named mutex, then applies downloaded
 * resource and package zips when an update is pending, and finally hands control to the
 * application manager. Each zip replaces its whole target directory, and the old directory is kept
 * as a backup until extraction succeeds and restored if it fails.
 */
using System;
using System.IO;
using System.Threading;
using TALBETRA.Controls;
using TALBETRA.Utility;
using Chilkat;

namespace GALBETEC
{
	/// <summary>
	/// Application entry point.
	/// </summary>
	public sealed class ApplicationMain
	{
		[STAThread]
		static void Main(string[] args)
		{
			bool createdNew;
			Mutex mutex = new Mutex(true, "MSATv2", out createdNew);
			if (!createdNew)
			{
				System.Windows.Forms.MessageBox.Show("Only one instance of the application is allowed at a time.");
				return;
			}

			System.Windows.Forms.Application.OleRequired();
			System.Windows.Forms.Application.EnableVisualStyles();

			// The flag is cleared before either zip is applied, so it stays cleared even when an
			// extraction fails.
			if (GALBETECApplicationManager.PendingUpdates)
			{
				GALBETECApplicationManager.PendingUpdates = false;

				string resourcesZipFilename = Path.Combine(GlobalContext.ApplicationDirectory,"new-resources.zip");
				if (File.Exists(resourcesZipFilename))
				{
					ReplaceDirectoryWithZipFileContents(resourcesZipFilename,GlobalContext.ResourcesDirectory);
				}

				string packagesZipFilename = Path.Combine(GlobalContext.ApplicationDirectory,"new-packages.zip");
				if (File.Exists(packagesZipFilename))
				{
					ReplaceDirectoryWithZipFileContents(packagesZipFilename,GlobalContext.PackagesDirectory);
				}
			}


			GlobalContext.ApplicationManager = new GALBETECApplicationManager();
			GlobalContext.ApplicationManager.Run();

			// Keeps the mutex reachable until Run returns; otherwise it could be collected
			// earlier, and a second instance could then start.
			GC.KeepAlive(mutex);
		}

		private static void ReplaceDirectoryWithZipFileContents(string zipFilename, string directory)
		{
			if (!File.Exists(zipFilename))
				return;

			// For example, a directory Resources is backed up as Resources.save; a leftover backup
			// is deleted first because Directory.Move fails when its target already exists.
			string saveDirectory = directory + ".save";
		
			if(Directory.Exists(saveDirectory))
				GALBETECApplicationManager.RecursiveDelete(saveDirectory);

			Directory.Move(directory,saveDirectory);

			Directory.CreateDirectory(directory);


			try
			{
				Chilkat.Zip zip = new Zip();
				// The component reports a failed unlock by its return value; the catch below
				// then puts the old directory back.
				if (!zip.UnlockComponent("YOUR-CHILKAT-UNLOCK-CODE"))
					throw new InvalidOperationException("The zip component is not unlocked.");
				zip.OpenZip(zipFilename);
				zip.Extract(directory);		
				zip.CloseZip();
			}
			catch (Exception e)
			{
				if(Directory.Exists(directory))
					GALBETECApplicationManager.RecursiveDelete(directory);

				Directory.Move(saveDirectory,directory);
				return;
			}


			if(Directory.Exists(saveDirectory))
				GALBETECApplicationManager.RecursiveDelete(saveDirectory);

		}
	}
}
