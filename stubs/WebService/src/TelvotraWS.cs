/*
 * A stand-in for the registration web service the program calls through its generated TelvotraWS
 * client: same SOAP namespace, actions and parameters. Everything is kept in a data folder:
 * settings.xml (versions and the download address), companies.xml with the stored company
 * profiles under companies/, the folders resources/ and packages/ that the update zips are built
 * from at request time, and uploads/ where each upload is stored in a folder named after the
 * survey's guid. The comparison data are averages over the stored uploads.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace WebServiceStub
{
	/// <summary>
	/// The web methods of the registration service.
	/// </summary>
	[WebService(Namespace = "http://www.dorvotec.com/TelvotraWS")]
	public class TelvotraWS : WebService
	{
		#region Constants

		/// <summary>
		/// Text results of an uploaded company profile that hold its peer group and size; their
		/// values are the Identifier values of DiDi-PeerGroup.xml and DiDi-PeerSize.xml.
		/// </summary>
		public const string PEER_GROUP_RESULT = "PeerGroup";
		public const string PEER_SIZE_RESULT = "PeerSize";

		/// <summary>
		/// Comparison columns and the result ids averaged into them: the first five from the
		/// company results, the others from the survey results (the pairing the report control
		/// reads back).
		/// </summary>
		private static readonly string[] COMPANY_COLUMNS = { "BRPInformation", "BRPOperations", "BRPEnvironment", "BRPPeople", "BRPModifier" };
		private static readonly string[] COMPANY_RESULTS = { "BRP.SRW.3", "BRP.SRW.4", "BRP.SRW.5", "BRP.SRW.6", "BRP.SRW.7" };
		private static readonly string[] SURVEY_COLUMNS = { "DidiInformation", "DidiOperations", "DidiEnvironment", "DidiPeople" };
		private static readonly string[] SURVEY_RESULTS = { "ARW.8", "ARW.9", "ARW.10", "ARW.11" };

		private const string SETTINGS_FILE = "settings.xml";
		private const string COMPANIES_FILE = "companies.xml";
		private const string COMPANIES_DIRECTORY = "companies";
		private const string UPLOADS_DIRECTORY = "uploads";
		private const string RESOURCES_DIRECTORY = "resources";
		private const string PACKAGES_DIRECTORY = "packages";

		private const string COMPANY_NOT_FOUND = "Unknown customer key or postal code.";

		#endregion

		#region Versions and update zips

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/AppVersion")]
		public int AppVersion(bool[] isIntl)
		{
			return GetSettingInteger("appversion");
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/ApplicationDownloadUrl")]
		public string ApplicationDownloadUrl(bool[] isIntl)
		{
			return GetSetting("applicationdownloadurl");
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/CurrentPackageVersion")]
		public int CurrentPackageVersion(int AppVersion, bool[] isIntl)
		{
			return GetSettingInteger("packageversion");
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/CurrentResourceVersion")]
		public int CurrentResourceVersion(int AppVersion, bool[] isIntl)
		{
			return GetSettingInteger("resourceversion");
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/GetCurrentPackageZip")]
		public byte[] GetCurrentPackageZip(int AppVersion, bool[] isIntl)
		{
			return ZipDirectory(Path.Combine(DataDirectory, PACKAGES_DIRECTORY));
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/GetCurrentResourceZip")]
		public byte[] GetCurrentResourceZip(int AppVersion, bool[] isIntl)
		{
			return ZipDirectory(Path.Combine(DataDirectory, RESOURCES_DIRECTORY));
		}

		#endregion

		#region Uploads and comparison data

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/UploadData")]
		public bool UploadData(string PartnerID, string AssessmentID, XmlNode CompanyResults, XmlNode SurveyResults, string Token)
		{
			string directory = StoreUpload(null, CompanyResults, SurveyResults);
			File.WriteAllText(Path.Combine(directory, "partnerid.txt"), PartnerID ?? string.Empty);
			File.WriteAllText(Path.Combine(directory, "assessmentid.txt"), AssessmentID ?? string.Empty);
			return true;
		}

		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/UploadData2")]
		public bool UploadData2(string PromoCode, XmlNode PartnerResults, XmlNode CompanyResults, XmlNode SurveyResults, string Token)
		{
			string directory = StoreUpload(PartnerResults, CompanyResults, SurveyResults);
			File.WriteAllText(Path.Combine(directory, "promocode.txt"), PromoCode ?? string.Empty);
			return true;
		}

		/// <summary>
		/// One row per peer group and size found among the stored uploads, each score the average
		/// over those uploads (a missing score counts as 0). Uploads without a peer group or size,
		/// or without company or survey results, are left out.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/GetComparisonData")]
		public DataSet GetComparisonData(string Token)
		{
			DataSet dataSet = new DataSet("ComparisonDataSet");
			DataTable table = dataSet.Tables.Add("ComparisonData");
			table.Columns.Add("SizeGroup", typeof(string));
			table.Columns.Add("PeerGroup", typeof(string));
			foreach (string column in COMPANY_COLUMNS)
				table.Columns.Add(column, typeof(double));
			foreach (string column in SURVEY_COLUMNS)
				table.Columns.Add(column, typeof(double));

			// Key "<peer group>\n<size>" -> sums of the nine scores, then the count at the end.
			SortedList groups = new SortedList(StringComparer.Ordinal);
			string uploadsDirectory = Path.Combine(DataDirectory, UPLOADS_DIRECTORY);
			string[] uploads = Directory.Exists(uploadsDirectory) ? Directory.GetDirectories(uploadsDirectory) : new string[0];
			foreach (string upload in uploads)
			{
				string companyFile = Path.Combine(upload, "company.xml");
				string surveyFile = Path.Combine(upload, "survey.xml");
				if (!File.Exists(companyFile) || !File.Exists(surveyFile))
					continue;

				XmlDocument company = LoadDocument(companyFile);
				XmlDocument survey = LoadDocument(surveyFile);
				string peerGroup = GetResultValue(company, PEER_GROUP_RESULT);
				string peerSize = GetResultValue(company, PEER_SIZE_RESULT);
				if (peerGroup == null || peerSize == null || peerGroup.Length == 0 || peerSize.Length == 0)
					continue;

				string key = peerGroup + "\n" + peerSize;
				double[] sums = groups[key] as double[];
				if (sums == null)
				{
					sums = new double[COMPANY_RESULTS.Length + SURVEY_RESULTS.Length + 1];
					groups[key] = sums;
				}
				for (int i = 0; i < COMPANY_RESULTS.Length; i++)
					sums[i] += GetResultDouble(company, COMPANY_RESULTS[i]);
				for (int i = 0; i < SURVEY_RESULTS.Length; i++)
					sums[COMPANY_RESULTS.Length + i] += GetResultDouble(survey, SURVEY_RESULTS[i]);
				sums[sums.Length - 1]++;
			}

			foreach (DictionaryEntry entry in groups)
			{
				string[] names = ((string)entry.Key).Split('\n');
				double[] sums = (double[])entry.Value;
				double count = sums[sums.Length - 1];

				DataRow row = table.NewRow();
				row["PeerGroup"] = names[0];
				row["SizeGroup"] = names[1];
				for (int i = 0; i < COMPANY_COLUMNS.Length; i++)
					row[COMPANY_COLUMNS[i]] = sums[i] / count;
				for (int i = 0; i < SURVEY_COLUMNS.Length; i++)
					row[SURVEY_COLUMNS[i]] = sums[COMPANY_COLUMNS.Length + i] / count;
				table.Rows.Add(row);
			}
			dataSet.AcceptChanges();
			return dataSet;
		}

		#endregion

		#region Company profiles

		/// <summary>
		/// Answers the stored profile (a results document) with an added filename element, or a
		/// results element holding only a downloaderror element when no stored company has this
		/// key and postal code (both compared without regard to case). The caller reads both
		/// elements as children of the node it receives.
		/// </summary>
		[WebMethod]
		[SoapDocumentMethod("http://www.dorvotec.com/TelvotraWS/DownloadCompany")]
		public XmlNode DownloadCompany(string CompanyID, string ZipCode, string Token)
		{
			string companiesFile = Path.Combine(DataDirectory, COMPANIES_FILE);
			if (File.Exists(companiesFile))
			{
				foreach (XmlNode company in LoadDocument(companiesFile).SelectNodes("/companies/company"))
				{
					if (string.Equals(GetChildText(company, "key"), (CompanyID ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)
						&& string.Equals(GetChildText(company, "zipcode"), (ZipCode ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase))
					{
						string fileName = Path.GetFileName(GetChildText(company, "filename"));
						XmlDocument profile = LoadDocument(Path.Combine(Path.Combine(DataDirectory, COMPANIES_DIRECTORY), fileName));
						XmlElement fileNameElement = profile.CreateElement("filename");
						fileNameElement.InnerText = fileName;
						profile.DocumentElement.AppendChild(fileNameElement);
						return profile.DocumentElement;
					}
				}
			}

			XmlDocument error = new XmlDocument();
			XmlElement errorElement = error.CreateElement("downloaderror");
			errorElement.InnerText = COMPANY_NOT_FOUND;
			error.AppendChild(error.CreateElement("results")).AppendChild(errorElement);
			return error.DocumentElement;
		}

		#endregion

		#region Private helpers

		/// <summary>
		/// The data folder the host was started with.
		/// </summary>
		private static string DataDirectory
		{
			get { return (string)AppDomain.CurrentDomain.GetData(ServiceHost.DATA_DIRECTORY_KEY); }
		}

		private static XmlDocument LoadDocument(string path)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);
			return document;
		}

		private static string GetSetting(string name)
		{
			return GetChildText(LoadDocument(Path.Combine(DataDirectory, SETTINGS_FILE)).DocumentElement, name);
		}

		private static int GetSettingInteger(string name)
		{
			return int.Parse(GetSetting(name), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Trimmed text of the named child element, or "" when there is none.
		/// </summary>
		private static string GetChildText(XmlNode node, string name)
		{
			XmlNode child = node[name];
			return child == null ? string.Empty : child.InnerText.Trim();
		}

		/// <summary>
		/// Value text of the result with this identifier in a results document (/results/items/*),
		/// or null when it has none.
		/// </summary>
		private static string GetResultValue(XmlDocument results, string identifier)
		{
			foreach (XmlNode item in results.SelectNodes("/results/items/*"))
			{
				if (GetChildText(item, "identifier") == identifier)
					return GetChildText(item, "value");
			}
			return null;
		}

		private static double GetResultDouble(XmlDocument results, string identifier)
		{
			string value = GetResultValue(results, identifier);
			double result;
			if (value == null || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				return 0;
			return result;
		}

		/// <summary>
		/// Stores the sent results as partner.xml, company.xml and survey.xml in a folder of
		/// uploads/ named after the survey's guid, so uploading the same survey again replaces it;
		/// a survey without a valid guid gets a new folder. Returns that folder.
		/// </summary>
		private static string StoreUpload(XmlNode partner, XmlNode company, XmlNode survey)
		{
			XmlDocument surveyDocument = ToDocument(survey);
			Guid guid;
			string guidText = surveyDocument == null ? null : GetChildText(surveyDocument.DocumentElement, "guid");
			if (guidText == null || !Guid.TryParse(guidText, out guid))
				guid = Guid.NewGuid();

			string directory = Path.Combine(Path.Combine(DataDirectory, UPLOADS_DIRECTORY), guid.ToString());
			Directory.CreateDirectory(directory);
			SaveNode(partner, Path.Combine(directory, "partner.xml"));
			SaveNode(company, Path.Combine(directory, "company.xml"));
			SaveNode(survey, Path.Combine(directory, "survey.xml"));
			return directory;
		}

		/// <summary>
		/// A sent node (the results element) as a document of its own.
		/// </summary>
		private static XmlDocument ToDocument(XmlNode node)
		{
			if (node == null)
				return null;
			if (node is XmlDocument)
				node = ((XmlDocument)node).DocumentElement;
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.ImportNode(node, true));
			return document;
		}

		/// <summary>
		/// Writes the node as a document; a missing node removes an older file.
		/// </summary>
		private static void SaveNode(XmlNode node, string path)
		{
			XmlDocument document = ToDocument(node);
			if (document == null)
				File.Delete(path);
			else
				document.Save(path);
		}

		/// <summary>
		/// Zip of every file under the folder, with paths relative to it; an empty zip when the
		/// folder does not exist.
		/// </summary>
		private static byte[] ZipDirectory(string directory)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
				{
					if (Directory.Exists(directory))
					{
						string[] files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
						Array.Sort(files, StringComparer.Ordinal);
						foreach (string file in files)
						{
							string name = file.Substring(directory.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
							using (Stream entry = archive.CreateEntry(name).Open())
							using (FileStream source = File.OpenRead(file))
							{
								source.CopyTo(entry);
							}
						}
					}
				}
				return stream.ToArray();
			}
		}

		#endregion
	}
}
