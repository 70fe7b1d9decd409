/*
 * Base control for survey items, taking its settings from the /application/surveycontrol part of
 * the application definition. It is built hidden, with layout suspended during setup.
 * LayoutControl applies only the width and ignores the graphics and height arguments. LoadControl
 * and UpdateControl simply defer to ApplicationControl, so derived controls override these methods
 * to add their own settings and sizing.
 */
using TALBETRA.Utility;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace TALBETRA.Controls
{
	public class SurveyItemControl : ApplicationControl
	{
		private const int WM_SETFOCUS = 0x0007;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SurveyItemControl()
		{
			// This call is required by the Designer.
			using (new LayoutSuspender(this, false))
			{
				InitializeComponent();

				Visible = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "SurveyItemControl";
			this.Size = new System.Drawing.Size(560, 129);
		}
		#endregion

		/// <summary>
		/// A box that fails its validation while focus moves into this control stays this control's
		/// active control under Mono although it is no child of it, and the next focus message would
		/// then throw; focus goes back to that box instead.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_SETFOCUS && ActiveControl != null && !Contains(ActiveControl))
			{
				ActiveControl.Focus();
				return;
			}
			base.WndProc(ref m);
		}

		public virtual void LayoutControl(Graphics graphics, int width, int height)
		{
			Width = width;
		}

		protected override string RootPath
		{
			get
			{
				return "/application/surveycontrol";
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl();
		}
	}
}
