/*
 * Binds a multi-check question to a SurveyItemControlInputMultiCheck, which holds one check box per
 * item and stores each tick straight on its item's own result. This control hosts that list as its
 * input control, so the title, help and layout come from the base class, and passes culture and
 * result updates on to it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionMultiCheck.
	/// </summary>
	public class SurveyItemControlQuestionMultiCheck : SurveyItemControlQuestion
	{
		private SurveyItemControlInputMultiCheck surveyItemControlInputMultiCheck;
		private SurveyItemQuestionMultiCheck surveyItemQuestionMultiCheck;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds only the designer layout; the check list and question field stay unset, since
		/// only the question constructor creates them.
		/// </summary>
		public SurveyItemControlQuestionMultiCheck()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionMultiCheck(SurveyItemQuestionMultiCheck surveyItemQuestionMultiCheck)
			: base(surveyItemQuestionMultiCheck)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
				this.surveyItemQuestionMultiCheck = surveyItemQuestionMultiCheck;

				// The list loads its check boxes and their states from the items' results itself.
				surveyItemControlInputMultiCheck = new SurveyItemControlInputMultiCheck(surveyItemQuestionMultiCheck);
				surveyItemControlInputMultiCheck.TabIndex = 0;
				Controls.Add(surveyItemControlInputMultiCheck);

				surveyItemQuestionMultiCheck.ResultChanged += new EventHandler(surveyItemQuestionMultiCheck_ResultChanged);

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
			// SurveyItemControlQuestionMultiCheck
			// 
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlQuestionMultiCheck";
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
				return surveyItemControlInputMultiCheck;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		/// <summary>
		/// The list re-reads its item titles, so a culture change reaches the check boxes.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl();
			surveyItemControlInputMultiCheck.UpdateControl();
		}

		private void surveyItemQuestionMultiCheck_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
	}
}
