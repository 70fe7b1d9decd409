/*
 * Build step that writes a package's encrypted table file from its plain table file. The plain
 * file is checked to load as a table file first, then encrypted whole with the same cipher the
 * survey decrypts it with, so the two files cannot drift apart. The cipher's 256-bit block needs
 * .NET Framework or Mono.
 */
using System;
using System.IO;
using System.Xml;

using TALBETRA.Controls;

namespace PackageTables
{
	/// <summary>
	/// Usage: PackageTables tables.xml tables.zdt
	/// </summary>
	public class PackageTablesMain
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("Usage: PackageTables <tables.xml> <tables.zdt>");
				return 1;
			}

			// A file that would load no table fails the build here rather than the survey later.
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(args[0]);
			if (xmlDocument.SelectNodes("/tables/table").Count == 0)
			{
				Console.Error.WriteLine(args[0] + ": no /tables/table element.");
				return 1;
			}

			byte[] cipherText = new CipherWrapper().EncryptMessage(File.ReadAllBytes(args[0]));

			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[1])));
			File.WriteAllBytes(args[1], cipherText);
			return 0;
		}
	}
}
