/*
 * The program's jobs run through the real application manager, the way ApplicationMain creates
 * it: the information pages, the name dialogs' refusals, the package list and the preferences.
 * Modal forms are handled from a timer that runs inside their message loop.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TALBETRA.Controls;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// Runs the program's commands and dialogs on a GALBETECApplicationManager.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// Read when the instance is created, before the constructor replaces the global manager;
		/// xUnit makes a new instance for every test, so each test runs on a fresh manager and
		/// Dispose hands the previous one back.
		/// </summary>
		private ApplicationManager previousManager = GlobalContext.ApplicationManager;
		private GALBETECApplicationManager manager;

		public ProgramTests()
		{
			manager = new GALBETECApplicationManager();
			GlobalContext.ApplicationManager = manager;
		}

		public void Dispose()
		{
			GlobalContext.ApplicationManager = previousManager;
		}

		/// <summary>
		/// Runs command, which shows a modal form of type T, and hands the shown form to handle,
		/// which closes it.
		/// </summary>
		private static void WhileShown<T>(Action command, Action<T> handle) where T : Form
		{
			// A Windows Forms timer raises Tick through this thread's message loop, so while
			// command blocks in a modal form's own loop the tick still fires there and can reach
			// the form.
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						T shown = form as T;
						if (shown != null && shown.Visible)
						{
							// Stopped before handle runs, so a later tick cannot hand the same
							// form to handle again while closing it pumps messages.
							timer.Stop();
							handle(shown);
							return;
						}
					}
				};
				timer.Start();
				command();
			}
		}


		[Theory]
		[InlineData("TermsOfUse", "Terms of Use")]
		[InlineData("PrivacyStatement", "Privacy Statement")]
		[InlineData("Methodology", "Methodology")]
		[InlineData("Glossary", "Glossary")]
		[InlineData("Help", "Help")]
		[InlineData("About", "About GALBETEC")]
		public void PageCommandShowsItsPageInThePopup(string command, string heading)
		{
			string culture = manager.CurrentCulture;
			// The headings below are the English ones; the finally block puts the culture back
			// even when the command or the popup fails.
			manager.CurrentCulture = "en";
			string shownText = null;
			try
			{
				WhileShown<PopupBrowserForm>(() => Assert.True(manager.PerformCommand(command)), popup =>
				{
					shownText = ControlSearch.Find<TextBox>(popup).Text;
					popup.Close();
				});
			}
			finally
			{
				manager.CurrentCulture = culture;
			}

			// The heading fills the page's whole first line, e.g. About shows text starting with
			// "About GALBETEC" and a line break; if no popup appeared, shownText stays null and
			// the assertion fails.
			Assert.StartsWith(heading + "\r\n", shownText);
		}

		[Fact]
		public void NameDialogsRefuseEmptyInvalidAndExistingNames()
		{
			// The "N" format gives 32 hex digits without hyphens, so the name cannot collide with
			// an existing profile.
			string name = "test-" + Guid.NewGuid().ToString("N");
			string profileFile = Path.Combine(GlobalContext.ProfilesDirectory, name + ".zrf");
			string assessmentFolder = Path.Combine(GlobalContext.AssessmentsDirectory, name);
			// An existing profile file and an assessment folder holding Q1.zrf supply the
			// nameexists cases for both dialogs.
			File.WriteAllText(profileFile, "<results/>");
			Directory.CreateDirectory(assessmentFolder);
			File.WriteAllText(Path.Combine(assessmentFolder, "Q1.zrf"), "<results/>");
			try
			{
				using (NewProfileForm newProfile = new NewProfileForm())
				using (NewAssessmentForm newAssessment = new NewAssessmentForm(name, new PackageManager().Packages))
				{
					// CheckName returns a message id when it refuses a name and null when it
					// accepts it; a name of only spaces counts as empty.
					Assert.Equal("nameempty", newProfile.CheckName(" "));
					Assert.Equal("nameinvalid", newProfile.CheckName("a/b"));
					Assert.Equal("nameinvalid", newProfile.CheckName("a:b"));
					Assert.Equal("nameexists", newProfile.CheckName(name));
					Assert.Null(newProfile.CheckName(name + "-new"));

					Assert.Equal("nameexists", newAssessment.CheckName("Q1"));
					Assert.Null(newAssessment.CheckName("Q2"));
				}
			}
			finally
			{
				File.Delete(profileFile);
				Directory.Delete(assessmentFolder, true);
			}
		}

		[Fact]
		public void FindPackageMatchesTheSurveyIdentifier()
		{
			PackageManager packageManager = new PackageManager();

			Package package = packageManager.FindPackage("DiDi");
			Assert.NotNull(package);
			Assert.True(File.Exists(Path.Combine(GlobalContext.PackagesDirectory, package.SurveyFilename)));
			Assert.Null(packageManager.FindPackage("NoSuchPackage"));
		}

		[Fact]
		public void PreferencesAreSavedAndReadBackAtTheNextStart()
		{
			string partnerID = manager.PartnerID;
			bool autoCheck = manager.AutoCheckForUpdates;
			try
			{
				// Starting at false makes the checkbox change below show up in the reloaded value.
				manager.AutoCheckForUpdates = false;
				WhileShown<PreferencesForm>(() => manager.PerformCommand("Preferences"), preferences =>
				{
					ControlSearch.Find<TextBox>(preferences).Text = "PROMO42";
					ControlSearch.Find<CheckBox>(preferences).Checked = true;
					((Button)preferences.AcceptButton).PerformClick();
				});

				// A second manager reads the saved preferences as the next program start would.
				GALBETECApplicationManager next = new GALBETECApplicationManager();
				Assert.Equal("PROMO42", next.PartnerID);
				Assert.True(next.AutoCheckForUpdates);

				// The form is built only after next is the global manager, so its fields are
				// expected to show next's values.
				GlobalContext.ApplicationManager = next;
				using (PreferencesForm preferences = new PreferencesForm())
				{
					Assert.Equal("PROMO42", ControlSearch.Find<TextBox>(preferences).Text);
					Assert.True(ControlSearch.Find<CheckBox>(preferences).Checked);
				}
			}
			finally
			{
				manager.PartnerID = partnerID;
				manager.AutoCheckForUpdates = autoCheck;
				manager.ConsoleForm.Dispose();
			}
		}
	}
}
