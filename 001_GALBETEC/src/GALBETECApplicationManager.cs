/*
 * Acts as the controller behind the console form. It maps command strings to actions, builds the
 * navigator sections for profiles and for the loaded profile, and swaps the main control between
 * the welcome screen, the profile and assessment file manager controls, and survey controls. A
 * profile is a .zrf results file in the profiles directory, paired with a same-named subdirectory
 * of the assessments directory that holds that profile's assessment .zrf files. The rename, copy
 * and delete actions keep the file, the directory and the file manager controls in step. The
 * fields activeSurvey, surveyControl, activePackage and the loaded calculations and report
 * packages describe at most one running survey, and EndSurvey saves and clears them, so most
 * actions call it first. While an assessment runs, every result change reruns the package
 * calculations, and ReportGenerator writes reports under the profile's report folder, from which
 * SaveReport copies report.mht.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Runtime.InteropServices;
using System.IO;
using System.Net;
using System.Text;

namespace GALBETEC
{
	/// <summary>
	/// Derives from TALBETRA.Controls.ApplicationManager and overrides PerformCommand, Initialize,
	/// Icon and the definition file paths. It relies on base members such as ConsoleForm,
	/// GetInternationalString, IsPartner, CurrentCulture and FirstRun.
	/// </summary>
	public class GALBETECApplicationManager : TALBETRA.Controls.ApplicationManager
	{
		#region Registry values

		/// <summary>
		/// Registry value name written by the PendingUpdates setter after CheckForUpdates has saved
		/// downloaded zips. The getter only accepts it back as a string that parses as a bool.
		/// </summary>
		private const string PENDING_UPDATES = "PendingUpdates";
		/// <summary>
		/// Registry value name holding the last profile made active; Initialize reopens that
		/// profile if its file still exists.
		/// </summary>
		private const string REG_KEY_MRU_PROFILE = "MRUProfile";

		#endregion

		#region Application constants

		/// <summary>
		/// Resource file names; each is combined with GlobalContext.ResourcesDirectory when used.
		/// </summary>
		private const string APPLICATION_DEFINITION_FILE = "galbetec.xml";
		private const string EXCHANGE_RATE_FILE = "exchange-rates.xml";
		private const string ICON_FILE = "application.ico";
		
		#endregion

		#region File extensions

		/// <summary>
		/// The same extension is used for profile files, assessment files and the hard-coded
		/// partner.zrf, so ProfileName and AssessmentName strip it the same way.
		/// </summary>
		private const string PROFILE_FILE_EXTENSION = ".zrf";

		#endregion

		#region Command constants

		/// <summary>
		/// Maps to index 0 in the dispatcher table; the other command names are literal strings in
		/// PerformCommand.
		/// </summary>
		private const string COMMAND_SHOW_RESULTS = "ShowResults";
		
		#endregion

		/// <summary>
		/// Loaded from PartnerFilename in Initialize and reloaded whenever a partner survey
		/// finishes; ReportGenerator reads the partner file into its own local instead of using
		/// this field.
		/// </summary>
		private TALBETRA.Controls.Results partnerResults = null;

		#region Setup

		/// <summary>
		/// Shown as the top section only while a partner must register; its single entry is not
		/// clickable and only serves as a highlighted marker until surveyControl_Finished_Setup
		/// removes the section.
		/// </summary>
		private TALBETRA.Controls.NavigatorSection navigatorSectionSetup;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryRegistration;

		#endregion

		#region Profiles

		/// <summary>
		/// Top section rebuilt by every call to LoadProfileNavigatorSection, with new entry objects
		/// and new Clicked handlers each time.
		/// </summary>
		private TALBETRA.Controls.NavigatorSection navigatorSectionProfile;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryManageProfiles;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryCreateNewProfile;

		#endregion

		#region Loaded profile

		/// <summary>
		/// Middle section recreated by OpenLoadedProfileNavigatorSection each time a different
		/// profile becomes active, and dropped when the profile is unloaded.
		/// </summary>
		private TALBETRA.Controls.NavigatorSection navigatorSectionLoadedProfile;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryEditProfile;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryManageAssessments;
		private TALBETRA.Controls.NavigatorSectionEntry navigatorSectionEntryCreateNewAssessment;

		/// <summary>
		/// Null means no profile is loaded. ProfileFilename(null) returns an empty string, so
		/// filename comparisons made with no profile loaded do not throw.
		/// </summary>
		private string activeProfileName = null;
		/// <summary>
		/// Set by the ActiveProfileName setter and reloaded by EndSurvey after the profile's own
		/// survey has been saved. LaunchAssessmentSurvey reads its ResultsCurrency, so an
		/// assessment can only be launched while a profile is loaded.
		/// </summary>
		private TALBETRA.Controls.Results activeProfileResults = null;

		/// <summary>
		/// Both file manager controls are created on first use and then reused; their command
		/// events are wired only once, at creation.
		/// </summary>
		private ProfileFileManagerControl profileFileManagerControl;
		private AssessmentFileManagerControl assessmentFileManagerControl;

		#endregion

		#region Survey

		/// <summary>
		/// A survey counts as running only while both of these are non-null (see SurveyRunning);
		/// EndSurvey sets both back to null.
		/// </summary>
		private TALBETRA.Controls.Survey activeSurvey;
		private TALBETRA.Controls.SurveyControl surveyControl;

		#endregion

		#region Assessment

		/// <summary>
		/// Created in Initialize. Its Packages list feeds NewAssessmentForm, and its Version is
		/// compared with the server's package version in CheckForUpdates.
		/// </summary>
		private PackageManager packageManager;
		/// <summary>
		/// The splash form shown while an assessment loads; firstAssessmentPaint makes
		/// surveyControl_Paint close it once, on the first paint of the new survey control.
		/// </summary>
		private TALBETRA.Controls.LoadingSurveyForm loadingSurveyForm;
		private bool firstAssessmentPaint = false;

		#endregion

		#region State

		/// <summary>
		/// Bottom section of the current assessment survey, titled with the assessment name and
		/// filled with the survey control's own entries.
		/// </summary>
		private TALBETRA.Controls.NavigatorSection navigatorSection;
		/// <summary>
		/// activePackage, calculationsPackage and reportPackage are set by LaunchAssessmentSurvey
		/// and cleared by EndSurvey. The two package interfaces stay null when their library is
		/// absent or fails to load.
		/// </summary>
		private Package activePackage;
		private GALBETEC.Calculations.ICalculations calculationsPackage;
		private GALBETEC.Report.IReport reportPackage;
		/// <summary>
		/// Reentrancy guard. DoCalculations may change survey results, which raises ResultChanged
		/// and calls PerformCalculations again; while this flag is true, those nested calls do
		/// nothing.
		/// </summary>
		private bool performingCalculations;
		/// <summary>
		/// Static, so the table is built on the first PerformCommand call of any instance and then
		/// shared.
		/// </summary>
		private static Hashtable commandDispatcher = null;

		#endregion

		/// <summary>
		/// Nothing happens here; all setup runs in Initialize.
		/// </summary>
		public GALBETECApplicationManager()
		{
		}

		#region Public properties

		/// <summary>
		/// Null whenever no profile is loaded.
		/// </summary>
		public TALBETRA.Controls.Results ActiveProfileResults
		{
			get { return activeProfileResults; }
		}

		/// <summary>
		/// Each read constructs a new Icon from the resources directory, so every caller gets its
		/// own instance.
		/// </summary>
		public override Icon Icon
		{
			get { return new Icon(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, ICON_FILE)); }
		}
		
		/// <summary>
		/// Dereferences activePackage directly, so a read while no assessment is open throws
		/// NullReferenceException.
		/// </summary>
		public string ActivePackageDirectory
		{
			get { return activePackage.PackageDirectory; }
		}

		/// <summary>
		/// For example, a results file ending in Q1.zrf yields Q1. Reads activeSurvey, so a survey
		/// must be loaded.
		/// </summary>
		public string ActiveSurveyResultsName
		{
			get { return System.IO.Path.GetFileNameWithoutExtension(activeSurvey.ResultsFilename); }
		}
		
		#endregion

		#region ApplicationManager members

		/// <summary>
		/// Resolution order: names starting with BestPractices, then names starting with
		/// SwitchLanguage|, then an exact lookup in the dispatcher table. Anything still unknown
		/// goes to the base class. Handled commands return true.
		/// </summary>
		public override bool PerformCommand(string commandIdentifier, params object[] arguments)
		{
			// Dispatch commands; anything that's not recognized is sent to the base class.

			if (commandDispatcher == null)
			{
				// The table is filled with fixed indices that must match the case labels of the
				// switch below; a new command needs both an entry here and a case.
				Hashtable h = new Hashtable(40, 0.5f);

				h.Add(COMMAND_SHOW_RESULTS, 0);

				h.Add("TermsOfUse", 1);
				h.Add("PrivacyStatement", 2);
				h.Add("Methodology", 3);
				h.Add("Glossary", 4);
				h.Add("CheckForUpdates", 5);
				h.Add("Preferences", 6);
				h.Add("Help", 7);
				h.Add("About", 8);
				h.Add("EditPartnerProfile", 9);
				h.Add("AddPartnerLogo", 10);
				h.Add("MakeFirstRun", 11);
				h.Add("EndWelcome", 12);
				h.Add("ManageProfiles", 13);
				h.Add("ManageAssessments", 14);
				h.Add("Exit", 15);
				h.Add("UploadReport", 16);
				h.Add("SaveReport", 17);
				h.Add("Welcome", 18);

				commandDispatcher = h;
			}

			// Matches any name that begins with BestPractices. The category is taken only when
			// exactly one argument is passed; a non-string argument turns into a null category
			// through the as cast.
			if (commandIdentifier.StartsWith("BestPractices"))
			{
				string category = arguments.Length==1 ? (arguments[0] as string) : null;

				// Shows the no-assessment message both when no survey is open and when the open
				// survey has no best practices file.
				if (activeSurvey == null || activeSurvey.BestPracticesFilename == null)
					MessageBox.Show(ConsoleForm, GetInternationalString("noassessmentopen"));
				else
					TALBETRA.Controls.BestPracticesForm.ShowBestPractice(activeSurvey.BestPracticesFilename, category);

				return true;
			}
			else if (commandIdentifier.StartsWith("SwitchLanguage|"))
			{
				// For example, SwitchLanguage|fr sets the culture to fr; any further |-separated
				// parts are ignored. The culture-named HTML file properties below read this value.
				string language = commandIdentifier.Split('|')[1];

				TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture = language;

				return true;
			}

			// An unknown name yields null, which maps to -1 and so reaches the default case.
			object commandIndex = commandDispatcher[commandIdentifier];

			switch (commandIndex == null ? -1 : (int)commandIndex)
			{
				case 0:

					// Saving first makes the XSLT read the answers as they are now. The
					// transform's output, results.html, lives in the resources directory and is
					// replaced on each call.
					if (activeSurvey==null)
					{
						MessageBox.Show(ConsoleForm, "There is no current assessment.", "Cannot Show Results");
					}
					else
					{
						try
						{
							// The resolver carries the default network credentials and is used
							// both to load the stylesheet and to resolve documents during the
							// transform.
							XmlUrlResolver resolver = new XmlUrlResolver();
							resolver.Credentials = System.Net.CredentialCache.DefaultCredentials;

							activeSurvey.SaveResults();

							XslTransform transform = new XslTransform();
							transform.Load(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "results.xslt"), resolver);

							string filename = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "results.html");
							// The previous output is deleted before the transform writes a new
							// one.
							if (System.IO.File.Exists(filename))
							{
								System.IO.File.Delete(filename);
							}

							transform.Transform(activeSurvey.ResultsFilename, filename, resolver);

							using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("Show Results", filename))
							{
								pbf.ShowDialog(ConsoleForm);
							}
						}
						catch (Exception ex)
						{
							// Any failure, whether saving, loading the stylesheet or transforming,
							// is reported with the full exception text, and the command still
							// returns true.
							MessageBox.Show(ConsoleForm, "An exception occurred. "+ex.ToString(), "Cannot Show Results");
						}
					}
					break;

				case 1:

					// Cases 1 to 4, 7 and 8 show a culture-specific HTML file in a popup browser
					// with an empty title and no owner window.
					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.TermsOfUseFile))
					{
						pbf.ShowDialog();
					}
					break;

				case 2:

					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.PrivacyStatementFile))
					{
						pbf.ShowDialog();
					}
					break;

				case 3:

					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.MethodologyFile))
					{
						pbf.ShowDialog();
					}
					break;

				case 4:

					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.GlossaryFile))
					{
						pbf.ShowDialog();
					}
					break;

				case 5:

					this.CheckForUpdates();
					break;

				case 6:

					ActionPreferences();
					break;

				case 7:

					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.HelpFile))
					{
						pbf.ShowDialog();
					}
					break;

				case 8:

					using (TALBETRA.Controls.PopupBrowserForm pbf = new TALBETRA.Controls.PopupBrowserForm("", this.AboutFile))
					{
						// Only the About popup is given a fixed width of 620.
						pbf.Width = 620;
						pbf.ShowDialog();
					}
					break;

				case 9:

					// Rebuilds the Profiles top section before the partner survey opens.
					LoadProfileNavigatorSection();

					ActionEditPartnerProfile();
					break;

				case 10:

					ActionAddPartnerLogo();
					break;
                    
				case 11:

					this.MakeFirstRun();
					break;

				case 12:

					// Leaving the welcome screen shows the Profiles section and goes straight to
					// the new profile dialog.
					this.LoadProfileNavigatorSection();
					ActionNewProfile();
					break;

				case 13:

					LoadProfileNavigatorSection();

					ActionManageProfiles(activeProfileName);
					break;

				case 14:

					// Ignored when no profile is loaded, because assessments live under the active
					// profile's directory.
					if (activeProfileName != null)
					{
						ActionManageAssessments();
					}
					break;

				case 15:

					// Ends the survey first so that its answers are saved before the console form
					// closes.
					this.EndSurvey();
					ConsoleForm.Close();
					break;

				case 16:

					this.UploadReport();
					break;

				case 17:

					this.SaveReport();
					break;

				case 18:

					this.ActionWelcome();
					break;

				default:

					// Unknown commands show the under-construction form before the base class gets
					// them; the result is whatever the base returns.
					TALBETRA.Controls.UnderConstructionForm.DoModal();

					return base.PerformCommand(commandIdentifier, arguments);
			}

			return true;
		}

		/// <summary>
		/// Both definition paths are fixed names in the resources directory.
		/// </summary>
		protected override string ApplicationDefinitionFile 
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, APPLICATION_DEFINITION_FILE); }
		}

		protected override string ExchangeRateFile
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, EXCHANGE_RATE_FILE); }
		}
		#endregion

		#region Private properties

		/// <summary>
		/// Builds the Setup top section with its single non-clickable Registration entry,
		/// highlights that entry, and opens the partner survey in first-run mode, whose finish
		/// handler removes the section again.
		/// </summary>
		protected void StartupEditPartnerProfile()
		{
			// Set up the complete result

			navigatorSectionSetup = new TALBETRA.Controls.NavigatorSection();
			navigatorSectionSetup.Title = GetInternationalString("setup");

			navigatorSectionEntryRegistration = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryRegistration.Clickable = false;
			navigatorSectionEntryRegistration.Text = GetInternationalString("registration");
			navigatorSectionSetup.Entries.Add(navigatorSectionEntryRegistration);

			ConsoleForm.TopNavigatorSection = navigatorSectionSetup;
			navigatorSectionEntryRegistration.Highlighted = true;

			LaunchEditPartnerProfile(true);
		}

		/// <summary>
		/// Startup sequence. A partner with no partner file, or with incomplete partner results,
		/// goes to setup. Otherwise, if the profiles directory is empty the welcome screen shows;
		/// if not, the Profiles section shows and the most recently used profile reopens with its
		/// assessments.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// Must exist before any assessment action, because the assessment file manager and the
			// new assessment form both take it.
			packageManager = new PackageManager();
			ConsoleForm.TopNavigatorSection = null;

			// No partner information? Set up the first run:

			if (IsPartner && !System.IO.File.Exists(PartnerFilename))
			{
				StartupEditPartnerProfile();
			}
			else
			{
				// Reached both by non-partners and by partners whose file exists; the Results
				// object is then checked for completeness.
				partnerResults = new TALBETRA.Controls.Results(PartnerFilename, TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);

				// Partner profile exists---but does it have the information needed?

				if (IsPartner && !partnerResults.ResultsComplete)
				{
					StartupEditPartnerProfile();
				}
				else
				{
					InitializeMenu();

					// Any file in the profiles directory counts (see CheckForExistingProfiles).
					if (!CheckForExistingProfiles())
					{
						// Or no profiles---new user:
						ActionWelcome();
					}
					else
					{
						// Otherwise, show the profiles if we've just started up:
						LoadProfileNavigatorSection();

						// Determine MRU profile
						string mruProfileName = MRUProfileName;
						// A remembered name whose file has since been deleted or renamed is
						// skipped, and only the Profiles section stays visible.
						if (mruProfileName != null && System.IO.File.Exists(ProfileFilename(mruProfileName)))
						{
							// Assigning the property opens the loaded-profile section, records the
							// MRU value and loads the profile results before the assessments list
							// is shown.
							ActiveProfileName = mruProfileName;
							ActionManageAssessments();
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts every file in the profiles directory, not only .zrf files, so any file there
		/// means existing profiles.
		/// </summary>
		protected bool CheckForExistingProfiles()
		{
			return System.IO.Directory.GetFiles(TALBETRA.Controls.GlobalContext.ProfilesDirectory).Length >= 1;
		}

		/// <summary>
		/// Static, so it can be read without an instance. The getter returns false when the value
		/// is missing, is not a string, or does not parse; for example, "True" gives true and "yes"
		/// gives false.
		/// </summary>
		public static bool PendingUpdates
		{
			set { TALBETRA.Controls.GlobalContext.ApplicationUserRegistry.SetValue(PENDING_UPDATES, value); }
			get
			{
				object o = TALBETRA.Controls.GlobalContext.ApplicationUserRegistry.GetValue(PENDING_UPDATES);

				if (o!=null && o is string)
				{
					try
					{
						return bool.Parse(o as string);
					}
					catch (Exception)
					{
						// ignore exception
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Returns null for a missing or non-string value. MakeFirstRun writes an empty string
		/// here, which is a string and so comes back as such.
		/// </summary>
		private string MRUProfileName
		{
			set { TALBETRA.Controls.GlobalContext.ApplicationUserRegistry.SetValue(REG_KEY_MRU_PROFILE, value); }
			get
			{
				object o = TALBETRA.Controls.GlobalContext.ApplicationUserRegistry.GetValue(REG_KEY_MRU_PROFILE);

				if (o != null && o is string)
				{
					return o as string;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Get the active profile name.
		/// </summary>
		public string ActiveProfileName
		{
			get { return activeProfileName; }
			// Assigning the current value does nothing. Otherwise the old profile's section and
			// results are dropped, the new name is stored, and then its section, MRU entry and
			// results are set up. Finally the assessment file manager is pointed at the new
			// profile, or disposed when the new value is null.
			set
			{
				if (activeProfileName != value)
				{
					// Close the current profile

					if (activeProfileName!=null)
					{
						CloseLoadedProfileNavigatorSection();
						activeProfileResults = null;
					}

					// Load the requested profile

					activeProfileName = value;

					// Open UI Slot

					if (activeProfileName!=null)
					{
						// Runs after the field is assigned, because the section title is read from
						// activeProfileName.
						OpenLoadedProfileNavigatorSection();

						// Only non-null names are remembered; unloading keeps the previous MRU
						// value.
						MRUProfileName = activeProfileName;
						activeProfileResults = new TALBETRA.Controls.Results(ProfileFilename(activeProfileName), TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, false);
					}

					// Update Manage Assessments

					if (assessmentFileManagerControl!=null)
					{
						if (activeProfileName != null)
						{
							// An existing assessments view is switched to the new profile in place
							// rather than rebuilt.
							assessmentFileManagerControl.ProfileName = activeProfileName;
						}
						else
						{
							// Remove the existing one
							if (ConsoleForm.MainControl == assessmentFileManagerControl)
							{
								// Detached from the console first, so the form never holds the
								// control disposed just below; the next ActionManageAssessments
								// creates a fresh one.
								ConsoleForm.MainControl = null;
							}
							assessmentFileManagerControl.Dispose();
							assessmentFileManagerControl = null;
						}
					}
				}
			}
		}

		private string TermsOfUseFile
		{
			// These help file names follow the same pattern: prefix, current culture and .html.
			// For example, with culture de this one resolves to tou-de.html in the resources
			// directory.
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "tou-"+TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		private string PrivacyStatementFile
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "privacy-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		private string MethodologyFile
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "methodology-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		private string GlossaryFile
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "glossary-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		private string AboutFile
		{
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "about-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		private string HelpFile
		{
            get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "help-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".html"); }
		}

		#endregion

		#region Central console form management

		/// <summary>
		/// Replaces the top section with a freshly built Profiles section, which also removes a
		/// Setup section if one was shown.
		/// </summary>
		private void LoadProfileNavigatorSection()
		{
			navigatorSectionProfile = new TALBETRA.Controls.NavigatorSection();
			navigatorSectionProfile.Title = GetInternationalString("profiles");
			
			navigatorSectionEntryManageProfiles = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryManageProfiles.Text = GetInternationalString("manageprofiles");
			navigatorSectionEntryManageProfiles.Clicked += new EventHandler(navigatorSectionEntryManageProfiles_Clicked);
			navigatorSectionProfile.Entries.Add(navigatorSectionEntryManageProfiles);

			navigatorSectionEntryCreateNewProfile = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryCreateNewProfile.Text = GetInternationalString("createnewprofile");
			navigatorSectionEntryCreateNewProfile.Clicked += new EventHandler(navigatorSectionEntryCreateNewProfile_Clicked);
			navigatorSectionProfile.Entries.Add(navigatorSectionEntryCreateNewProfile);

			ConsoleForm.TopNavigatorSection = navigatorSectionProfile;
			ConsoleForm.PerformLayout();
		}

		/// <summary>
		/// Dropping the middle section removes the loaded profile's entries from the console.
		/// </summary>
		private void CloseLoadedProfileNavigatorSection()
		{
			if (ConsoleForm.MiddleNavigatorSection!=null)
			{
				ConsoleForm.MiddleNavigatorSection = null;
			}
			navigatorSectionLoadedProfile = null;
		}

		/// <summary>
		/// Builds the middle section titled with the active profile's name and holding Edit
		/// profile, Manage assessments and Create new assessment entries.
		/// </summary>
		private void OpenLoadedProfileNavigatorSection()
		{
			navigatorSectionLoadedProfile = new TALBETRA.Controls.NavigatorSection();
			navigatorSectionLoadedProfile.Title = new TALBETRA.Controls.InternationalString(activeProfileName);

			navigatorSectionEntryEditProfile = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryEditProfile.Text = GetInternationalString("editprofile");
			navigatorSectionEntryEditProfile.Clicked += new EventHandler(navigatorSectionEntryEditProfile_Clicked);
			navigatorSectionLoadedProfile.Entries.Add(navigatorSectionEntryEditProfile);

			navigatorSectionEntryManageAssessments = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryManageAssessments.Text = GetInternationalString("manageassessments");
			navigatorSectionEntryManageAssessments.Clicked += new EventHandler(navigatorSectionEntryManageAssessments_Clicked);
			navigatorSectionLoadedProfile.Entries.Add(navigatorSectionEntryManageAssessments);

			navigatorSectionEntryCreateNewAssessment = new TALBETRA.Controls.NavigatorSectionEntry();
			navigatorSectionEntryCreateNewAssessment.Text = GetInternationalString("createnewassessment");
			navigatorSectionEntryCreateNewAssessment.Clicked += new EventHandler(navigatorSectionEntryCreateNewAssessment_Clicked);
			navigatorSectionLoadedProfile.Entries.Add(navigatorSectionEntryCreateNewAssessment);

			ConsoleForm.MiddleNavigatorSection = navigatorSectionLoadedProfile;
			ConsoleForm.PerformLayout();
			// Invalidating child controls as well repaints the navigator after the section is
			// added.
			ConsoleForm.Invalidate(true);
		}
		
		/// <summary>
		/// LaunchEditPartnerProfile does not end a running survey itself, so that is done here
		/// first.
		/// </summary>
		private void ActionEditPartnerProfile()
		{
			EndSurvey();
			LaunchEditPartnerProfile(false);
		}

		/// <summary>
		/// Goes through SetMainControl so that a running survey is saved before the welcome control
		/// replaces it.
		/// </summary>
		private void ActionWelcome()
		{
			SetMainControl(new TALBETRA.Controls.WelcomeControl());
		}

		private void ActionAddPartnerLogo()
		{
			LaunchAddPartnerLogo();
		}

		/// <summary>
		/// With an existing control, a non-null name is removed and re-added so that its entry
		/// reflects the file as it is now, and it is then selected; a null name leaves the list
		/// untouched. A new control is created with the selection already set.
		/// </summary>
		private void ActionManageProfiles(string selectedProfileName)
		{
			EndSurvey();
			
			if (profileFileManagerControl!=null)
			{
				if (selectedProfileName != null)
				{
					profileFileManagerControl.RemoveProfile(ProfileFilename(selectedProfileName));
					profileFileManagerControl.AddProfile(ProfileFilename(selectedProfileName));

					profileFileManagerControl.SelectedProfileName = selectedProfileName;
				}
			}
			else
			{
				profileFileManagerControl = new ProfileFileManagerControl(TALBETRA.Controls.GlobalContext.ProfilesDirectory);
				profileFileManagerControl.SelectedProfileName = selectedProfileName;
				profileFileManagerControl.LoadCommand += new EventHandler(profileFileManagerControl_LoadCommand);
				profileFileManagerControl.NewCommand += new EventHandler(profileFileManagerControl_NewCommand);
				profileFileManagerControl.EditCommand +=new EventHandler(profileFileManagerControl_EditCommand);
				profileFileManagerControl.RenameCommand += new EventHandler(profileFileManagerControl_RenameCommand);
				profileFileManagerControl.CopyCommand += new EventHandler(profileFileManagerControl_CopyCommand);
				profileFileManagerControl.DownloadCommand += new EventHandler(profileFileManagerControl_DownloadCommand);
				profileFileManagerControl.DeleteCommand += new EventHandler(profileFileManagerControl_DeleteCommand);
			}

			// Ends any running survey and shows the list.
			SetMainControl(profileFileManagerControl);
		}

		/// <summary>
		/// Loading and unloading go through the ActiveProfileName setter; null unloads.
		/// </summary>
		private void ActionLoadProfile(string profileName)
		{
			ActiveProfileName = profileName;
		}
		
		/// <summary>
		/// Writes a profile file with just an empty results root, creates its assessments
		/// directory, lists it in the profile manager and opens the company survey on it. The
		/// profile only becomes active when that survey finishes
		/// (surveyControl_Finished_NewProfile).
		/// </summary>
		private void ActionNewProfile()
		{
			using (NewProfileForm npf = new NewProfileForm())
			{
				DialogResult dialogResult = npf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				// Create and save a new empty profile under this name and load it

				string profileFilename = ProfileFilename(npf.NewProfileName);
				// XmlTextWriter creates the file, or truncates one that already exists, and writes
				// UTF-8.
				XmlTextWriter xtw = new XmlTextWriter(profileFilename, System.Text.Encoding.UTF8);
				
				xtw.WriteStartDocument();
				xtw.WriteStartElement("results"); // HACK: This is TALBETRA-defined knowledge.
				xtw.WriteEndElement();
				xtw.WriteEndDocument();
				
				// Closed before the survey below loads the same file.
				xtw.Flush();
				xtw.Close();
				
				// Set up matching directory
				System.IO.Directory.CreateDirectory(ProfileAssessmentDirectory(npf.NewProfileName));

				// Load profile into FMC
				if (profileFileManagerControl!=null)
				{
					profileFileManagerControl.AddProfile(profileFilename);
				}

				// Load the results into a survey
				LaunchCompanyProfileSurvey(profileFilename, new EventHandler(surveyControl_Finished_NewProfile));
			}
		}
		
		/// <summary>
		/// The profile is made active before its survey starts. EndSurvey compares the survey's
		/// results file with the active profile's file to decide whether to reload
		/// activeProfileResults after saving.
		/// </summary>
		private void ActionEditProfile(string profileName)
		{
			ActiveProfileName = profileName;
			LaunchCompanyProfileSurvey(ProfileFilename(profileName), new EventHandler(surveyControl_Finished_EditProfile));
		}

		/// <summary>
		/// Steps, in order: unload the profile if it is active, move its assessments directory,
		/// move its file, refresh the profile list keeping the selection, and reload under the new
		/// name. If a move throws, the later steps do not run and a profile that was active stays
		/// unloaded.
		/// </summary>
		private void ActionRenameProfile(string profileName)
		{
			using (RenameProfileForm rpf = new RenameProfileForm(profileName))
			{
				DialogResult dialogResult = rpf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				// HACK: Only unload profile if was selected
				// Unload profile to be renamed
				bool removeFromConsole = activeProfileName == profileName;
				// Unloading first also ends and saves any survey through the setter's side effects
				// elsewhere, and keeps no section pointing at the old name.
				if (removeFromConsole)
				{
					ActionLoadProfile(null);
				}

				// Directory
				System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(ProfileAssessmentDirectory(profileName));
				// DirectoryInfo.MoveTo throws if the target directory already exists.
				directoryInfo.MoveTo(ProfileAssessmentDirectory(rpf.NewProfileName));
				
				string oldProfileFilename = ProfileFilename(profileName);
				string newProfileFilename = ProfileFilename(rpf.NewProfileName);

				// Profile
				System.IO.File.Move(oldProfileFilename, newProfileFilename);

				// Load profile into FMC
				if (profileFileManagerControl!=null)
				{
					// Read before RemoveProfile, since removing the entry may change the
					// selection.
					bool selected = profileFileManagerControl.SelectedProfileName == profileName;

					profileFileManagerControl.RemoveProfile(oldProfileFilename);
					profileFileManagerControl.AddProfile(newProfileFilename);
					if (selected)
					{
						profileFileManagerControl.SelectedProfileName = rpf.NewProfileName;
					}
				}

				// HACK: Only reload profile if was selected (see above)
				if (removeFromConsole)
				{
					ActionLoadProfile(rpf.NewProfileName);
				}
			}
		}

		/// <summary>
		/// Copies the profile file, always creates an assessments directory for the copy, and
		/// optionally copies the source's assessments. The copy is added to the list but not
		/// loaded.
		/// </summary>
		private void ActionCopyProfile(string profileName)
		{
			using (CopyProfileForm cpf = new CopyProfileForm())
			{
				DialogResult dialogResult = cpf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				// Get the new name & file

				string newName = cpf.NewProfileName;
				// File.Copy below is called without overwrite, so it throws if a profile with the
				// new name already exists.
				string newFile = ProfileFilename(newName);
					
				// Copy the file

				System.IO.File.Copy(ProfileFilename(profileName), newFile);

				// Create the directory & copy the assessments if necessary

				string dir = ProfileAssessmentDirectory(newName);
				System.IO.Directory.CreateDirectory(dir);

				if (cpf.CopyAssessments)
				{
					// Only files directly in the source directory are copied; subdirectories such
					// as a report folder are not.
					string[] files = System.IO.Directory.GetFiles(ProfileAssessmentDirectory(profileName));
					foreach (string sourceFile in files)
					{
						System.IO.File.Copy(sourceFile, System.IO.Path.Combine(dir, System.IO.Path.GetFileName(sourceFile)));
					}
				}

				// Load profile into FMC
				if (profileFileManagerControl!=null)
				{
					profileFileManagerControl.AddProfile(newFile);
				}
			}
		}

		/// <summary>
		/// Invoked from the profile manager's own event, so the control passed here already exists.
		/// </summary>
		private void ActionDownloadProfile()
		{
			using (DownloadProfileForm dpf = new DownloadProfileForm(profileFileManagerControl))
			{
				dpf.ShowDialog(ConsoleForm);
			}
		}

		private void ActionPreferences()
		{
			using (PreferencesForm pf = new PreferencesForm())
			{
				pf.ShowDialog(ConsoleForm);
			}
		}

		/// <summary>
		/// Unloads the profile if it is active, then removes its assessments directory tree, its
		/// file and its list entry. RecursiveDelete throws if the assessments directory is missing,
		/// and the file is then left in place.
		/// </summary>
		private void ActionDeleteProfile(string profileName)
		{
			using (DeleteProfileForm dpf = new DeleteProfileForm(profileName))
			{
				DialogResult dialogResult = dpf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				if (activeProfileName == profileName)
				{
					// Unload profile to be deleted
					ActionLoadProfile(null);
				}

				RecursiveDelete(ProfileAssessmentDirectory(profileName));

				string profileFilename = ProfileFilename(profileName);
				System.IO.File.Delete(profileFilename);

				// Remove profile from FMC
				if (profileFileManagerControl!=null)
				{
					profileFileManagerControl.RemoveProfile(profileFilename);
				}
			}
		}

		/// <summary>
		/// Shows the assessments list with no assessment selected.
		/// </summary>
		private void ActionManageAssessments()
		{
			ActionManageAssessments(null);
		}

		/// <summary>
		/// Ends any survey, reuses or creates the assessments control for the active profile, shows
		/// it and then selects the given assessment.
		/// </summary>
		private void ActionManageAssessments(string assessmentName)
		{
			EndSurvey();
			
			if (assessmentFileManagerControl!=null)
			{
				assessmentFileManagerControl.ProfileName = activeProfileName;
			}
			else
			{
				assessmentFileManagerControl = new AssessmentFileManagerControl(packageManager, TALBETRA.Controls.GlobalContext.AssessmentsDirectory, activeProfileName);
				assessmentFileManagerControl.NewCommand += new EventHandler(assessmentFileManagerControl_NewCommand);
				assessmentFileManagerControl.EditCommand += new EventHandler(assessmentFileManagerControl_EditCommand);
				assessmentFileManagerControl.RenameCommand += new EventHandler(assessmentFileManagerControl_RenameCommand);
				assessmentFileManagerControl.CopyCommand += new EventHandler(assessmentFileManagerControl_CopyCommand);
				assessmentFileManagerControl.DeleteCommand += new EventHandler(assessmentFileManagerControl_DeleteCommand);
			}

			SetMainControl(assessmentFileManagerControl);

			assessmentFileManagerControl.Focus();
			// Selection is applied after the control has been placed and focused.
			assessmentFileManagerControl.SelectedAssessmentName = assessmentName;
		}

		/// <summary>
		/// The dialog receives the active profile and the available packages; on OK the chosen
		/// package and name start a new assessment survey.
		/// </summary>
		private void ActionNewAssessment()
		{
			using (NewAssessmentForm naf = new NewAssessmentForm(activeProfileName, packageManager.Packages))
			{
				DialogResult dialogResult = naf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				LaunchAssessmentSurvey(naf.Package, naf.NewAssessmentName);
			}
		}

		/// <summary>
		/// Editing an existing assessment reopens its results file through the same launch path as
		/// a new one.
		/// </summary>
		private void ActionEditAssessment(Package package, string assessmentName)
		{
			LaunchAssessmentSurvey(package, assessmentName);
		}
		
		/// <summary>
		/// Renames the assessment file inside the active profile's directory and refreshes its list
		/// entry, keeping it selected if it was. File.Move throws if the new name already exists.
		/// </summary>
		private void ActionRenameAssessment(string assessmentName)
		{
			using (RenameAssessmentForm raf = new RenameAssessmentForm(activeProfileName, assessmentName))
			{
				DialogResult dialogResult = raf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				// File

				string oldFile = AssessmentFilename(assessmentName);
				string newFile = AssessmentFilename(raf.NewAssessmentName);
				System.IO.File.Move(oldFile, newFile);

				// Load assessment into FMC
				if (assessmentFileManagerControl!=null)
				{
					bool selected = assessmentFileManagerControl.SelectedAssessmentName == assessmentName;

					assessmentFileManagerControl.RemoveAssessment(oldFile);
					assessmentFileManagerControl.AddAssessment(newFile);
					if (selected)
					{
						assessmentFileManagerControl.SelectedAssessmentName = raf.NewAssessmentName;
					}
				}
			}
		}

		/// <summary>
		/// Copies an assessment within the active profile, then opens the copy as Results, calls
		/// NewGuid on it and sets ResultsUploaded to false before listing it. File.Copy throws if
		/// the target already exists.
		/// </summary>
		private void ActionCopyAssessment(string assessmentName)
		{
			using (CopyAssessmentForm caf = new CopyAssessmentForm(activeProfileName))
			{
				DialogResult dialogResult = caf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				// Copy the file

				string newFile = AssessmentFilename(caf.NewAssessmentName);
				System.IO.File.Copy(AssessmentFilename(assessmentName), newFile);

				// Get a new GUID for the assessment
				// Update it to make sure it exists.

				TALBETRA.Controls.Results r = new TALBETRA.Controls.Results(newFile, TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, false);
				r.NewGuid();
				r.ResultsUploaded = false;

				// Load assessment into FMC
				if (assessmentFileManagerControl!=null)
				{
					assessmentFileManagerControl.AddAssessment(newFile);
				}
			}
		}

		/// <summary>
		/// Deletes the assessment file from the active profile's directory and removes its list
		/// entry.
		/// </summary>
		private void ActionDeleteAssessment(string assessmentName)
		{
			using (DeleteAssessmentForm daf = new DeleteAssessmentForm(assessmentName))
			{
				DialogResult dialogResult = daf.ShowDialog(ConsoleForm);

				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}

				string file = AssessmentFilename(assessmentName);
				System.IO.File.Delete(file);

				// Remove assessment from FMC
				if (assessmentFileManagerControl!=null)
				{
					assessmentFileManagerControl.RemoveAssessment(file);
				}
			}
		}

		/// <summary>
		/// If EndSurvey throws while saving, the survey fields are not cleared, because EndSurvey
		/// clears them only after SaveResults returns. The next EndSurvey will therefore try to
		/// save again.
		/// </summary>
		private void SetMainControl(Control mainControl)
		{
			try 
			{ 
				EndSurvey(); 
			} 
			catch (Exception ex) 
			{ 
				// The screen still changes, but the user learns that the answers were not saved.
				MessageBox.Show(ConsoleForm, ex.Message, "Cannot Save Answers");
			}

			ConsoleForm.MainControl = mainControl;
		}
		
		#endregion

		#region Central console form actions

		/// <summary>
		/// The logo dialog does all of its own work; nothing here depends on its result.
		/// </summary>
		private void LaunchAddPartnerLogo()
		{
			using (AddPartnerLogoForm apl = new AddPartnerLogoForm())
			{
				apl.ShowDialog(ConsoleForm);
			}
		}

		/// <summary>
		/// Loads partner-survey.xml against the partner file. firstRun picks which finish handler
		/// runs; unlike the other launches, no bottom navigator section is set.
		/// </summary>
		private void LaunchEditPartnerProfile(bool firstRun)
		{
			activeSurvey = TALBETRA.Controls.Survey.Load(TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "partner-survey.xml"), PartnerFilename);

			surveyControl = new TALBETRA.Controls.SurveyControl(activeSurvey, false);
			if (firstRun)
			{
				surveyControl.Finished += new EventHandler(surveyControl_Finished_Setup);
			}
			else
			{
				surveyControl.Finished += new EventHandler(surveyControl_Finished_EditPartner);
			}
			ConsoleForm.MainControl = surveyControl;
		}

		// Cases: new profile, edit profile (re-run)
		private void LaunchCompanyProfileSurvey(string profileFilename, EventHandler finishedEventHandler)
		{
			EndSurvey();

			activeSurvey = TALBETRA.Controls.Survey.Load(TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ResourcesDirectory, "company-survey.xml"), profileFilename);

			surveyControl = new TALBETRA.Controls.SurveyControl(activeSurvey, true);
			surveyControl.Finished += finishedEventHandler;

			TALBETRA.Controls.NavigatorSection ns = new TALBETRA.Controls.NavigatorSection();
			ns.Title = new TALBETRA.Controls.InternationalString(ProfileName(profileFilename));
			ns.Entries.AddRange(surveyControl.NavigatorSectionEntries);
			ConsoleForm.BottomNavigatorSection = ns;

			ConsoleForm.MainControl = surveyControl;
		}

		/// <summary>
		/// Order matters. The console is repainted before the blocking load, the splash form is
		/// shown, optional calculation and report libraries are loaded, the survey is loaded in the
		/// profile's currency, calculations run once, and then the survey control is shown and
		/// closes the splash form on its first paint.
		/// </summary>
		private void LaunchAssessmentSurvey(Package package, string assessmentName)
		{
			EndSurvey();

			// Update the console form, force a fake paint to happen, create the splash form, and then surveyform becomes ready.
			// This allows for the paint cycle to happen that otherwise would only happen when the surveyform is closed.
			// Set up the loads survey form too

			ConsoleForm.Invalidate();
			// Update forces the invalidated area to paint now, before the synchronous loading
			// below blocks the message loop.
			ConsoleForm.Update();

			loadingSurveyForm = TALBETRA.Controls.LoadingSurveyForm.ShowLoadingSurveyForm(ConsoleForm);
			loadingSurveyForm.SetStatusText(GetInternationalString("loadingassessment"));
			loadingSurveyForm.Closed += new EventHandler(loadingSurveyForm_Closed);

			// Assumes that the profile name has been changed to match the new profile name.

			// Load calculations library if present
			if (!TALBETRA.Utility.StringUtility.IsEmpty(package.CalculationsFilename))
			{
				try
				{
					// Creates the named class from the library file in the packages directory; the
					// as cast leaves the field null if that class does not implement
					// ICalculations.
					System.Runtime.Remoting.ObjectHandle objectHandle = System.Activator.CreateInstanceFrom(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, package.CalculationsFilename), package.CalculationsClass);
					calculationsPackage = objectHandle.Unwrap() as GALBETEC.Calculations.ICalculations;
				}
				catch (Exception ex)
				{
					// A load failure is only reported, and the survey continues with
					// calculationsPackage still null, as EndSurvey left it.
					MessageBox.Show(ConsoleForm, ex.Message + " " + ex.StackTrace, "Error Loading Calculations Package");
				}
			}

			// Load report library if present
			if (!TALBETRA.Utility.StringUtility.IsEmpty(package.ReportFilename))
			{
				try
				{
					System.Runtime.Remoting.ObjectHandle objectHandle = System.Activator.CreateInstanceFrom(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, package.ReportFilename), package.ReportClass);
					// Same pattern as the calculations library. A failure leaves reportPackage
					// null, so ReportGenerator returns about:blank and SaveReport does nothing.
					reportPackage = objectHandle.Unwrap() as GALBETEC.Report.IReport;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ConsoleForm, ex.Message + " " + ex.StackTrace, "Error Loading Report Package");
				}
			}

			activePackage = package;
			// The survey uses the profile's currency rather than the default one; the survey,
			// data, best practices and report delegates all come from the package.
			activeSurvey = TALBETRA.Controls.Survey.Load(activeProfileResults.ResultsCurrency,
				System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, activePackage.SurveyFilename),
				System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, activePackage.ZdtFilename),
				AssessmentFilename(assessmentName),
				System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, activePackage.BestPracticesFilename),
				new TALBETRA.Controls.ReportGeneratorDelegate(this.ReportGenerator),
				new TALBETRA.Controls.ReportControlCreationDelegate(this.ReportControlCreator));
		
			// Runs once before the ResultChanged subscription, so the initial calculation does not
			// trigger a handler on this class.
			this.PerformCalculations();
			activeSurvey.SurveyResults.ResultChanged += new TALBETRA.Controls.ResultChangedEventHandler(this.SurveyResults_ResultChanged);

			// Must be set before the control exists, so that its first Paint sees it.
			this.firstAssessmentPaint = true;
			surveyControl = new TALBETRA.Controls.SurveyControl(activeSurvey, true);
			surveyControl.Finished += new EventHandler(surveyControl_Finished_Assessment);
			surveyControl.Paint += new System.Windows.Forms.PaintEventHandler(surveyControl_Paint);

			// Set up navigation
			ConsoleForm.MainControl = surveyControl;

			navigatorSection = new TALBETRA.Controls.NavigatorSection();
			navigatorSection.Title = new TALBETRA.Controls.InternationalString(assessmentName);
			navigatorSection.Entries.AddRange(surveyControl.NavigatorSectionEntries);
			ConsoleForm.BottomNavigatorSection = navigatorSection;
		}
		#endregion

		#region Report support
		
		/// <summary>
		/// Requires an open assessment; the upload form gets the partner file path, the profile
		/// results and the current survey results.
		/// </summary>
		private void UploadReport()
		{
			if (activePackage == null)
			{
				MessageBox.Show(ConsoleForm, GetInternationalString("noassessmentopen"), GetInternationalString("uploadcaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			using (UploadForm uploadForm = new UploadForm(PartnerFilename, activeProfileResults, activeSurvey.SurveyResults))
			{
				uploadForm.ShowDialog(ConsoleForm);
			}
		}

		/// <summary>
		/// Looks for report\report.mht under the active profile's assessments directory, the file
		/// ReportGenerator writes. It returns silently when no report package is loaded or no
		/// report folder exists, and shows a message when the folder exists but the file does not.
		/// </summary>
		private void SaveReport()
		{
			if (this.reportPackage == null)
			{
				return;
			}

			// Check if the report exists in the zrf folder
			string dir = ProfileAssessmentDirectory(activeProfileName);
			string reports = System.IO.Path.Combine(dir, "report");
			
			if (!System.IO.Directory.Exists(reports))
			{
				return;
			}
			else
			{
				string file = System.IO.Path.Combine(reports, "report.mht");
				if (!System.IO.File.Exists(file))
				{
					MessageBox.Show(ConsoleForm, "Report file was not found.", "File Not Found");
					return;
				}
				else
				{
					// Open dialog and save file if ok.
					using (SaveFileDialog sfd = new SaveFileDialog())
					{
						sfd.AddExtension = true;
						sfd.Filter = "MHT Files (*.mht)|*.mht|All files (*.*)|*.*";
						sfd.RestoreDirectory = true;
						sfd.OverwritePrompt = true;
						// The suggested target is report.mht in the user's documents folder.
						sfd.FileName = System.IO.Path.Combine(Environment.GetFolderPath(
							Environment.SpecialFolder.MyDocuments), 
							System.IO.Path.GetFileName(file));

						DialogResult dr = sfd.ShowDialog(ConsoleForm);

						if (dr == DialogResult.OK)
						{
							// Save it.
							System.IO.File.Copy(file, sfd.FileName, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Used by the survey as its report control factory; each report item gets a new
		/// TELVOTRAReportControl.
		/// </summary>
		public TALBETRA.Controls.ReportControl ReportControlCreator(object sender, TALBETRA.Controls.ReportControlCreationEventArgs e)
		{
			return new TELVOTRAReportControl(e.surveyItemReport);
		}

		// This method is called when the user clicks the Show Report button.
		public string ReportGenerator(object sender, TALBETRA.Controls.ReportGenerateEventArgs e)
		{
			// Returns the path of the page to display; about:blank when the package has no report
			// library.
			if (this.reportPackage == null)
			{
				return "about:blank";
			}

			// Create directory
			string dir = ProfileAssessmentDirectory(activeProfileName);
			string reports = System.IO.Path.Combine(dir, "report");
			// For example, profile P1 and report type SummaryReport give
			// AssessmentsDirectory\P1\report\SummaryReport.
			reports = System.IO.Path.Combine(reports, e.reportType);
			
			if (!System.IO.Directory.Exists(reports))
			{
				System.IO.Directory.CreateDirectory(reports);
			}
			else
			{
				// Clean directory of files
				// Clear the directory. Otherwise, we will end up with files out of the report. Possibly invalid data (non pwf).
				ClearDirectory(reports);
			}
			
			string resultsFile = System.IO.Path.Combine(reports, "results.xml");

			// Save all the info
			TALBETRA.Controls.Results.SaveTo(resultsFile, this.activeProfileResults, this.activeSurvey.SurveyResults);

			// Load additional variables.
			TALBETRA.Controls.Results partnerResults = new TALBETRA.Controls.Results(PartnerFilename, TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);
			TALBETRA.Controls.Results profileResults = new TALBETRA.Controls.Results(ProfileFilename(activeProfileName), TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);
			// The assessment is re-read from the file EndSurvey and the survey save to, in the
			// profile's currency.
			TALBETRA.Controls.Results assessmentResults = new TALBETRA.Controls.Results(this.activeSurvey.ResultsFilename, profileResults.ResultsCurrency, true);
			TALBETRA.Controls.Results comparisonResults = null;
			GALBETEC.Report.ReportResources reportResources = GALBETEC.Report.ReportResources.Load(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, this.activePackage.ReportResourcesFilename));

			// For report types other than the four below, an empty template path and a null
			// comparison are passed on to DoReportEx.
			string templateFile = "";
			if (e.reportType == "CompleteReport")
			{
				templateFile = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, "Didi\\DiDi-Report-en.html");
				// Only complete report has this option
				if (e.surveyParameters is TALBETRA.Controls.Results)
				{
					comparisonResults = e.surveyParameters as TALBETRA.Controls.Results;
				}
			}
			else if (e.reportType == "SummaryReport")
			{
				templateFile = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, "Didi\\DiDi-SummaryReport-en.html");
			}
			else if (e.reportType == "ComparisonReport")
			{
				templateFile = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, "Didi\\DiDi-ComparisonReport-en.html");
				// Comparison report gets the file instead of the loaded results.
				if (e.surveyParameters is string)
				{
					comparisonResults = new TALBETRA.Controls.Results(e.surveyParameters.ToString(), profileResults.ResultsCurrency, true);
				}
			}
			else if (e.reportType == "PeerComparisonReport")
			{
				templateFile = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, "Didi\\DiDi-PeerComparisonReport-en.html");
				if (e.surveyParameters is TALBETRA.Controls.Results)
				{
					comparisonResults = e.surveyParameters as TALBETRA.Controls.Results;
				}
			}

			// Generate report
			// All parameters collected so far, create a PWF with all of this data

			string reportFile = this.reportPackage.DoReportEx(
				this.activeSurvey, 
				partnerResults,
				this.activeProfileResults,
				assessmentResults,
				comparisonResults,
				reportResources,
				e.reportType,
				templateFile,
				System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.PackagesDirectory, "Didi\\DiDi-reporttext-" + TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCulture + ".xml"),
				reports);
			// The report shown is kept as report\report.mht, which the SaveReport command copies.
			if (reportFile.StartsWith(reports))
				ReportSave.SaveMHT(reportFile, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(reports), "report.mht"));
			return reportFile;
		}

		private void surveyControl_Paint(object sender, PaintEventArgs e)
		{
			// Clears the flag before closing, so later paints leave the already disposed form
			// alone.
			if (this.firstAssessmentPaint)
			{
				this.firstAssessmentPaint = false;
				this.loadingSurveyForm.Close();
			}
		}

		private void loadingSurveyForm_Closed(object sender, EventArgs e)
		{
			// Closed fires from the paint handler's Close call; the form is disposed and forgotten
			// here so that no stale reference remains.
			if (loadingSurveyForm!=null)
			{
				loadingSurveyForm.Dispose();
				loadingSurveyForm = null;
			}
		}

		#endregion

		#region Survey support

		private bool SurveyRunning
		{
			get { return activeSurvey!=null && surveyControl!=null; }
		}

		private void EndSurvey()
		{
			// Computes profileEditing before anything is cleared, since it needs activeSurvey.
			// Then it saves the answers, removes the survey's navigator section and control,
			// disposes the control and clears all per-survey fields. SaveResults throwing leaves
			// every field untouched.
			if (SurveyRunning)
			{
				// True when the running survey is the active profile's own company survey; the
				// profile results are then reloaded below.
				bool profileEditing = activeSurvey.ResultsFilename == ProfileFilename(activeProfileName);
				activeSurvey.SaveResults();

				ConsoleForm.BottomNavigatorSection = null;
				// The main control is only cleared if it is still this survey; another control
				// already swapped in is kept.
				if (ConsoleForm.MainControl == surveyControl)
				{
					ConsoleForm.MainControl = null;
				}
				surveyControl.Dispose();
				surveyControl = null;
				activePackage = null;
				activeSurvey = null;
				calculationsPackage = null;
				reportPackage = null;

				// Reload the profile state because it might have changed.
				if (profileEditing)
				{
					activeProfileResults = new TALBETRA.Controls.Results(ProfileFilename(activeProfileName), TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, false);
				}
			}
		}
		#endregion

		#region Files and Filenames

		private string PartnerFilename
		{
			// The partner file lives in the application data directory, apart from the profiles.
			get { return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ApplicationDataDirectory, "partner.zrf"); }
		}

		private string ProfileName(string profileFilename)
		{
			return System.IO.Path.GetFileNameWithoutExtension(profileFilename);
		}

		/// <summary>
		/// Null maps to an empty string rather than a path; for example, P1 gives
		/// ProfilesDirectory\P1.zrf.
		/// </summary>
		private string ProfileFilename(string profileName)
		{
			if (profileName == null)
				return string.Empty;
			else
				return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ProfilesDirectory, profileName + PROFILE_FILE_EXTENSION);
		}

		private string ProfileAssessmentDirectory(string profileName)
		{
			// Each profile's assessments live in a subdirectory of the assessments directory named
			// after the profile.
			return System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.AssessmentsDirectory, profileName);
		}
		
		private string AssessmentName(string assessmentFilename)
		{
			return System.IO.Path.GetFileNameWithoutExtension(assessmentFilename);
		}

		private string AssessmentFilename(string assessmentName)
		{
			// Resolved against the active profile, so the owning profile must be the active one;
			// for example, with P1 active, Q1 gives AssessmentsDirectory\P1\Q1.zrf.
			return System.IO.Path.Combine(ProfileAssessmentDirectory(activeProfileName), assessmentName + PROFILE_FILE_EXTENSION);
		}
		#endregion

		#region Updates

		#region Internet connectivity

		/// <summary>
		/// Windows API call from wininet.dll; only its boolean result is used, and the connection
		/// flags are discarded.
		/// </summary>
		[DllImport("wininet.dll")]
		private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

		/// <summary>
		/// Check the local machine is connected to internet.
		/// </summary>
		public bool IsConnectedToInternet
		{
			get
			{
				int connectionFlags;
				return InternetGetConnectedState(out connectionFlags, 0);
			}
		}
		#endregion
		private bool[] IsIntl
		{
			get 
			{
				// The web service gets a one-element array; culture en gives false and any other
				// culture, such as fr, gives true. A new array is built on each read.
				if (CurrentCulture == "en")
				{
					return new bool[] { false };
				}
				else
				{
					return new bool[] { true };
				}
			}
		}

		private void CheckForUpdates()
		{
			// Without a connection, the check returns silently with no message.
			if (!this.IsConnectedToInternet)
			{
				return;
			}

			using (ProgressForm pf = ProgressForm.ShowProgressForm(ConsoleForm, GetInternationalString("checkingforupdates")))
			{
				try
				{
					TelvotraWebservice ws = new TelvotraWebservice();
					// All four server values are fetched before any prompt; a failure in any of
					// them lands in the catch below.
					int currentAppVersion = ws.AppVersion(IsIntl);
					string downloadURL = ws.ApplicationDownloadUrl(IsIntl);
					int currentResourcesZipVersion = ws.CurrentResourceVersion(this.ApplicationVersion, IsIntl);
					int currentPackageZipVersion = ws.CurrentPackageVersion(this.ApplicationVersion, IsIntl);

					// If the user declines a newer application version, the check continues on to
					// resources and packages.
					if (currentAppVersion>this.ApplicationVersion)
					{
						pf.Hide();
						DialogResult dr = MessageBox.Show(ConsoleForm, GetInternationalString("downloadnewversion"), GetInternationalString("downloadnewversioncaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (dr == DialogResult.Yes)
						{
							EndSurvey();

							System.Diagnostics.Process.Start(downloadURL);
							this.ConsoleForm.Close();
							return;
						}
					}

					// For example, with server resources 5 against local 5 and server packages 3
					// against local 2, the second branch runs and only the packages zip is
					// downloaded.
					if (currentResourcesZipVersion<=this.ResourcesVersion && currentPackageZipVersion<=this.packageManager.Version)
					{
						pf.Hide();
						MessageBox.Show(ConsoleForm, GetInternationalString("uptodate"), GetInternationalString("uptodatecaption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						pf.Hide();
						DialogResult dr = MessageBox.Show(ConsoleForm, GetInternationalString("downloadupdates"), GetInternationalString("downloadupdatescaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (dr == DialogResult.Yes)
						{
							EndSurvey();

							ConsoleForm.Invalidate();
							ConsoleForm.Update();

							pf.SetStatusText(GetInternationalString("downloadingupdates"));
							pf.Show();
							pf.Invalidate();
							pf.Update();

							if (currentResourcesZipVersion>this.ResourcesVersion)
							{
								byte[] newResourcesZip = ws.GetCurrentResourceZip(this.ApplicationVersion, IsIntl);
								// Each zip is written to the application directory under a fixed
								// name, replacing any earlier download.
								using (System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ApplicationDirectory, "new-resources.zip"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
								{
									fs.Write(newResourcesZip, 0, newResourcesZip.Length);
									fs.Flush();
								}
							}
							if (currentPackageZipVersion>this.packageManager.Version)
							{
								byte[] newPackagesZip = ws.GetCurrentPackageZip(this.ApplicationVersion, IsIntl);
								using (System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ApplicationDirectory, "new-packages.zip"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
								{
									fs.Write(newPackagesZip, 0, newPackagesZip.Length);
									fs.Flush();
								}
							}
							// Set only after both writes succeed, so the flag marks that new zips
							// are on disk.
							PendingUpdates = true;
							pf.Hide();
							MessageBox.Show(ConsoleForm, GetInternationalString("updatesdownloaded"), GetInternationalString("updatesdownloadedcaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							// The console closes first and a new process of the same executable is
							// started afterwards.
							ConsoleForm.Close();	// Invalidates on close.
							System.Diagnostics.Process.Start(Application.ExecutablePath);
						}
					}
				}
				catch (Exception ex)
				{
					pf.Hide();
					// Any failure hides the progress form and shows the localized message with the
					// exception text; finally then closes the form.
					MessageBox.Show(ConsoleForm, (string)GetInternationalString("checkforupdatesexception") + ex.Message, GetInternationalString("checkforupdatesexceptioncaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					pf.Close();
				}
			}
		}
		#endregion

		private void MakeFirstRun()
		{
			// Ends the survey, unloads the profile, marks the next start as a first run, clears
			// the MRU value, removes the profiles and assessments directories entirely, deletes
			// the partner file and exits. RecursiveDelete throws if either directory is missing,
			// which skips the later steps.
			this.EndSurvey();
			ActiveProfileName = null;
			base.FirstRun = true;
			MRUProfileName = string.Empty;
			RecursiveDelete(TALBETRA.Controls.GlobalContext.ProfilesDirectory);
			RecursiveDelete(TALBETRA.Controls.GlobalContext.AssessmentsDirectory);
			string partner = System.IO.Path.Combine(TALBETRA.Controls.GlobalContext.ApplicationDataDirectory, this.PartnerFilename);
			if (System.IO.File.Exists(partner))
			{
				System.IO.File.Delete(partner);
			}
			System.Windows.Forms.MessageBox.Show("The program will now exit.");
			this.ConsoleForm.Close();
		}

		/// <summary>
		/// Directory.Delete without recursion throws if anything is left, such as a file whose
		/// deletion ClearDirectory ignored.
		/// </summary>
		public static void RecursiveDelete(string directory)
		{
			ClearDirectory(directory);
			System.IO.Directory.Delete(directory);
		}

		private static void ClearDirectory(string directory)
		{
			// Subdirectories are removed depth first, then the files here; the directory itself
			// stays.
			string[] subdirectories = System.IO.Directory.GetDirectories(directory);
			foreach (string subdirectory in subdirectories)
			{
				RecursiveDelete(subdirectory);
			}

			string[] files = System.IO.Directory.GetFiles(directory);
			foreach (string file in files)
			{
				try
				{
					// Resetting attributes to Normal lets read-only files be deleted; failures of
					// either step are ignored file by file.
					System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
				}
				catch
				{
					// Ignore
				}

				try
				{
					System.IO.File.Delete(file);
				}
				catch
				{
					// Ignore
				}
			}
		}

		private void PerformCalculations()
		{
			// Does nothing without a calculations library or while a calculation is already
			// running.
			if (calculationsPackage!=null && !performingCalculations)
			{
				try
				{
					performingCalculations = true;
					// BeginUpdate and EndUpdate bracket the results changes made by the package,
					// and finally restores both them and the guard even when the package throws.
					activeSurvey.SurveyResults.BeginUpdate();
					calculationsPackage.DoCalculations(this.activeSurvey, new TALBETRA.Controls.Results(null, null, true), activeProfileResults, activeSurvey.SurveyResults);
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ConsoleForm, "Error performing calculations " + ex.Message + " " + ex.StackTrace, "Calculations error");
				}
				finally
				{
					activeSurvey.SurveyResults.EndUpdate();
					performingCalculations = false;
				}
			}
		}

		private void InitializeMenu()
		{
		}

		// Item events

		private void navigatorSectionEntryEditProfile_Clicked(object sender, EventArgs e)
		{
			// Reruns the company survey for the loaded profile.
			ActionEditProfile(activeProfileName);
		}

		private void navigatorSectionEntryManageProfiles_Clicked(object sender, EventArgs e)
		{
			// Passes the active name so that profile is refreshed and selected in the list.
			ActionManageProfiles(activeProfileName);
		}

		private void navigatorSectionEntryCreateNewProfile_Clicked(object sender, EventArgs e)
		{
			this.ActionNewProfile();
		}

		private void navigatorSectionEntryManageAssessments_Clicked(object sender, EventArgs e)
		{
			ActionManageAssessments();
		}

		private void navigatorSectionEntryCreateNewAssessment_Clicked(object sender, EventArgs e)
		{
			this.ActionNewAssessment();
		}

		// FMC events

		private void profileFileManagerControl_LoadCommand(object sender, EventArgs e)
		{
			// Loads the profile selected in the list through ActiveProfileName.
			ActionLoadProfile(this.profileFileManagerControl.SelectedProfileName);
		}

		private void profileFileManagerControl_NewCommand(object sender, EventArgs e)
		{
			this.ActionNewProfile();
		}

		private void profileFileManagerControl_EditCommand(object sender, EventArgs e)
		{
			// The profile commands act on the name currently selected in the profile manager.
			ActionEditProfile(this.profileFileManagerControl.SelectedProfileName);
		}

		private void profileFileManagerControl_RenameCommand(object sender, EventArgs e)
		{
			ActionRenameProfile(this.profileFileManagerControl.SelectedProfileName);
		}

		private void profileFileManagerControl_CopyCommand(object sender, EventArgs e)
		{
			ActionCopyProfile(this.profileFileManagerControl.SelectedProfileName);
		}

		private void profileFileManagerControl_DownloadCommand(object sender, EventArgs e)
		{
			// The download dialog receives the profile manager control.
			ActionDownloadProfile();
		}

		private void profileFileManagerControl_DeleteCommand(object sender, EventArgs e)
		{
			ActionDeleteProfile(this.profileFileManagerControl.SelectedProfileName);
		}

		// FMC Events

		private void assessmentFileManagerControl_NewCommand(object sender, EventArgs e)
		{
			// The assessment commands act on the selection in the assessments control, within the
			// active profile.
			ActionNewAssessment();
		}

		private void assessmentFileManagerControl_EditCommand(object sender, EventArgs e)
		{
			// Editing also needs the package of the selected assessment to reload its survey and
			// libraries.
			ActionEditAssessment(this.assessmentFileManagerControl.SelectedPackage, this.assessmentFileManagerControl.SelectedAssessmentName);
		}

		private void assessmentFileManagerControl_RenameCommand(object sender, EventArgs e)
		{
			ActionRenameAssessment(assessmentFileManagerControl.SelectedAssessmentName);
		}

		private void assessmentFileManagerControl_CopyCommand(object sender, EventArgs e)
		{
			this.ActionCopyAssessment(assessmentFileManagerControl.SelectedAssessmentName);
		}
		
		private void assessmentFileManagerControl_DeleteCommand(object sender, EventArgs e)
		{
			ActionDeleteAssessment(assessmentFileManagerControl.SelectedAssessmentName);
		}
		// Survey events

		private void surveyControl_Finished_Setup(object sender, EventArgs e)
		{
			// Saves the partner answers and clears FirstRun, removes the Setup section, reloads
			// the partner results and shows the Profiles section. It then routes through the
			// global application manager's PerformCommand; in this class Welcome and
			// ManageProfiles map to indices 18 and 13.
			this.EndSurvey();

			this.FirstRun = false;
			
			navigatorSectionEntryRegistration.Highlighted = false;
			ConsoleForm.TopNavigatorSection = null;

			this.partnerResults = new TALBETRA.Controls.Results(PartnerFilename, TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);

			LoadProfileNavigatorSection();

			if (!CheckForExistingProfiles())
			{
				// If previous profile wasn't set up properly, show welcome again:
				TALBETRA.Controls.GlobalContext.ApplicationManager.PerformCommand("Welcome");
			}
			else
			{
				TALBETRA.Controls.GlobalContext.ApplicationManager.PerformCommand("ManageProfiles");
			}
		}

		private void surveyControl_Finished_EditPartner(object sender, EventArgs e)
		{
			// An incomplete partner survey only triggers an informational message; the answers are
			// still saved by EndSurvey.
			if (!activeSurvey.Complete)
			{
				MessageBox.Show(this.ConsoleForm, GetInternationalString("incompletepartner"), GetInternationalString("incompletepartnercaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			EndSurvey();
			
			this.partnerResults = new TALBETRA.Controls.Results(PartnerFilename, TALBETRA.Controls.GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);

			// Afterwards the profile list shows with no profile refreshed or selected.
			ActionManageProfiles(null);
		}

		private void surveyControl_Finished_NewProfile(object sender, EventArgs e)
		{
			// Read before EndSurvey, which sets activeSurvey to null.
			string profileName = ProfileName(activeSurvey.ResultsFilename);

			if (!activeSurvey.Complete)
			{
				MessageBox.Show(ConsoleForm, GetInternationalString("incompletecompany"), GetInternationalString("incompletecompanycaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			EndSurvey();

			// The new profile becomes active only now; its assessments list is shown and the new
			// assessment dialog opens straight away.
			ActiveProfileName = profileName;
			ActionManageAssessments();
			ActionNewAssessment();
		}

		private void surveyControl_Finished_EditProfile(object sender, EventArgs e)
		{
			// Read before EndSurvey; the saved profile is then refreshed and selected in the
			// profile list.
			string profileName = ProfileName(activeSurvey.ResultsFilename);
			
			if (!activeSurvey.Complete)
			{
				MessageBox.Show(ConsoleForm, GetInternationalString("incompletecompany"), GetInternationalString("incompletecompanycaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			EndSurvey();

			ActionManageProfiles(profileName);
		}

		private void surveyControl_Finished_Assessment(object sender, EventArgs e)
		{
			// Read before EndSurvey so the finished assessment can be selected in the list.
			string assessmentName = AssessmentName(activeSurvey.ResultsFilename);
			
			EndSurvey();

			ActionManageAssessments(assessmentName);
		}

		private void SurveyResults_ResultChanged(object sender, TALBETRA.Controls.ResultChangedEventArgs e)
		{
			// Every result change reruns the calculations; changes made by the calculations
			// themselves are absorbed by the performingCalculations guard.
			this.PerformCalculations();
		}
	}
}
