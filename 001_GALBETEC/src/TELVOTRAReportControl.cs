/*
 * Shows reports for a completed assessment in a three-tab view, with a single browser control that
 * is moved into whichever tab is showing a report. When the control becomes visible, it creates
 * that browser, wires the tab, browser and culture events, and loads the summary tab. Every tab
 * change goes through reportTabControl_SelectionChanged, which uses the page Tag to decide the
 * next step: a generated report, a region picker or a comparison form. The Print, Save and Upload
 * buttons stay disabled until the browser reports that a page has finished opening. On a culture
 * change, all captions and culture-filtered lists are rebuilt, and the current view is restored.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GALBETEC;
using TALBETRA.Controls;
using TALBETRA.UI.Controls;
using System.Data;
using System.IO;
using System.Xml;
using TALBETRA.Utility;

namespace GALBETEC
{
	public class TELVOTRAReportControl : ReportControl
	{
		private TALBETRA.UI.Controls.TabPage summaryReportTabPage;
		private TALBETRA.UI.Controls.TabPage completeReportTabPage;
		private TALBETRA.UI.Controls.TabPage compareAssessmentsTabPage;
		private System.Windows.Forms.Button buttonPrint;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonUpload;

		private TALBETRA.UI.Controls.TabControl reportTabControl;
		private TALBETRA.Controls.LoadingSurveyForm loadingSurveyForm;
		private System.Windows.Forms.Label cReportTypeLabel;
		private System.Windows.Forms.ComboBox cReportTypeComboBox;
		private System.Windows.Forms.Label cAssessementLabel;
		private System.Windows.Forms.ComboBox cAssessmentComboBox;
		private System.Windows.Forms.ComboBox cPeerGroupComboBox;
		private System.Windows.Forms.Label cPeerGroupLabel;
		private System.Windows.Forms.ComboBox cSizeComboBox;
		private System.Windows.Forms.Label cSizeLabel;
		private System.Windows.Forms.Button cReportButton;
		private WebBrowserControl webBrowserControl;
		/// <summary>
		/// Cast once when the class is first used; the Fill methods read the profile, package
		/// directory and culture from it.
		/// </summary>
		private static GALBETECApplicationManager ApplicationManager = (GALBETECApplicationManager)TALBETRA.Controls.GlobalContext.ApplicationManager;

		private System.Windows.Forms.Label cReportHeaderLabel;
		private System.Windows.Forms.Label cReportDeckLabel;
		private System.Windows.Forms.Label cCompleteReportHeaderLabel;
		private System.Windows.Forms.Label cCompleteReportDeckLabel;
		private System.Windows.Forms.Button cCompleteReportButton;
		private System.Windows.Forms.ListBox cRegionListBox;
		private System.Windows.Forms.Label cCompleteReportRegionLabel;
		private SaveFileDialog saveFileDialog;

		/// <summary>
		/// Holds Print, Save and Upload in that order; UpdateControl aligns every button to the
		/// right edge of the item at index 0.
		/// </summary>
		ArrayList buttonList;
		/// <summary>
		/// Extra pixels added to the widest measured button caption in ResizeButtons.
		/// </summary>
		private static int buttonPadding = 10;

		private System.ComponentModel.IContainer components = null;

		public TELVOTRAReportControl()
		{
		}

		public TELVOTRAReportControl(SurveyItemReport surveyItemReport) : base(surveyItemReport)
		{
			this.surveyItemReport = surveyItemReport;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Only the fixed options are set here; the filter text is culture-dependent and is
			// assigned in UpdateText.
			saveFileDialog = new SaveFileDialog();
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.AddExtension = true;
			saveFileDialog.ValidateNames = true;

			buttonList = new ArrayList();
			buttonList.Add(buttonPrint);
			buttonList.Add(buttonSave);
			buttonList.Add(buttonUpload);

			// Fills every caption and the save filter now, because the dialog and controls already
			// exist at this point.
			UpdateText();
		}

		/// <summary>
		/// Handles a culture change while the control is attached. The comparison tab has user
		/// selections that rebuilding its lists would lose, so it gets special handling.
		/// </summary>
		protected void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			// Try to fix unwanted calls to Application_CurrentCultureChanged
			if (!this.Disposing && this.Parent != null)
			{
				// The comparison tab without uploaded results shows the not-uploaded page, which
				// the selection handler below loads again.
				if ((this.reportTabControl.SelectedTab == this.compareAssessmentsTabPage)&&(surveyItemReport.Survey.SurveyResults.ResultsUploaded))
				{
					// The four combo values are read before CompareAssessments replaces their data
					// sources and would otherwise reset them.
					object peerGroup, peerSize, reportType, peerAssessment;
					bool browserVisible;

					// Save the current state of the UI
					peerGroup = this.cPeerGroupComboBox.SelectedValue;
					peerSize = this.cSizeComboBox.SelectedValue;
					reportType = this.cReportTypeComboBox.SelectedValue;
					peerAssessment = this.cAssessmentComboBox.SelectedValue;
					// A browser taken off the tab keeps Visible true, so only one on the tab counts.
					browserVisible = this.webBrowserControl.Parent == this.compareAssessmentsTabPage;

					UpdateText();
					// Rebuilds the assessment, peer and size lists and the report-type list, so
					// display texts follow the new culture.
					CompareAssessments();

					// We need to recover the state of the UI
					// (with no earlier complete assessment the list is empty: nothing to put back)
					if (peerAssessment != null)
						this.cAssessmentComboBox.SelectedValue = peerAssessment;
					// Restoring the report type after the assessment changes the index, which runs
					// cReportTypeComboBox_SelectedIndexChanged and shows the matching pickers
					// again.
					this.cReportTypeComboBox.SelectedValue = reportType;
					this.cPeerGroupComboBox.SelectedValue = peerGroup;
					this.cSizeComboBox.SelectedValue = peerSize;
					// A report that was on screen is generated again with the restored choices, so
					// its text appears in the new culture.
					if (browserVisible)
						this.cReportButton_Click(this.cReportButton, new EventArgs());
				}
				else
				{
					UpdateText();
					// Other tabs are reloaded by running the selection handler with the current
					// tab as both the old and the new page.
					reportTabControl_SelectionChanged(reportTabControl, this.reportTabControl.SelectedTab, this.reportTabControl.SelectedTab);
				}
			}
		}

		/// <summary>
		/// Loads every caption from the application's international strings by key; it is called
		/// from the constructor, on becoming visible, and on culture change.
		/// </summary>
		private void UpdateText()
		{
			saveFileDialog.Filter = GlobalContext.ApplicationManager.GetInternationalString("creportsavedialogfilter");

			this.summaryReportTabPage.Text = GlobalContext.ApplicationManager.GetInternationalString("creporttabsummary");
			this.summaryReportTabPage.Title = this.summaryReportTabPage.Text;
			this.completeReportTabPage.Text = GlobalContext.ApplicationManager.GetInternationalString("creporttabcomplete");
			this.completeReportTabPage.Title = this.completeReportTabPage.Text;
			this.compareAssessmentsTabPage.Text = GlobalContext.ApplicationManager.GetInternationalString("creporttabcomparison");
			this.compareAssessmentsTabPage.Title = this.compareAssessmentsTabPage.Text;

			this.cCompleteReportButton.Text = GlobalContext.ApplicationManager.GetInternationalString("creportshowbutton");
			this.cCompleteReportHeaderLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("ccompletereportchoseregiontitle");
			this.cCompleteReportDeckLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("ccompletereportdeck");
			this.cCompleteReportRegionLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("ccompletereportregion");
			this.cReportHeaderLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creporttitle");
			this.cReportDeckLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creportdeck");
			this.cReportTypeLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creportchoosereort");
			this.cPeerGroupLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creportchoosepeergroup");
			this.cSizeLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creportchoosepeersize");
			this.cAssessementLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("creportchooseassessment");
			this.cReportButton.Text = GlobalContext.ApplicationManager.GetInternationalString("creportshowbutton");

			this.buttonPrint.Text = GlobalContext.ApplicationManager.GetInternationalString("creportbuttonprint");
			this.buttonSave.Text = GlobalContext.ApplicationManager.GetInternationalString("creportbuttonsave");
			this.buttonUpload.Text = GlobalContext.ApplicationManager.GetInternationalString("creportbuttonupload");

			// These assignments run after the earlier ones for the same complete-report labels and
			// button, so these keys decide the final text.
			this.cCompleteReportHeaderLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("completereporttitle");
			this.cCompleteReportDeckLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("completereportdeck");
			this.cCompleteReportRegionLabel.Text = GlobalContext.ApplicationManager.GetInternationalString("completereportregion");
			this.cCompleteReportButton.Text = GlobalContext.ApplicationManager.GetInternationalString("creportshowbutton");
		}

		/// <summary>
		/// Lists earlier assessments from the active profile's folder, with the file name as the
		/// display and the full path as the value. The current results file is skipped, and so is
		/// any file that isn't complete.
		/// </summary>
		private void FillAssessmentComboBox()
		{
			// Create Table
			DataTable table = new DataTable();
			table.Columns.Add("display", Type.GetType("System.String"));
			table.Columns.Add("value", Type.GetType("System.String"));
			DataRow row;

			string[] filePaths = Directory.GetFiles(Path.Combine(GlobalContext.AssessmentsDirectory, ApplicationManager.ActiveProfileName),"*");
			foreach(string path in filePaths)
			{
				//get file name
				string fileName = Path.GetFileNameWithoutExtension(path);
				string fullPath = Path.GetFullPath(path);

				// IsComplete loads each candidate file in full, so the time taken grows with the
				// number of files in the folder.
				if ((!fileName.Equals(ApplicationManager.ActiveSurveyResultsName))&&(this.IsComplete(fullPath)))
                {
					row = table.NewRow();
					row["display"] = fileName;
					row["value"] = fullPath;
					table.Rows.Add(row);

				}
			}
			// An empty table is still bound; FillReportTypeComboBox then sees zero items and
			// leaves out the past-assessment option.
			cAssessmentComboBox.DataSource = table;
			cAssessmentComboBox.DisplayMember = "display";
			cAssessmentComboBox.ValueMember = "value";
		}

		/// <summary>
		/// Loads the file as a Results object with the default currency and returns its
		/// ResultsComplete flag; a file that is not XML is not complete.
		/// </summary>
		private bool IsComplete(string path)
		{
			try
			{
				Results r = new Results(path, GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency, true);
				return r.ResultsComplete;
			}
			catch (XmlException)
			{
				return false;
			}
		}


		/// <summary>
		/// Binds the peer groups from the package XML, limited to rows whose CultureString equals
		/// the current culture and sorted by DisplayText; Identifier is the value that is later
		/// matched against comparison.xml.
		/// </summary>
		private void FillPeerComboBox()
		{
			string peerGroupPath = Path.Combine(ApplicationManager.ActivePackageDirectory, "DiDi-PeerGroup.xml");
			DataSet data = new DataSet();
			data.ReadXml(peerGroupPath, XmlReadMode.InferSchema);
			// Only the first table inferred from the XML is used.
			DataTable peerGroupTable = data.Tables[0];
			peerGroupTable.DefaultView.RowFilter = "CultureString = '" + ApplicationManager.CurrentCulture + "'";
			peerGroupTable.DefaultView.Sort = "DisplayText asc";
			cPeerGroupComboBox.DataSource = peerGroupTable.DefaultView;
			cPeerGroupComboBox.DisplayMember = "DisplayText";
			cPeerGroupComboBox.ValueMember = "Identifier";
		}

		/// <summary>
		/// Fills the region list from the culture-specific report text file, one entry per key
		/// attribute of each Region element under root.
		/// </summary>
		private void FillRegionListControl()
		{
			string regionListPath = Path.Combine(ApplicationManager.ActivePackageDirectory, "DiDi-reporttext-" + ApplicationManager.CurrentCulture + ".xml");
			XmlDocument regionDocument = new XmlDocument();
			regionDocument.Load(regionListPath);
			XmlAccessor regionAccessor = new XmlAccessor(regionDocument.DocumentElement);
			XmlNodeList regionNodes = regionAccessor.GetXmlNodeList("/root/Region");

			// Removes the designer's placeholder entry and any regions from an earlier culture.
			this.cRegionListBox.Items.Clear();

			foreach (XmlNode node in regionNodes)
			{
				this.cRegionListBox.Items.Add(node.Attributes.GetNamedItem("key").Value.ToString());
			}
		}

		/// <summary>
		/// Same approach as FillPeerComboBox, but the size rows keep their file order because no
		/// sort is set.
		/// </summary>
		private void FillSizeComboBox()
		{
			string sizePath = Path.Combine(ApplicationManager.ActivePackageDirectory, "DiDi-PeerSize.xml");
			DataSet data = new DataSet();
			data.ReadXml(sizePath, XmlReadMode.InferSchema);
			DataTable sizeTable = data.Tables[0];
			sizeTable.DefaultView.RowFilter = "CultureString = '" + ApplicationManager.CurrentCulture + "'";
			cSizeComboBox.DataSource = sizeTable.DefaultView;
			cSizeComboBox.DisplayMember = "DisplayText";
			cSizeComboBox.ValueMember = "Identifier";
		}
		/// <summary>
		/// Builds the report-type choices with id as the value; "assessment" is offered only when
		/// FillAssessmentComboBox found at least one complete earlier assessment, so that method
		/// must run first.
		/// </summary>
		private void FillReportTypeComboBox()
		{
			DataTable table = new DataTable();
			table.Columns.Add("id", Type.GetType("System.String"));
			table.Columns.Add("value", Type.GetType("System.String"));
			DataRow row;

			if (cAssessmentComboBox.Items.Count > 0)
			{
				row = table.NewRow();
				row["id"] = "assessment";
				row["value"] = GlobalContext.ApplicationManager.GetInternationalString("creportcomparepastassessment");
				table.Rows.Add(row);
			}

			row = table.NewRow();
			row["id"] = "peergroup";
			row["value"] = GlobalContext.ApplicationManager.GetInternationalString("creportcompareindustrysize");
			table.Rows.Add(row);

			cReportTypeComboBox.DataSource = table.DefaultView;
			cReportTypeComboBox.DisplayMember = "value";
			cReportTypeComboBox.ValueMember = "id";
		}

		/// <summary>
		/// Detaches from the tab control and the application-wide culture event, and disposes the
		/// browser, which a region list or comparison form on screen has taken off its tab, before
		/// the base disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{	
			if( disposing )
			{
				this.reportTabControl.SelectionChanged -= new TALBETRA.UI.Controls.SelectTabHandler(this.reportTabControl_SelectionChanged);
				TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCultureChanged -= new System.EventHandler(this.ApplicationManager_CurrentCultureChanged);
				if (webBrowserControl != null)
				{
					webBrowserControl.Dispose();
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.reportTabControl = new TALBETRA.UI.Controls.TabControl();
            this.summaryReportTabPage = new TALBETRA.UI.Controls.TabPage();
            this.completeReportTabPage = new TALBETRA.UI.Controls.TabPage();
            this.cRegionListBox = new System.Windows.Forms.ListBox();
            this.cCompleteReportDeckLabel = new System.Windows.Forms.Label();
            this.cCompleteReportHeaderLabel = new System.Windows.Forms.Label();
            this.cCompleteReportButton = new System.Windows.Forms.Button();
            this.cCompleteReportRegionLabel = new System.Windows.Forms.Label();
            this.compareAssessmentsTabPage = new TALBETRA.UI.Controls.TabPage();
            this.cReportDeckLabel = new System.Windows.Forms.Label();
            this.cReportHeaderLabel = new System.Windows.Forms.Label();
            this.cSizeComboBox = new System.Windows.Forms.ComboBox();
            this.cSizeLabel = new System.Windows.Forms.Label();
            this.cReportButton = new System.Windows.Forms.Button();
            this.cPeerGroupComboBox = new System.Windows.Forms.ComboBox();
            this.cPeerGroupLabel = new System.Windows.Forms.Label();
            this.cAssessmentComboBox = new System.Windows.Forms.ComboBox();
            this.cAssessementLabel = new System.Windows.Forms.Label();
            this.cReportTypeComboBox = new System.Windows.Forms.ComboBox();
            this.cReportTypeLabel = new System.Windows.Forms.Label();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.reportTabControl.SuspendLayout();
            this.completeReportTabPage.SuspendLayout();
            this.compareAssessmentsTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // reportTabControl
            // 
            this.reportTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reportTabControl.BackColor = System.Drawing.Color.White;
            this.reportTabControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.reportTabControl.HotTrack = true;
            this.reportTabControl.Location = new System.Drawing.Point(0, 0);
            this.reportTabControl.Multiline = true;
            this.reportTabControl.Name = "reportTabControl";
            this.reportTabControl.OfficeDockSides = false;
            this.reportTabControl.OfficeStyle = TALBETRA.UI.Controls.OfficeStyle.Default;
            this.reportTabControl.SelectedIndex = 1;
            this.reportTabControl.Size = new System.Drawing.Size(592, 464);
            this.reportTabControl.TabIndex = 0;
            this.reportTabControl.TabPages.AddRange(new TALBETRA.UI.Controls.TabPage[] {
            this.summaryReportTabPage,
            this.completeReportTabPage,
            this.compareAssessmentsTabPage});
            this.reportTabControl.Tag = "";
            this.reportTabControl.TextTips = true;
            // 
            // summaryReportTabPage
            // 
            this.summaryReportTabPage.BackColor = System.Drawing.Color.White;
            this.summaryReportTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.summaryReportTabPage.InactiveBackColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.InactiveTextColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.Location = new System.Drawing.Point(1, 1);
            this.summaryReportTabPage.Name = "summaryReportTabPage";
            this.summaryReportTabPage.SelectBackColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.Selected = false;
            this.summaryReportTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.SelectTextColor = System.Drawing.Color.Empty;
            this.summaryReportTabPage.Size = new System.Drawing.Size(590, 439);
            this.summaryReportTabPage.TabIndex = 0;
            this.summaryReportTabPage.Tag = "SummaryReport";
            this.summaryReportTabPage.Text = "Summary Report";
            this.summaryReportTabPage.Title = "Summary Report";
            this.summaryReportTabPage.ToolTip = "Page";
            // 
            // completeReportTabPage
            // 
            this.completeReportTabPage.BackColor = System.Drawing.Color.White;
            this.completeReportTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.completeReportTabPage.Controls.Add(this.cRegionListBox);
            this.completeReportTabPage.Controls.Add(this.cCompleteReportDeckLabel);
            this.completeReportTabPage.Controls.Add(this.cCompleteReportHeaderLabel);
            this.completeReportTabPage.Controls.Add(this.cCompleteReportButton);
            this.completeReportTabPage.Controls.Add(this.cCompleteReportRegionLabel);
            this.completeReportTabPage.InactiveBackColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.InactiveTextColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.Location = new System.Drawing.Point(1, 1);
            this.completeReportTabPage.Name = "completeReportTabPage";
            this.completeReportTabPage.SelectBackColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.SelectTextColor = System.Drawing.Color.Empty;
            this.completeReportTabPage.Size = new System.Drawing.Size(590, 439);
            this.completeReportTabPage.TabIndex = 1;
            this.completeReportTabPage.Tag = "CompleteReport";
            this.completeReportTabPage.Text = "Complete Report";
            this.completeReportTabPage.Title = "Complete Report";
            this.completeReportTabPage.ToolTip = "Page";
            // 
            // cRegionListBox
            // 
            this.cRegionListBox.Items.AddRange(new object[] {
            "Default Region"});
            this.cRegionListBox.Location = new System.Drawing.Point(8, 136);
            this.cRegionListBox.Name = "cRegionListBox";
            this.cRegionListBox.Size = new System.Drawing.Size(328, 134);
            this.cRegionListBox.TabIndex = 19;
            this.cRegionListBox.SelectedIndexChanged += new System.EventHandler(this.cRegionListBox_SelectedIndexChanged);
            // 
            // cCompleteReportDeckLabel
            // 
            this.cCompleteReportDeckLabel.Location = new System.Drawing.Point(8, 40);
            this.cCompleteReportDeckLabel.Name = "cCompleteReportDeckLabel";
            this.cCompleteReportDeckLabel.Size = new System.Drawing.Size(456, 56);
            this.cCompleteReportDeckLabel.TabIndex = 17;
            this.cCompleteReportDeckLabel.Text = "Region selection.";
            // 
            // cCompleteReportHeaderLabel
            // 
            this.cCompleteReportHeaderLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cCompleteReportHeaderLabel.Location = new System.Drawing.Point(8, 16);
            this.cCompleteReportHeaderLabel.Name = "cCompleteReportHeaderLabel";
            this.cCompleteReportHeaderLabel.Size = new System.Drawing.Size(320, 16);
            this.cCompleteReportHeaderLabel.TabIndex = 16;
            this.cCompleteReportHeaderLabel.Text = "Header";
            // 
            // cCompleteReportButton
            // 
            this.cCompleteReportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cCompleteReportButton.Location = new System.Drawing.Point(360, 136);
            this.cCompleteReportButton.Name = "cCompleteReportButton";
            this.cCompleteReportButton.Size = new System.Drawing.Size(160, 23);
            this.cCompleteReportButton.TabIndex = 15;
            this.cCompleteReportButton.Text = "Show Report";
            this.cCompleteReportButton.Click += new System.EventHandler(this.cCompleteReportButton_Click);
            // 
            // cCompleteReportRegionLabel
            // 
            this.cCompleteReportRegionLabel.Location = new System.Drawing.Point(8, 112);
            this.cCompleteReportRegionLabel.Name = "cCompleteReportRegionLabel";
            this.cCompleteReportRegionLabel.Size = new System.Drawing.Size(480, 24);
            this.cCompleteReportRegionLabel.TabIndex = 13;
            this.cCompleteReportRegionLabel.Text = "Please choose your region:";
            // 
            // compareAssessmentsTabPage
            // 
            this.compareAssessmentsTabPage.AutoScroll = true;
            this.compareAssessmentsTabPage.BackColor = System.Drawing.Color.White;
            this.compareAssessmentsTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.compareAssessmentsTabPage.Controls.Add(this.cReportDeckLabel);
            this.compareAssessmentsTabPage.Controls.Add(this.cReportHeaderLabel);
            this.compareAssessmentsTabPage.Controls.Add(this.cSizeComboBox);
            this.compareAssessmentsTabPage.Controls.Add(this.cSizeLabel);
            this.compareAssessmentsTabPage.Controls.Add(this.cReportButton);
            this.compareAssessmentsTabPage.Controls.Add(this.cPeerGroupComboBox);
            this.compareAssessmentsTabPage.Controls.Add(this.cPeerGroupLabel);
            this.compareAssessmentsTabPage.Controls.Add(this.cAssessmentComboBox);
            this.compareAssessmentsTabPage.Controls.Add(this.cAssessementLabel);
            this.compareAssessmentsTabPage.Controls.Add(this.cReportTypeComboBox);
            this.compareAssessmentsTabPage.Controls.Add(this.cReportTypeLabel);
            this.compareAssessmentsTabPage.InactiveBackColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.InactiveTextColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.Location = new System.Drawing.Point(1, 1);
            this.compareAssessmentsTabPage.Name = "compareAssessmentsTabPage";
            this.compareAssessmentsTabPage.SelectBackColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.Selected = false;
            this.compareAssessmentsTabPage.SelectTextBackColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.SelectTextColor = System.Drawing.Color.Empty;
            this.compareAssessmentsTabPage.Size = new System.Drawing.Size(590, 439);
            this.compareAssessmentsTabPage.TabIndex = 2;
            this.compareAssessmentsTabPage.Tag = "ComparisonReport";
            this.compareAssessmentsTabPage.Text = "Compare Assessments";
            this.compareAssessmentsTabPage.Title = "Compare Assessments";
            this.compareAssessmentsTabPage.ToolTip = "Page";
            // 
            // cReportDeckLabel
            // 
            this.cReportDeckLabel.Location = new System.Drawing.Point(8, 40);
            this.cReportDeckLabel.Name = "cReportDeckLabel";
            this.cReportDeckLabel.Size = new System.Drawing.Size(456, 56);
            this.cReportDeckLabel.TabIndex = 12;
            this.cReportDeckLabel.Text = "Introductory text.";
            // 
            // cReportHeaderLabel
            // 
            this.cReportHeaderLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cReportHeaderLabel.Location = new System.Drawing.Point(8, 16);
            this.cReportHeaderLabel.Name = "cReportHeaderLabel";
            this.cReportHeaderLabel.Size = new System.Drawing.Size(320, 16);
            this.cReportHeaderLabel.TabIndex = 11;
            this.cReportHeaderLabel.Text = "Header";
            // 
            // cSizeComboBox
            // 
            this.cSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cSizeComboBox.Location = new System.Drawing.Point(8, 264);
            this.cSizeComboBox.Name = "cSizeComboBox";
            this.cSizeComboBox.Size = new System.Drawing.Size(330, 21);
            this.cSizeComboBox.TabIndex = 10;
            this.cSizeComboBox.Visible = false;
            // 
            // cSizeLabel
            // 
            this.cSizeLabel.Location = new System.Drawing.Point(8, 240);
            this.cSizeLabel.Name = "cSizeLabel";
            this.cSizeLabel.Size = new System.Drawing.Size(480, 24);
            this.cSizeLabel.TabIndex = 9;
            this.cSizeLabel.Text = "Size:";
            this.cSizeLabel.Visible = false;
            // 
            // cReportButton
            // 
            this.cReportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cReportButton.Location = new System.Drawing.Point(360, 136);
            this.cReportButton.Name = "cReportButton";
            this.cReportButton.Size = new System.Drawing.Size(160, 23);
            this.cReportButton.TabIndex = 8;
            this.cReportButton.Text = "Show Report";
            this.cReportButton.Click += new System.EventHandler(this.cReportButton_Click);
            // 
            // cPeerGroupComboBox
            // 
            this.cPeerGroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cPeerGroupComboBox.Location = new System.Drawing.Point(8, 208);
            this.cPeerGroupComboBox.Name = "cPeerGroupComboBox";
            this.cPeerGroupComboBox.Size = new System.Drawing.Size(330, 21);
            this.cPeerGroupComboBox.TabIndex = 7;
            this.cPeerGroupComboBox.Visible = false;
            // 
            // cPeerGroupLabel
            // 
            this.cPeerGroupLabel.Location = new System.Drawing.Point(8, 184);
            this.cPeerGroupLabel.Name = "cPeerGroupLabel";
            this.cPeerGroupLabel.Size = new System.Drawing.Size(480, 24);
            this.cPeerGroupLabel.TabIndex = 6;
            this.cPeerGroupLabel.Text = "Peer Group:";
            this.cPeerGroupLabel.Visible = false;
            // 
            // cAssessmentComboBox
            // 
            this.cAssessmentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cAssessmentComboBox.Location = new System.Drawing.Point(8, 208);
            this.cAssessmentComboBox.Name = "cAssessmentComboBox";
            this.cAssessmentComboBox.Size = new System.Drawing.Size(328, 21);
            this.cAssessmentComboBox.TabIndex = 4;
            this.cAssessmentComboBox.Visible = false;
            // 
            // cAssessementLabel
            // 
            this.cAssessementLabel.Location = new System.Drawing.Point(6, 184);
            this.cAssessementLabel.Name = "cAssessementLabel";
            this.cAssessementLabel.Size = new System.Drawing.Size(480, 24);
            this.cAssessementLabel.TabIndex = 3;
            this.cAssessementLabel.Text = "Please choose an assessment to compare with this one:";
            this.cAssessementLabel.Visible = false;
            // 
            // cReportTypeComboBox
            // 
            this.cReportTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cReportTypeComboBox.Location = new System.Drawing.Point(8, 136);
            this.cReportTypeComboBox.Name = "cReportTypeComboBox";
            this.cReportTypeComboBox.Size = new System.Drawing.Size(328, 21);
            this.cReportTypeComboBox.TabIndex = 1;
            this.cReportTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.cReportTypeComboBox_SelectedIndexChanged);
            // 
            // cReportTypeLabel
            // 
            this.cReportTypeLabel.Location = new System.Drawing.Point(8, 112);
            this.cReportTypeLabel.Name = "cReportTypeLabel";
            this.cReportTypeLabel.Size = new System.Drawing.Size(480, 24);
            this.cReportTypeLabel.TabIndex = 0;
            this.cReportTypeLabel.Text = "Please choose which type of report you would like to see:";
            // 
            // buttonPrint
            // 
            this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPrint.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonPrint.Location = new System.Drawing.Point(600, 8);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(80, 23);
            this.buttonPrint.TabIndex = 1;
            this.buttonPrint.Text = "&Print...";
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSave.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonSave.Location = new System.Drawing.Point(600, 40);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(80, 23);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "&Save...";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonUpload
            // 
            this.buttonUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpload.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonUpload.Location = new System.Drawing.Point(600, 72);
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Size = new System.Drawing.Size(80, 23);
            this.buttonUpload.TabIndex = 3;
            this.buttonUpload.Text = "&Upload...";
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            // 
            // ReportControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BorderColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.buttonUpload);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.reportTabControl);
            this.Name = "TELVOTRAReportControl";
            this.Size = new System.Drawing.Size(688, 464);
            this.VisibleChanged += new System.EventHandler(this.ReportControl_VisibleChanged);
            this.reportTabControl.ResumeLayout(false);
            this.completeReportTabPage.ResumeLayout(false);
            this.compareAssessmentsTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

    }
		#endregion
		protected override void LoadControl()
		{
			base.LoadControl();
		}

		/// <summary>
		/// Makes all buttons as wide as the widest caption, then right-aligns them to the first
		/// button's right edge. The tab control is then narrowed to end 10 pixels left of the
		/// buttons.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl();

			// Store the location of the first button
			int topButtonRight = ((Button)buttonList[0]).Right;
			ResizeButtons(buttonList, Graphics.FromImage(new Bitmap(1, 1)));
			foreach (Button button in buttonList)
			{
				button.Left = topButtonRight - button.Width;                            
			}

            this.reportTabControl.Width = (((Button)buttonList[0]).Left - 10) - reportTabControl.Left;
		}

		/// <summary>
		/// After the upload command, the current tab is reloaded so the ResultsUploaded check in
		/// the selection handler runs again; the comparison tab depends on it.
		/// </summary>
		private void buttonUpload_Click(object sender, EventArgs e)
		{
			GlobalContext.ApplicationManager.PerformCommand("UploadReport");
			TALBETRA.UI.Controls.TabPage page = reportTabControl.SelectedTab;
			this.reportTabControl_SelectionChanged(this.reportTabControl, page, page);
		}

		/// <summary>
		/// Suggests the page Tag plus .mht as the file name, for example SummaryReport.mht. The
		/// selected filter index picks the format: 1 saves a web archive, and any other index saves
		/// a PDF.
		/// </summary>
		private void buttonSave_Click(object sender, EventArgs e)
		{
			saveFileDialog.Title = "Save Report";
			saveFileDialog.FileName = (string)reportTabControl.SelectedTab.Tag + ".mht";
			saveFileDialog.FilterIndex = 1;
			DialogResult dialogResult = saveFileDialog.ShowDialog();

			string outputFile = saveFileDialog.FileName;

			// A cancelled dialog or an empty name writes nothing.
			if (dialogResult == DialogResult.OK && outputFile != "")
			{
				// The saved content is taken from the URL the browser currently shows, not from
				// the on-screen page.
				string url = this.webBrowserControl.LocationUrl;
				if (saveFileDialog.FilterIndex == 1)
				{
					this.SaveMHT(url, outputFile);

				}
				else
				{
					this.SavePDF(url, outputFile);
				}
			}
		}

		private void SavePDF(string url, string outputFile)
		{
			ReportSave.SavePDF(url, outputFile);
		}


		private void SaveMHT(string url, string outputFile)
		{
			ReportSave.SaveMHT(url, outputFile);
		}

		private void buttonPrint_Click(object sender, EventArgs e)
		{
			webBrowserControl.Print();
		}

		/// <summary>
		/// Resets the comparison tab to its selection form: the browser is removed and the four
		/// lists are rebuilt.
		/// </summary>
		private void CompareAssessments()
		{
			this.compareAssessmentsTabPage.Controls.Remove(this.webBrowserControl);
			// Hooking DataSourceChanged makes the picker visibility update as soon as
			// FillReportTypeComboBox binds a new source, before the user changes the selection.
			cReportTypeComboBox.DataSourceChanged -= new EventHandler(cReportTypeComboBox_SelectedIndexChanged);
			cReportTypeComboBox.DataSourceChanged += new EventHandler(cReportTypeComboBox_SelectedIndexChanged);
			FillAssessmentComboBox();
			FillPeerComboBox();
			FillSizeComboBox();
			// Must run after FillAssessmentComboBox, whose item count decides whether the
			// past-assessment option appears.
			FillReportTypeComboBox();
		}

		/// <summary>
		/// With exactly one region, the complete report is generated right away. With zero or
		/// several regions, the browser is removed to reveal the list, and the Show button stays
		/// disabled until a region is picked.
		/// </summary>
		private void SelectRegion()
		{
			FillRegionListControl();
			if (this.cRegionListBox.Items.Count == 1)
			{
				this.cRegionListBox.SelectedIndex = 0;
				// A null sender is passed; cCompleteReportButton_Click does not use its sender.
				this.cCompleteReportButton_Click(null, new EventArgs());
			}
			else
			{
				this.cCompleteReportButton.Enabled = false;
				this.completeReportTabPage.Controls.Remove(this.webBrowserControl);
			}
		}
		
		/// <summary>
		/// Shows a culture-specific error page from the resources folder instead of the comparison
		/// form.
		/// </summary>
		private void ShowNotUploaded()
		{
			string path = Path.Combine(GlobalContext.ResourcesDirectory, "error-nc-compareupload-" + GlobalContext.ApplicationManager.CurrentCulture + ".html");
			this.FullPageNavigate(path);
		}

		private void Navigate(string url)
		{
			// Processes pending window messages so the reparented browser is laid out and painted
			// before the page load starts.
			Application.DoEvents();
			webBrowserControl.Open(url);
		}

		/// <summary>
		/// Routes a tab change by the new page's Tag. The comparison tab needs uploaded results;
		/// otherwise it shows the not-uploaded page. The complete tab goes through region
		/// selection, and any other Tag is passed directly to GenerateReport.
		/// </summary>
		private void reportTabControl_SelectionChanged(TALBETRA.UI.Controls.TabControl sender, TALBETRA.UI.Controls.TabPage oldPage, TALBETRA.UI.Controls.TabPage newPage)
		{
			using (new LayoutSuspender(this, true))
			{
				// Disabled for every path; only webBrowserControl_OpenComplete enables them again
				// once a page has opened.
				buttonPrint.Enabled = false;
				buttonSave.Enabled = false;
				buttonUpload.Enabled = false;

				string reportType = newPage.Tag as string;
				if ((reportType == "ComparisonReport")&&(!surveyItemReport.Survey.SurveyResults.ResultsUploaded))
				{
					ShowNotUploaded();
					return;
				}
				if (reportType == "ComparisonReport")
				{
					// While the comparison tab is active, a click on the tab control removes the
					// report so the selection form shows again.
					this.reportTabControl.Click -= new EventHandler(reportTabControl_Click);
					this.reportTabControl.Click += new EventHandler(reportTabControl_Click);
					CompareAssessments();
					return;
				}
				this.reportTabControl.Click -= new EventHandler(reportTabControl_Click);
				if (reportType == "CompleteReport")
				{
					SelectRegion();
					return;
				}	
				string url = surveyItemReport.Survey.GenerateReport(reportType, null);
				FullPageNavigate(url);
			}
		}

		/// <summary>
		/// A control has only one parent, so adding the shared browser to the selected tab moves it
		/// out of whichever tab held it. It is sized to the tab's client area and brought above the
		/// tab's own controls.
		/// </summary>
		private void FullPageNavigate(string url)
		{
			reportTabControl.SelectedTab.Controls.Add(webBrowserControl);
			webBrowserControl.Location = new Point(0, 0);
			webBrowserControl.Size = reportTabControl.SelectedTab.ClientRectangle.Size;
			webBrowserControl.BringToFront();
			Navigate(url);
		}

		/// <summary>
		/// Enables Print, Save and Upload only when the survey is complete. It also closes the
		/// loading form that cCompleteReportButton_Click opened.
		/// </summary>
		private void webBrowserControl_OpenComplete(object sender, EventArgs e)
		{
			if (surveyItemReport.Survey.Complete)
			{
				buttonPrint.Enabled = true;
				buttonSave.Enabled = true;
				buttonUpload.Enabled = true;
			}
			if (loadingSurveyForm != null) loadingSurveyForm.Close();
		}

		/// <summary>
		/// Showing the control creates a fresh browser, subscribes the handlers and loads the
		/// summary report through the selection handler; a show that follows no hide keeps the
		/// browser and handlers it has. Hiding it unsubscribes those handlers and
		/// disposes the browser, which takes it off the tab page it stands on, before the reference is
		/// dropped.
		/// </summary>
		private void ReportControl_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				if (webBrowserControl != null)
				{
					return;
				}
				UpdateText();
				webBrowserControl = new WebBrowserControl();
				this.webBrowserControl.BackColor = System.Drawing.Color.White;
				this.webBrowserControl.Name = "webBrowserControl";
				this.webBrowserControl.TabIndex = 1;
				this.webBrowserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
				webBrowserControl.OpenComplete += new EventHandler(webBrowserControl_OpenComplete);
				reportTabControl.SelectionChanged += new TALBETRA.UI.Controls.SelectTabHandler(reportTabControl_SelectionChanged);
				// The summary tab is always the starting point when the control is shown,
				// whichever tab was open before.
				this.reportTabControl.SelectedTab = this.summaryReportTabPage;
				reportTabControl_SelectionChanged(this.reportTabControl, this.reportTabControl.SelectedTab, this.reportTabControl.SelectedTab);
				TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(this.ApplicationManager_CurrentCultureChanged);
			}
			else
			{
				reportTabControl.SelectionChanged -= new TALBETRA.UI.Controls.SelectTabHandler(reportTabControl_SelectionChanged);
				webBrowserControl.OpenComplete -= new EventHandler(webBrowserControl_OpenComplete);
				webBrowserControl.Dispose();
				webBrowserControl = null;
				TALBETRA.Controls.GlobalContext.ApplicationManager.CurrentCultureChanged -= new System.EventHandler(this.ApplicationManager_CurrentCultureChanged);
			}
		}
			
		/// <summary>
		/// Also wired to DataSourceChanged. For id "assessment" it shows only the assessment
		/// picker; for any other id it shows the peer group and size pickers.
		/// </summary>
		private void cReportTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{

			ComboBox box = sender as ComboBox;
			DataRowView row = (DataRowView)(box.SelectedItem ?? ((DataView)box.DataSource)[0]);
			bool showAssessment = ((string)row["id"] == "assessment");

			cSizeComboBox.Visible = !showAssessment;
			cSizeLabel.Visible = !showAssessment;
			cPeerGroupComboBox.Visible = !showAssessment;
			cPeerGroupLabel.Visible = !showAssessment;

			cAssessmentComboBox.Visible = showAssessment;
			cAssessementLabel.Visible = showAssessment;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			
		}
			
		#region Public Static Methods
		
		/// <summary>
		/// Sets the width of the buttons the same as the widest
		/// button.
		/// </summary>
		public static void ResizeButtons(ArrayList buttons, Graphics g)
		{
			int maxWidth = 0;

			for (int i = 0; i < buttons.Count; i++)
			{

                    SizeF textSize = g.MeasureString(((Button)buttons[i]).Text, ((Button)buttons[i]).Font);
                    if (textSize.Width > maxWidth)
                    {
                        maxWidth = (int)textSize.Width;
                    }

			}

			maxWidth += buttonPadding;

			for (int i = 0; i < buttons.Count; i++)
			{
				((Button)buttons[i]).Width = maxWidth;
			}
		}
		#endregion

		/// <summary>
		/// Generates the comparison report. For a past assessment, the selected file path is passed
		/// to GenerateReport. For a peer comparison, the benchmark row for the chosen peer group
		/// and size is looked up and copied into a temporary Results object.
		/// </summary>
		private void cReportButton_Click(object sender, EventArgs e)
		{
			string assessmentPath;
			if (cReportTypeComboBox.SelectedValue.ToString() == "assessment")
			{
                assessmentPath = cAssessmentComboBox.SelectedValue.ToString();
                string path = surveyItemReport.Survey.GenerateReport("ComparisonReport", assessmentPath);
                FullPageNavigate(path);
			}
			else
			{               
                string selectedPeerGroup = (string)cPeerGroupComboBox.SelectedValue;
                string peerSize = (string)cSizeComboBox.SelectedValue;

                DataSet data = new DataSet();
                // The benchmark data comes from comparison.xml in the application data directory,
                // from its ComparisonData table.
                data.ReadXml(Path.Combine(GlobalContext.ApplicationDataDirectory, "comparison.xml"), XmlReadMode.InferSchema);
                DataTable comparisonTable = data.Tables["ComparisonData"];
                string filter = string.Format("SizeGroup = '{0}' AND PeerGroup = '{1}'", peerSize, selectedPeerGroup);
                DataRow comparisonRow;
                try
                {
                    // When no row matches, indexing the empty result throws, and the catch shows
                    // the no-peer-group page; if several rows match, the first is used.
                    comparisonRow = comparisonTable.Select(filter)[0];
                }
                catch
                {
                    string errorPath = Path.Combine(GlobalContext.ResourcesDirectory, "error-nc-nopeergroup-" + GlobalContext.ApplicationManager.CurrentCulture + ".html");
                    this.FullPageNavigate (errorPath);
                    return;
                }

                // Empty path and currency arguments give a results object that is not loaded from
                // a file; it only carries the benchmark values below.
                Results results = new Results("", "", false);
                // Each benchmark column is stored under a fixed key that GenerateReport reads; the
                // key names and column names must stay paired as written.
                results.SetDouble("BRP.SRW.3", Convert.ToDouble(comparisonRow["BRPInformation"]));
                results.SetDouble("BRP.SRW.4", Convert.ToDouble(comparisonRow["BRPOperations"]));
                results.SetDouble("BRP.SRW.5", Convert.ToDouble(comparisonRow["BRPEnvironment"]));
                results.SetDouble("BRP.SRW.6", Convert.ToDouble(comparisonRow["BRPPeople"]));
                results.SetDouble("BRP.SRW.7", Convert.ToDouble(comparisonRow["BRPModifier"]));
                results.SetDouble("ARW.8", Convert.ToDouble(comparisonRow["DidiInformation"]));
                results.SetDouble("ARW.9", Convert.ToDouble(comparisonRow["DidiOperations"]));
                results.SetDouble("ARW.10", Convert.ToDouble(comparisonRow["DidiEnvironment"]));
                results.SetDouble("ARW.11", Convert.ToDouble(comparisonRow["DidiPeople"]));

                results.SetText("PeerGroup", selectedPeerGroup);
				results.SetText("PeerSize", peerSize);
                
				string path = surveyItemReport.Survey.GenerateReport("PeerComparisonReport", results);
				FullPageNavigate(path);
			}
		}

        /// <summary>
        /// Clicking the tab control on the comparison tab takes away the shown report and returns
        /// to the selection form.
        /// </summary>
        private void reportTabControl_Click(object sender, EventArgs e)
		{
			if (this.reportTabControl.SelectedTab == this.compareAssessmentsTabPage)
			{
				this.compareAssessmentsTabPage.Controls.Remove(this.webBrowserControl);
			}
		}

		/// <summary>
		/// Only adopts the given size; the button and tab layout is done by UpdateControl.
		/// </summary>
		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			this.Width = width;
			this.Height = height;

		}


		/// <summary>
		/// Opens the loading form on the console form first; it stays open until
		/// webBrowserControl_OpenComplete closes it. The selected region is passed to the complete
		/// report as the Region text.
		/// </summary>
		private void cCompleteReportButton_Click(object sender, System.EventArgs e)
		{
			loadingSurveyForm = LoadingSurveyForm.ShowLoadingSurveyForm(GlobalContext.ApplicationManager.ConsoleForm, GlobalContext.ApplicationManager.GetInternationalString("generatingreport"));
			Results results = new Results("", "", false);
			results.SetText("Region", this.cRegionListBox.SelectedItem.ToString());
			string path = surveyItemReport.Survey.GenerateReport("CompleteReport", results);
			FullPageNavigate(path);
		}

		/// <summary>
		/// Any selection change enables the Show button that SelectRegion disabled.
		/// </summary>
		private void cRegionListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cCompleteReportButton.Enabled = true;
		}
    }
}
