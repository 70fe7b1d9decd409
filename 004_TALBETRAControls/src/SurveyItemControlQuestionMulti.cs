/*
 * Base of the multi-check and multi-radio question controls. It hosts the list control that holds
 * one check box or radio button per item as its input control, so the title, help and layout come
 * from SurveyItemControlQuestion, and passes culture and result updates on to the list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionMulti.
	/// </summary>
	public class SurveyItemControlQuestionMulti : SurveyItemControlQuestion
	{
		private SurveyItemControl surveyItemControlInput;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds only the designer layout; the list stays unset, since only the question
		/// constructor creates it.
		/// </summary>
		public SurveyItemControlQuestionMulti()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		/// <summary>
		/// The list loads its items and their states from the items' results itself.
		/// </summary>
		public SurveyItemControlQuestionMulti(SurveyItemQuestion surveyItemQuestion, SurveyItemControl surveyItemControlInput)
			: base(surveyItemQuestion)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.surveyItemControlInput = surveyItemControlInput;
				surveyItemControlInput.TabIndex = 0;
				Controls.Add(surveyItemControlInput);

				surveyItemQuestion.ResultChanged += new EventHandler(surveyItemQuestion_ResultChanged);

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
			this.SuspendLayout();
			// 
			// SurveyItemControlQuestionMulti
			// 
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlQuestionMulti";
			this.Size = new System.Drawing.Size(560, 94);
			this.ResumeLayout(false);
		}
		#endregion

		protected override Control QuestionInputControl
		{
			get
			{
				return surveyItemControlInput;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		/// <summary>
		/// The list re-reads its item titles, so a culture change reaches its boxes.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl();
			surveyItemControlInput.UpdateControl();
		}

		private void surveyItemQuestion_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
	}
}
