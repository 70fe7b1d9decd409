/*
 * Shows a titled list of the files found in one directory, each with a fixed status column, beside
 * a column of command buttons. The two-argument constructor builds the list columns and buttons.
 * LoadControl then reads padding, title font, colour and localised texts from the application
 * definition under RootPath, and calls UpdateControl to push the texts into the controls. OnLayout
 * places the list below the painted title and stacks the buttons to its right, while OnPaint draws
 * the title into the strip left at the top. A culture change re-runs UpdateControl, so the texts
 * follow the new language.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyFileManagerControl : ApplicationControl
	{
		private const int STATUS_WIDTH = 100;
		/// <summary>
		/// Shared by all instances; NoWrap together with LineLimit keeps the title on a single line
		/// inside the rectangle that OnPaint gives it.
		/// </summary>
		private static StringFormat titleStringFormat;
		static SurveyFileManagerControl()
		{
			titleStringFormat = new StringFormat();
			titleStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
		}

		System.ComponentModel.IContainer components;

        /// <summary>
        /// Folder whose files LoadSurveyFiles lists; read once, in the constructor.
        /// </summary>
        string directory;
        InternationalString title;
		InternationalString colName;

        /// <summary>
        /// Set only by the constructor and decides whether buttonLoad is created, so it must not
        /// change afterwards: UpdateControl, LoadControl and OnLayout all test it before touching
        /// buttonLoad.
        /// </summary>
        bool provideLoadCommand;

		InternationalFont titleFont;
		Color titleTextColor;

		System.Windows.Forms.ListView listViewSurveys;
		System.Windows.Forms.Button buttonLoad;
		System.Windows.Forms.Button buttonNew;
		System.Windows.Forms.Button buttonEdit;
		System.Windows.Forms.Button buttonRename;
		System.Windows.Forms.Button buttonCopy;
        System.Windows.Forms.Button buttonDelete;
        System.Windows.Forms.ImageList imageList;

		InternationalString buttonTextLoad;
		InternationalString buttonTextNew;
		InternationalString buttonTextEdit;
		InternationalString buttonTextRename;
		InternationalString buttonTextCopy;
		InternationalString buttonTextDelete;

        /// <summary>
        /// Padding in pixels read from layout/pad, used around the title and between the list and
        /// the buttons; it stays zero until LoadControl runs.
        /// </summary>
        public int layoutPad;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderStatus;

		/// <summary>
		/// Builds only the designer parts (list view and image list); the buttons, columns and
		/// localised texts are created by the other constructor.
		/// </summary>
		public SurveyFileManagerControl()
		{
			using (new LayoutSuspender(this))
			{
				InitializeComponent();
			}
		}

        public SurveyFileManagerControl(string directory, bool provideLoadCommand)
        {
            using (new LayoutSuspender(this))
            {
                InitializeComponent();

                this.directory = directory;
                this.provideLoadCommand = provideLoadCommand;

                // The name header starts with a fixed text, which UpdateControl later replaces
                // with the localised column text read by LoadControl.
                columnHeaderName = new ColumnHeader();
                columnHeaderName.Text = " Name";
                columnHeaderName.Width = 270;
                this.listViewSurveys.Columns.Add(columnHeaderName);
                columnHeaderStatus = new ColumnHeader();
                // The status header text is read once here; UpdateControl does not refresh it on a
                // culture change.
                columnHeaderStatus.Text = GlobalContext.ApplicationManager.GetInternationalString("surveystatus");
                columnHeaderStatus.Width = 68;
                this.listViewSurveys.Columns.Add(columnHeaderStatus);

                if (this.provideLoadCommand)
                {
                    this.buttonLoad = new System.Windows.Forms.Button();
                    this.buttonLoad.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    this.buttonLoad.TabIndex = 2000;
                    this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
                    base.Controls.Add(this.buttonLoad);
                }

                this.buttonNew = new System.Windows.Forms.Button();
                this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonNew.TabIndex = 2000;
                this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
                base.Controls.Add(this.buttonNew);

                this.buttonEdit = new System.Windows.Forms.Button();
                this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonEdit.TabIndex = 2001;
                this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
                base.Controls.Add(this.buttonEdit);

                this.buttonRename = new System.Windows.Forms.Button();
                this.buttonRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonRename.TabIndex = 2002;
                this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
                base.Controls.Add(this.buttonRename);


                this.buttonCopy = new System.Windows.Forms.Button();
                this.buttonCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonCopy.TabIndex = 2003;
                this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
                base.Controls.Add(this.buttonCopy);


                this.buttonDelete = new System.Windows.Forms.Button();
                this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this.buttonDelete.TabIndex = 2003;
                this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
                base.Controls.Add(this.buttonDelete);


                // Must run after every button exists, because LoadControl ends with UpdateControl,
                // which sets the button texts.
                LoadControl();

                // Fills the list after both columns exist, so each item's added sub item lands in
                // the status column.
                LoadSurveyFiles();

                // Subscribed last, after the texts are loaded, so a culture change only re-applies
                // them through UpdateControl.
                GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(this.ApplicationManager_CurrentCultureChanged);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(this.ApplicationManager_CurrentCultureChanged);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SurveyFileManagerControl));
            this.listViewSurveys = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listViewSurveys
            // 
            this.listViewSurveys.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSurveys.HideSelection = false;
            this.listViewSurveys.Location = new System.Drawing.Point(192, 648);
            this.listViewSurveys.MultiSelect = false;
            this.listViewSurveys.Name = "listViewSurveys";
            this.listViewSurveys.Size = new System.Drawing.Size(288, 136);
            this.listViewSurveys.SmallImageList = this.imageList;
            this.listViewSurveys.TabIndex = 0;
            this.listViewSurveys.View = System.Windows.Forms.View.Details;
            this.listViewSurveys.SelectedIndexChanged += new System.EventHandler(this.listViewSurveys_SelectedIndexChanged);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SurveyFileManagerControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.listViewSurveys);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "SurveyFileManagerControl";
            this.Size = new System.Drawing.Size(520, 816);
            this.ResumeLayout(false);

        }
        #endregion

        #region Control overrides
        /// <summary>
        /// Copies the localised texts cached by LoadControl into the name header and the buttons,
        /// then forces a layout pass and a full repaint, because the new texts can change how the
        /// buttons and title look. On a culture change it is called again without reloading the
        /// fields, so the displayed texts come from converting the cached InternationalString values
        /// to string.
        /// </summary>
        public override void UpdateControl()
        {
            base.UpdateControl();

            columnHeaderName.Text = colName;
            

            if (this.provideLoadCommand)
            {
                this.buttonLoad.Text = buttonTextLoad;
            }
 			this.buttonNew.Text = buttonTextNew;
            this.buttonEdit.Text = buttonTextEdit;
            this.buttonRename.Text = buttonTextRename;
            this.buttonCopy.Text = buttonTextCopy;
            this.buttonDelete.Text = buttonTextDelete;


            PerformLayout();
            Invalidate(true);
        }
		/// <summary>
		/// Reads this control's settings from the application definition, relative to RootPath:
		/// padding, title font and colour, title text, the name column text and one text per
		/// button, chosen by id. The load button text is only read when that button exists. It ends
		/// with UpdateControl, so the cached values reach the controls at once.
		/// </summary>
		protected override void LoadControl()
		{
			base.LoadControl();
            
			layoutPad = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(RootPath, "layout/pad"));

			titleFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(RootPath, "title/font"));
			titleTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(RootPath, "title/textcolor"));

			this.colName = GetColumnText("name");
			title = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, "title/text"));
			if (this.provideLoadCommand)
			{
				buttonTextLoad = GetButtonText("loadprofile");
			}
			buttonTextNew = GetButtonText("newprofile");
			buttonTextEdit = GetButtonText("editprofile");
			buttonTextRename = GetButtonText("renameprofile");
			buttonTextCopy = GetButtonText("copyprofile");
			buttonTextDelete = GetButtonText("deleteprofile");
            UpdateControl();

		}
        #endregion

		/// <summary>
		/// Draws the title in a strip one title-font line high, inset by layoutPad on the left, top
		/// and right; for example, with layoutPad 8 on a 520-pixel-wide control, the strip starts
		/// at (8, 8) and is 504 wide. Nothing is drawn in design mode, nor by a control from the
		/// parameterless constructor, which reads no settings.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if (DesignMode || titleFont == null)
			{
				return;
			}
			Rectangle rectangle = new Rectangle(layoutPad, layoutPad, Width - layoutPad * 2, titleFont.Font.Height);
			using (SolidBrush brush = new SolidBrush(titleTextColor))
			{
				e.Graphics.DrawString(title, titleFont, brush, rectangle, titleStringFormat);
			}
		}
		/// <summary>
		/// The list starts one pad below the title strip and is 178 pixels tall. Its width leaves
		/// room for one button column plus three pads, using buttonEdit's width for all buttons.
		/// For example, width 520, pad 8 and a 75-pixel button give a list 421 wide that ends at x
		/// 429, so the buttons start at x 437. A control from the parameterless constructor has no
		/// buttons and no settings, so its list stays where the designer put it.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout (levent);
			if (buttonEdit == null)
			{
				return;
			}
			
			this.listViewSurveys.Bounds = new Rectangle(layoutPad, layoutPad + titleFont.Font.Height + layoutPad, Width - buttonEdit.Width - layoutPad * 3, 178);
			int x = listViewSurveys.Bounds.Right + layoutPad;
			int y = listViewSurveys.Bounds.Top;
			// Load is followed by an 8-pixel gap; the other stacked buttons are 4 pixels apart.
			if (provideLoadCommand)
			{
				this.buttonLoad.Location = new Point(x, y);
				y += this.buttonLoad.Height + 8;
			}
			this.buttonNew.Location = new Point(x, y);
			y += this.buttonNew.Height + 4;
			this.buttonEdit.Location = new Point(x, y);
			y += this.buttonEdit.Height + 4;
			this.buttonRename.Location = new Point(x, y);
			y += this.buttonRename.Height + 4;
			this.buttonCopy.Location = new Point(x, y);
			y += this.buttonCopy.Height + 4;
			
            // Delete does not follow the stack: it is aligned to the list's bottom edge, so its
            // position does not depend on the buttons above it.
            y = listViewSurveys.Bottom - this.buttonDelete.Height;
            this.buttonDelete.Location = new Point(x, y);
			
        }

        /// <summary>
        /// Adds one row per file in directory. Each row's text is the file name without extension,
        /// its Tag holds the path Directory.GetFiles gives, its icon is the first image in imageList, and
        /// its status column always reads Complete. Directory.GetFiles throws if the folder does
        /// not exist, and subfolders are not listed. Rows are appended, so a second call without
        /// clearing the list would add each file again.
        /// </summary>
        private void LoadSurveyFiles() {

            string[] files = Directory.GetFiles(directory);

            ListViewItem item;
            for (int fileIndex = 0; fileIndex < files.Length; fileIndex++) {

                item = new ListViewItem();
                item.Text = Path.GetFileNameWithoutExtension(files[fileIndex]);
                item.Tag = files[fileIndex];
                item.ImageIndex = 0;
                item.SubItems.Add("Complete");
                listViewSurveys.Items.Add(item);
            }

        }

		#region Private methods
		private InternationalString GetButtonText(string buttonId)
		{
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, String.Format("button[@id='{0}']/text", buttonId)));
		}
		/// <summary>
		/// Same lookup for a list column, by the column's id attribute.
		/// </summary>
		private InternationalString GetColumnText(string columnId)
		{
			return GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(RootPath, String.Format("column[@id='{0}']/text", columnId)));
		}
        #endregion

        #region Event handlers
        private void buttonLoad_Click(object sender, System.EventArgs e)
		{
        }
        private void buttonNew_Click(object sender, System.EventArgs e)
		{
		}
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
		}
		private void buttonRename_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("Rename!");
		}
		private void buttonCopy_Click(object sender, System.EventArgs e)
		{
		}
		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Re-applies the cached texts in the new culture; padding, fonts and colours are not
		/// reloaded.
		/// </summary>
		private void ApplicationManager_CurrentCultureChanged(object sender, System.EventArgs e)
		{
			UpdateControl();
		}
        private void listViewSurveys_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
		#endregion
    }
}
