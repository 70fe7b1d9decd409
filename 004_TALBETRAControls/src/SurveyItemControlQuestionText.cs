/*
 * Binds a text question to a single text box. The constructor applies the required highlight,
 * width and read-only state from the question, then shows the current answer. ResultChanged
 * redisplays the answer, and Validating stores the box text back or clears the result when the box
 * is empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionText.
	/// </summary>
	public class SurveyItemControlQuestionText : SurveyItemControlQuestion
	{
		private TextBoxControl textBoxControl;
		private SurveyItemQuestionText surveyItemQuestionText;
		private static Color readonlyBackgroundColor = Color.FromArgb(240, 248, 234);
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Only the designer layout is built here; surveyItemQuestionText stays unset.
		/// </summary>
		public SurveyItemControlQuestionText()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionText(SurveyItemQuestionText surveyItemQuestionText)
			: base(surveyItemQuestionText)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.surveyItemQuestionText = surveyItemQuestionText;
				
				// Subscribed before LoadControl, so later model changes are reflected as well as
				// the initial value.
				surveyItemQuestionText.ResultChanged += new EventHandler(surveyItemQuestionText_ResultChanged);
				textBoxControl.HighlightWhenEmpty = surveyItemQuestionText.InputRequired;
				textBoxControl.Width = surveyItemQuestionText.InputWidth;
				// A read-only question leaves the tab order and gets the read-only tint.
				if (surveyItemQuestionText.InputReadOnly)
				{
					TabStop = false;
					textBoxControl.ReadOnly = surveyItemQuestionText.InputReadOnly;
					textBoxControl.BackgroundColor = readonlyBackgroundColor;
				}
	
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
				// The question outlives this control; the designer constructor sets none.
				if (surveyItemQuestionText != null)
				{
					surveyItemQuestionText.ResultChanged -= new EventHandler(surveyItemQuestionText_ResultChanged);
				}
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
			this.textBoxControl = new TextBoxControl();
			this.SuspendLayout();
			// 
			// textBoxControl
			// 
			this.textBoxControl.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxControl.BackgroundColor = System.Drawing.SystemColors.Window;
			this.textBoxControl.HighlightColor = System.Drawing.Color.FromArgb(((System.Byte)(254)), ((System.Byte)(252)), ((System.Byte)(212)));
			this.textBoxControl.HighlightWhenEmpty = false;
			this.textBoxControl.Location = new System.Drawing.Point(19, 12);
			this.textBoxControl.Name = "textBoxControl";
			this.textBoxControl.TabIndex = 0;
			this.textBoxControl.Text = "";
			this.textBoxControl.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxControl_Validating);
			// 
			// SurveyItemControlQuestionText
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.textBoxControl);
			this.Name = "SurveyItemControlQuestionText";
			this.Size = new System.Drawing.Size(560, 94);
			this.ResumeLayout(false);
		}
		#endregion

		public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl(graphics, width, height);
		}

		protected override Control QuestionInputControl
		{
			get
			{
				return textBoxControl;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl();
			
			ResultText result = surveyItemQuestionText.GetResult();
			// No stored answer is shown as an empty box.
			if (result == null)
			{
				textBoxControl.Text = String.Empty;
				return;
			}
			textBoxControl.Text = result.Value;
		}

		private void surveyItemQuestionText_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		private void textBoxControl_Validating(object sender, CancelEventArgs e)
		{
			// Empty text clears the result instead of storing an empty answer. Validation never
			// cancels, so any text is accepted.
			if (StringUtility.IsEmpty(textBoxControl.Text))
			{
				surveyItemQuestionText.ClearResult();
				return;
			}
			surveyItemQuestionText.SetResult(textBoxControl.Text);
		}
	}
}
