/*
 * Each test gets a fresh manager installed in GlobalContext, an emptied assessments folder and a
 * profile file, all undone in Dispose. The tests reach the manager's and the report control's
 * private fields and methods by reflection, so renaming one of those members breaks the tests at
 * run time, not at compile time. A dialog opened by an action is answered only if Answer<T> was
 * called before that action, because its timer must already be running while the dialog's own
 * message loop blocks the call. The calculation tests skip the user interface: they load the
 * survey directly and run the calculations on it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TALBETRA.Controls;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// The assessment jobs run through the program's manager with a profile made in code; the
	/// dialogs are answered by a timer. The calculation tests score the worked example of
	/// DiDi-Tables.xml with the calculations package on the shipped survey and encrypted tables.
	/// </summary>
	public class AssessmentTests : IDisposable
	{
		/// <summary>
		/// Names both the subfolder of the assessments folder that the tests write into and the
		/// profile file, so the tests touch no other assessment or profile.
		/// </summary>
		private const string PROFILE = "AssessmentTests";
		/// <summary>
		/// Written into every assessment made by WriteAssessment; the copy test checks that a copy
		/// gets a different one.
		/// </summary>
		private const string GUID = "0b7c6b3e-5d1c-4a43-9d59-000000000001";
		/// <summary>
		/// Pairs of question id and answer id, read two at a time; they give the profile the BRP
		/// scores checked in WorkedExampleGivesTheScoresOfTheTables.
		/// </summary>
		private static readonly string[] PROFILE_ANSWERS = { "Q301", "A3012", "Q401", "A4013", "Q501", "A5012", "Q601", "A6011", "Q701", "A7011" };
		/// <summary>
		/// Same pairing as PROFILE_ANSWERS. Tests that vary the example clone the array and replace
		/// an answer at an odd index: index 1 is the answer to Q1201 and index 7 is the answer to
		/// Q1602.
		/// </summary>
		private static readonly string[] ANSWERS = { "Q1201", "A12012", "Q1202", "A12022", "Q1601", "A16012", "Q1602", "A16021", "Q1901", "A19011", "Q2001", "A20012", "Q2301", "A23012" };

		/// <summary>
		/// Restored in Dispose so that GlobalContext is not left pointing at this test's manager.
		/// </summary>
		private ApplicationManager previousManager;
		private GALBETECApplicationManager manager;
		private string directory;
		private string profileFilename;
		/// <summary>
		/// Passed to the calculations as the company profile, which is where the BRP scores are
		/// written.
		/// </summary>
		private Results profile;
		/// <summary>
		/// Set by the timer tick in Answer and read by the test after the action that opened the
		/// dialog has returned.
		/// </summary>
		private string dialogText;

		/// <summary>
		/// xUnit makes a new instance of the class for each test, so this setup and Dispose run
		/// around every test.
		/// </summary>
		public AssessmentTests()
		{
			previousManager = GlobalContext.ApplicationManager;
			manager = new GALBETECApplicationManager();
			GlobalContext.ApplicationManager = manager;
			// The expected texts ("Complete", "Introduction", file names ending in -en.html) are
			// the English ones.
			manager.CurrentCulture = "en";

			directory = Path.Combine(GlobalContext.AssessmentsDirectory, PROFILE);
			// Files left from an earlier run are removed, because several tests expect exactly one
			// list item.
			if (Directory.Exists(directory))
				Directory.Delete(directory, true);
			Directory.CreateDirectory(directory);
			profileFilename = Path.Combine(GlobalContext.ProfilesDirectory, PROFILE + ".zrf");
			// A complete profile with no items, written first because the Results object below
			// reads this file.
			File.WriteAllText(profileFilename, "<results><complete>true</complete><items/></results>");
			profile = new Results(profileFilename, "USD", false);
			// Steps by two over the pairs: PROFILE_ANSWERS[i] is the question and
			// PROFILE_ANSWERS[i + 1] is the answer.
			for (int i = 0; i < PROFILE_ANSWERS.Length; i += 2)
				profile.SetText(PROFILE_ANSWERS[i], PROFILE_ANSWERS[i + 1]);

			// Fills the private fields the manager would set when a profile is opened. A
			// misspelled name makes GetField return null, and SetValue then throws.
			Set("activeProfileName", PROFILE);
			Set("activeProfileResults", profile);
			Set("packageManager", new PackageManager());
			// Shown so that the navigator and the main control exist for the commands the tests
			// run.
			manager.ConsoleForm.Show();
		}

		public void Dispose()
		{
			// Copied first because closing a form removes it from Application.OpenForms, which
			// would change the collection under the loop.
			foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
				form.Close();
			manager.ConsoleForm.Dispose();
			Directory.Delete(directory, true);
			File.Delete(profileFilename);
			// Restored last, after the forms and files that depend on this manager are gone.
			GlobalContext.ApplicationManager = previousManager;
		}

		/// <summary>
		/// Writes a private instance field of the manager.
		/// </summary>
		private void Set(string field, object value)
		{
			typeof(GALBETECApplicationManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, value);
		}

		/// <summary>
		/// Reads a private instance field of the manager, such as the active survey or a control it
		/// keeps.
		/// </summary>
		private object Get(string field)
		{
			return typeof(GALBETECApplicationManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		}

		/// <summary>
		/// Runs a private instance method of the manager. An exception thrown inside that method
		/// arrives wrapped in a TargetInvocationException.
		/// </summary>
		private void Call(string method, params object[] arguments)
		{
			typeof(GALBETECApplicationManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, arguments);
		}


		/// <summary>
		/// Answers the next dialog of type T: keeps the text of its first text box and combo box in
		/// dialogText, types name into the text box unless null, and presses the accept button.
		/// </summary>
		private void Answer<T>(string name) where T : Form
		{
			// A Windows Forms timer ticks on the UI thread's message loop, so it still fires while
			// a modal dialog runs its own loop.
			Timer timer = new Timer();
			timer.Interval = 50;
			// Polls every 50 ms until a form of type T is open; with several open, the last one in
			// OpenForms is used.
			timer.Tick += delegate
			{
				T form = null;
				foreach (Form open in Application.OpenForms)
					form = (open as T) ?? form;
				if (form == null)
					return;
				// Stopped before the dialog is answered, so each call answers only one dialog.
				timer.Stop();
				TextBox textBox = ControlSearch.Find<TextBox>(form);
				ComboBox comboBox = ControlSearch.Find<ComboBox>(form);
				// For example, a dialog with an empty text box and a combo box showing "Defense in
				// Depth Assessment" gives "|Defense in Depth Assessment"; a dialog with no combo
				// box gives only the text box's text.
				dialogText = (textBox != null ? textBox.Text : "") + (comboBox != null ? "|" + comboBox.Text : "");
				if (name != null)
					textBox.Text = name;
				// A dialog without an accept button is closed instead, which the manager sees as a
				// cancel or an acknowledgement, depending on the dialog.
				if (form.AcceptButton != null)
					form.AcceptButton.PerformClick();
				else
					form.Close();
			};
			timer.Start();
		}

		/// <summary>
		/// Writes an uploaded assessment file with GUID and an answer of Q1901.
		/// </summary>
		private string WriteAssessment(string name, string identifier, bool complete)
		{
			// The identifier names the package; an identifier that matches no package keeps the
			// file out of the assessment list. The file is marked uploaded, which the comparison
			// tab and the copy test rely on.
			string filename = Path.Combine(directory, name + ".zrf");
			File.WriteAllText(filename, "<results><identifier>" + identifier + "</identifier><guid>" + GUID + "</guid><complete>" + (complete ? "true" : "false") +
				"</complete><uploaded>true</uploaded><items><result><identifier>Q1901</identifier><type>text</type><value>A19011</value></result></items></results>");
			return filename;
		}

		private ListView AssessmentList()
		{
			// The command builds the list control, which is then found through the manager's
			// private field.
			manager.PerformCommand("ManageAssessments");
			return ControlSearch.Find<ListView>((Control)Get("assessmentFileManagerControl"));
		}

		private Survey NewAssessment(string name)
		{
			// The answer is armed before the action, which opens the dialog modally and returns
			// only after the timer has answered it.
			Answer<NewAssessmentForm>(name);
			Call("ActionNewAssessment");
			// Lets messages still queued after the action run before the active survey is read.
			Application.DoEvents();
			return (Survey)Get("activeSurvey");
		}

		private TELVOTRAReportControl ShowReportPage()
		{
			NavigatorSection navigator = manager.ConsoleForm.BottomNavigatorSection;
			// The second-to-last navigator entry opens the report page; the last is Finish.
			navigator.Entries[navigator.Entries.Count - 2].RaiseClicked(EventArgs.Empty);
			TELVOTRAReportControl report = ControlSearch.Find<TELVOTRAReportControl>(manager.ConsoleForm);
			// The control keeps the manager of its first use in a static field; the program has only one.
			typeof(TELVOTRAReportControl).GetField("ApplicationManager", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, manager);
			return report;
		}

		private static object ReportField(TELVOTRAReportControl report, string name)
		{
			// Reads a private instance field of the report control, such as one of its tabs, lists
			// or buttons.
			return typeof(TELVOTRAReportControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(report);
		}

		private static Survey LoadSurvey(string resultsFilename)
		{
			string didi = Path.Combine(GlobalContext.PackagesDirectory, "Didi");
			// The results are kept in the given file inside the test folder; the remaining
			// arguments are passed as null.
			return Survey.Load("USD", Path.Combine(didi, "DiDi-Survey.xml"), Path.Combine(didi, "DiDi-Tables.zdt"), resultsFilename, null, null, null);
		}

		private Results Calculate(Survey survey, string[] answers)
		{
			// Same pairing and stepping as in the constructor.
			for (int i = 0; i < answers.Length; i += 2)
				survey.SurveyResults.SetText(answers[i], answers[i + 1]);
			// A13011 and A13012 are set directly as true and false rather than as a text answer.
			survey.SurveyResults.SetBoolean("A13011", true);
			survey.SurveyResults.SetBoolean("A13012", false);
			// The calculations take the survey, a new empty Results object, the test profile and
			// the survey's own results. The profile and the survey's results are the ones the
			// assertions then read.
			new CalculationsPackage.Calculations().DoCalculations(survey, new Results(null, null, true), profile, survey.SurveyResults);
			return survey.SurveyResults;
		}

		[Fact]
		public void ManageAssessmentsListsThePackagesAssessments()
		{
			// Of the two assessments and the text file, only the file of a known package may be
			// listed.
			string filename = WriteAssessment("Known", "DiDi", true);
			WriteAssessment("Stranger", "NoSuchPackage", true);
			File.WriteAllText(Path.Combine(directory, "notes.txt"), "Call Acme on Monday.");

			ListView list = AssessmentList();

			ListViewItem item = (ListViewItem)Assert.Single(list.Items);
			Assert.Equal("Known", item.Text);
			// The format gives a two-digit day, month abbreviation and year, 9 characters, plus a
			// space, so it is compared with the first 10 characters of the date column.
			Assert.Equal(File.GetLastWriteTime(filename).ToString("dd-MMM-yy ", CultureInfo.CreateSpecificCulture("en")), item.SubItems[1].Text.Substring(0, 10));
			Assert.Equal("Complete", item.SubItems[2].Text);
			Assert.Equal("Defense in Depth Assessment", item.SubItems[3].Text);
		}

		[Fact]
		public void AssessmentListReadsAFolderGivenByARelativePath()
		{
			WriteAssessment("Known", "DiDi", true);
			PackageManager packages = new PackageManager();
			string current = Environment.CurrentDirectory;
			// The list is given only the assessments folder's name, which resolves against the
			// current directory. That directory is process-wide, so it is restored in finally.
			Environment.CurrentDirectory = GlobalContext.ApplicationDataDirectory;
			try
			{
				using (AssessmentFileManagerControl list = new AssessmentFileManagerControl(packages, Path.GetFileName(GlobalContext.AssessmentsDirectory), PROFILE))
				{
					ListViewItem item = (ListViewItem)Assert.Single(ControlSearch.Find<ListView>(list).Items);
					Assert.Equal("Known", item.Text);
				}
			}
			finally
			{
				Environment.CurrentDirectory = current;
			}
		}

		[Fact]
		public void ListsMadeWithoutAFolderLayOutAndDraw()
		{
			// Lists made without a folder must lay out and draw without throwing; the test passes
			// if no exception occurs.
			foreach (Control list in new Control[] { new AssessmentFileManagerControl(), new ProfileFileManagerControl() })
			{
				using (list)
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(list.Width, list.Height))
				{
					list.PerformLayout();
					list.DrawToBitmap(bitmap, list.ClientRectangle);
				}
			}
		}

		[Fact]
		public void NewAssessmentOpensTheSurveyWithItsSections()
		{
			Survey survey = NewAssessment("First");

			// The empty part before "|" shows that the name box started empty, and the combo box
			// offered the package.
			Assert.Equal("|Defense in Depth Assessment", dialogText);
			Assert.Equal(Path.Combine(directory, "First.zrf"), survey.ResultsFilename);
			Assert.Null(Get("loadingSurveyForm"));
			NavigatorSection navigator = manager.ConsoleForm.BottomNavigatorSection;
			Assert.Equal("First", (string)navigator.Title);
			Assert.Equal("Introduction", (string)navigator.Entries[0].Text);
			Assert.Equal("Data protection", (string)navigator.Entries[2].Text);
			Assert.Equal("Finish", (string)navigator.Entries[navigator.Entries.Count - 1].Text);
		}

		/// <summary>
		/// No calculation is called here: setting answers on the open survey must update the scores
		/// by itself.
		/// </summary>
		[Fact]
		public void AnsweringRerunsTheCalculations()
		{
			Results results = NewAssessment("First").SurveyResults;

			results.SetText("Q1201", "A12012");
			results.SetText("Q1202", "A12022");
			Assert.Equal(6, results.GetDouble("SCR.SC121"));
			Assert.Equal(15, results.GetDouble("ARW.8"));
			// A12013 disables Q1202, and ARW.8 falls from 15 to 0.
			results.SetText("Q1201", "A12013");
			Assert.False(results.GetEnabled("Q1202"));
			Assert.Equal(0, results.GetDouble("ARW.8"));
		}

		[Fact]
		public void EditRenameCopyAndDeleteAnAssessment()
		{
			string filename = WriteAssessment("Known", "DiDi", false);

			// Opens the incomplete assessment; ARW.10 scores 50 with Q1901 as the only answer.
			Call("ActionEditAssessment", new PackageManager().FindPackage("DiDi"), "Known");
			Assert.Equal("A19011", ((Survey)Get("activeSurvey")).SurveyResults.GetText("Q1901"));
			Assert.Equal(50, ((Survey)Get("activeSurvey")).SurveyResults.GetDouble("ARW.10"));
			// The steps below run in order on one file: "Known" is renamed to "Renamed", "Renamed"
			// is copied to "Copy", then "Renamed" is deleted.
			manager.PerformCommand("ManageAssessments");

			Answer<RenameAssessmentForm>("Renamed");
			Call("ActionRenameAssessment", "Known");
			// The rename dialog's text box starts with the old name.
			Assert.Equal("Known", dialogText);
			Assert.False(File.Exists(filename));

			Answer<CopyAssessmentForm>("Copy");
			Call("ActionCopyAssessment", "Renamed");
			Results copy = new Results(Path.Combine(directory, "Copy.zrf"), "USD", true);
			// A copy is a new survey: a new guid, and it is not marked uploaded, while the answers
			// carry over.
			Assert.NotEqual(GUID, copy.ResultsGuid);
			Assert.False(copy.ResultsUploaded);
			Assert.Equal("A19011", copy.GetText("Q1901"));

			// Null types nothing and only accepts the confirmation.
			Answer<DeleteAssessmentForm>(null);
			Call("ActionDeleteAssessment", "Renamed");
			Assert.False(File.Exists(Path.Combine(directory, "Renamed.zrf")));
			Assert.Equal(new string[] { "Copy" }, Array.ConvertAll(Directory.GetFiles(directory), Path.GetFileNameWithoutExtension));
		}

		[Fact]
		public void FinishingReturnsToTheListWithTheAssessmentSelected()
		{
			Results results = NewAssessment("First").SurveyResults;
			for (int i = 0; i < ANSWERS.Length; i += 2)
				results.SetText(ANSWERS[i], ANSWERS[i + 1]);
			NavigatorSection navigator = manager.ConsoleForm.BottomNavigatorSection;
			// The last entry is Finish; its Next button ends the survey and returns to the list.
			navigator.Entries[navigator.Entries.Count - 1].RaiseClicked(EventArgs.Empty);
			((SurveyControl)Get("surveyControl")).buttonNext.PerformClick();

			AssessmentFileManagerControl list = (AssessmentFileManagerControl)Get("assessmentFileManagerControl");
			Assert.Same(list, manager.ConsoleForm.MainControl);
			Assert.Equal("First", list.SelectedAssessmentName);
			Assert.Equal("Complete", ControlSearch.Find<ListView>(list).Items[0].SubItems[2].Text);
		}

		[Fact]
		public void ReportPageReachedFromTheNavigatorShowsTheCurrentAnswers()
		{
			Results results = NewAssessment("First").SurveyResults;
			for (int i = 0; i < ANSWERS.Length; i += 2)
				results.SetText(ANSWERS[i], ANSWERS[i + 1]);
			// A13011 is set in addition to ANSWERS; the summary text is checked with this answer
			// set.
			results.SetBoolean("A13011", true);
			NavigatorSection navigator = manager.ConsoleForm.BottomNavigatorSection;
			// Opening the report page writes the reports under the assessment's report folder.
			navigator.Entries[navigator.Entries.Count - 2].RaiseClicked(EventArgs.Empty);

			string summary = File.ReadAllText(Directory.GetFiles(Path.Combine(directory, "report", "SummaryReport"), "*.htm*")[0]);
			Assert.Contains("The defenses exceed the business risks in most areas.", summary);
		}

		[Fact]
		public void CompleteReportTabShowsItsRegionListAgainWhenTheReportPageIsShownAgain()
		{
			NewAssessment("First");
			NavigatorSection navigator = manager.ConsoleForm.BottomNavigatorSection;
			NavigatorSectionEntry reportEntry = navigator.Entries[navigator.Entries.Count - 2];
			TELVOTRAReportControl report = ShowReportPage();
			Func<string, object> field = name => ReportField(report, name);
			TALBETRA.UI.Controls.TabControl tabs = (TALBETRA.UI.Controls.TabControl)field("reportTabControl");
			TALBETRA.UI.Controls.TabPage completeTab = (TALBETRA.UI.Controls.TabPage)field("completeReportTabPage");
			ListBox regions = (ListBox)field("cRegionListBox");

			// Choosing a region and pressing the button puts a browser on the tab in place of the
			// region list.
			tabs.SelectedTab = completeTab;
			regions.SelectedItem = "Default";
			((Button)field("cCompleteReportButton")).PerformClick();
			Assert.NotNull(ControlSearch.Find<WebBrowserControl>(completeTab));
			// Leaving for a survey section and coming back must bring the region list back and
			// remove the browser from the tab.
			navigator.Entries[2].RaiseClicked(EventArgs.Empty);
			reportEntry.RaiseClicked(EventArgs.Empty);
			tabs.SelectedTab = completeTab;

			Assert.Null(ControlSearch.Find<WebBrowserControl>(completeTab));
			Assert.True(regions.Visible);
		}

		[Fact]
		public void ComparisonTabKeepsItsNotUploadedPageWhenTheCultureChanges()
		{
			NewAssessment("First");
			TELVOTRAReportControl report = ShowReportPage();
			Func<string, object> field = name => ReportField(report, name);
			TALBETRA.UI.Controls.TabPage compareTab = (TALBETRA.UI.Controls.TabPage)field("compareAssessmentsTabPage");

			((TALBETRA.UI.Controls.TabControl)field("reportTabControl")).SelectedTab = compareTab;
			// A survey that was never uploaded gets the "not uploaded" page in the current
			// culture.
			Assert.EndsWith("error-nc-compareupload-en.html", ControlSearch.Find<WebBrowserControl>(compareTab).LocationUrl);
			try
			{
				// A culture change must swap the page for the German one without generating the
				// peer comparison report. English is restored in finally even when an assertion
				// fails.
				manager.CurrentCulture = "de";

				WebBrowserControl browser = ControlSearch.Find<WebBrowserControl>(compareTab);
				Assert.NotNull(browser);
				Assert.EndsWith("error-nc-compareupload-de.html", browser.LocationUrl);
				Assert.False(Directory.Exists(Path.Combine(directory, "report", "PeerComparisonReport")));
			}
			finally
			{
				manager.CurrentCulture = "en";
			}
		}

		[Fact]
		public void ComparisonTabWithoutPastAssessmentsKeepsItsChoicesWhenTheCultureChanges()
		{
			// The only assessment is uploaded and complete, so no past one can be compared with
			// it.
			WriteAssessment("Only", "DiDi", true);
			Call("ActionEditAssessment", new PackageManager().FindPackage("DiDi"), "Only");
			TELVOTRAReportControl report = ShowReportPage();
			Func<string, object> field = name => ReportField(report, name);
			ComboBox peerGroups = (ComboBox)field("cPeerGroupComboBox");
			ComboBox sizes = (ComboBox)field("cSizeComboBox");

			((TALBETRA.UI.Controls.TabControl)field("reportTabControl")).SelectedTab = (TALBETRA.UI.Controls.TabPage)field("compareAssessmentsTabPage");
			peerGroups.SelectedValue = "retail";
			sizes.SelectedValue = "large";
			try
			{
				// The peer group and size chosen before the culture change must still be selected
				// after it.
				manager.CurrentCulture = "de";

				Assert.Equal("peergroup", ((ComboBox)field("cReportTypeComboBox")).SelectedValue);
				Assert.Equal("retail", peerGroups.SelectedValue);
				Assert.Equal("large", sizes.SelectedValue);
			}
			finally
			{
				manager.CurrentCulture = "en";
			}
		}

		[Fact]
		public void ComparisonTabOffersTheCompletePastAssessmentsOnly()
		{
			WriteAssessment("Known", "DiDi", true);
			WriteAssessment("Past", "DiDi", true);
			WriteAssessment("Unfinished", "DiDi", false);
			File.WriteAllText(Path.Combine(directory, "notes.txt"), "Call Acme on Monday.");
			// "Known" is open, "Unfinished" is incomplete and notes.txt is not an assessment, so
			// "Past" alone remains.
			Call("ActionEditAssessment", new PackageManager().FindPackage("DiDi"), "Known");
			TELVOTRAReportControl report = ShowReportPage();
			Func<string, object> field = name => ReportField(report, name);

			((TALBETRA.UI.Controls.TabControl)field("reportTabControl")).SelectedTab = (TALBETRA.UI.Controls.TabPage)field("compareAssessmentsTabPage");

			ComboBox assessments = (ComboBox)field("cAssessmentComboBox");
			Assert.Equal("Past", assessments.GetItemText(Assert.Single(assessments.Items)));
		}

		[Fact]
		public void LeavingTheAssessmentWithTheRegionListShownDisposesTheReportBrowser()
		{
			NewAssessment("First");
			TELVOTRAReportControl report = ShowReportPage();
			Func<string, object> field = name => ReportField(report, name);
			TALBETRA.UI.Controls.TabPage completeTab = (TALBETRA.UI.Controls.TabPage)field("completeReportTabPage");
			((TALBETRA.UI.Controls.TabControl)field("reportTabControl")).SelectedTab = completeTab;
			((ListBox)field("cRegionListBox")).SelectedItem = "Default";
			((Button)field("cCompleteReportButton")).PerformClick();
			WebBrowserControl browser = (WebBrowserControl)field("webBrowserControl");
			// A culture change shows the region list again, which takes the browser off the tab.
			manager.CurrentCulture = "de";
			manager.CurrentCulture = "en";
			// The browser is off the tab but not yet disposed.
			Assert.Null(browser.Parent);

			manager.PerformCommand("ManageAssessments");

			// Leaving for the list must dispose the report control and also the browser it no
			// longer shows.
			Assert.True(report.IsDisposed);
			Assert.True(browser.IsDisposed);
		}

		[Fact]
		public void ScoreCardLightsAnAreaOnTheScaleOfItsThresholds()
		{
			Survey survey = NewAssessment("First");
			string[] answers = (string[])ANSWERS.Clone();
			// Index 7 holds the answer to Q1602; A16022 replaces A16021.
			answers[7] = "A16022";
			for (int i = 0; i < answers.Length; i += 2)
				survey.SurveyResults.SetText(answers[i], answers[i + 1]);
			// Saved before the report generator runs.
			survey.SaveResults();
			// Only the region is set, which selects the Default region.
			Results region = new Results("", "", false);
			region.SetText("Region", "Default");

			// The generator returns the file name of the report it wrote.
			string report = File.ReadAllText(manager.ReportGenerator(this, new ReportGenerateEventArgs("CompleteReport", region)));
			// Maintenance scores 5 + 0 and is red, so Operations, its only category, is red too:
			// AR.9 = 5 against the summed thresholds 14 and 6, where ARW.9 = 25 would be green.
			report = Regex.Replace(report, ">\\s+<", "><");
			Assert.Contains("<th>Operations</th><th colspan=\"2\"><img src=\"images/RedLight.gif\"", report);
			Assert.Contains("<td>Maintenance</td><td colspan=\"2\"><img src=\"images/RedLight.gif\"", report);
		}

		[Fact]
		public void BestPracticesOpensThePageAtTheCategory()
		{
			NewAssessment("First");

			// The command is given the category id SC161 along with its name.
			manager.PerformCommand("BestPractices", "SC161");

			Form form = null;
			foreach (Form open in Application.OpenForms)
				form = (open as BestPracticesForm) ?? form;
			TextBox page = ControlSearch.Find<TextBox>(form);
			// The page's selection must start at the heading of the category, "Security updates".
			Assert.StartsWith("Security updates", page.Text.Substring(page.SelectionStart));
			Assert.EndsWith("DiDi-BestPractices-en.html", ControlSearch.Find<WebBrowserControl>(form).LocationUrl);
		}

		[Fact]
		public void ShowResultsShowsTheOpenAssessment()
		{
			// A12011 for Q1201 scores SCR.SC121 10.
			NewAssessment("First").SurveyResults.SetText("Q1201", "A12011");

			Answer<PopupBrowserForm>(null);
			manager.PerformCommand("ShowResults");

			// The popup's text box lists each result as id, type and value; collapsing whitespace
			// lets one line be matched.
			string page = Regex.Replace(dialogText, @"\s+", " ");
			Assert.Contains("Survey DiDi", page);
			Assert.Contains("SCR.SC121 double 10", page);
		}

		[Fact]
		public void WorkedExampleGivesTheScoresOfTheTables()
		{
			Results results = Calculate(LoadSurvey(Path.Combine(directory, "calculated.zrf")), ANSWERS);

			// Scores written into the profile from PROFILE_ANSWERS.
			Assert.Equal(new double[] { 40, 64, 40, 16, 0.8, 160 }, Array.ConvertAll(new string[] { "BRP.SRW.3", "BRP.SRW.4", "BRP.SRW.5", "BRP.SRW.6", "BRP.SRW.7", "BRP.BRPW.Score" }, profile.GetDouble));
			// Then, in order, the survey scores: category scores, area weights, area totals and
			// their sums.
			Assert.Equal(new double[] { 6, 10, 5, 10, 10, 0, 5 }, Array.ConvertAll(new string[] { "SCR.SC121", "SCR.SC131", "SCR.SC161", "SCR.SC162", "SCR.SC191", "SCR.SC201", "SCR.SC231" }, results.GetDouble));
			Assert.Equal(new double[] { 6, 10, 15, 10, 0, 5 }, Array.ConvertAll(new string[] { "SRW.12", "SRW.13", "SRW.16", "SRW.19", "SRW.20", "SRW.23" }, results.GetDouble));
			Assert.Equal(new double[] { 40, 75, 50, 50, 215 }, Array.ConvertAll(new string[] { "ARW.8", "ARW.9", "ARW.10", "ARW.11", "TSW.Score" }, results.GetDouble));
			Assert.Equal(new double[] { 10, 25, 75, 50, 0, 50 }, Array.ConvertAll(new string[] { "SM.12", "SM.13", "SM.16", "SM.19", "SM.20", "SM.23" }, results.GetDouble));
			Assert.Equal(new double[] { 35, 75, 50, 50, 210 }, Array.ConvertAll(new string[] { "AM.8", "AM.9", "AM.10", "AM.11", "TM.Score" }, results.GetDouble));
			bool changed = false;
			results.ResultChanged += delegate { changed = true; };
			// Changing an answer after the calculation must still raise ResultChanged.
			results.SetText("Q1201", "A12013");
			Assert.True(changed);
		}

		[Fact]
		public void ObsoletingAnswerDisablesItsQuestionAndScoresIt()
		{
			string[] answers = (string[])ANSWERS.Clone();
			answers[1] = "A12013";
			Results results = Calculate(LoadSurvey(Path.Combine(directory, "calculated.zrf")), answers);

			// An obsoleting answer disables Q1202 but keeps its stored answer A12022. It scores
			// SC121 0, while ARW.8 becomes 25, equal to AM.8.
			Assert.False(results.GetEnabled("Q1202"));
			Assert.Equal("A12022", results.GetText("Q1202"));
			Assert.Equal(0, results.GetDouble("SCR.SC121"));
			Assert.Equal(25, results.GetDouble("ARW.8"));
			Assert.Equal(25, results.GetDouble("AM.8"));
		}
	}
}
