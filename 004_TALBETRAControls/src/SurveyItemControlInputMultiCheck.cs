/*
 * Shows a multiple-choice question where any number of answers may be chosen, with one check box
 * per item. The data constructor creates the boxes in LoadItems, each tagged with its
 * MultiCheckItem. LoadControl then sets their texts and checked states from each item's
 * ResultBoolean. Each tick is written straight back to its item, and LayoutControl stacks the
 * boxes and sizes the control to fit them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyItemControlInputMultiCheck : SurveyItemControl
	{
		private System.ComponentModel.Container components = null;
		private SurveyItemQuestionMultiCheck surveyItemQuestionMultiCheck;

		#region Constructors
		public SurveyItemControlInputMultiCheck()
		{
			using (new LayoutSuspender(this))
			{
				InitializeComponent();
				Visible = true;
			}
		}

		public SurveyItemControlInputMultiCheck(SurveyItemQuestionMultiCheck surveyItemQuestionMultiCheck) : this()
		{
			using (new LayoutSuspender(this))
			{
				this.surveyItemQuestionMultiCheck = surveyItemQuestionMultiCheck;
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        public override void LayoutControl(Graphics graphics, int width, int height)
		{
			base.LayoutControl (graphics, width, height);
			
			int y = 0;
            RichTextPainter richTextPainter = new RichTextPainter();

            // Stacks the children top to bottom at full width. A check box's height is its
            // laid-out label height plus 12, with the label measured 30 pixels narrower than the
            // control. For example, a label 26 pixels high gives a 38-pixel box, and the control's
            // final height is the sum of all child heights.
            for (int index=0; index<Controls.Count; index++) {

                Control control = Controls[index];
                control.Visible = true;
                control.Width = width;
                control.Location = new Point(0, y);

                if (control is CheckBox)
                {
                    CheckBox checkBox = control as CheckBox;
                    richTextPainter.Text = checkBox.Text;
                    int labelHeight = richTextPainter.Layout(graphics, Font, 0, 0, width - 30, height);
                    control.Height = labelHeight + 12;
                }
                y += control.Height;
            }
            Height = y;
        }

		public override void UpdateControl()
		{
			base.UpdateControl ();
            // The foreach casts every child to CheckBox, so only check boxes may be added to
            // Controls.
            foreach (CheckBox checkBox in this.Controls) {

				MultiCheckItem multiCheckItem = (MultiCheckItem) checkBox.Tag;
				checkBox.Text = multiCheckItem.Title;
			}
		}

		protected override void LoadControl()
		{
			base.LoadControl();
			UpdateControl();
			// Checked raises CheckedChanged only when the value actually differs, so states
			// already set by LoadItems are not written back again.
			foreach (CheckBox checkBox in Controls)
			{
				MultiCheckItem multiCheckItem = (MultiCheckItem) checkBox.Tag;
                checkBox.Checked = multiCheckItem.GetResult().Value;
			}
		}
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);

			// Passes focus to the first answer, so keyboard input starts at the first item.
			if (this.Controls.Count > 0)
			{
				this.Controls[0].Focus();
			}
		}


		#region Private methods
		private void LoadItems()
		{
			// A null item list leaves the control without check boxes.
			if (surveyItemQuestionMultiCheck.Items != null)
			{
				foreach (MultiCheckItem multiCheckItem in surveyItemQuestionMultiCheck.Items)
				{
					CheckBox checkBox = new CheckBox();
					checkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
					checkBox.Text = multiCheckItem.Title;
					checkBox.TextAlign = ContentAlignment.TopLeft;
					checkBox.Checked = multiCheckItem.GetResult().Value;
					checkBox.Tag = multiCheckItem;
					checkBox.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
					Controls.Add(checkBox);
				}
			}
		}

		/// <summary>
		/// Stores the new state on the item held in Tag, so the result follows every tick
		/// immediately.
		/// </summary>
		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox checkBox = (CheckBox) sender;
			MultiCheckItem multiCheckItem = (MultiCheckItem) checkBox.Tag;
			multiCheckItem.SetResult(checkBox.Checked);
		}
        #endregion
    }
}
