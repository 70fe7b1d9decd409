/*
 * Builds one entry control per entry of the assigned section and stacks them vertically, keeping
 * them in step with the section. Each entry is wrapped in a BodyEntry that links the model entry
 * to its control. Changes to the model's text, enabled and highlighted state flow to the control,
 * and clicks on a clickable control flow back as the entry's Clicked. Any change to the section's
 * entry list discards and rebuilds all entry controls. Positions come only from outside, through
 * LayoutControl, which places the entries and sizes this control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

using TALBETRA.Utility;

namespace TALBETRA.Controls {
	/// <summary>
	/// Summary description for NavigatorSectionBodyControl.
	/// </summary>
	public class NavigatorSectionBodyControl : ApplicationControl {
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds BodyEntry wrappers in the same order as the section's entries and as the child
		/// controls were added; layout and refresh both walk this list.
		/// </summary>
		private ArrayList bodyEntries = new ArrayList();

		private int leftMargin;
		private int topMargin;
		private int rightMargin;
		private int bottomMargin;

		private InternationalFont font;

		private Color linkColor;
		private Color activeLinkColor;

		private NavigatorSection navigatorSection;

		public NavigatorSectionBodyControl() {
			using (new LayoutSuspender(this)) {
				InitializeComponent();
				LoadControl();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			// Detaches the section and its entries, which may outlive this body.
			if (disposing) {
				NavigatorSection = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			//
			// NavigatorSectionBodyControl
			//
			this.Name = "NavigatorSectionBodyControl";
			this.Size = new System.Drawing.Size(102, 32);
		}

		public NavigatorSection NavigatorSection {
			get { return this.navigatorSection; }
			set {
				// The old section is detached and its entry controls are removed and disposed
				// before the new section's entries are built, so controls from two sections never
				// coexist.
				if (this.navigatorSection != value) {
					if (this.navigatorSection != null) {
						this.navigatorSection.EntriesChanged -= new EventHandler(navigatorSection_EntriesChanged);
						UnloadBodyEntries();
					}

					this.navigatorSection = value;

					if (this.navigatorSection != null) {
						LoadBodyEntries();
						this.navigatorSection.EntriesChanged += new EventHandler(navigatorSection_EntriesChanged);
					}
				}
			}
		}

		public void LayoutControl(Graphics graphics, int width) {
			int y = this.topMargin;
			// Entry width leaves out this body's own side margins.
			int entryWidth = width - this.leftMargin - this.rightMargin;
			foreach (BodyEntry bodyEntry in this.bodyEntries) {
				bodyEntry.NavigatorSectionBodyEntryControl.LayoutControl(graphics, entryWidth);
				bodyEntry.NavigatorSectionBodyEntryControl.Location = new Point(this.leftMargin, y);
				// Entries are separated by a fixed 4-pixel gap. Example: topMargin 2, bottomMargin
				// 3 and two entries of height 16 give y = 2, 22, then 42, and a final height of
				// 45.
				y += bodyEntry.NavigatorSectionBodyEntryControl.Height + 4;
			}
			this.Size = new Size(width, y + this.bottomMargin);
		}

		protected override string RootPath {
			get { return "/application/navigatorsectioncontrol/body"; }
		}

		protected override void LoadControl() {
			base.LoadControl();
			this.leftMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/left"));
			this.topMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/top"));
			this.rightMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/right"));
			this.bottomMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/bottom"));
			this.font = GlobalContext.ApplicationManager.ApplicationDefinition.GetInternationalFont(XPathUtility.Combine(this.RootPath, "/font"));
			this.linkColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/linkcolor"));
			this.activeLinkColor = GlobalContext.ApplicationManager.ApplicationDefinition.GetColor(XPathUtility.Combine(this.RootPath, "/activelinkcolor"));

			// This runs during construction, when no entries exist yet, so at that point it only
			// applies the configured font.
			UpdateControl();
		}

		public override void UpdateControl() {
			base.UpdateControl();
			this.Font = this.font;
			foreach (BodyEntry bodyEntry in this.bodyEntries) {
				bodyEntry.NavigatorSectionBodyEntryControl.UpdateControl();
			}
		}

		private void LoadBodyEntries() {
			if (this.navigatorSection == null) {
				return;
			}
			// Entry controls are added as children in section order and stay at their default
			// location until LayoutControl is called.
			foreach (NavigatorSectionEntry navigatorSectionEntry in this.navigatorSection.Entries) {
				BodyEntry bodyEntry = new BodyEntry(navigatorSectionEntry);
				bodyEntry.NavigatorSectionEntryHighlighted += new EventHandler(bodyEntry_NavigatorSectionEntryHighlighted);
				this.Controls.Add(bodyEntry.NavigatorSectionBodyEntryControl);
				this.bodyEntries.Add(bodyEntry);
			}
		}

		private void UnloadBodyEntries() {
			// Each control is disposed as well as removed, because a rebuild never reuses it, and
			// each wrapper stops listening to its model entry, which a rebuild wraps anew.
			foreach (BodyEntry bodyEntry in this.bodyEntries) {
				bodyEntry.Detach();
				this.Controls.Remove(bodyEntry.NavigatorSectionBodyEntryControl);
				bodyEntry.NavigatorSectionBodyEntryControl.Dispose();
			}
			this.bodyEntries.Clear();
		}

		/// <summary>
		/// Any change, even to a single entry, rebuilds every control from scratch, which also
		/// drops per-control state such as hover.
		/// </summary>
		private void navigatorSection_EntriesChanged(Object sender, EventArgs e) {
			UnloadBodyEntries();
			LoadBodyEntries();
		}

		private void bodyEntry_NavigatorSectionEntryHighlighted(Object sender, EventArgs e) {
			// Clearing Highlighted on every other entry means only the newly highlighted entry
			// keeps it within this body; entries in other sections are unaffected.
			BodyEntry highlightedBodyEntry = sender as BodyEntry;
			foreach (BodyEntry bodyEntry in this.bodyEntries) {
				if (bodyEntry != highlightedBodyEntry) {
					bodyEntry.NavigatorSectionEntry.Highlighted = false;
				}
			}
		}

		private void link_Click(Object sender, EventArgs e) {
			UnderConstructionForm.DoModal();
		}

		/// <summary>
		/// Pairs a model entry with the control that draws it. Indent level and clickability are
		/// copied once in the constructor; text, enabled and highlighted state follow later changes
		/// through event handlers.
		/// </summary>
		private class BodyEntry {
			NavigatorSectionEntry navigatorSectionEntry;
			NavigatorSectionBodyEntryControl navigatorSectionBodyEntryControl;

			public event EventHandler NavigatorSectionEntryHighlighted;

			public BodyEntry(NavigatorSectionEntry navigatorSectionEntry) {
				this.navigatorSectionEntry = navigatorSectionEntry;
				navigatorSectionEntry.EnabledChanged += new EventHandler(navigatorSectionEntry_EnabledChanged);
				navigatorSectionEntry.HighlightedChanged += new EventHandler(navigatorSectionEntry_HighlightedChanged);
				navigatorSectionEntry.TextChanged += new EventHandler(navigatorSectionEntry_TextChanged);

				this.navigatorSectionBodyEntryControl = new NavigatorSectionBodyEntryControl();
				this.navigatorSectionBodyEntryControl.IndentLevel = navigatorSectionEntry.IndentLevel;
				this.navigatorSectionBodyEntryControl.Clickable = navigatorSectionEntry.Clickable;
				this.navigatorSectionBodyEntryControl.Title = navigatorSectionEntry.Text;
				// The control keeps the model entry in Tag, which its paint code reads to decide
				// whether to draw a completion checkmark.
				this.navigatorSectionBodyEntryControl.Tag = navigatorSectionEntry;

				// Clickability is fixed here: a control created as non-clickable never gets a
				// Click handler.
				if (this.navigatorSectionBodyEntryControl.Clickable) {
					this.navigatorSectionBodyEntryControl.Click += new EventHandler(navigatorSectionBodyEntryControl_Click);
				}
			}

			public NavigatorSectionEntry NavigatorSectionEntry {
				get { return this.navigatorSectionEntry; }
			}

			/// <summary>
			/// Unhooks the handlers the constructor added to the model entry.
			/// </summary>
			public void Detach() {
				this.navigatorSectionEntry.EnabledChanged -= new EventHandler(navigatorSectionEntry_EnabledChanged);
				this.navigatorSectionEntry.HighlightedChanged -= new EventHandler(navigatorSectionEntry_HighlightedChanged);
				this.navigatorSectionEntry.TextChanged -= new EventHandler(navigatorSectionEntry_TextChanged);
			}

			public NavigatorSectionBodyEntryControl NavigatorSectionBodyEntryControl {
				get { return this.navigatorSectionBodyEntryControl; }
			}

			protected virtual void OnNavigatorSectionEntryHighlighted(EventArgs e) {
				if (NavigatorSectionEntryHighlighted != null) {
					NavigatorSectionEntryHighlighted(this, e);
				}
			}

			private void navigatorSectionEntry_EnabledChanged(Object sender, EventArgs e) {
				this.navigatorSectionBodyEntryControl.Enabled = this.navigatorSectionEntry.Enabled;
			}

			private void navigatorSectionEntry_HighlightedChanged(Object sender, EventArgs e) {
				// The body is notified before the control's Highlight is set, so the other entries
				// are cleared first.
				if (this.navigatorSectionEntry.Highlighted) {
					OnNavigatorSectionEntryHighlighted(EventArgs.Empty);
				}
				this.navigatorSectionBodyEntryControl.Highlight = this.navigatorSectionEntry.Highlighted;
			}

			private void navigatorSectionEntry_TextChanged(Object sender, EventArgs e) {
				this.navigatorSectionBodyEntryControl.Title = this.navigatorSectionEntry.Text;
			}

			private void navigatorSectionBodyEntryControl_Click(Object sender, EventArgs e) {
				this.navigatorSectionEntry.RaiseClicked(EventArgs.Empty);
			}
		}
	}
}
