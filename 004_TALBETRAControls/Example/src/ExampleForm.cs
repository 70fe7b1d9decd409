/*
 * The example's window. It first makes the data the two controls show: a Surveys folder in the
 * data folder holding one results file per example survey name, written by loading the example
 * survey for each of them, and the first of those surveys, whose report generator writes a small
 * HTML page. The survey file manager lists the folder, and the report control shows the survey's
 * report item; the report is generated when the window loads. The status line at the bottom tells
 * which file manager button was clicked and which command reached the application manager.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using TALBETRA.Utility;

namespace TALBETRA.Controls.Example
{
	/// <summary>
	/// Window hosting the survey file manager and the report control.
	/// </summary>
	public class ExampleForm : System.Windows.Forms.Form
	{
		private const string SURVEY_FILE = "example-survey.xml";
		private const string SURVEYS_DIRECTORY = "Surveys";
		private const string RESULTS_FILE_EXTENSION = ".zrf";
		private const string REPORT_FILE = "report.html";
		private const int FILE_MANAGER_HEIGHT = 230;

		private static readonly string[] SURVEY_NAMES = { "Spring survey", "Summer survey", "Autumn survey" };

		private ExampleApplicationManager applicationManager;
		private ExampleFileManagerControl fileManagerControl;
		private SurveyItemControlReport reportControl;
		private Label labelStatus;

		public ExampleForm()
		{
			using (new LayoutSuspender(this, true))
			{
				applicationManager = (ExampleApplicationManager)GlobalContext.ApplicationManager;
				applicationManager.CommandPerformed += new PerformCommandEventHandler(applicationManager_CommandPerformed);

				string directory = Path.Combine(GlobalContext.ApplicationDataDirectory, SURVEYS_DIRECTORY);
				Directory.CreateDirectory(directory);

				// Loading a survey whose results file does not exist yet writes that file.
				Survey survey = null;
				foreach (string name in SURVEY_NAMES)
				{
					Survey loaded = Survey.Load(applicationManager.CurrencyManager.DefaultCurrency,
						Path.Combine(GlobalContext.ResourcesDirectory, SURVEY_FILE), null,
						Path.Combine(directory, name + RESULTS_FILE_EXTENSION), null,
						new ReportGeneratorDelegate(GenerateReport), null);
					if (survey == null)
					{
						survey = loaded;
					}
				}

				Text = "TALBETRAControls example";
				ClientSize = new Size(640, 560);
				BackColor = Color.White;

				fileManagerControl = new ExampleFileManagerControl(directory);
				fileManagerControl.Bounds = new Rectangle(0, 0, ClientSize.Width, FILE_MANAGER_HEIGHT);
				fileManagerControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				// The control's buttons are its own; the caller sees them through their Click events.
				foreach (Control control in fileManagerControl.Controls)
				{
					if (control is Button)
					{
						control.Click += new EventHandler(fileManagerButton_Click);
					}
				}
				Controls.Add(fileManagerControl);

				// The survey's only item is its report item.
				reportControl = new SurveyItemControlReport((SurveyItemReport)survey.MainSurveyItemSection.GetSurveyItem(0));
				reportControl.Visible = true;
				// The control puts its buttons at its right edge; the form leaves a pad beside them.
				reportControl.Bounds = new Rectangle(0, FILE_MANAGER_HEIGHT, ClientSize.Width - 8, ClientSize.Height - FILE_MANAGER_HEIGHT - 24);
				reportControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
				Controls.Add(reportControl);

				labelStatus = new Label();
				labelStatus.Name = "labelStatus";
				labelStatus.Bounds = new Rectangle(8, ClientSize.Height - 22, ClientSize.Width - 16, 20);
				labelStatus.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
				Controls.Add(labelStatus);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				applicationManager.CommandPerformed -= new PerformCommandEventHandler(applicationManager_CommandPerformed);
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			reportControl.UpdateReport();
		}

		/// <summary>
		/// The survey's report generator: writes a small HTML page about the survey into the data
		/// folder and returns its path. The report control keeps its buttons disabled for a page
		/// inside the Resources folder, so the page is written outside it.
		/// </summary>
		private static string GenerateReport(object source, ReportGenerateEventArgs e)
		{
			Survey survey = (Survey)source;
			string filename = Path.Combine(GlobalContext.ApplicationDataDirectory, REPORT_FILE);
			using (StreamWriter writer = new StreamWriter(filename))
			{
				writer.WriteLine("<html><head><title>Example report</title></head><body>");
				writer.WriteLine("<h1>Example report</h1>");
				writer.WriteLine("<p>Report: {0}</p>", WebUtility.HtmlEncode(e.reportType));
				writer.WriteLine("<p>Survey: {0}</p>", WebUtility.HtmlEncode(survey.SurveyResults.ResultsIdentifier));
				writer.WriteLine("<p>Results file: {0}</p>", WebUtility.HtmlEncode(Path.GetFileName(survey.ResultsFilename)));
				writer.WriteLine("<p>Complete: {0}</p>", survey.Complete ? "yes" : "no");
				writer.WriteLine("<p>Written: {0:yyyy-MM-dd HH:mm}</p>", DateTime.Now);
				writer.WriteLine("</body></html>");
			}
			return filename;
		}

		#region Event handlers
		private void fileManagerButton_Click(object sender, EventArgs e)
		{
			labelStatus.Text = "Button clicked: " + ((Button)sender).Text;
		}

		private void applicationManager_CommandPerformed(object sender, PerformCommandEventArgs e)
		{
			labelStatus.Text = "Command performed: " + e.CommandIdentifier;
		}
		#endregion
	}
}
