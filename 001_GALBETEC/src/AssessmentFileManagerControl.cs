/*
 * Lists the assessment files in one profile folder under a base directory, one row per file,
 * showing its name, the file's last write time, a complete or incomplete status and the name of
 * the package its identifier matches; files whose identifier matches no package are left out. The
 * parameterised constructor builds the columns and buttons, then LoadControl reads layout, title
 * and button text from the application definition and calls UpdateControl. UpdateControl clears
 * the list and refills it through LoadAssessments, AddAssessmentListViewItem and
 * LoadAssessmentInformation. Each row's Tag holds an AssessmentEntry with the path and package,
 * which SelectedPackage and RemoveAssessment read back. The buttons and a double-click do no file
 * work here; they only raise the matching events, and ManageButtons keeps every button but New
 * disabled while nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using TALBETRA.Controls;
using TALBETRA.Utility;

namespace GALBETEC
{
    /// <summary>
    /// Control for the management of assessment files.
    /// </summary>
    public class AssessmentFileManagerControl : FileManagerControl
    {
        #region Class Attributes

        // Control parts.

        private System.Windows.Forms.ListView listViewSurveys;
        /// <summary>
        /// Created and wired in the parameterised constructor, then added to the base class's
        /// buttons collection by LoadControl, which therefore has to run after they exist.
        /// </summary>
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonRename;
        private System.Windows.Forms.Button buttonCopy;
        private System.Windows.Forms.Button buttonDelete;

        /// <summary>
        /// Supplies the 16×16 row icons; every item uses image index 0, so only the first image in
        /// the stream is shown.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;

        /// <summary>
        /// Columns are added in the order name, date, status, type, and AddAssessmentListViewItem
        /// adds sub-items in that same order, so the two must change together.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.ColumnHeader columnHeaderStatus;
        private System.Windows.Forms.ColumnHeader columnHeaderDate;

        // Class of object that stores information on each
        // assessment file.

        private class AssessmentEntry
        {
            /// <summary>
            /// Path exactly as AddAssessmentListViewItem received it; RemoveAssessment matches
            /// against it without regard to case.
            /// </summary>
            private string assessmentFilename;
            /// <summary>
            /// Never null in a listed entry, because files whose identifier finds no package are
            /// skipped before an entry is made.
            /// </summary>
            private Package package;

            public AssessmentEntry(string assessmentFilename, Package package)
            {
                this.assessmentFilename = assessmentFilename;
                this.package = package;
            }

            // Properties.

            public string AssessmentFilename
            {
                get { return this.assessmentFilename; }
            }

            public Package Package
            {
                get { return this.package; }
            }
        }

        /// <summary>
        /// General control container.
        /// </summary>
        private IContainer components;

	    private PackageManager packageManager;
        /// <summary>
        /// The folder scanned is this path combined with profileName.
        /// </summary>
        private string directory;
        private string profileName;

        // Control layout.

        public int layoutPad;

        /// <summary>
        /// Title that appears at the top of the control.
        /// </summary>
        private InternationalString title;

        /// <summary>
        /// Font for the title.
        /// </summary>
        private InternationalFont titleFont;

        /// <summary>
        /// Color for the title text.
        /// </summary>
        private Color titleTextColor;

        // General purpose <code>StringFormat</code> for laying
        // out text across multiple lines in a vertical list.
        private static StringFormat titleStringFormat;

        /// <summary>
        /// Runs once for the type, so every instance draws its title with the same StringFormat.
        /// </summary>
        static AssessmentFileManagerControl()
        {
            titleStringFormat = new StringFormat();
            // NoWrap keeps the title on one line, and LineLimit lays out only lines that fit
            // entirely in the rectangle, so an oversized title is clipped rather than wrapped.
            titleStringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoWrap;
        }

        /// <summary>
        /// Filled from the application definition in LoadControl and copied onto the buttons by
        /// SetButtonText.
        /// </summary>
        private InternationalString buttonTextNew;
        private InternationalString buttonTextEdit;
        private InternationalString buttonTextRename;
        private InternationalString buttonTextCopy;
        private InternationalString buttonTextDelete;

        /// <summary>
        /// Each key is passed both to GetButtonWidth in the constructor and to GetButtonText in
        /// LoadControl, so one key sets a button's width and its label.
        /// </summary>
        private const string BUTTON_NEW_ASSESSMENT = "buttonnewassessment";
        private const string BUTTON_EDIT_ASSESSMENT = "buttoneditassessment";
        private const string BUTTON_RENAME_ASSESSMENT = "buttonrenameassessment";
        private const string BUTTON_COPY_ASSESSMENT = "buttoncopyassessment";
        private const string BUTTON_DELETE_ASSESSMENT = "buttondeleteassessment";

        #endregion Class Attributes

        #region Events

        /// <summary>
        /// Raised with this control as sender and empty arguments; listeners learn which file is
        /// meant through SelectedPackage or SelectedAssessmentName.
        /// </summary>
        public event EventHandler NewCommand;
        public event EventHandler EditCommand;
        public event EventHandler RenameCommand;
        public event EventHandler CopyCommand;
        public event EventHandler DeleteCommand;

        #endregion Events

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssessmentFileManagerControl()
        {
            // Builds only the list view and image list; columns, buttons and configuration are set
            // up by the other constructor.
            using (new LayoutSuspender(this, false))
            {
                // Get the general components organized.
                InitializeComponent();
            }
        }

        /// <summary>
        /// Constructor to create a control with the given properties.
        /// </summary>
        /// <param name="packageManager">Contains package details.</param>
		/// <param name="directory">Base directory for the assessment files.</param>
		/// <param name="profileName">Profile under the given directory.</param>
		public AssessmentFileManagerControl(PackageManager packageManager,
				string directory, string profileName)
        {
            using (new LayoutSuspender(this, false))
            {
                // Get the general components organized.
                InitializeComponent();

                // Stored before any loading step, because LoadAssessments reads directory and
                // profileName and AddAssessmentListViewItem uses packageManager.
                this.packageManager = packageManager;
                this.directory = directory;
                this.profileName = profileName;

                // setup ColumnHeaders

                // create file name column header and add column to listView
                this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
                this.columnHeaderName.Text = "name";
                this.columnHeaderName.Width = 175;
                this.listViewSurveys.Columns.Add(columnHeaderName);

				// create date column header and add column to listView
                this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
                // Initial heading text; SetColumnHeaderName overwrites the date heading every time
                // UpdateControl runs.
                this.columnHeaderDate.Text = "date";
                this.columnHeaderDate.Width = 125;
                this.listViewSurveys.Columns.Add(columnHeaderDate);

                // create status column header and add column to listView
                this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
                // Status and type headings come from the application's international strings and
                // are fetched again in SetColumnHeaderName, so each rebuild picks up the current
                // culture.
                this.columnHeaderStatus.Text = GlobalContext.ApplicationManager.GetInternationalString("surveystatus");
                this.columnHeaderStatus.Width = 96;
                this.listViewSurveys.Columns.Add(columnHeaderStatus);

                // create type column header and add column to listView
                this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
                this.columnHeaderType.Text = GlobalContext.ApplicationManager.GetInternationalString("surveytype");
                this.columnHeaderType.Width = 170;
                this.listViewSurveys.Columns.Add(columnHeaderType);

                // setup buttons

                // setup new button
                this.buttonNew = new System.Windows.Forms.Button();
                // TabIndex values from 2000 put the buttons after the list view, whose TabIndex is
                // 0, in tab order.
                this.buttonNew.FlatStyle = FlatStyle.System;
                this.buttonNew.TabIndex = 2000;
                // GetButtonWidth receives the label key and the button's default width.
                this.buttonNew.Width = GetButtonWidth(BUTTON_NEW_ASSESSMENT, this.buttonNew.Width);
                // Only raises NewCommand; ManageButtons never touches New, so it stays enabled
                // whatever the selection.
                this.buttonNew.Click += new EventHandler(buttonNew_Click);
                this.Controls.Add(this.buttonNew);

                // setup edit button
                this.buttonEdit = new System.Windows.Forms.Button();
                this.buttonEdit.FlatStyle = FlatStyle.System;
                this.buttonEdit.TabIndex = 2001;
                this.buttonEdit.Width = GetButtonWidth(BUTTON_EDIT_ASSESSMENT, this.buttonEdit.Width);
                this.buttonEdit.Click += new EventHandler(buttonEdit_Click);
                this.Controls.Add(this.buttonEdit);

                // setup rename button
                this.buttonRename = new System.Windows.Forms.Button();
                this.buttonRename.FlatStyle = FlatStyle.System;
                this.buttonRename.TabIndex = 2002;
                this.buttonRename.Width = GetButtonWidth(BUTTON_RENAME_ASSESSMENT, this.buttonRename.Width);
                this.buttonRename.Click += new EventHandler(buttonRename_Click);
                this.Controls.Add(this.buttonRename);

                // setup copy button
                this.buttonCopy = new System.Windows.Forms.Button();
                this.buttonCopy.FlatStyle = FlatStyle.System;
                this.buttonCopy.TabIndex = 2003;
                this.buttonCopy.Width = GetButtonWidth(BUTTON_COPY_ASSESSMENT, this.buttonCopy.Width);
                this.buttonCopy.Click += new EventHandler(buttonCopy_Click);
                this.Controls.Add(this.buttonCopy);

                // setup delete button
                this.buttonDelete = new System.Windows.Forms.Button();
                this.buttonDelete.FlatStyle = FlatStyle.System;
                this.buttonDelete.TabIndex = 2004;
                this.buttonDelete.Width = GetButtonWidth(BUTTON_DELETE_ASSESSMENT, this.buttonDelete.Width);
                this.buttonDelete.Click += new EventHandler(buttonDelete_Click);
                this.Controls.Add(this.buttonDelete);

                // request the control to load and update itself.
                LoadControl();
                // LoadControl has already called UpdateControl once; this second call clears the
                // list before rescanning, so no rows are doubled.
                UpdateControl();
                // Freshly loaded rows are not selected, so Edit, Rename, Copy and Delete start
                // disabled.
                ManageButtons();

                // assign a handler that responds when the current culture
                // is changed.
                GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
            }
        }

        /// <summary>
        /// Cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
                // Only the image list is registered with components; the list view and buttons are
                // child controls, which the base Control disposal releases.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		public override void UpdateControl()
		{
			// Rebuilds the whole list from disk, so rows added earlier through AddAssessment are
			// replaced by whatever the folder scan finds now.
			base.UpdateControl();

		    SetColumnHeaderName();

			// Clear out any existing assessments.

			this.listViewSurveys.Items.Clear();

			// Populate the list with the assessments under the current directory.

			LoadAssessments();

			// Update the display state of the control.

			this.Invalidate(true);
		}

		/// <summary>
		/// Called from UpdateControl, so headings follow the current culture each time the list is
		/// rebuilt.
		/// </summary>
		protected override void SetColumnHeaderName()
		{
            base.SetColumnHeaderName();
			// The date heading comes from the base class's column text, while status and type come
			// straight from the application's international strings.
			this.columnHeaderDate.Text = (string) base.GetColumnText("date");
			this.columnHeaderType.Text = GlobalContext.ApplicationManager.GetInternationalString("surveytype");
			this.columnHeaderStatus.Text = GlobalContext.ApplicationManager.GetInternationalString("surveystatus");
		}

        #endregion Initialization

        #region InitializeComponent

        /// <summary>
        /// The list's location and size set here are overwritten by OnLayout. MultiSelect is off,
        /// which is why the rest of the code reads only SelectedItems[0], and HideSelection is off
        /// so the chosen row stays highlighted while a button has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AssessmentFileManagerControl));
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
            this.listViewSurveys.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewSurveys.TabIndex = 0;
            this.listViewSurveys.View = System.Windows.Forms.View.Details;
            this.listViewSurveys.DoubleClick += new System.EventHandler(this.listViewSurveys_DoubleClick);
            this.listViewSurveys.SelectedIndexChanged += new System.EventHandler(this.listViewSurveys_SelectedIndexChanged);
            //
            // imageList
            //
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;

            //AssessmentFileManagerControl
            this.BackColor = Color.White;
            this.Controls.Add(this.listViewSurveys);
            this.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "AssessmentFileManagerControl";
            this.Size = new System.Drawing.Size(520, 816);
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties

        // Profile Name.

        public string ProfileName
        {
            get
            {
                return this.profileName;
            }
            set
            {
                // Switching profile clears and rescans the new folder directly, without
                // UpdateControl, so headings are not refreshed by this setter.
                this.profileName = value;

                // Ensure that no assessments from the previous profile are
                // still in the list.

                this.listViewSurveys.Items.Clear();

                // Load in any assessments for the new profile.

                LoadAssessments();
            }
        }

        // Selected package.

        public Package SelectedPackage
        {
            get
            {
                // Null when nothing is selected or the row's Tag holds no AssessmentEntry;
                // otherwise the package matched when the row was added.
                ListView.SelectedListViewItemCollection selectedItems = this.listViewSurveys.SelectedItems;

                if (selectedItems.Count == 0)
                {
                    return null;
                }

                // Index 0 is the only possible selection because MultiSelect is off.
                AssessmentEntry assessmentEntry = selectedItems[0].Tag as AssessmentEntry;

                if (assessmentEntry != null)
                {
                    return assessmentEntry.Package;
                }
                else
                {
                    return null;
                }
            }
        }

        // Selected assessment name.

        public string SelectedAssessmentName
        {
            get
            {
                ListView.SelectedListViewItemCollection selectedItems = this.listViewSurveys.SelectedItems;

                if (selectedItems.Count > 0)
                {
                    // The row text is the file name without its extension, not the path kept in
                    // the Tag.
                    return selectedItems[0].Text;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // Compares row text exactly, case included; when no row matches, the selection is
                // left as it was.
                foreach (ListViewItem item in this.listViewSurveys.Items)
                {
                     if (item.Text == value)
                     {
                         item.Selected = true;
                         // Stops at the first match, so only one row is selected even when two
                         // files differing only in extension show the same text.
                         return;
                    }
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Set control button text
        /// </summary>
        public override void SetButtonText()
        {
            // Copies the labels read in LoadControl; before LoadControl has run these text fields
            // are unset.
            this.buttonNew.Text = (string) this.buttonTextNew;
            this.buttonEdit.Text = (string) this.buttonTextEdit;
            this.buttonRename.Text = (string) this.buttonTextRename;
            this.buttonCopy.Text = (string) this.buttonTextCopy;
            this.buttonDelete.Text = (string) this.buttonTextDelete;
        }

        /// <summary>
        /// Update the list control to remove the assessment files with the given file name.
        /// </summary>
        /// <param name="assessmentFilename">File name of the assessment to remove.</param>
		public void RemoveAssessment(string assessmentFilename)
		{
            // Both sides are lower-cased with the current culture, so paths differing only in case
            // match; the value must be formed like the path given to AddAssessmentListViewItem,
            // since that is what the Tag stores. A null argument throws here.
            string lowerAssessmentFilename = assessmentFilename.ToLower();

            // Consider all items in the list of assessment files.

            foreach (ListViewItem item in this.listViewSurveys.Items)
            {
                AssessmentEntry assessmentEntry = item.Tag as AssessmentEntry;

                // Compare file names and remove the item if they match.

                if (   (assessmentEntry != null)
                    && (assessmentEntry.AssessmentFilename.ToLower() == lowerAssessmentFilename) )
                {
                    // Remove the item from the list.
                    this.listViewSurveys.Items.Remove(item);
                    // Removing the selected row leaves nothing selected, so the button states are
                    // refreshed at once.
                    ManageButtons();
                    // Stops after the first match, so at most one row is removed and the loop
                    // never continues over a changed collection.
                    break;
                }
            }
		}

        /// <summary>
        /// Add a single assessment file entry to the list.
        /// </summary>
        /// <param name="assessmentFilename">Full file name and path of the assessment file.</param>
		public void AddAssessment(string assessmentFilename)
		{
            // Nothing checks for an existing row, so adding a path already listed yields a second
            // row. The file is read at once: a missing or malformed file throws from here, and a
            // file whose identifier matches no package is skipped without notice.
            AddAssessmentListViewItem(assessmentFilename);
		}

        /// <summary>
        /// Get the root path for this application object
        /// </summary>
        override protected string RootPath
        {
            // Prefix for every setting LoadControl reads; relative paths such as "layout/pad" and
            // "title/font" are combined with it.
            get
            {
                return "/application/assessmentfilemanagercontrol";
            }
        }

        // Control load and update

        /// <summary>
        /// Load the contents of the control from the xml file based on
        /// the root path
        /// </summary>
        protected override void LoadControl()
        {
            // Always call base class LoadContrl
            base.LoadControl();

            // Ad hoc layout paramters.

            this.layoutPad = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(
				XPathUtility.Combine(this.RootPath, "layout/pad"));

            // Title information.

            this.titleFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(
					XPathUtility.Combine(this.RootPath, "title/font"));
            // Title font, color and text feed OnPaint; OnLayout also uses the font's height to
            // place the list below the title.
            this.titleTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(
					XPathUtility.Combine(this.RootPath, "title/textcolor"));

            // Set column text from config file
            this.colName = base.GetColumnText("name");

            this.title = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(
				XPathUtility.Combine(this.RootPath, "title/text"));

            // Each label is looked up by the same key that set the button's width in the
            // constructor.
            this.buttonTextNew = GetButtonText(BUTTON_NEW_ASSESSMENT);
            this.buttonTextEdit = GetButtonText(BUTTON_EDIT_ASSESSMENT);
            this.buttonTextRename = GetButtonText(BUTTON_RENAME_ASSESSMENT);
            this.buttonTextCopy = GetButtonText(BUTTON_COPY_ASSESSMENT);
            this.buttonTextDelete = GetButtonText(BUTTON_DELETE_ASSESSMENT);

            // Registers the buttons with the base class; the buttons must already exist, which is
            // why the constructor calls LoadControl only after creating them.
            this.buttons.Add(this.buttonNew);
            this.buttons.Add(this.buttonEdit);
            this.buttons.Add(this.buttonRename);
            this.buttons.Add(this.buttonCopy);
            this.buttons.Add(this.buttonDelete);

            // Request the control to update itself.
            UpdateControl();
        }

        #endregion Methods

        #region Event handler raisers

        /// <summary>
        /// Checks for subscribers first, since invoking a null delegate would throw; with no
        /// subscribers a click does nothing. Being protected virtual, a subclass can override it to
        /// act before or instead of raising.
        /// </summary>
        protected virtual void OnNewCommand(EventArgs e)
        {
            if (this.NewCommand != null)
            {
                this.NewCommand(this, e);
            }
        }

        protected virtual void OnEditCommand(EventArgs e)
        {
            if (this.EditCommand != null)
            {
                this.EditCommand(this, e);
            }
        }

        protected virtual void OnRenameCommand(EventArgs e)
        {
            if (this.RenameCommand != null)
            {
                this.RenameCommand(this, e);
            }
        }

        protected virtual void OnCopyCommand(EventArgs e)
        {
            if (this.CopyCommand != null)
            {
                this.CopyCommand(this, e);
            }
        }

        protected virtual void OnDeleteCommand(EventArgs e)
        {
            if (this.DeleteCommand != null)
            {
                this.DeleteCommand(this, e);
            }
        }

        #endregion Event handler raisers

        #region Control response
 
        /// <summary>
        /// Draws the title over the base painting in a one-line rectangle at (pad, pad), as wide as
        /// the control less a pad on each side and as tall as the title font; with pad 8 and width
        /// 520 it is 504 pixels wide.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Let the base class do the groundwork.

            base.OnPaint(e);

            // If we're in the designer, then let the base
            // class handle the painting - in design mode we
            // don't have our special graphics.

            if (this.DesignMode || this.titleFont == null)
            {
                // In design mode, or without the configuration the parameterised constructor
                // loads, only the base painting is shown.
                return;
            }

            // Draw the title.

            Rectangle titlePosition = new Rectangle(
                this.layoutPad,
                this.layoutPad,
                this.Width - this.layoutPad * 2,
                this.titleFont.Font.Height);

            using (SolidBrush titleTextBrush = new SolidBrush(this.titleTextColor))
            {
                // titleStringFormat keeps the text to a single clipped line.
                e.Graphics.DrawString((string) this.title, (Font) this.titleFont, titleTextBrush, titlePosition, titleStringFormat);
            }
        }

        // OnLayout

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Let the base class do its work.

            base.OnLayout(levent);

            // The parameterless constructor makes no buttons and loads no title font, so there is
            // nothing to lay out.

            if (this.titleFont == null)
            {
                return;
            }

            // Layout the survey list.

            this.listViewSurveys.Bounds = new Rectangle(
                this.layoutPad,
                this.layoutPad + this.titleFont.Font.Height + this.layoutPad,
                this.Width - this.buttonEdit.Width - this.layoutPad * 3,
                220);
 
            // The list sits one pad in from the left, below the title and another pad, 220 pixels
            // high, and its width leaves room for Edit's width plus two more pads. Example: width
            // 520, pad 8, font height 16, Edit width 100 gives a list at (8, 32), 520 − 100 − 24 =
            // 396 wide, so panelRight is 8 + 396 + 8 = 412 and a 100-wide button ends at 512, one
            // pad from the edge. A button wider than Edit reaches further right.
            int panelRight = this.listViewSurveys.Bounds.Right + this.layoutPad;
            int panelTop = this.listViewSurveys.Bounds.Top;

            // Layout the buttons.

            this.buttonNew.Location = new Point(panelRight, panelTop);
            // New, Edit, Rename and Copy stack downwards from the list's top, each 4 pixels below
            // the one before.
            panelTop += (this.buttonNew.Height + 4);

            this.buttonEdit.Location = new Point(panelRight, panelTop);
            panelTop += (this.buttonEdit.Height + 4);

            this.buttonRename.Location = new Point(panelRight, panelTop);
            panelTop += (this.buttonRename.Height + 4);

            this.buttonCopy.Location = new Point(panelRight, panelTop);
            panelTop += (this.buttonCopy.Height + 4);

            // Delete is set apart with its bottom aligned to the list's bottom; in the example
            // above the list ends at 32 + 220 = 252, so a 23-pixel Delete button starts at 229.
            panelTop = this.listViewSurveys.Bottom - this.buttonDelete.Height;

            this.buttonDelete.Location = new Point(panelRight, panelTop);
        }

        #endregion Control reaction

        #region Assessment selection

        /// <summary>
        /// Scan the directory for the given profile, and update the list contents
        /// to reflect the assessment files found there.
        /// </summary>
        private void LoadAssessments()
        {
            // Track down any assessment files in our directory.
            string[] assessmentFilenames = Directory.GetFiles(Path.Combine(this.directory, this.profileName));

            // Directory.GetFiles returns every file directly in the profile folder, with no filter
            // and no subfolders, and throws if the folder is missing. Each file is then parsed as
            // XML, and a file that is not XML is left out of the list. BeginUpdate holds off
            // redrawing while the rows go in.
            this.listViewSurveys.BeginUpdate();

            // Insert entries for each of the items in the list.

            foreach (string assessmentFilename in assessmentFilenames)
            {
                // GetFiles already returns paths that include the folder.
                try
                {
                    AddAssessmentListViewItem(assessmentFilename);
                }
                catch (XmlException)
                {
                    // Not an assessment file
                }
            }

            this.listViewSurveys.EndUpdate();
        }

        /// <summary>
        /// Add a single assessment details to the list of current assessments.
        /// </summary>
        /// <param name="assessmentFilename">File name of the assessment to add.</param>
        private void AddAssessmentListViewItem(string assessmentFilename)
        {
            string identifier;
            bool complete;
            DateTime lastWriteTime;

            // The identifier and completion flag come from the file's XML and the date from the
            // file system; any failure there passes up to the caller.
            LoadAssessmentInformation(assessmentFilename, out identifier, out complete, out lastWriteTime);

            // The identifier decides both whether the row appears and what fills the type column.
            Package package = this.packageManager.FindPackage(identifier);

            // Ignore assessments that don't match a package.

            if (package == null)
            {
                return;
            }

            // Create a list view item.

            ListViewItem item = new ListViewItem();
            // Example: a path ending in "Site A.xml" shows as "Site A", which is also what
            // SelectedAssessmentName returns.
            item.Text = Path.GetFileNameWithoutExtension(assessmentFilename);
            // The Tag keeps the path and package for SelectedPackage and RemoveAssessment.
            item.Tag = new AssessmentEntry(assessmentFilename, package);
            item.ImageIndex = 0;

            // Convert the write time to the local date string
            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            try
            {
                // If the application's culture name is not one CreateSpecificCulture accepts, the
                // invariant culture set above is kept.
                cultureInfo = CultureInfo.CreateSpecificCulture(
                    GlobalContext.ApplicationManager.CurrentCulture);
            }
            catch
            {
                // Use fallback
            }

            // Day, abbreviated month and two-digit year use the chosen culture, but the short time
            // pattern "t" uses the thread's current culture, which can differ; the trailing space
            // in the first format separates the two parts.
            string dateString = lastWriteTime.ToString("dd-MMM-yy ", cultureInfo) + lastWriteTime.ToString("t");

            item.SubItems.Add(dateString);

            // Both strings are looked up for every row, and the flag picks which one fills the
            // status column.
            string completeText = GlobalContext.ApplicationManager.GetInternationalString("surveycomplete");
            string incompleteText = GlobalContext.ApplicationManager.GetInternationalString("surveyincomplete");

            item.SubItems.Add(complete ? completeText : incompleteText);
            // The type column shows the package name, not the identifier read from the file.
            item.SubItems.Add(package.Name);

            // With Sorting set to Ascending the row is placed in order by its text, not at the
            // end.
            this.listViewSurveys.Items.Add(item);
        }

        /// <summary>
        /// Manage the buttons so that the right set are enabled for the
        /// current selected assessments.
        /// </summary>
        private void ManageButtons()
        {
            // New is never disabled here; the other four need a selected row.
            bool assessmentSelected = (this.listViewSurveys.SelectedItems.Count != 0);

            this.buttonEdit.Enabled = assessmentSelected;
            this.buttonRename.Enabled = assessmentSelected;
            this.buttonCopy.Enabled = assessmentSelected;
            this.buttonDelete.Enabled = assessmentSelected;
        }

        /// <summary>
        /// Load the key pieces of information for a single assessment file.
        /// </summary>
        /// <param name="assessmentFilename">Name of file containing the information.</param>
        /// <param name="identifier">Package identifier for the assessment.</param>
        /// <param name="complete">
        /// True if the assessment is complete, false if <code>uncomplete</code>.
        /// </param>
        /// <param name="lastWriteTime">Timestamp the assessment file.</param>
        private void LoadAssessmentInformation(string assessmentFilename, out string identifier, out bool complete, out DateTime lastWriteTime)
        {
            // Load the file into an XML document.

            XmlDocument document = new XmlDocument();
            // Loads the entire file; a missing file or malformed XML throws out of here and up
            // through the callers.
            document.Load(assessmentFilename);

            // Get relevant information from the document.

            XmlAccessor accessor = new XmlAccessor(document.DocumentElement);

            // This identifier is the value AddAssessmentListViewItem passes to FindPackage, and
            // false is passed as the second argument when reading the completion flag.
            identifier = accessor.GetString("/results/identifier");
            complete = accessor.GetBoolean("/results/complete", false);

            // Get the timestamp for the file.

            FileInfo fileInfo = new FileInfo(assessmentFilename);
            // The date column therefore shows the file's last write time in local time, not a date
            // stored in the XML, and saving over the file changes it.
            lastWriteTime = fileInfo.LastWriteTime;
        }

        #endregion Assessment selection

        #region Event handlers

        private void listViewSurveys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the button states in line with the selection.
            ManageButtons();
        }

        private void listViewSurveys_DoubleClick(object sender, EventArgs e)
        {
            // A double-click with a row selected acts like Edit; with nothing selected no event is
            // raised, matching Edit's disabled state.
            if (this.listViewSurveys.SelectedItems.Count != 0)
            {
                this.OnEditCommand(EventArgs.Empty);
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            OnNewCommand(EventArgs.Empty);
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // Edit, Rename, Copy and Delete can be clicked only while ManageButtons has them
            // enabled, so a row is selected when these events are raised.
            OnEditCommand(EventArgs.Empty);
        }

        private void buttonRename_Click(object sender, EventArgs e)
        {
            OnRenameCommand(EventArgs.Empty);
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            OnCopyCommand(EventArgs.Empty);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            OnDeleteCommand(EventArgs.Empty);
        }

        #endregion Event handlers
    }
}
