/*
 * The registration and update service jobs against the web service stand-in of stubs/WebService:
 * downloading a profile, uploading an assessment and checking for updates, each through the
 * program's own forms and commands, and the next start's step that applies a downloaded update
 * zip, which keeps the old folder since the zip component is never unlocked.
 * StandInServer uses the stand-in that .ci/run started when TELVOTRA_SERVICE_DATA names its data
 * folder; otherwise it starts one itself on the address of the setting TelvotraWebserviceUrl
 * (tests/App.config) with a copy of the example data, and stops it at the end.
 * MessageBoxAnswerer answers the message boxes the program shows and keeps their texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using TALBETRA.Controls;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// The web service stand-in the tests talk to, and its data folder.
	/// </summary>
	public class StandInServer : IDisposable
	{
		/// <summary>
		/// Environment variable in which .ci/run names the data folder of the stand-in it started.
		/// </summary>
		public const string DATA_VARIABLE = "TELVOTRA_SERVICE_DATA";

		private const string HOST = "stubs/WebService/bin/WebServiceHost.exe";
		private const string EXAMPLE_DATA = "stubs/WebService/data";
		private const string SETTINGS_FILE = "settings.xml";

		private Process process;
		private string ownDataDirectory;
		private string settingsText;

		public StandInServer()
		{
			// The client reads its address before anything in this process sets up the web
			// configuration, which hides this domain's settings.
			RuntimeHelpers.RunClassConstructor(typeof(TelvotraWebservice).TypeHandle);
			Uri url = new Uri(ConfigurationManager.AppSettings[TelvotraWebservice.URL_SETTING]);
			DataDirectory = Environment.GetEnvironmentVariable(DATA_VARIABLE);

			if (string.IsNullOrEmpty(DataDirectory))
			{
				string root = FindRoot();
				ownDataDirectory = Path.Combine(Path.GetTempPath(), "galbetec-service-" + Guid.NewGuid().ToString("N"));
				CopyDirectory(Path.Combine(root, EXAMPLE_DATA), ownDataDirectory);
				DataDirectory = ownDataDirectory;

				string host = Path.Combine(root, HOST);
				string arguments = string.Format("{0} \"{1}\"", url.Port, DataDirectory);
				ProcessStartInfo startInfo = Type.GetType("Mono.Runtime") != null
					? new ProcessStartInfo("mono", "\"" + host + "\" " + arguments)
					: new ProcessStartInfo(host, arguments);
				startInfo.UseShellExecute = false;
				process = Process.Start(startInfo);
			}

			WaitUntilAnswering(url);
			settingsText = File.ReadAllText(Path.Combine(DataDirectory, SETTINGS_FILE));
		}

		/// <summary>
		/// The data folder the stand-in serves from.
		/// </summary>
		public string DataDirectory { get; private set; }

		/// <summary>
		/// Sets the application, resource and package versions the stand-in answers.
		/// </summary>
		public void SetVersions(int applicationVersion, int resourceVersion, int packageVersion)
		{
			string path = Path.Combine(DataDirectory, SETTINGS_FILE);
			XmlDocument settings = new XmlDocument();
			settings.Load(path);
			settings.DocumentElement["appversion"].InnerText = applicationVersion.ToString(CultureInfo.InvariantCulture);
			settings.DocumentElement["resourceversion"].InnerText = resourceVersion.ToString(CultureInfo.InvariantCulture);
			settings.DocumentElement["packageversion"].InnerText = packageVersion.ToString(CultureInfo.InvariantCulture);
			settings.Save(path);
		}

		/// <summary>
		/// Puts back the settings the stand-in had when the tests began.
		/// </summary>
		public void RestoreSettings()
		{
			File.WriteAllText(Path.Combine(DataDirectory, SETTINGS_FILE), settingsText);
		}

		public void Dispose()
		{
			RestoreSettings();
			if (process != null)
			{
				if (!process.HasExited)
				{
					process.Kill();
					process.WaitForExit();
				}
				process.Dispose();
			}
			if (ownDataDirectory != null)
				Directory.Delete(ownDataDirectory, true);
		}

		/// <summary>
		/// The checkout folder: the first folder above the test assembly that holds the built host.
		/// </summary>
		private static string FindRoot()
		{
			string directory = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
			while (directory != null && !File.Exists(Path.Combine(directory, HOST)))
				directory = Path.GetDirectoryName(directory);
			if (directory == null)
				throw new InvalidOperationException("The web service stand-in is not built: " + HOST);
			return directory;
		}

		private static void CopyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			foreach (string directory in Directory.GetDirectories(source))
				CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
		}

		/// <summary>
		/// Waits up to 30 seconds for the service description to be served.
		/// </summary>
		private void WaitUntilAnswering(Uri url)
		{
			for (int i = 0; i < 60; i++)
			{
				if (process != null && process.HasExited)
					throw new InvalidOperationException("The web service stand-in stopped at its start; is port " + url.Port + " in use?");
				try
				{
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + "?wsdl");
					request.Timeout = 5000;
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					{
						if (response.StatusCode == HttpStatusCode.OK)
							return;
					}
				}
				catch (WebException)
				{
				}
				Thread.Sleep(500);
			}
			throw new InvalidOperationException("The web service stand-in does not answer at " + url);
		}
	}

	/// <summary>
	/// Answers each message box shown on the creating thread with the next of the given answers
	/// (then with OK) and keeps their captions and texts in the order they were shown.
	/// </summary>
	public class MessageBoxAnswerer : IDisposable
	{
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		private Queue answers;
		private ArrayList answered = new ArrayList();

		public List<string> Captions = new List<string>();
		public List<string> Texts = new List<string>();

		public MessageBoxAnswerer(params DialogResult[] answers)
		{
			this.answers = new Queue(answers);
			timer.Interval = 100;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			Form[] forms = new Form[Application.OpenForms.Count];
			((ICollection)Application.OpenForms).CopyTo(forms, 0);
			foreach (Form form in forms)
			{
				if (form.GetType().Name != "MessageBoxForm" || form.InvokeRequired || answered.Contains(form))
					continue;

				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				Captions.Add(form.Text);
				Texts.Add(text == null ? string.Empty : (string)text.GetValue(form));
				answered.Add(form);
				form.DialogResult = answers.Count > 0 ? (DialogResult)answers.Dequeue() : DialogResult.OK;
			}
		}
	}

	/// <summary>
	/// Download profile, upload and check for updates against the stand-in.
	/// </summary>
	public class ServiceTests : IClassFixture<StandInServer>, IDisposable
	{
		private const string CUSTOMER_KEY = "EXAMPLE-1001";
		private const string CUSTOMER_ZIP_CODE = "12345";
		private const string SURVEY_GUID = "3f6c1a52-95d0-4e7b-8a41-0c2d7e9b6f13";

		private StandInServer server;
		private ApplicationManager previousApplicationManager;
		private string directory;

		public ServiceTests(StandInServer server)
		{
			this.server = server;
			previousApplicationManager = GlobalContext.ApplicationManager;
			GlobalContext.ApplicationManager = new GALBETECApplicationManager();
			directory = Path.Combine(Path.GetTempPath(), "galbetec-service-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
		}

		public void Dispose()
		{
			GlobalContext.ApplicationManager = previousApplicationManager;
			Directory.Delete(directory, true);
		}

		[Fact]
		public void DownloadProfileSavesEachUnderAFreeNameWithItsAssessmentsFolderAndListsIt()
		{
			// A company whose served file name has a dot, added to the stand-in's data for this test.
			string companies = Path.Combine(server.DataDirectory, "companies.xml");
			string companiesText = File.ReadAllText(companies);
			string served = Path.Combine(Path.Combine(server.DataDirectory, "companies"), "J.Smith Ltd.zrf");
			File.Copy(Path.Combine(Path.GetDirectoryName(served), "Example Company.zrf"), served);
			File.WriteAllText(companies, companiesText.Replace("</companies>",
				"<company><key>DOT-1</key><zipcode>12345</zipcode><filename>J.Smith Ltd.zrf</filename></company></companies>"));
			string[] before = Directory.GetFiles(GlobalContext.ProfilesDirectory);
			try
			{
				using (ProfileFileManagerControl profiles = new ProfileFileManagerControl(GlobalContext.ProfilesDirectory))
				using (DownloadProfileForm form = new DownloadProfileForm(profiles))
				using (MessageBoxAnswerer answerer = new MessageBoxAnswerer())
				{
					ListView list = (ListView)GetField(profiles, "listViewSurveys");
					string[] names = { "J.Smith Ltd", "J.Smith Ltd-1", "J.Smith Ltd-2" };
					for (int i = 0; i < names.Length; i++)
					{
						// The key and postal code are matched without regard to case or surrounding spaces.
						Submit(form, i == 1 ? "dot-1" : "DOT-1", i == 1 ? " 12345 " : "12345");
						string name = names[i];
						string file = Path.Combine(GlobalContext.ProfilesDirectory, name + ".zrf");
						Assert.True(File.Exists(file), file);
						Assert.True(Directory.Exists(Path.Combine(GlobalContext.AssessmentsDirectory, name)));
						Assert.Contains(list.Items.Cast<ListViewItem>(), item => item.Text == name);
						Assert.Equal("manufacturing", new Results(file, "USD", true).GetText("PeerGroup"));
					}

					Assert.Equal(Enumerable.Repeat(GetString("downloadsuccessmessage"), 3), answerer.Texts);
					Assert.Equal(3, Directory.GetFiles(GlobalContext.ProfilesDirectory).Length - before.Length);
				}
			}
			finally
			{
				foreach (string file in Array.FindAll(Directory.GetFiles(GlobalContext.ProfilesDirectory), path => Array.IndexOf(before, path) < 0))
				{
					File.Delete(file);
					Directory.Delete(Path.Combine(GlobalContext.AssessmentsDirectory, Path.GetFileNameWithoutExtension(file)), true);
				}
				File.WriteAllText(companies, companiesText);
				File.Delete(served);
			}
		}

		[Fact]
		public void DownloadProfileShowsTheServiceErrorAndRefusesEmptyFields()
		{
			string[] before = Directory.GetFiles(GlobalContext.ProfilesDirectory);
			using (ProfileFileManagerControl profiles = new ProfileFileManagerControl(GlobalContext.ProfilesDirectory))
			using (DownloadProfileForm form = new DownloadProfileForm(profiles))
			using (MessageBoxAnswerer answerer = new MessageBoxAnswerer())
			{
				Submit(form, CUSTOMER_KEY, "99999");
				Submit(form, CUSTOMER_KEY, "");

				Assert.Equal(2, answerer.Texts.Count);
				Assert.StartsWith(GetString("downloadfailure"), answerer.Texts[0]);
				Assert.Contains("[Unknown customer key or postal code.]", answerer.Texts[0]);
				Assert.Equal(GetString("downloadneeddataerror"), answerer.Texts[1]);
			}
			Assert.Equal(before, Directory.GetFiles(GlobalContext.ProfilesDirectory));
		}

		[Fact]
		public void UploadMarksTheAssessmentUploadedAndSavesTheComparisonData()
		{
			string comparisonFile = Path.Combine(GlobalContext.ApplicationDataDirectory, "comparison.xml");
			string savedComparison = File.Exists(comparisonFile) ? File.ReadAllText(comparisonFile) : null;
			try
			{
				Results profile = new Results(WriteResults("profile.zrf", Guid.NewGuid().ToString(),
					"<result><identifier>PeerGroup</identifier><type>text</type><value>public</value></result>" +
					"<result><identifier>PeerSize</identifier><type>text</type><value>large</value></result>" +
					"<result><identifier>BRP.SRW.3</identifier><type>double</type><value>2.5</value></result>"), "USD", false);
				Results survey = new Results(WriteResults("assessment.zrf", SURVEY_GUID,
					"<result><identifier>ARW.8</identifier><type>double</type><value>3</value></result>"), "USD", false);

				using (UploadForm form = new UploadForm(Path.Combine(directory, "partner.zrf"), profile, survey))
				{
					Assert.True(form.Upload());
				}
				Assert.True(survey.ResultsUploaded);

				// Read back as the peer comparison reads it.
				DataSet data = new DataSet();
				data.ReadXml(comparisonFile, XmlReadMode.InferSchema);
				DataRow[] rows = data.Tables["ComparisonData"].Select("SizeGroup = 'large' AND PeerGroup = 'public'");
				Assert.Single(rows);
				Assert.Equal(2.5, Convert.ToDouble(rows[0]["BRPInformation"], CultureInfo.InvariantCulture));
				Assert.Equal(3.0, Convert.ToDouble(rows[0]["DidiInformation"], CultureInfo.InvariantCulture));
				Assert.Equal(0.0, Convert.ToDouble(rows[0]["DidiPeople"], CultureInfo.InvariantCulture));
			}
			finally
			{
				if (savedComparison == null)
					File.Delete(comparisonFile);
				else
					File.WriteAllText(comparisonFile, savedComparison);
			}
		}

		[Fact]
		public void CheckForUpdatesComparesTheVersionsWithTheService()
		{
			GALBETECApplicationManager manager = (GALBETECApplicationManager)GlobalContext.ApplicationManager;
			// The package list Initialize reads at the program's start.
			PackageManager packages = new PackageManager();
			typeof(GALBETECApplicationManager).GetField("packageManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, packages);
			int application = manager.ApplicationVersion;
			int resources = manager.ResourcesVersion;
			try
			{
				Assert.Equal(new string[] { GetString("uptodatecaption") },
					CheckForUpdates(manager, application, resources, packages.Version));
				Assert.Equal(new string[] { GetString("downloadnewversioncaption"), GetString("uptodatecaption") },
					CheckForUpdates(manager, application + 1, resources, packages.Version, DialogResult.No));
				Assert.Equal(new string[] { GetString("downloadupdatescaption") },
					CheckForUpdates(manager, application, resources + 1, packages.Version, DialogResult.No));
				Assert.Equal(new string[] { GetString("downloadupdatescaption") },
					CheckForUpdates(manager, application, resources, packages.Version + 1, DialogResult.No));
				Assert.False(File.Exists(Path.Combine(GlobalContext.ApplicationDirectory, "new-resources.zip")));
				Assert.False(File.Exists(Path.Combine(GlobalContext.ApplicationDirectory, "new-packages.zip")));
			}
			finally
			{
				server.RestoreSettings();
				manager.ConsoleForm.Dispose();
			}
		}

		[Fact]
		public void DownloadedResourceZipStopsAtTheZipLicenceAndTheOldFolderStays()
		{
			string served = Path.Combine(server.DataDirectory, "resources");
			Directory.CreateDirectory(Path.Combine(served, "images"));
			File.WriteAllText(Path.Combine(served, "galbetec.xml"), "<application/>");
			File.WriteAllText(Path.Combine(served, "images", "header.txt"), "new");
			string resources = Path.Combine(directory, "Resources");
			Directory.CreateDirectory(resources);
			File.WriteAllText(Path.Combine(resources, "old.txt"), "old");
			try
			{
				string zipFilename = Path.Combine(directory, "new-resources.zip");
				File.WriteAllBytes(zipFilename, new TelvotraWebservice().GetCurrentResourceZip(1, new bool[] { false }));

				typeof(ApplicationMain).GetMethod("ReplaceDirectoryWithZipFileContents", BindingFlags.Static | BindingFlags.NonPublic)
					.Invoke(null, new object[] { zipFilename, resources });

				Assert.Equal(new string[] { Path.Combine(resources, "old.txt") }, Directory.GetFileSystemEntries(resources));
				Assert.Equal("old", File.ReadAllText(Path.Combine(resources, "old.txt")));
				Assert.False(Directory.Exists(resources + ".save"));
			}
			finally
			{
				Directory.Delete(served, true);
			}
		}

		/// <summary>
		/// Runs the CheckForUpdates command against the given service versions and returns the
		/// captions of the message boxes it showed.
		/// </summary>
		private string[] CheckForUpdates(GALBETECApplicationManager manager, int applicationVersion, int resourceVersion, int packageVersion, params DialogResult[] answers)
		{
			server.SetVersions(applicationVersion, resourceVersion, packageVersion);
			using (MessageBoxAnswerer answerer = new MessageBoxAnswerer(answers))
			{
				manager.PerformCommand("CheckForUpdates");
				return answerer.Captions.ToArray();
			}
		}

		/// <summary>
		/// Fills in the customer key and postal code and presses Submit.
		/// </summary>
		private static void Submit(DownloadProfileForm form, string customerKey, string customerZipCode)
		{
			((TextBox)GetField(form, "textBoxCustomerKey")).Text = customerKey;
			((TextBox)GetField(form, "textBoxCustomerZipCode")).Text = customerZipCode;
			typeof(DownloadProfileForm).GetMethod("buttonSubmitInformation_Click", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(form, new object[] { form, EventArgs.Empty });
		}

		/// <summary>
		/// Writes a results file with the given guid and result elements into the test folder.
		/// </summary>
		private string WriteResults(string name, string guid, string items)
		{
			string path = Path.Combine(directory, name);
			File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><results><identifier/><currency>USD</currency><guid>" + guid +
				"</guid><complete>true</complete><uploaded>false</uploaded><items>" + items + "</items></results>");
			return path;
		}

		private static object GetField(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		private static string GetString(string id)
		{
			return (string)GlobalContext.ApplicationManager.GetInternationalString(id);
		}
	}
}
