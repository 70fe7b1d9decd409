/*
 * One assessment package from the package list. Identifier is the value the package's survey
 * stamps into /results/identifier, Name is shown in the assessment list, and every file name is
 * relative to the Packages folder, where the manager combines it. PackageDirectory is the
 * package's own folder, already combined with the Packages folder.
 */
using System;
using System.IO;
using System.Xml;

using TALBETRA.Controls;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for Package.
	/// </summary>
	public class Package
	{
		private string identifier;
		private InternationalString name;
		private string packageDirectory;
		private string surveyFilename;
		private string zdtFilename;
		private string bestPracticesFilename;
		private string reportResourcesFilename;
		private string calculationsFilename;
		private string calculationsClass;
		private string reportFilename;
		private string reportClass;

		public Package(XmlNode packageNode)
		{
			XmlAccessor accessor = new XmlAccessor(packageNode);

			identifier = accessor.GetString("identifier");
			name = accessor.GetInternationalString("name");
			packageDirectory = Path.Combine(GlobalContext.PackagesDirectory, accessor.GetString("directory"));
			surveyFilename = accessor.GetString("surveyfilename");
			zdtFilename = accessor.GetString("zdtfilename");
			bestPracticesFilename = accessor.GetString("bestpracticesfilename");
			reportResourcesFilename = accessor.GetString("reportresourcesfilename");
			calculationsFilename = accessor.GetString("calculationsfilename");
			calculationsClass = accessor.GetString("calculationsclass");
			reportFilename = accessor.GetString("reportfilename");
			reportClass = accessor.GetString("reportclass");
		}

		public string Identifier { get { return identifier; } }

		public InternationalString Name { get { return name; } }

		public string PackageDirectory { get { return packageDirectory; } }

		public string SurveyFilename { get { return surveyFilename; } }

		public string ZdtFilename { get { return zdtFilename; } }

		public string BestPracticesFilename { get { return bestPracticesFilename; } }

		public string ReportResourcesFilename { get { return reportResourcesFilename; } }

		public string CalculationsFilename { get { return calculationsFilename; } }

		public string CalculationsClass { get { return calculationsClass; } }

		public string ReportFilename { get { return reportFilename; } }

		public string ReportClass { get { return reportClass; } }

		/// <summary>
		/// The new assessment dialog lists packages by their name in the current culture.
		/// </summary>
		public override string ToString()
		{
			return (string)name;
		}
	}
}
