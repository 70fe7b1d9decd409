/*
 * Small status window with no control box, shown over a parent form while an assessment loads. The
 * factory methods create it, centre it on the parent, show it without taking focus and paint it at
 * once. The caller gets the form back, changes its message through SetStatusText and closes it
 * when loading ends.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for LoadingSurveyForm.
	/// </summary>
	public class LoadingSurveyForm : System.Windows.Forms.Form
	{
		[System.Runtime.InteropServices.DllImport("user32.dll", SetLastError=true)]
			private static extern bool ShowWindow(IntPtr hWnd, int flags);

		/// <summary>
		/// Win32 show commands for ShowWindow; SW_SHOWNA shows the window in its current state
		/// without activating it.
		/// </summary>
		const int SW_HIDE            = 0;
		const int SW_SHOWNORMAL      = 1;
		const int SW_NORMAL          = 1;
		const int SW_SHOWMINIMIZED   = 2;
		const int SW_SHOWMAXIMIZED   = 3;
		const int SW_MAXIMIZE        = 3;
		const int SW_SHOWNOACTIVATE  =4;
		const int SW_SHOW            =5;
		const int SW_MINIMIZE        =6;
		const int SW_SHOWMINNOACTIVE =7;
		const int SW_SHOWNA          =8;
		const int SW_RESTORE         =9;
		const int SW_SHOWDEFAULT     =10;
		const int SW_FORCEMINIMIZE   =11;
		const int SW_MAX             =11;

		System.Windows.Forms.PictureBox pictureBox;
		System.Windows.Forms.Label label;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The window's and the parent's width and height go to CenterMinZero to get the offset
		/// from the parent's top-left corner. Update paints at once instead of waiting for the
		/// message loop.
		/// </summary>
		static public LoadingSurveyForm ShowLoadingSurveyForm(Form parentForm)
		{
			LoadingSurveyForm loadingSurveyForm = new LoadingSurveyForm();
			loadingSurveyForm.Size = new System.Drawing.Size(300, 80);
			loadingSurveyForm.Location = new System.Drawing.Point(parentForm.Bounds.Left + LayoutUtility.CenterMinZero(loadingSurveyForm.Width, parentForm.Width), parentForm.Bounds.Top + LayoutUtility.CenterMinZero(loadingSurveyForm.Height, parentForm.Height));
			// Reading Handle creates the window handle that ShowWindow needs.
			ShowWindow(loadingSurveyForm.Handle, SW_SHOWNA);
			loadingSurveyForm.Update();

			return loadingSurveyForm;
		}

		/// <summary>
		/// Same as above, but the status text is set before the window is shown.
		/// </summary>
		static public LoadingSurveyForm ShowLoadingSurveyForm(Form parentForm, string text)
		{
			LoadingSurveyForm loadingSurveyForm = new LoadingSurveyForm();
			loadingSurveyForm.SetStatusText(text);
			loadingSurveyForm.Size = new System.Drawing.Size(300, 80);
			loadingSurveyForm.Location = new System.Drawing.Point(parentForm.Bounds.Left + LayoutUtility.CenterMinZero(loadingSurveyForm.Width, parentForm.Width), parentForm.Bounds.Top + LayoutUtility.CenterMinZero(loadingSurveyForm.Height, parentForm.Height));
			ShowWindow(loadingSurveyForm.Handle, SW_SHOWNA);
			Application.DoEvents();

			return loadingSurveyForm;
		}

		/// <summary>
		/// Private, so instances come only from the factory methods.
		/// </summary>
		private LoadingSurveyForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoadingSurveyForm));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(10, 11);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(50, 50);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// label
			// 
			this.label.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label.Location = new System.Drawing.Point(73, 10);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(208, 52);
			this.label.TabIndex = 1;
			this.label.Text = "Loading Assessment...";
			this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LoadingSurveyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(292, 72);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label,
																		  this.pictureBox});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoadingSurveyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}
		#endregion

		public void SetStatusText(string statusText)
		{
			label.Text = statusText;
			// Repaints right away instead of waiting for the next paint message; a window just
			// shown paints only once its expose message is read.
			Application.DoEvents();
		}
	}
}
