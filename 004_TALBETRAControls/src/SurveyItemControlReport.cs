/*
 * Shows the generated complete report in an embedded browser, with Print, Save and Upload buttons
 * stacked to its right. LoadControl reads localized button labels from the application definition
 * and sizes the buttons. UpdateReport creates the browser on its first call, disables the buttons,
 * generates the report and opens it. When the browser finishes opening, the buttons are re-enabled
 * only if the report address lies outside the resources directory. OnLayout and OnPaint place and
 * frame the browser only once it exists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlReport.
	/// </summary>
	public class SurveyItemControlReport : SurveyItemControl
	{
		/// <summary>
		/// Gap between the browser and the buttons, and between the stacked buttons.
		/// </summary>
		private const int PAD = 8;
		private const string BUTTON_UPLOAD = "buttonupload";
		private const string BUTTON_SAVEAS = "buttonsaveas";
		private const string BUTTON_PRINT = "buttonprint";

		/// <summary>
		/// Button list handed to FileManagerControl.ResizeButtons.
		/// </summary>
		private ArrayList buttons = new ArrayList();
		/// <summary>
		/// Set by UpdateReport and read when the browser finishes opening.
		/// </summary>
		private bool enableButtons;
		private SurveyItemReport surveyItemReport;
		private Button buttonPrint;
		private Button buttonSaveAs;
		private Button buttonUpload;
		private InternationalString buttonTextUpload;
		private InternationalString buttonTextSaveAs;
		private InternationalString buttonTextPrint;
		private PictureBox pictureBox1;
		private LinkLabel linkCompleteReport;
		private WebBrowserControl webBrowserControl;

		protected override string RootPath
		{
			get
			{
				return "/application/surveyitemcontrolreport";
			}
		}

		private InternationalString GetButtonText(string buttonId)
		{
			// Combines RootPath with a path such as button[@id='buttonprint']/text to look up the
			// label for that button.
			return
				GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString
				(
				XPathUtility.Combine
				(
				RootPath,
				String.Format("button[@id='{0}']/text", buttonId)
				)
				);
		}
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public SurveyItemControlReport()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlReport(SurveyItemReport surveyItemReport)
			: this()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				this.surveyItemReport = surveyItemReport;
				
				LoadControl();
			}
		}
	
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(SurveyItemControlReport));
			this.buttonPrint = new System.Windows.Forms.Button();
			this.buttonSaveAs = new System.Windows.Forms.Button();
			this.buttonUpload = new System.Windows.Forms.Button();
			this.linkCompleteReport = new System.Windows.Forms.LinkLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// buttonPrint
			// 
			this.buttonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.buttonPrint.Location = new System.Drawing.Point(472, 8);
			this.buttonPrint.Name = "buttonPrint";
			this.buttonPrint.TabIndex = 0;
			this.buttonPrint.Text = "Print...";
			this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
			// 
			// buttonSaveAs
			// 
			this.buttonSaveAs.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.buttonSaveAs.Location = new System.Drawing.Point(472, 40);
			this.buttonSaveAs.Name = "buttonSaveAs";
			this.buttonSaveAs.TabIndex = 1;
			this.buttonSaveAs.Text = "Save...";
			this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click);
			// 
			// buttonUpload
			// 
			this.buttonUpload.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.buttonUpload.Location = new System.Drawing.Point(472, 72);
			this.buttonUpload.Name = "buttonUpload";
			this.buttonUpload.TabIndex = 2;
			this.buttonUpload.Text = "Upload...";
			this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
			// 
			// linkCompleteReport
			// 
			this.linkCompleteReport.Location = new System.Drawing.Point(24, 0);
			this.linkCompleteReport.Name = "linkCompleteReport";
			this.linkCompleteReport.Size = new System.Drawing.Size(288, 16);
			this.linkCompleteReport.TabIndex = 3;
			this.linkCompleteReport.TabStop = true;
			this.linkCompleteReport.Text = GlobalContext.ApplicationManager.GetInternationalString("viewcompletereport");
			this.linkCompleteReport.LinkClicked += new LinkLabelLinkClickedEventHandler(linkCompleteReport_LinkClicked);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 4;
			this.pictureBox1.TabStop = false;
			// 
			// SurveyItemControlReport
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.linkCompleteReport);
			this.Controls.Add(this.buttonUpload);
			this.Controls.Add(this.buttonSaveAs);
			this.Controls.Add(this.buttonPrint);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "SurveyItemControlReport";
			this.Size = new System.Drawing.Size(560, 240);
			this.ResumeLayout(false);
		}
		#endregion

		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl(graphics, width, height);

			// With no report the control collapses to empty bounds.
			if (surveyItemReport == null)
			{
				Bounds = Rectangle.Empty;
				return;
			}

			Height = height;
		}
		
		public void UpdateReport()
		{
			// The browser is created on the first call and reused on later calls.
			if (webBrowserControl == null)
			{
				using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, true))
				{
					webBrowserControl = new WebBrowserControl();
					webBrowserControl.BackColor = Color.White;
					webBrowserControl.Location = new Point(8, 22);
					webBrowserControl.Name = "webBrowserControl";
					webBrowserControl.TabIndex = 1;
					webBrowserControl.Bounds = new Rectangle(6, 18, Width - 8, Height - 2);
					webBrowserControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
						| AnchorStyles.Bottom;
					webBrowserControl.OpenComplete += new EventHandler(webBrowserControl_OpenComplete);
					
					Controls.Add(webBrowserControl);
				}
			}

			// Buttons are disabled and the control is repainted at once, so the disabled state is
			// drawn before report generation runs.
			enableButtons = false;
			buttonPrint.Enabled = false;
			buttonSaveAs.Enabled = false;
			buttonUpload.Enabled = false;
			Invalidate(true);
			Update();
			string url = surveyItemReport.Survey.GenerateReport("CompleteReport", null);
			// An empty address opens a blank page. Both that case and an address inside the
			// resources directory (compared case-insensitively) leave the buttons disabled.
			if (StringUtility.IsEmpty(url))
			{
				url = "about:blank";
			}
			else if (! url.ToLower().StartsWith(GlobalContext.ResourcesDirectory.ToLower()))
			{
				enableButtons = true;
			}
			webBrowserControl.Open(url);
		}

		public Rectangle WebBrowserControlRectangle
		{
			get
			{
				if (buttonPrint == null)
				{
					return Rectangle.Empty;
				}
				// Fills the area below the icon, minus the button column. For a 560x240 control
				// with a 75-wide button, this gives (8, 22, 469, 212).
				return new Rectangle(8, pictureBox1.Bottom + 6, Width - buttonPrint.Width - 16, Height - pictureBox1.Height - 12);
			}
		}

		protected override bool DoubleBuffered
		{
			get
			{
				// Having this be false fixes the flashing problem when resizing a window which
				// contains this control.  This problem is caused by the web browser going away.
				return false;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();

			buttonTextPrint = GetButtonText(BUTTON_PRINT);
			buttonTextSaveAs = GetButtonText(BUTTON_SAVEAS);
			buttonTextUpload = GetButtonText(BUTTON_UPLOAD);

			// Runs each time LoadControl is called.
			buttons.Add(buttonPrint);
			buttons.Add(buttonSaveAs);
			buttons.Add(buttonUpload);

			UpdateControl();
		}

		protected void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		private void SetButtonText()
		{
			buttonUpload.Text = buttonTextUpload;
			buttonSaveAs.Text = buttonTextSaveAs;
			buttonPrint.Text = buttonTextPrint;
		}

		private void ResizeButtons(ArrayList buttons)
		{
			// Reading Handle creates the window handle if it does not exist yet, so a Graphics
			// object can be measured.
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				FileManagerControl.ResizeButtons(buttons, graphics);
			}
		}
		
		public override void UpdateControl()
		{
			base.UpdateControl();
			
			SetButtonText();
			ResizeButtons(buttons);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);
			if (webBrowserControl == null) return;

			Rectangle r = WebBrowserControlRectangle;
			webBrowserControl.Bounds = r;

			// Buttons stack downward from the browser's top edge, PAD to its right. With r.Top 22
			// and 23-high buttons, they land at 22, 53 and 84.
			int left = r.Right + PAD;
			int top = r.Top;
			buttonPrint.Location = new Point(left, top);
			top += buttonPrint.Height + PAD;
			buttonSaveAs.Location = new Point(left, top);
			top += buttonSaveAs.Height + PAD;
			buttonUpload.Location = new Point(left, top);
			top += buttonUpload.Height + PAD;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (webBrowserControl == null) return;


			Rectangle r = webBrowserControl.Bounds;
			using (Pen pen = new Pen(Color.FromArgb(85, 130, 210)))
			{
				// Draws a one-pixel frame just outside the browser's bounds.
				e.Graphics.DrawRectangle(pen, r.Left - 1, r.Top - 1, r.Right - r.Left + 1, r.Bottom - r.Top + 1);
			}
		}

		private void buttonPrint_Click(object sender, EventArgs e)
		{
			webBrowserControl.Print();
		}

		private void buttonSaveAs_Click(object sender, EventArgs e)
		{
			GlobalContext.ApplicationManager.PerformCommand("SaveReport");
		}

		private void buttonUpload_Click(object sender, EventArgs e)
		{
			GlobalContext.ApplicationManager.PerformCommand("UploadReport");
		}

		private void webBrowserControl_OpenComplete(object sender, EventArgs e)
		{
			// Enabled only when UpdateReport judged the report usable.
			if (enableButtons)
			{
				buttonPrint.Enabled = true;
				buttonSaveAs.Enabled = true;
				buttonUpload.Enabled = true;
			}
		}

		private void linkCompleteReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
		
		}
	}
}
