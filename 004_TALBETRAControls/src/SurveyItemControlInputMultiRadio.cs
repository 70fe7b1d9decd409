/*
 * Shows a single-choice question as one radio button per item, all in this one control, so Windows
 * Forms lets only one of them be checked. LoadItems builds the buttons with their MultiRadioItem
 * in Tag. LoadControl then selects the button matching the stored ResultText or, when there is no
 * result yet, the question's default item. A change of selection writes the item's identifier to
 * the question, and LayoutControl stacks the buttons and fits the control's height to them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyItemControlInputMultiRadio : SurveyItemControl
	{
		private System.ComponentModel.Container components = null;
		private SurveyItemQuestionMultiRadio surveyItemQuestionMultiRadio;


		#region Constructors
        public SurveyItemControlInputMultiRadio()
		{
			using (new LayoutSuspender(this))
			{
				InitializeComponent();
				Visible = true;
			}
		}

		public SurveyItemControlInputMultiRadio(SurveyItemQuestionMultiRadio surveyItemQuestionMultiRadio) : this()
		{
			using (new LayoutSuspender(this))
			{
				this.surveyItemQuestionMultiRadio = surveyItemQuestionMultiRadio;
				LoadItems();
				LoadControl();
			}
		}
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BackColor = SystemColors.Control;
			this.Name = "SurveyItemControlInputMultiRadio";
		}
		#endregion

        public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl (graphics, width, height);
			
			int y = 0;
            RichTextPainter richTextPainter = new RichTextPainter();

            // Stacks the buttons top to bottom at full width. Each label is measured 25 pixels
            // narrower than the control, and a button's height is that label height plus 12; for
            // example, a 20-pixel label gives a 32-pixel button.
            for (int index = 0; index < Controls.Count; index++)
            {
                Control control = Controls[index];
                control.Width = width;
                control.Location = new Point(0, y);
 
                if (control is RadioButton)
                {
                    RadioButton radioButton = control as RadioButton;
                    richTextPainter.Text = radioButton.Text;
                    int labelHeight = richTextPainter.Layout(graphics, Font, 0, 0, width - 25, height);
                    control.Height = labelHeight + 12;
                }
                y += control.Height;
            }
            Height = y;
        }

		public override void UpdateControl()
		{
			base.UpdateControl ();
			// The foreach casts every child to RadioButton; the titles are re-read from the items
			// held in Tag.
			foreach (RadioButton radioButton in Controls)
			{
				MultiRadioItem multiRadioItem = (MultiRadioItem) radioButton.Tag;
				radioButton.Text = multiRadioItem.Title;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
			// A stored result decides every button. Only when there is none is the default item
			// used, and it is then saved with SetResult, so the default counts as an answer. If no
			// identifier matches, no button is checked.
			ResultText resultText = surveyItemQuestionMultiRadio.GetResult();
			string defaultItem = surveyItemQuestionMultiRadio.DefaultItem;
			foreach (RadioButton radioButton in Controls)
			{
				MultiRadioItem multiRadioItem = (MultiRadioItem) radioButton.Tag;
				if (resultText != null)
				{
					radioButton.Checked =  (multiRadioItem.Identifier == resultText.Value);
				}
				else
				{
					if (defaultItem == multiRadioItem.Identifier)
					{
						radioButton.Checked = true;
						surveyItemQuestionMultiRadio.SetResult(multiRadioItem.Identifier);
					}
				}	
			}	
		}
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);

			if (this.Controls.Count > 0)
			{
				this.Controls[0].Focus();
			}
		}


		#region Private methods
		private void LoadItems()
		{
			// A missing question or item list leaves the control with no buttons.
			if (surveyItemQuestionMultiRadio == null 
				|| surveyItemQuestionMultiRadio.Items == null)
			{
				return;
			}

			foreach (MultiRadioItem multiRadioItem in surveyItemQuestionMultiRadio.Items)
			{
				RadioButton radioButton = new RadioButton();
				radioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
				radioButton.Text = multiRadioItem.Title;
				radioButton.TextAlign = ContentAlignment.TopLeft;
				radioButton.Tag = multiRadioItem;
				radioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
				Controls.Add(radioButton);
			}
		}

		/// <summary>
		/// Runs for every change of Checked on a button and stores the identifier of the sender's
		/// item on the question.
		/// </summary>
		private void radioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton radioButton = (RadioButton) sender;
			MultiRadioItem multiRadioItem = (MultiRadioItem) radioButton.Tag;
			surveyItemQuestionMultiRadio.SetResult(multiRadioItem.Identifier);
		}
		#endregion
    }
}
