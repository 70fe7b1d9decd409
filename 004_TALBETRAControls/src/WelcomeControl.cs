/*
 * A welcome screen: its title font and colour are read once from the application definition under
 * RootPath, and its button caption, body text and title text are read again on every culture
 * change. Clicking the button clears the first-run flag and then issues the "EndWelcome" command.
 * Each paint resizes the body label to fit its wrapped text, so the scrolling panel around it can
 * scroll long texts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class WelcomeControl : ApplicationControl
	{
		/// <summary>
		/// Base XPath that every lookup here is combined with; for example, "title/font" becomes a
		/// path under "/application/welcomecontrol" through XPathUtility.Combine.
		/// </summary>
		protected override string RootPath
		{
			get 
			{
				return "/application/welcomecontrol";
			}
		}
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.Button welcomeButton;
		private InternationalFont titleFont;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Panel textPanel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Color titleTextColor;

		public WelcomeControl()
		{
			InitializeComponent();

			// The subscription makes later culture switches refresh the texts through
			// UpdateControl.
			GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
            
            // titleLabel.Font and ForeColor are assigned only here and not in UpdateControl.
            titleFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "title/font"));
            titleTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "title/textcolor"));
            titleLabel.Font = titleFont.Font;
            titleLabel.ForeColor = titleTextColor;

            // Fills in the texts for the current culture now, because the event fires only on
            // later changes.
            UpdateControl();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
				if(components != null)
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
			this.textLabel = new System.Windows.Forms.Label();
			this.welcomeButton = new System.Windows.Forms.Button();
			this.titleLabel = new System.Windows.Forms.Label();
			this.textPanel = new System.Windows.Forms.Panel();
			this.textPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// textLabel
			// 
			this.textLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Top
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.textLabel.Location = new System.Drawing.Point(0, 0);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(536, 296);
			this.textLabel.TabIndex = 0;
			this.textLabel.Text = "This is the supercool welcome text";
			// 
			// welcomeButton
			// 
			this.welcomeButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.welcomeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.welcomeButton.Location = new System.Drawing.Point(472, 368);
			this.welcomeButton.Name = "welcomeButton";
			this.welcomeButton.Size = new System.Drawing.Size(96, 23);
			this.welcomeButton.TabIndex = 1;
			this.welcomeButton.Text = "Start";
			this.welcomeButton.Click += new System.EventHandler(this.welcomeButton_Click);
			// 
			// titleLabel
			// 
			this.titleLabel.Location = new System.Drawing.Point(16, 8);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(552, 40);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = "titleLabel";
			// 
			// textPanel
			// 
			this.textPanel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.textPanel.AutoScroll = true;
			this.textPanel.Controls.Add(this.textLabel);
			this.textPanel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textPanel.Location = new System.Drawing.Point(24, 56);
			this.textPanel.Name = "textPanel";
			this.textPanel.Size = new System.Drawing.Size(536, 296);
			this.textPanel.TabIndex = 3;
			// 
			// WelcomeControl
			// 
			this.Controls.Add(this.textPanel);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.welcomeButton);
			this.Name = "WelcomeControl";
			this.Size = new System.Drawing.Size(584, 400);
			this.textPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void welcomeButton_Click(object sender, System.EventArgs e)
		{
			// The flag is cleared before the command runs, so anything the command triggers
			// already sees FirstRun as false.
			GlobalContext.ApplicationManager.FirstRun = false;
			GlobalContext.ApplicationManager.PerformCommand("EndWelcome");
		}

		private void ApplicationManager_CurrentCultureChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl();
			
			// The texts convert through the operator that InternationalString defines to
			// string.
			this.welcomeButton.Text = GetButtonText("welcomebutton");
			this.textLabel.Text = GetText("welcometext");
			this.titleLabel.Text = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "title/text"));
		}

		protected InternationalString GetButtonText(string buttonId)
		{
            return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, String.Format("button[@id='{0}']/text", buttonId)));
		}

		/// <summary>
		/// String.Format("{0}", id) yields id itself, so "welcometext" resolves to the element of
		/// that name directly under RootPath.
		/// </summary>
		protected InternationalString GetText(string id)
		{
            return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, String.Format("{0}", id)));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			// Measures the text wrapped to textLabel's current width; textLabel's new height can then
			// exceed the panel's 296 pixels, and the AutoScroll panel then shows a scrollbar.
			SizeF stringSize = e.Graphics.MeasureString(textLabel.Text, textLabel.Font, textLabel.Width, StringFormat.GenericDefault);

			textLabel.Height = (int) stringSize.Height;
		}
	}
}
