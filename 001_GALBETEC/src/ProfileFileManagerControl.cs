/*
 * Lists the profile files found in one folder in a two-column list view (name and a localized
 * complete/incomplete status) next to a column of command buttons. The directory constructor
 * builds the columns and buttons, then runs LoadControl to read the title, padding and button
 * texts from the application definition, fills the list, and sets button enabling from the
 * selection. The buttons and the list's double-click only raise events; the owner does the file
 * work and then calls AddProfile, RemoveProfile or ReloadProfiles to keep the list in step with
 * the folder.
 */
namespace GALBETEC {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Serialization;
	using TALBETRA.Controls;
	using TALBETRA.Utility;

	/// <summary>
	/// Each constant is the key under which GetButtonText and GetButtonWidth look up a button's
	/// localized text and width.
	/// </summary>
	public class ProfileFileManagerControl : FileManagerControl {
		private const string BUTTON_LOAD_PROFILE = "buttonloadprofile";

		private const string BUTTON_NEW_PROFILE = "buttonnewprofile";

		private const string BUTTON_EDIT_PROFILE = "buttoneditprofile";

		private const string BUTTON_RENAME_PROFILE = "buttonrenameprofile";

		private const string BUTTON_COPY_PROFILE = "buttoncopyprofile";

		private const string BUTTON_DOWNLOAD_PROFILE = "buttondownloadprofile";

		private const string BUTTON_DELETE_PROFILE = "buttondeleteprofile";

		#region Events
		/// <summary>
		/// Every command event is raised with EventArgs.Empty, so a handler that needs the target
		/// profile has to read SelectedProfileName or the list itself.
		/// </summary>
		public event EventHandler LoadCommand;

		public event EventHandler NewCommand;

		public event EventHandler EditCommand;

		public event EventHandler RenameCommand;

		public event EventHandler CopyCommand;

		public event EventHandler DownloadCommand;

		public event EventHandler DeleteCommand;
		#endregion

		#region Static Methods
		/// <summary>
		/// Shared by every instance: NoWrap with LineLimit keeps the title on a single line and
		/// drops any text that would need another line.
		/// </summary>
		private static StringFormat titleStringFormat;

		/// <summary>
		/// Initializes the <see cref="ProfileFileManagerControl"/> class.
		/// </summary>
		static ProfileFileManagerControl() {
			titleStringFormat = new StringFormat();
			titleStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
		}
		#endregion

		#region Designer Code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private string directory;

		private InternationalString title;

		private InternationalFont titleFont;

		private Color titleTextColor;

		private System.Windows.Forms.ListView listViewSurveys;

		private System.Windows.Forms.Button buttonLoad;

		private System.Windows.Forms.Button buttonNew;

		private System.Windows.Forms.Button buttonEdit;

		private System.Windows.Forms.Button buttonRename;

		private System.Windows.Forms.Button buttonCopy;

		private System.Windows.Forms.Button buttonDownload;

		private System.Windows.Forms.Button buttonDelete;

		private InternationalString buttonTextLoad;

		private InternationalString buttonTextNew;

		private InternationalString buttonTextEdit;

		private InternationalString buttonTextRename;

		private InternationalString buttonTextCopy;

		private InternationalString buttonTextDownload;

		private InternationalString buttonTextDelete;

		private System.Windows.Forms.ImageList imageList;

		private System.Windows.Forms.ColumnHeader columnHeaderStatus;

		/// <summary>
		/// Gap in pixels used around the title, around the list view and between the list and the
		/// button column; read from the layout/pad configuration entry in LoadControl.
		/// </summary>
		public int layoutPad;

		/// <summary>
		/// Initializes a new instance of the ProfileFileManagerControl class.
		/// </summary>
		public ProfileFileManagerControl() {
			// This overload runs only the designer setup, so the directory, the columns and the
			// buttons stay unset.
			using (new LayoutSuspender(this, false)) {
				InitializeComponent();
			}
		}

		/// <summary>
		/// Updates the control.
		/// </summary>
		public override void UpdateControl() {
			// After the base update, the status header is localized again and Invalidate(true)
			// repaints the child controls as well, so the title and header pick up the new text.
			base.UpdateControl();
			this.SetColumnHeaderName();
			this.Invalidate(true);
		}

		protected override void SetColumnHeaderName() {
			base.SetColumnHeaderName();
			this.columnHeaderStatus.Text = GlobalContext.ApplicationManager.GetInternationalString("surveystatus");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileFileManagerControl"/> class.
		/// </summary>
		/// <param name="directory">The directory.</param>
		public ProfileFileManagerControl(string directory) {
			// The buttons must exist before LoadControl runs, because it adds each one to the
			// buttons collection and then calls UpdateControl.
			using (new LayoutSuspender(this, false)) {
				InitializeComponent();

				this.directory = directory;

				// The name column is 270 wide and the status column 78, which together fill most
				// of the 288-pixel list width set in InitializeComponent.
				this.columnHeaderName = new ColumnHeader();
				this.columnHeaderName.Text = " Name";
				this.columnHeaderName.Width = 270;
				this.listViewSurveys.Columns.Add(this.columnHeaderName);

				this.columnHeaderStatus = new ColumnHeader();
				this.columnHeaderStatus.Text = GlobalContext.ApplicationManager.GetInternationalString("surveystatus");
				this.columnHeaderStatus.Width = 78;
				this.listViewSurveys.Columns.Add(this.columnHeaderStatus);

				//
				// buttonLoad
				//
				this.buttonLoad = new System.Windows.Forms.Button();
				this.buttonLoad.FlatStyle = FlatStyle.System;
				this.buttonLoad.TabIndex = 2000;
				this.buttonLoad.Width = this.GetButtonWidth(BUTTON_LOAD_PROFILE, this.buttonLoad.Width);
				this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
				Controls.Add(this.buttonLoad);

				//
				// buttonNew
				//
				this.buttonNew = new System.Windows.Forms.Button();
				this.buttonNew.FlatStyle = FlatStyle.System;
				this.buttonNew.TabIndex = 2000;
				this.buttonNew.Width = this.GetButtonWidth(BUTTON_NEW_PROFILE, this.buttonNew.Width);
				this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
				Controls.Add(this.buttonNew);

				//
				// buttonEdit
				//
				this.buttonEdit = new System.Windows.Forms.Button();
				this.buttonEdit.FlatStyle = FlatStyle.System;
				this.buttonEdit.TabIndex = 2001;
				this.buttonEdit.Width = this.GetButtonWidth(BUTTON_EDIT_PROFILE, this.buttonEdit.Width);
				this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
				Controls.Add(this.buttonEdit);

				//
				// buttonRename
				//
				this.buttonRename = new System.Windows.Forms.Button();
				this.buttonRename.FlatStyle = FlatStyle.System;
				this.buttonRename.TabIndex = 2002;
				this.buttonRename.Width = this.GetButtonWidth(BUTTON_RENAME_PROFILE, this.buttonRename.Width);
				this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
				Controls.Add(this.buttonRename);

				//
				// buttonCopy
				//
				this.buttonCopy = new System.Windows.Forms.Button();
				this.buttonCopy.FlatStyle = FlatStyle.System;
				this.buttonCopy.TabIndex = 2003;
				this.buttonCopy.Width = this.GetButtonWidth(BUTTON_COPY_PROFILE, this.buttonCopy.Width);
				this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
				Controls.Add(this.buttonCopy);

				//
				// buttonDownload
				//
				this.buttonDownload = new System.Windows.Forms.Button();
				this.buttonDownload.FlatStyle = FlatStyle.System;
				this.buttonDownload.TabIndex = 2004;
				this.buttonDownload.Width = this.GetButtonWidth(BUTTON_DOWNLOAD_PROFILE, this.buttonDownload.Width);
				this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
				Controls.Add(this.buttonDownload);

				//
				// buttonDelete
				//
				this.buttonDelete = new System.Windows.Forms.Button();
				this.buttonDelete.FlatStyle = FlatStyle.System;
				this.buttonDelete.TabIndex = 2005;
				this.buttonDelete.Width = this.GetButtonWidth(BUTTON_DELETE_PROFILE, this.buttonDelete.Width);
				this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
				Controls.Add(this.buttonDelete);

				this.LoadControl();
				// ManageButtons runs after filling the list, so while nothing is selected Load,
				// Edit, Rename, Copy and Delete start disabled.
				this.LoadProfiles();
				this.ManageButtons();

				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(this.ApplicationManager_CurrentCultureChanged);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProfileFileManagerControl));
			this.listViewSurveys = new System.Windows.Forms.ListView();
			this.imageList = new System.Windows.Forms.ImageList(components);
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
			this.listViewSurveys.SelectedIndexChanged += new System.EventHandler(this.listViewSurveys_SelectedIndexChanged);
			this.listViewSurveys.DoubleClick += new EventHandler(this.listViewSurveys_DoubleClick);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ProfileFileManagerControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.listViewSurveys);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.Name = "ProfileFileManagerControl";
			this.Size = new System.Drawing.Size(520, 816);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

		/// <summary>
		/// The list has MultiSelect off, so at most one item is selected and the getter returns its
		/// display text (file name without extension), or null when nothing is selected.
		/// </summary>
		public String SelectedProfileName {
			get {
				ListView.SelectedListViewItemCollection items = listViewSurveys.SelectedItems;

				if ( items.Count > 0 ) {
					return items[0].Text;
				}

				return null;
			}
			set {
				// A null value or a name with no exact, case-sensitive match leaves the selection
				// as it is; otherwise the first item whose text matches is selected.
				if ( value != null ) {
					foreach ( ListViewItem item in this.listViewSurveys.Items ) {
						if ( item.Text == value ) {
							item.Selected = true;
	
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the texts loaded in LoadControl, so it gives the buttons their labels only after
		/// LoadControl has run.
		/// </summary>
		public override void SetButtonText() {
			this.buttonLoad.Text = (string) this.buttonTextLoad;
			this.buttonNew.Text = (string) this.buttonTextNew;
			this.buttonEdit.Text = (string) this.buttonTextEdit;
			this.buttonRename.Text = (string) this.buttonTextRename;
			this.buttonCopy.Text = (string) this.buttonTextCopy;
			this.buttonDownload.Text = (string) this.buttonTextDownload;
			this.buttonDelete.Text = (string) this.buttonTextDelete;
		}

		public void RemoveProfile(string profileFilename) {
			// Matching is on the full path kept in each item's Tag, compared case-insensitively; a
			// null argument throws here.
			string profileFilenameLower = profileFilename.ToLower();

			foreach ( ListViewItem item in this.listViewSurveys.Items ) {
				if ( ((string) item.Tag).ToLower() == profileFilenameLower ) {
					// Leaving the loop right after Remove is needed, because the foreach
					// enumerator would throw on its next step once the collection has changed.
					this.listViewSurveys.Items.Remove(item);

					// The removed item may have been the selected one, so button enabling is
					// worked out again.
					this.ManageButtons();

					break;
				}
			}
		}

		public void AddProfile(string profileFilename) {
			// The new item takes its place in the ascending sort; a file already listed gets a
			// second entry, and the button states are not recomputed here.
			this.AddProfileListViewItem(profileFilename);
		}

		/// <summary>
		/// Selection is restored by display name, so if the selected file was renamed or deleted in
		/// the meantime, nothing is selected after the reload.
		/// </summary>
		public void ReloadProfiles() {
			String selectedProfileName = this.SelectedProfileName;
			this.LoadProfiles();
			this.SelectedProfileName = selectedProfileName;
		}

		/// <summary>
		/// Prefix for every configuration entry read in LoadControl, such as layout/pad,
		/// title/font, title/textcolor and title/text.
		/// </summary>
		protected override string RootPath {
			get {
				return "/application/profilefilemanagercontrol";
			}
		}

		protected override void LoadControl() {
			// Load the base file manager control configuration.
			base.LoadControl();

			// Load the control's layout configuration.
			this.layoutPad = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "layout/pad"));

			// Load the control's title configuration.
			this.titleFont = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(this.RootPath, "title/font"));
			this.titleTextColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "title/textcolor"));
			this.colName = this.GetColumnText("profilename");

			this.title = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalString(XPathUtility.Combine(this.RootPath, "title/text"));

			this.buttonTextLoad = this.GetButtonText(BUTTON_LOAD_PROFILE);
			this.buttonTextNew = this.GetButtonText(BUTTON_NEW_PROFILE);
			this.buttonTextEdit = this.GetButtonText(BUTTON_EDIT_PROFILE);
			this.buttonTextRename = this.GetButtonText(BUTTON_RENAME_PROFILE);
			this.buttonTextCopy = this.GetButtonText(BUTTON_COPY_PROFILE);
			this.buttonTextDownload = this.GetButtonText(BUTTON_DOWNLOAD_PROFILE);
			this.buttonTextDelete = this.GetButtonText(BUTTON_DELETE_PROFILE);

			// The buttons are added in their on-screen order: Load, New, Edit, Rename, Copy,
			// Download, Delete.
			this.buttons.Add(this.buttonLoad);
			this.buttons.Add(this.buttonNew);
			this.buttons.Add(this.buttonEdit);
			this.buttons.Add(this.buttonRename);
			this.buttons.Add(this.buttonCopy);
			this.buttons.Add(this.buttonDownload);
			this.buttons.Add(this.buttonDelete);

			this.UpdateControl();
		}

		/// <summary>
		/// Each On...Command method checks for null first, so raising an event that has no
		/// subscribers does nothing.
		/// </summary>
		protected virtual void OnLoadCommand(EventArgs e) {
			if ( this.LoadCommand != null ) {
				this.LoadCommand(this, e);
			}
		}

		protected virtual void OnNewCommand(EventArgs e) {
			if ( this.NewCommand != null ) {
				this.NewCommand(this, e);
			}
		}

		protected virtual void OnEditCommand(EventArgs e) {
			if ( this.EditCommand != null ) {
				this.EditCommand(this, e);
			}
		}

		protected virtual void OnRenameCommand(EventArgs e) {
			if ( this.RenameCommand != null ) {
				this.RenameCommand(this, e);
			}
		}

		protected virtual void OnCopyCommand(EventArgs e) {
			if ( this.CopyCommand != null ) {
				this.CopyCommand(this, e);
			}
		}

		protected virtual void OnDownloadCommand(EventArgs e) {
			if ( this.DownloadCommand != null ) {
				this.DownloadCommand(this, e);
			}
		}

		protected virtual void OnDeleteCommand(EventArgs e) {
			if ( this.DeleteCommand != null ) {
				this.DeleteCommand(this, e);
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			// In the designer, or without the configuration the directory constructor loads, the
			// title is not drawn.
			if ( this.DesignMode || this.titleFont == null ) {
				return;
			}
				
			// For example, with a pad of 10, a width of 520 and a font height of 13, the title is
			// drawn into the rectangle (10, 10, 500, 13).
			Rectangle titlePosition = new Rectangle(this.layoutPad, this.layoutPad, this.Width - (this.layoutPad * 2), this.titleFont.Font.Height);

			using ( SolidBrush titleTextBrush = new SolidBrush(this.titleTextColor) ) {
				e.Graphics.DrawString((string) this.title, (Font) this.titleFont, titleTextBrush, titlePosition, titleStringFormat);
			}
		}

		protected override void OnLayout(LayoutEventArgs levent) {
			base.OnLayout(levent);

			// The parameterless constructor makes no buttons and loads no title font, so there is
			// nothing to lay out.
			if ( this.titleFont == null ) {
				return;
			}

			// The list view sits one pad below the title and is 220 high; its width leaves room
			// for the left pad, the gap and the right pad plus the Edit button's width. With width
			// 520, pad 10 and an Edit width of 100, the list is 390 wide and the buttons start at
			// x 410.
			this.listViewSurveys.Bounds = new Rectangle(this.layoutPad, this.layoutPad + this.titleFont.Font.Height + this.layoutPad, this.Width - this.buttonEdit.Width - (this.layoutPad * 3), 220);
			int x = this.listViewSurveys.Bounds.Right + this.layoutPad;
			int y = this.listViewSurveys.Bounds.Top;

			this.buttonLoad.Location = new Point(x, y);
			// Load gets an 8-pixel gap below it to set it apart; the following buttons are 4
			// pixels apart.
			y += this.buttonLoad.Height + 8;

			this.buttonNew.Location = new Point(x, y);
			y += this.buttonNew.Height + 4;

			this.buttonEdit.Location = new Point(x, y);
			y += this.buttonEdit.Height + 4;

			this.buttonRename.Location = new Point(x, y);
			y += this.buttonRename.Height + 4;

			this.buttonCopy.Location = new Point(x, y);
			y += this.buttonCopy.Height + 4;

			this.buttonDownload.Location = new Point(x, y);
			y += this.buttonDownload.Height + 4;

			// Delete is placed by the list's bottom edge rather than stacked, so it lines up with
			// the bottom of the list view.
			y = this.listViewSurveys.Bottom - this.buttonDelete.Height;

			this.buttonDelete.Location = new Point(x, y);
		}

		private void LoadProfiles() {
			this.listViewSurveys.Items.Clear();

			// Every file in the folder is listed whatever its extension, and each one is parsed as
			// XML; a file that is not XML is left out, and a missing folder makes GetFiles throw.
			string[] fileNames = Directory.GetFiles(this.directory);

			// BeginUpdate/EndUpdate hold back repainting until every item has been added.
			this.listViewSurveys.BeginUpdate();

			// GetFiles already returns paths that include the folder.
			foreach ( string fileName in fileNames ) {
				try {
					this.AddProfileListViewItem(fileName);
				}
				catch ( XmlException ) {
					// Not a profile file
				}
			}

			this.listViewSurveys.EndUpdate();
		}

		private void AddProfileListViewItem(string profileFilename) {
			ListViewItem item = new ListViewItem();
			// For a file Alpha.xml the list shows Alpha, while the Tag keeps the full path that
			// RemoveProfile compares against.
			item.Text = Path.GetFileNameWithoutExtension(profileFilename);
			item.Tag = profileFilename;
			item.ImageIndex = 0;

			string surveyComplete = GlobalContext.ApplicationManager.GetInternationalString("surveycomplete");
			string surveyIncomplete = GlobalContext.ApplicationManager.GetInternationalString("surveyincomplete");

			// The status text goes into the second column; a file that is not well-formed XML
			// makes the load throw, and the exception leaves this method.
			item.SubItems.Add(this.LoadProfileComplete(profileFilename) ? surveyComplete : surveyIncomplete);

			this.listViewSurveys.Items.Add(item);
		}

		private void ManageButtons() {
			// Only the commands that act on a selected profile depend on the selection; New and
			// Download are not changed here.
			bool anythingSelected = this.listViewSurveys.SelectedItems.Count != 0;

			this.buttonLoad.Enabled = anythingSelected;
			this.buttonEdit.Enabled = anythingSelected;
			this.buttonRename.Enabled = anythingSelected;
			this.buttonCopy.Enabled = anythingSelected;
			this.buttonDelete.Enabled = anythingSelected;
		}

		private bool LoadProfileComplete(string profileFilename) {
			XmlDocument profileDocument = new XmlDocument();
			// With no resolver, the document load does not fetch external DTDs or entities.
			profileDocument.XmlResolver = null;
			profileDocument.Load(profileFilename);
			XmlAccessor profileXmlAccessor = new XmlAccessor(profileDocument.DocumentElement);

			// The complete flag is read through XmlAccessor at /results/complete; the result picks
			// between the surveycomplete and surveyincomplete strings.
			return profileXmlAccessor.GetBoolean("/results/complete", false);
		}

		private void listViewSurveys_SelectedIndexChanged(object sender, EventArgs e) {
			this.ManageButtons();
		}

		private void listViewSurveys_DoubleClick(object sender, EventArgs e) {
			// Load handlers run before the ManageAssessments command is performed, so that command
			// sees whatever they set up.
			this.OnLoadCommand(EventArgs.Empty);
			GlobalContext.ApplicationManager.PerformCommand("ManageAssessments");
		}

		private void buttonLoad_Click(object sender, EventArgs e) {
			this.OnLoadCommand(EventArgs.Empty);
		}

		private void buttonNew_Click(object sender, EventArgs e) {
			this.OnNewCommand(EventArgs.Empty);
		}

		private void buttonEdit_Click(object sender, EventArgs e) {
			this.OnEditCommand(EventArgs.Empty);
		}

		private void buttonRename_Click(object sender, EventArgs e) {
			this.OnRenameCommand(EventArgs.Empty);
		}

		private void buttonCopy_Click(object sender, EventArgs e) {
			this.OnCopyCommand(EventArgs.Empty);
		}

		private void buttonDownload_Click(object sender, EventArgs e) {
			this.OnDownloadCommand(EventArgs.Empty);
		}

		private void buttonDelete_Click(object sender, EventArgs e) {
			this.OnDeleteCommand(EventArgs.Empty);
		}
	}
}
