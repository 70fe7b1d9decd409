/*
 * Profile jobs through the program's own classes: the application manager started the way the
 * program starts it, the profile list with its dialogs, and SurveyControl on the shipped company
 * and partner surveys; plus the rules those jobs rest on (completion, required questions, limits,
 * the business risk answers the package scores). Dialogs are answered from Application.Idle once
 * they show. The tests use the data folder and registry key of the test host and put back what
 * they change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TALBETRA.Controls;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel, which these need because each replaces
	/// GlobalContext.ApplicationManager and changes the shared data folders and registry values.
	/// </summary>
	[Collection("GlobalContext")]
	public class ProfileTests : IDisposable
	{
		/// <summary>
		/// Stored as the promo code, this makes startup open the partner setup survey and add the
		/// partner menu items.
		/// </summary>
		private const string PARTNER_CODE = "prt794468";

		/// <summary>
		/// Field initializers run before the constructor body, and xUnit builds a new instance per
		/// test, so these capture the values from before each test clears them; Dispose puts them
		/// back.
		/// </summary>
		private readonly ApplicationManager savedManager = GlobalContext.ApplicationManager;
		private readonly object savedMru = GlobalContext.ApplicationUserRegistry.GetValue("MRUProfile");
		private readonly object savedPromoCode = GlobalContext.ApplicationUserRegistry.GetValue("PromoCode");
		/// <summary>
		/// Every form a test creates, including each Start's console form, so Dispose can dispose
		/// them all.
		/// </summary>
		private readonly List<Form> forms = new List<Form>();

		/// <summary>
		/// The program as ApplicationMain starts it; the console form's Load runs Initialize.
		/// </summary>
		private class Program : GALBETECApplicationManager
		{
			public Program()
			{
				// Installs itself first, so code reached through GlobalContext while the console
				// form is built and loaded finds this instance.
				GlobalContext.ApplicationManager = this;
				CurrentCulture = "en";
				// Initialize runs only once the console form is shown and raises Load, so a
				// Program whose form is never shown stays uninitialized.
				ConsoleForm.Load += delegate { Initialize(); };
			}
		}

		public ProfileTests()
		{
			// Each test starts with no profiles, no assessments and no partner file.
			ClearData();
			// Empty values rather than missing ones, so the program sees no last-used profile and
			// no promo code.
			GlobalContext.ApplicationUserRegistry.SetValue("MRUProfile", string.Empty);
			GlobalContext.ApplicationUserRegistry.SetValue("PromoCode", string.Empty);
			// Makes a Program the global manager for tests that never call Start, such as those
			// loading surveys directly; its form is not shown here.
			forms.Add(new Program().ConsoleForm);
		}

		public void Dispose()
		{
			foreach (Form form in forms)
			{
				form.Dispose();
			}
			ClearData();
			// Restore deletes a value that did not exist before the test, instead of leaving the
			// empty string the constructor wrote.
			Restore("MRUProfile", savedMru);
			Restore("PromoCode", savedPromoCode);
			GlobalContext.ApplicationManager = savedManager;
		}

		private static void Restore(string name, object value)
		{
			// A null from GetValue means the value was absent; passing false stops DeleteValue
			// from throwing if it is already gone.
			if (value == null)
			{
				GlobalContext.ApplicationUserRegistry.DeleteValue(name, false);
			}
			else
			{
				GlobalContext.ApplicationUserRegistry.SetValue(name, value);
			}
		}

		[Fact]
		public void StartShowsWelcomeThenTheProfilesAndReopensTheLoadedOne()
		{
			Program program = Start();
			// With no profiles and no last-used profile, startup shows the welcome page, and
			// without a partner code the partner menu item is absent.
			Assert.IsType<WelcomeControl>(program.ConsoleForm.MainControl);
			Assert.DoesNotContain("Edit partner &registration", MenuTexts(program));

			WriteProfile("Acme", true);
			WriteProfile("Beta", false);
			// A new Program acts as a restart of the program and sees the profile files written
			// above.
			program = Start();
			program.PerformCommand("ManageProfiles");
			ProfileFileManagerControl list = (ProfileFileManagerControl)program.ConsoleForm.MainControl;
			// Each row reads as name and status, sorted ordinally.
			Assert.Equal(new[] { "Acme Complete", "Beta Incomplete" }, Rows(list));

			list.SelectedProfileName = "Acme";
			Click(list, "Open");
			Assert.Equal("Acme", program.ActiveProfileName);
			Assert.Equal("Acme", (string)program.ConsoleForm.MiddleNavigatorSection.Title);
			Assert.Equal(3, program.ConsoleForm.MiddleNavigatorSection.Entries.Count);

			// MRUProfile was emptied at setup, so this restart reopening Acme on its assessment
			// list shows that opening it stored it as the last-used profile.
			program = Start();
			Assert.Equal("Acme", program.ActiveProfileName);
			Assert.IsType<AssessmentFileManagerControl>(program.ConsoleForm.MainControl);
		}

		[Fact]
		public void WelcomeLeadsToANewProfileThatIsSavedEvenWhenIncomplete()
		{
			Program program = Start();
			// Registered before the click, because the dialog runs its modal loop inside Click and
			// only the Idle handler can fill it in.
			AnswerDialog<NewProfileForm>(dialog => Name(dialog, "Acme"));
			Click(program.ConsoleForm.MainControl, "Start");
			// Leaving the welcome page records that the first run is over.
			Assert.Equal("False", GlobalContext.ApplicationUserRegistry.GetValue("FirstRun"));
			SurveyControl survey = (SurveyControl)program.ConsoleForm.MainControl;
			survey.SurveyResults().SetText("Q144", "Acme Ltd");

			string caption = null;
			// This handler matches any modal form, so it takes the first dialog, the
			// incomplete-profile notice, and removes itself; only then can the typed handler below
			// take the new-assessment offer, which it cancels.
			AnswerDialog<Form>(dialog => { caption = dialog.Text; dialog.Close(); });
			bool offered = false;
			AnswerDialog<NewAssessmentForm>(dialog => { offered = true; dialog.CancelButton.PerformClick(); });
			// Four Next clicks pass the last page and finish the survey while required answers are
			// still missing.
			for (int page = 0; page < 4; page++)
			{
				survey.buttonNext.PerformClick();
			}
			Assert.Equal((string)program.GetInternationalString("incompletecompanycaption"), caption);
			Assert.True(offered);
			Assert.Equal("Acme", program.ActiveProfileName);
			Assert.IsType<AssessmentFileManagerControl>(program.ConsoleForm.MainControl);
			// A separate Results read of the file shows the answer reached disk although the
			// profile is incomplete.
			Results saved = new Results(ProfileFile("Acme"), "USD", true);
			Assert.False(saved.ResultsComplete);
			Assert.Equal("Acme Ltd", saved.GetText("Q144"));
		}

		[Fact]
		public void RenameCopyAndDeleteFollowOnDisk()
		{
			WriteProfile("Acme", true);
			// An assessment under the profile, so the test can follow where rename, copy and
			// delete leave it.
			File.WriteAllText(Path.Combine(AssessmentFolder("Acme"), "First.zrf"), "<results/>");
			Program program = Start();
			program.PerformCommand("ManageProfiles");
			ProfileFileManagerControl list = (ProfileFileManagerControl)program.ConsoleForm.MainControl;
			list.SelectedProfileName = "Acme";
			Click(list, "Open");

			// Renaming moves both the profile file and its assessment folder, and the open profile
			// follows the new name.
			AnswerDialog<RenameProfileForm>(dialog => Name(dialog, "Acme Ltd"));
			Click(list, "Rename...");
			Assert.Equal("Acme Ltd", program.ActiveProfileName);
			Assert.False(File.Exists(ProfileFile("Acme")));
			Assert.True(File.Exists(Path.Combine(AssessmentFolder("Acme Ltd"), "First.zrf")));

			// The first copy keeps the dialog's check box as it opens and gets the assessment; the
			// second clears it and gets an empty folder.
			AnswerDialog<CopyProfileForm>(dialog => Name(dialog, "With"));
			Click(list, "Copy...");
			// Selected again, so the second copy is also of Acme Ltd.
			list.SelectedProfileName = "Acme Ltd";
			AnswerDialog<CopyProfileForm>(dialog => { Find<CheckBox>(dialog).Checked = false; Name(dialog, "Without"); });
			Click(list, "Copy...");
			Assert.True(File.Exists(Path.Combine(AssessmentFolder("With"), "First.zrf")));
			Assert.Empty(Directory.GetFiles(AssessmentFolder("Without")));

			// Deleting the open profile removes its file and folder and closes it, clearing the
			// active profile and its navigator section.
			list.SelectedProfileName = "Acme Ltd";
			AnswerDialog<DeleteProfileForm>(dialog => dialog.AcceptButton.PerformClick());
			Click(list, "Delete...");
			Assert.False(File.Exists(ProfileFile("Acme Ltd")));
			Assert.False(Directory.Exists(Path.Combine(GlobalContext.AssessmentsDirectory, "Acme Ltd")));
			Assert.Null(program.ActiveProfileName);
			Assert.Null(program.ConsoleForm.MiddleNavigatorSection);
			Assert.Equal(new[] { "With Complete", "Without Complete" }, Rows(list));
		}

		[Fact]
		public void ProfileListReadsAFolderGivenByARelativePathAndLeavesOutOtherFiles()
		{
			WriteProfile("Acme", true);
			File.WriteAllText(Path.Combine(GlobalContext.ProfilesDirectory, "notes.txt"), "Call Acme on Monday.");
			string current = Environment.CurrentDirectory;
			// Moving the working directory to the data folder lets the folder's bare name resolve
			// as a relative path; the finally block restores it because the working directory is
			// process-wide.
			Environment.CurrentDirectory = GlobalContext.ApplicationDataDirectory;
			try
			{
				// GetFileName returns only the last segment, e.g. a folder path ending in Profiles
				// gives Profiles.
				using (ProfileFileManagerControl list = new ProfileFileManagerControl(Path.GetFileName(GlobalContext.ProfilesDirectory)))
				{
					// notes.txt is not listed; only profile files appear.
					Assert.Equal(new[] { "Acme Complete" }, Rows(list));
				}
			}
			finally
			{
				Environment.CurrentDirectory = current;
			}
		}

		[Fact]
		public void ANameWithADotKeepsTheWholeNameForItsFile()
		{
			Program program = Start();
			program.PerformCommand("ManageProfiles");
			AnswerDialog<NewProfileForm>(dialog => Name(dialog, "J.Smith Ltd"));
			Click(program.ConsoleForm.MainControl, "New...");
			// The full name with its dot is kept and .zrf is appended, giving J.Smith Ltd.zrf
			// rather than a name cut at the dot.
			Assert.True(File.Exists(ProfileFile("J.Smith Ltd")));
		}

		[Fact]
		public void CompanySurveyPagesSaveTheAnswersAndShowThemAgain()
		{
			string file = ProfileFile("Acme");
			// An empty results document, so the survey opens a profile with no answers.
			File.WriteAllText(file, "<results/>");
			// Hosted in a shown form, so the pages lay out and focus moves as in the program.
			SurveyControl survey = Show(new SurveyControl(CompanySurvey(file), true));
			Assert.False(survey.buttonBack.Enabled);
			survey.SurveyResults().SetText("Q144", "Acme Ltd");
			Choose(survey, "services");

			// Three Next clicks reach the fourth page, the business risk page, where Next becomes
			// Finish.
			for (int page = 0; page < 3; page++)
			{
				survey.buttonNext.PerformClick();
			}
			// The business risk page opened with focus on its first question, a radio list, and
			// no answer was stored for it.
			Assert.True(survey.SurveyResults().GetEmpty("Q301"));
			Assert.Equal("Finish", survey.buttonNext.Text);
			foreach (string answer in new[] { "A3012", "A4013", "A5012", "A6011", "A7011" })
			{
				Choose(survey, answer);
			}
			// Back followed by the navigator's fourth entry returns to the same page, showing the
			// radio choice survived leaving it.
			survey.buttonBack.PerformClick();
			survey.NavigatorSectionEntries[3].RaiseClicked(EventArgs.Empty);
			Assert.Equal("A3012", survey.SurveyResults().GetText("Q301"));
			bool finished = false;
			survey.Finished += delegate { finished = true; };
			survey.buttonNext.PerformClick();
			Assert.True(finished);

			// A second control on the same file reads back what Finish saved: the peer group, the
			// single ticked radio and the combo selection.
			SurveyControl again = Show(new SurveyControl(CompanySurvey(file), true));
			Assert.Equal("services", again.SurveyResults().GetText("PeerGroup"));
			Assert.True(Radio(again, "A3012").Checked);
			Assert.False(Radio(again, "A3011").Checked);
			Assert.Equal("A4013", ((DropDownListItem)Combo(again, "A4013").SelectedItem).Identifier);
		}

		[Fact]
		public void PartnerCodeStartsWithTheSetupSurveyThenWelcome()
		{
			// Set before Start, so startup finds the code.
			GlobalContext.ApplicationUserRegistry.SetValue("PromoCode", PARTNER_CODE);
			Program program = Start();
			Assert.Contains("Edit partner &registration", MenuTexts(program));
			Assert.Contains("Add partner &logo...", MenuTexts(program));
			SurveyControl survey = (SurveyControl)program.ConsoleForm.MainControl;
			// Setting every registration question, here to x, is enough for the setup survey to
			// count as answered.
			foreach (string question in new[] { "PartnerName", "ContactName", "Email", "Street", "PostalCode", "City", "Country" })
			{
				survey.SurveyResults().SetText(question, "x");
			}
			// Two Next clicks finish the setup survey, and startup then continues to the welcome
			// page.
			survey.buttonNext.PerformClick();
			survey.buttonNext.PerformClick();

			Assert.IsType<WelcomeControl>(program.ConsoleForm.MainControl);
			// The partner answers are saved, complete, in partner.zrf in the data folder.
			Assert.True(new Results(Path.Combine(GlobalContext.ApplicationDataDirectory, "partner.zrf"), "USD", true).ResultsComplete);
			// A restart with a complete partner file skips the setup survey.
			program = Start();
			Assert.IsType<WelcomeControl>(program.ConsoleForm.MainControl);
		}

		[Fact]
		public void OnlyRequiredQuestionsKeepTheProfileIncomplete()
		{
			Survey survey = CompanySurvey(ProfileFile("Acme"));
			// CompletedItems adds into the ref counters, so both must start at zero.
			int items = 0, complete = 0;
			survey.CompletedItems(ref items, ref complete);
			Assert.Equal(17, items);
			// Not required: Staff, RemoteShare, WorkStyle, Sites, ITBudget, ComputerAge; Currency
			// has its default stored by its control only.
			Assert.Equal(6, complete);

			AnswerRequired(survey);
			Assert.True(survey.Complete);
			// Clearing a single business risk answer makes both the survey and its main section
			// incomplete again.
			survey.SurveyResults.Clear("Q701");
			Assert.False(survey.Complete);
			Assert.False(survey.MainSurveyItemSection.Complete);
		}

		[Fact]
		public void NumbersOutsideTheirLimitsOrNotNumbersAreRefused()
		{
			Survey survey = CompanySurvey(ProfileFile("Acme"));
			SurveyItemQuestionNumeric employees = (SurveyItemQuestionNumeric)Question(survey.MainSurveyItemSection, "Employees");
			SurveyItemQuestionNumeric share = (SurveyItemQuestionNumeric)Question(survey.MainSurveyItemSection, "RemoteShare");
			using (Form form = new Form())
			{
				// 0 is below the lower limit of 1 and gets the range message; 12a is not a number
				// at all and gets the general invalid-input message.
				Assert.Equal("Enter a number from 1 to 1000000.", Refused(() => employees.SetResultString(form, "0")));
				Assert.Equal((string)GlobalContext.ApplicationManager.GetInternationalString("invalidinput"), Refused(() => employees.SetResultString(form, "12a")));
				// Neither refused entry stored anything.
				Assert.True(survey.SurveyResults.GetEmpty("Employees"));
				Assert.True(employees.SetResultString(form, "40"));
				Assert.Equal(40, survey.SurveyResults.GetInteger("Employees"));

				Assert.Equal("Enter a percentage from 0 to 100.", Refused(() => share.SetResultString(form, "150")));
				Assert.True(share.SetResultString(form, "20"));
				// A percentage is stored as a fraction: 20 becomes 0.2, compared to six decimals.
				Assert.Equal(0.2, survey.SurveyResults.GetDouble("RemoteShare"), 6);
			}
		}

		[Fact]
		public void BusinessRiskAnswersAreScoredByTheAssessmentPackage()
		{
			Survey profile = CompanySurvey(ProfileFile("Acme"));
			AnswerRequired(profile);
			// The package is looked up by identifier, then its survey and data files are loaded
			// with a results file in the profile's assessment folder.
			Package package = new PackageManager().FindPackage("DiDi");
			Survey assessment = Survey.Load("USD", Path.Combine(GlobalContext.PackagesDirectory, package.SurveyFilename),
				Path.Combine(GlobalContext.PackagesDirectory, package.ZdtFilename), Path.Combine(AssessmentFolder("Acme"), "First.zrf"), null, null, null);

			// The calculation writes its score into the profile's results, which is where the
			// assertion reads it.
			new CalculationsPackage.Calculations().DoCalculations(assessment, new Results(null, null, true), profile.SurveyResults, assessment.SurveyResults);
			// The tables' worked example: 40 + 64 + 40 + 16.
			Assert.Equal(160, profile.SurveyResults.GetDouble("BRP.BRPW.Score"), 6);
		}

		#region Helpers

		/// <summary>
		/// Each call builds a new Program, which becomes the global manager. Showing its form
		/// raises Load and so runs Initialize, and DoEvents processes the messages queued
		/// meanwhile.
		/// </summary>
		private Program Start()
		{
			Program program = new Program();
			forms.Add(program.ConsoleForm);
			program.ConsoleForm.Show();
			Application.DoEvents();
			return program;
		}

		private SurveyControl Show(SurveyControl surveyControl)
		{
			// A fixed 800 by 700 host with Fill docking gives the survey a full layout; the form
			// is tracked for Dispose.
			Form form = new Form();
			form.Size = new System.Drawing.Size(800, 700);
			surveyControl.Dock = DockStyle.Fill;
			form.Controls.Add(surveyControl);
			forms.Add(form);
			form.Show();
			Application.DoEvents();
			return surveyControl;
		}

		private static Survey CompanySurvey(string file)
		{
			// Loads the shipped company survey from the resources folder against the given results
			// file.
			return Survey.Load("USD", Path.Combine(GlobalContext.ResourcesDirectory, "company-survey.xml"), file);
		}

		/// <summary>
		/// Every required answer, the business risk ones as in the tables' worked example.
		/// </summary>
		private static void AnswerRequired(Survey survey)
		{
			Results results = survey.SurveyResults;
			results.SetText("Q144", "Acme Ltd");
			results.SetText("Currency", "EUR");
			results.SetText("PeerGroup", "retail");
			results.SetInteger("Employees", 40);
			results.SetText("PeerSize", "small");
			((SurveyItemQuestionNumeric)Question(survey.MainSurveyItemSection, "Revenue")).SetResultString(null, "1000000");
			results.SetText("Q301", "A3012");
			results.SetText("Q401", "A4013");
			results.SetText("Q501", "A5012");
			results.SetText("Q601", "A6011");
			results.SetText("Q701", "A7011");
		}

		/// <summary>
		/// An incomplete profile gets only its name in Q144; AssessmentFolder is called to create
		/// the profile's folder.
		/// </summary>
		private static void WriteProfile(string name, bool complete)
		{
			Survey survey = CompanySurvey(ProfileFile(name));
			if (complete)
			{
				AnswerRequired(survey);
			}
			survey.SurveyResults.SetText("Q144", name);
			survey.SaveResults();
			AssessmentFolder(name);
		}

		private static string ProfileFile(string name)
		{
			// The file is the name plus .zrf, e.g. Acme gives Acme.zrf in the profiles folder.
			return Path.Combine(GlobalContext.ProfilesDirectory, name + ".zrf");
		}

		private static string AssessmentFolder(string name)
		{
			// CreateDirectory leaves an existing folder as it is and returns its info, so this
			// both creates the folder if needed and returns its full path.
			return Directory.CreateDirectory(Path.Combine(GlobalContext.AssessmentsDirectory, name)).FullName;
		}

		private static void ClearData()
		{
			foreach (string folder in new[] { GlobalContext.ProfilesDirectory, GlobalContext.AssessmentsDirectory })
			{
				// A recursive delete removes each folder with all its contents.
				Directory.Delete(folder, true);
			}
			// File.Delete does not throw when the file is already absent.
			File.Delete(Path.Combine(GlobalContext.ApplicationDataDirectory, "partner.zrf"));
		}

		private static SurveyItem Question(SurveyItemSection section, string identifier)
		{
			// Searches nested sections depth first; the first item with the identifier wins, and
			// null means none.
			for (int index = 0; index < section.SurveyItemCount; index++)
			{
				SurveyItem item = section.GetSurveyItem(index);
				SurveyItem found = item is SurveyItemSection ? Question((SurveyItemSection)item, identifier) : (item.Identifier == identifier ? item : null);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs a refused entry, closes the ValidationErrorForm it shows and returns its message.
		/// </summary>
		private static string Refused(Func<bool> enter)
		{
			string message = null;
			// Registered before enter runs, so it catches the dialog during the modal loop that
			// the refused entry opens.
			AnswerDialog<ValidationErrorForm>(dialog => { message = Find<Label>(dialog).Text; dialog.Close(); });
			// The entry must also report failure by returning false.
			Assert.False(enter());
			return message;
		}

		/// <summary>
		/// Answers the next dialog of type T once it shows in its modal loop.
		/// </summary>
		private static void AnswerDialog<T>(Action<T> answer) where T : Form
		{
			// Declared before assignment so the handler can unsubscribe itself. It runs on every
			// idle pass until a visible modal T is open, then removes itself before answering, so
			// each call answers exactly one dialog.
			EventHandler idle = null;
			idle = delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					// Visible and Modal together mean the form is in its ShowDialog loop, not
					// merely created.
					if (form is T && form.Visible && form.Modal)
					{
						Application.Idle -= idle;
						answer((T)form);
						return;
					}
				}
			};
			Application.Idle += idle;
		}

		private static void Name(Form dialog, string name)
		{
			// Fills the dialog's first text box and confirms with its accept button.
			Find<TextBox>(dialog).Text = name;
			dialog.AcceptButton.PerformClick();
		}

		private static void Click(Control parent, string text)
		{
			// Clicks the first button, depth first, whose text matches exactly; DoEvents lets the
			// click's follow-up messages run. An unmatched text throws, naming the text.
			foreach (Button button in All<Button>(parent))
			{
				if (button.Text == text)
				{
					button.PerformClick();
					Application.DoEvents();
					return;
				}
			}
			throw new ArgumentException(text);
		}

		private static string[] Rows(ProfileFileManagerControl list)
		{
			List<string> rows = new List<string>();
			foreach (ListViewItem item in Find<ListView>(list).Items)
			{
				// The second column holds the status, giving rows like Acme Complete.
				rows.Add(item.Text + " " + item.SubItems[1].Text);
			}
			// An ordinal sort makes the comparison independent of list order and of the current
			// culture.
			rows.Sort(StringComparer.Ordinal);
			return rows.ToArray();
		}

		private static List<string> MenuTexts(Program program)
		{
			List<string> texts = new List<string>();
			// Collects only second-level items, the entries under each top-level menu.
			foreach (MenuItem menu in program.ConsoleForm.Menu.MenuItems)
			{
				foreach (MenuItem item in menu.MenuItems)
				{
					texts.Add(item.Text);
				}
			}
			return texts;
		}

		/// <summary>
		/// Ticks the radio button or selects the list entry of an answer identifier.
		/// </summary>
		private static void Choose(Control survey, string answer)
		{
			// Radio answers are tried first; otherwise the combo that lists the identifier gets it
			// selected.
			RadioButton radio = Radio(survey, answer);
			if (radio != null)
			{
				radio.Checked = true;
				return;
			}
			ComboBox combo = Combo(survey, answer);
			foreach (DropDownListItem item in combo.Items)
			{
				if (item.Identifier == answer)
				{
					combo.SelectedItem = item;
				}
			}
		}

		private static RadioButton Radio(Control survey, string answer)
		{
			// Each answer radio carries its MultiRadioItem in Tag; Find returns null when none
			// matches.
			return All<RadioButton>(survey).Find(radio => ((MultiRadioItem)radio.Tag).Identifier == answer);
		}

		private static ComboBox Combo(Control survey, string answer)
		{
			// Finds the combo whose item list contains the answer identifier.
			return All<ComboBox>(survey).Find(combo => new List<DropDownListItem>(ItemsOf(combo)).Exists(item => item.Identifier == answer));
		}

		private static IEnumerable<DropDownListItem> ItemsOf(ComboBox combo)
		{
			foreach (object item in combo.Items)
			{
				yield return (DropDownListItem)item;
			}
		}

		private static T Find<T>(Control parent) where T : Control
		{
			List<T> found = All<T>(parent);
			// The first match in depth-first order, or null when there is none.
			return found.Count == 0 ? null : found[0];
		}

		private static List<T> All<T>(Control parent) where T : Control
		{
			List<T> found = new List<T>();
			foreach (Control child in parent.Controls)
			{
				if (child is T)
				{
					found.Add((T)child);
				}
				// Recurses into every child, matched or not, so a T nested inside another T is
				// found too.
				found.AddRange(All<T>(child));
			}
			return found;
		}

		#endregion
	}

	internal static class SurveyControlExtensions
	{
		/// <summary>
		/// The results the control's survey writes to.
		/// </summary>
		public static Results SurveyResults(this SurveyControl surveyControl)
		{
			// Reads through the control's Survey, so it returns the same Results the control edits
			// and saves.
			return surveyControl.Survey.SurveyResults;
		}
	}
}
