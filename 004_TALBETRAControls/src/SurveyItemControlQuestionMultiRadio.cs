/*
 * Binds a multi-radio question to a SurveyItemControlInputMultiRadio, which holds one radio button
 * per item, shows the stored choice or stores the default item, and writes the chosen item's
 * identifier to the question. This control hosts that list as its input control, so the title,
 * help and layout come from the base class, and passes culture and result updates on to it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionMultiRadio.
	/// </summary>
	public class SurveyItemControlQuestionMultiRadio : SurveyItemControlQuestion
	{
		private SurveyItemControlInputMultiRadio surveyItemControlInputMultiRadio;
		private SurveyItemQuestionMultiRadio surveyItemQuestionMultiRadio;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds only the designer layout; the radio list and question field stay unset, since
		/// only the question constructor creates them.
		/// </summary>
		public SurveyItemControlQuestionMultiRadio()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionMultiRadio(SurveyItemQuestionMultiRadio surveyItemQuestionMultiRadio)
			: base(surveyItemQuestionMultiRadio)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
				this.surveyItemQuestionMultiRadio = surveyItemQuestionMultiRadio;

				// The list loads its buttons and selects the stored or default item itself.
				surveyItemControlInputMultiRadio = new SurveyItemControlInputMultiRadio(surveyItemQuestionMultiRadio);
				surveyItemControlInputMultiRadio.TabIndex = 0;
				// Not a tab stop itself, so focus given to the question reaches only a ticked button;
				// an unticked one would tick itself on focus.
				surveyItemControlInputMultiRadio.TabStop = false;
				Controls.Add(surveyItemControlInputMultiRadio);

				surveyItemQuestionMultiRadio.ResultChanged += new EventHandler(surveyItemQuestionMultiRadio_ResultChanged);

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
			// SurveyItemControlQuestionMultiRadio
			// 
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlQuestionMultiRadio";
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
				return surveyItemControlInputMultiRadio;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
		}

		/// <summary>
		/// The list re-reads its item titles, so a culture change reaches the buttons.
		/// </summary>
		public override void UpdateControl()
		{
			base.UpdateControl();
			surveyItemControlInputMultiRadio.UpdateControl();
		}

		private void surveyItemQuestionMultiRadio_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}
	}
}
