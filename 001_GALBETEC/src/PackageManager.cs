/*
 * Reads the package list, Packages\packages.xml, once when created. Its root carries the version
 * of the packages folder, which the update check compares with the service's package version,
 * and every package element becomes one Package. FindPackage matches the identifier stored in an
 * assessment file to the package whose survey wrote it.
 */
using System;
using System.IO;
using System.Xml;

using TALBETRA.Controls;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for PackageManager.
	/// </summary>
	public class PackageManager
	{
		public const string PACKAGE_LIST_FILE = "packages.xml";

		private Package[] packages = new Package[0];
		private int version;

		public PackageManager()
		{
			string filename = Path.Combine(GlobalContext.PackagesDirectory, PACKAGE_LIST_FILE);

			// Without a package list there are no packages to offer, and version 0 lets any
			// package update in.
			if (!File.Exists(filename))
				return;

			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(filename);

			XmlAccessor accessor = new XmlAccessor(xmlDocument.SelectSingleNode("/packages"));
			version = accessor.GetInt32("version");

			XmlNodeList packageNodes = accessor.GetXmlNodeList("package");
			packages = new Package[packageNodes.Count];

			for (int i = 0; i < packageNodes.Count; i++)
				packages[i] = new Package(packageNodes[i]);
		}

		public Package[] Packages
		{
			get { return packages; }
		}

		public int Version
		{
			get { return version; }
		}

		/// <summary>
		/// Returns the package with the given identifier, or null when no package has it.
		/// </summary>
		public Package FindPackage(string identifier)
		{
			foreach (Package package in packages)
			{
				if (package.Identifier == identifier)
					return package;
			}

			return null;
		}
	}
}
