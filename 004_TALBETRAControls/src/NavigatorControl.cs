/*
 * Hosts three section controls stacked vertically with configured margins and turns on vertical
 * scrolling when they outgrow the panel. The constructor adds the top, middle and bottom section
 * controls, reads the margins, then refreshes the children. Assigning any section property hands
 * it to the matching child and reruns LayoutNavigatorSections, which asks each child to size
 * itself for the available width before placing it. Size changes also rerun the layout, and a
 * culture change reported by the application manager refreshes every child and repaints.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls {
	/// <summary>
	/// Summary description for NavigatorControl.
	/// </summary>
	public class NavigatorControl : ApplicationControl {
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Margins are read from the application definition under this control's root path;
		/// bottomMargin also serves as the gap between consecutive sections and as extra space
		/// below the last one when scrolling.
		/// </summary>
		private int leftMargin;
		private int topMargin;
		private int rightMargin;
		private int bottomMargin;

		private NavigatorSectionControl navigatorSectionControlTop;
		private NavigatorSectionControl navigatorSectionControlMiddle;
		private NavigatorSectionControl navigatorSectionControlBottom;

		public NavigatorControl() {
			using (new LayoutSuspender(this)) {
				InitializeComponent();

				TabStop = false;

				this.navigatorSectionControlTop = new NavigatorSectionControl();
				Controls.Add(this.navigatorSectionControlTop);

				this.navigatorSectionControlMiddle = new NavigatorSectionControl();
				Controls.Add(this.navigatorSectionControlMiddle);

				this.navigatorSectionControlBottom = new NavigatorSectionControl();
				Controls.Add(this.navigatorSectionControlBottom);

				LoadControl();
				UpdateControl();

				// The subscription lasts for the control's lifetime; each culture change reruns
				// UpdateControl, so all three sections are refreshed and the whole tree is
				// repainted.
				GlobalContext.ApplicationManager.CurrentCultureChanged += new EventHandler(ApplicationManager_CurrentCultureChanged);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				GlobalContext.ApplicationManager.CurrentCultureChanged -= new EventHandler(ApplicationManager_CurrentCultureChanged);
			}
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			//
			// NavigatorControl
			//
			this.BackColor = Color.LightGray;
			this.Name = "NavigatorControl";
			this.Size = new System.Drawing.Size(168, 432);
		}

		public NavigatorSection TopNavigatorSection {
			get { return this.navigatorSectionControlTop.NavigatorSection; }
			// Setting a section, even to null, recomputes that child's size and every section's
			// position, since a taller or shorter section shifts the ones below it.
			set {
				this.navigatorSectionControlTop.NavigatorSection = value;
				LayoutNavigatorSections();
				PerformLayout();
				Invalidate();
			}
		}

		public NavigatorSection MiddleNavigatorSection {
			get { return this.navigatorSectionControlMiddle.NavigatorSection; }
			set {
				this.navigatorSectionControlMiddle.NavigatorSection = value;
				LayoutNavigatorSections();
				PerformLayout();
				Invalidate();
			}
		}

		public NavigatorSection BottomNavigatorSection {
			get { return this.navigatorSectionControlBottom.NavigatorSection; }
			set {
				this.navigatorSectionControlBottom.NavigatorSection = value;
				LayoutNavigatorSections();
				PerformLayout();
				Invalidate();
			}
		}

		protected override string RootPath {
			get { return "/application/navigatorcontrol"; }
		}

		protected override void LoadControl() {
			base.LoadControl();
			this.leftMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/left"));
			this.topMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/top"));
			this.rightMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/right"));
			this.bottomMargin = GlobalContext.ApplicationManager.ApplicationDefinition.GetInt32(XPathUtility.Combine(this.RootPath, "/margin/bottom"));
		}

		public override void UpdateControl() {
			base.UpdateControl();
			this.navigatorSectionControlTop.UpdateControl();
			this.navigatorSectionControlMiddle.UpdateControl();
			this.navigatorSectionControlBottom.UpdateControl();
			Invalidate(true);
		}

		protected override void OnSizeChanged(EventArgs e) {
			// Skipped while the control has no parent, which includes the Size assignment in
			// InitializeComponent during construction, before any section control exists.
			if (Parent != null) {
				LayoutNavigatorSections();
			}
			base.OnSizeChanged(e);
		}

		private void ApplicationManager_CurrentCultureChanged(Object sender, EventArgs e) {
			UpdateControl();
		}

		private void LayoutNavigatorSections() {
			// Scrolling is reset first because child Locations are in client coordinates that move
			// with the scroll offset; at the origin, y is measured from the top of the content.
			AutoScrollPosition = new System.Drawing.Point(0, 0);
			int y = this.topMargin;
			// Every section gets the same width, the client width minus the left and right
			// margins.
			int width = ClientRectangle.Width - this.leftMargin - this.rightMargin;
			using (Graphics g = CreateGraphics()) {
				this.navigatorSectionControlTop.LayoutControl(g, width);
				this.navigatorSectionControlTop.Location = new Point(this.leftMargin, y);
				y += this.navigatorSectionControlTop.Height + this.bottomMargin;
				this.navigatorSectionControlMiddle.LayoutControl(g, width);
				this.navigatorSectionControlMiddle.Location = new Point(this.leftMargin, y);
				y += this.navigatorSectionControlMiddle.Height + this.bottomMargin;
				this.navigatorSectionControlBottom.LayoutControl(g, width);
				this.navigatorSectionControlBottom.Location = new Point(this.leftMargin, y);

				y += this.navigatorSectionControlBottom.Height;
			}
			// Example: topMargin 8, bottomMargin 6 and section heights 100, 0 (no section) and 50
			// give y = 8, 114, 120 and then 170; with Height 150 the scroll height becomes 176,
			// otherwise scrolling is switched off.
			if (y > Height) {
				AutoScrollMinSize = new Size(0, y + this.bottomMargin);
			} else {
				AutoScrollMinSize = new Size(0, 0);
			}
		}
	}
}
