/*
 * Shows a compound question: a title, with its help, that heads the subquestions following it in
 * the section. It has no input control of its own and leaves the tab order, so focus goes to the
 * subquestions; the survey control pages the subquestions together with it and hides them with
 * it. ResultChanged re-runs UpdateControl so the enabled state follows the results.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionCompound.
	/// </summary>
	public class SurveyItemControlQuestionCompound : SurveyItemControlQuestion
	{
		private SurveyItemQuestionCompound surveyItemQuestionCompound;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the designer layout is built here; surveyItemQuestionCompound stays unset.
		/// </summary>
		public SurveyItemControlQuestionCompound()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionCompound(SurveyItemQuestionCompound surveyItemQuestionCompound)
			: base(surveyItemQuestionCompound)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
				this.surveyItemQuestionCompound = surveyItemQuestionCompound;

				// Nothing here takes input.
				TabStop = false;
				surveyItemQuestionCompound.ResultChanged += new EventHandler(surveyItemQuestionCompound_ResultChanged);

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
				if (surveyItemQuestionCompound != null)
					surveyItemQuestionCompound.ResultChanged -= new EventHandler(surveyItemQuestionCompound_ResultChanged);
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
			this.SuspendLayout();
			// 
			// SurveyItemControlQuestionCompound
			// 
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlQuestionCompound";
			this.Size = new System.Drawing.Size(560, 40);
			this.ResumeLayout(false);
		}
		#endregion

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		private void surveyItemQuestionCompound_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
	}
}
