/*
 * A stand-in for the Chilkat zip component, with the members the application's update step
 * calls. No unlock code is accepted: UnlockComponent always refuses, and a component that is not
 * unlocked opens and extracts no zip file, so OpenZip and Extract throw. Only an unlocked
 * component would read and extract with System.IO.Compression.
 */
using System;
using System.IO.Compression;

namespace Chilkat
{
	/// <summary>
	/// Opens a zip file and extracts its entries into a directory.
	/// </summary>
	public class Zip
	{
		/// <summary>
		/// The open zip file, or null.
		/// </summary>
		private ZipArchive archive = null;

		/// <summary>
		/// True once an UnlockComponent call has succeeded, which none does.
		/// </summary>
		private bool unlocked = false;

		/// <summary>
		/// Checks an unlock code for the component. No code unlocks it.
		/// </summary>
		/// <param name="unlockCode">Unlock code.</param>
		/// <returns>Always false.</returns>
		public bool UnlockComponent(string unlockCode)
		{
			return false;
		}

		/// <summary>
		/// Opens a zip file for reading, closing any zip file opened before.
		/// Throws when the component is not unlocked, or the file is missing or is not a zip file.
		/// </summary>
		/// <param name="zipFilename">Path of the zip file.</param>
		public void OpenZip(string zipFilename)
		{
			CheckUnlocked();
			CloseZip();
			archive = ZipFile.OpenRead(zipFilename);
		}

		/// <summary>
		/// Extracts every entry of the open zip file into a directory, creating the directory and
		/// the entries' sub directories. Throws when the component is not unlocked, no zip file is
		/// open, an entry is damaged or a file to write already exists.
		/// </summary>
		/// <param name="directory">Directory to extract into.</param>
		public void Extract(string directory)
		{
			CheckUnlocked();
			if (archive == null)
				throw new InvalidOperationException("No zip file is open.");

			archive.ExtractToDirectory(directory);
		}

		/// <summary>
		/// Throws when no UnlockComponent call has succeeded.
		/// </summary>
		private void CheckUnlocked()
		{
			if (!unlocked)
				throw new InvalidOperationException("The zip component is not unlocked.");
		}

		/// <summary>
		/// Closes the open zip file, if any.
		/// </summary>
		public void CloseZip()
		{
			if (archive != null)
			{
				archive.Dispose();
				archive = null;
			}
		}
	}
}
