/*
 * Binds a drop-down list question to a ComboBoxControl holding the question's DropDownListItems.
 * The constructor applies the required highlight, widths and list length from the question, then
 * LoadControl stores the default item as the answer when there is none yet and shows the answer.
 * ResultChanged reselects the stored item, and a choice in the list stores the item's identifier
 * at once; for a question that sets the currency, the chosen identifier also becomes the survey's
 * currency.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionDropDownList.
	/// </summary>
	public class SurveyItemControlQuestionDropDownList : SurveyItemControlQuestion
	{
		private ComboBoxControl comboBoxControl;
		private SurveyItemQuestionDropDownList surveyItemQuestionDropDownList;
		/// <summary>
		/// Set while UpdateControl selects the stored item, so that selection is not written back.
		/// </summary>
		private bool updatingSelection;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the designer layout is built here; surveyItemQuestionDropDownList stays unset.
		/// </summary>
		public SurveyItemControlQuestionDropDownList()
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();
			}
		}

		public SurveyItemControlQuestionDropDownList(SurveyItemQuestionDropDownList surveyItemQuestionDropDownList)
			: base(surveyItemQuestionDropDownList)
		{
			using (LayoutSuspender layoutSuspender = new LayoutSuspender(this, false))
			{
				InitializeComponent();

				this.surveyItemQuestionDropDownList = surveyItemQuestionDropDownList;

				surveyItemQuestionDropDownList.ResultChanged += new EventHandler(surveyItemQuestionDropDownList_ResultChanged);
				comboBoxControl.HighlightWhenEmpty = surveyItemQuestionDropDownList.InputRequired;
				comboBoxControl.Width = surveyItemQuestionDropDownList.InputWidth;
				// Zero means the XML leaves the list length or width to the combo box.
				if (surveyItemQuestionDropDownList.MaxDropDownItems > 0)
				{
					comboBoxControl.MaxDropDownItems = surveyItemQuestionDropDownList.MaxDropDownItems;
				}
				if (surveyItemQuestionDropDownList.DropDownWidth > 0)
				{
					comboBoxControl.DropDownWidth = surveyItemQuestionDropDownList.DropDownWidth;
				}
				if (surveyItemQuestionDropDownList.Items != null)
				{
					comboBoxControl.Items.AddRange(surveyItemQuestionDropDownList.Items);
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
				if (surveyItemQuestionDropDownList != null)
					surveyItemQuestionDropDownList.ResultChanged -= new EventHandler(surveyItemQuestionDropDownList_ResultChanged);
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
			this.comboBoxControl = new ComboBoxControl();
			this.SuspendLayout();
			// 
			// comboBoxControl
			// 
			this.comboBoxControl.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxControl.HighlightColor = System.Drawing.Color.FromArgb(((System.Byte)(254)), ((System.Byte)(252)), ((System.Byte)(212)));
			this.comboBoxControl.HighlightWhenEmpty = false;
			this.comboBoxControl.Location = new System.Drawing.Point(19, 12);
			this.comboBoxControl.Name = "comboBoxControl";
			this.comboBoxControl.TabIndex = 0;
			this.comboBoxControl.SelectedIndexChanged += new System.EventHandler(this.comboBoxControl_SelectedIndexChanged);
			// 
			// SurveyItemControlQuestionDropDownList
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.comboBoxControl);
			this.Name = "SurveyItemControlQuestionDropDownList";
			this.Size = new System.Drawing.Size(560, 94);
			this.ResumeLayout(false);
		}
		#endregion

		protected override Control QuestionInputControl
		{
			get
			{
				return comboBoxControl;
			}
		}

		/// <summary>
		/// With no answer stored yet, the default item is stored as the answer, so the shown
		/// choice is also the saved one.
		/// </summary>
		protected override void LoadControl()
		{
			base.LoadControl();

			string defaultItemIdentifier = surveyItemQuestionDropDownList.DefaultItemIdentifier;
			if (surveyItemQuestionDropDownList.GetResult() == null && FindItemIndex(defaultItemIdentifier) != -1)
			{
				surveyItemQuestionDropDownList.SetResult(defaultItemIdentifier);
			}
			UpdateControl();
		}

		public override void UpdateControl()
		{
			base.UpdateControl();

			// No stored answer, or one that names no item, leaves the list without a selection.
			ResultText result = surveyItemQuestionDropDownList.GetResult();
			int selectedIndex = (result == null) ? -1 : FindItemIndex(result.Value);
			if (comboBoxControl.SelectedIndex != selectedIndex)
			{
				updatingSelection = true;
				comboBoxControl.SelectedIndex = selectedIndex;
				updatingSelection = false;
			}
		}

		/// <summary>
		/// Index of the item with the given identifier in the list, or -1.
		/// </summary>
		private int FindItemIndex(string identifier)
		{
			for (int index = 0; index < comboBoxControl.Items.Count; index++)
			{
				if (((DropDownListItem)comboBoxControl.Items[index]).Identifier == identifier)
				{
					return index;
				}
			}
			return -1;
		}

		private void surveyItemQuestionDropDownList_ResultChanged(object sender, EventArgs e)
		{
			UpdateControl();
		}

		private void comboBoxControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updatingSelection || surveyItemQuestionDropDownList == null)
			{
				return;
			}

			DropDownListItem dropDownListItem = comboBoxControl.SelectedItem as DropDownListItem;
			if (dropDownListItem == null)
			{
				surveyItemQuestionDropDownList.ClearResult();
				return;
			}
			surveyItemQuestionDropDownList.SetResult(dropDownListItem.Identifier);
			if (surveyItemQuestionDropDownList.SetsCurrency)
			{
				surveyItemQuestionDropDownList.Survey.SurveyResults.ResultsCurrency = dropDownListItem.Identifier;
			}
		}
	}
}
