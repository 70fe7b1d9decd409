/*
 * Stacks a section's header control above its body control and passes the assigned section to
 * both. The parent lays it out by calling LayoutControl with a width, which sizes the header and
 * body and sets this control's size to their combined height. OnLayout then places the body
 * directly under the header. With no section, the control collapses to zero size.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls {
	/// <summary>
	/// Summary description for NavigatorSectionControl.
	/// </summary>
	public class NavigatorSectionControl : ApplicationControl {
		private System.ComponentModel.Container components = null;

		protected NavigatorSection navigatorSection;
		public NavigatorSectionHeaderControl navigatorSectionHeaderControl;
		public NavigatorSectionBodyControl navigatorSectionBodyControl;

		public NavigatorSectionControl() {
			using (new LayoutSuspender(this)) {
				InitializeComponent();

				this.navigatorSectionHeaderControl = new NavigatorSectionHeaderControl();
				Controls.Add(this.navigatorSectionHeaderControl);

				this.navigatorSectionBodyControl = new NavigatorSectionBodyControl();
				Controls.Add(this.navigatorSectionBodyControl);

				LoadControl();
				UpdateControl();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			//
			// NavigatorSectionControl
			//
			this.Name = "NavigatorSectionControl";
			this.Size = new System.Drawing.Size(184, 232);
		}

		public virtual NavigatorSection NavigatorSection {
			get { return this.navigatorSection; }
			set {
				// Header and body always receive the same section; assigning the current one again
				// does nothing.
				if (this.navigatorSection != value) {
					this.navigatorSection = value;
					this.navigatorSectionHeaderControl.NavigatorSection = this.navigatorSection;
					this.navigatorSectionBodyControl.NavigatorSection = this.navigatorSection;
				}
			}
		}

		public override void UpdateControl() {
			base.UpdateControl();
			this.navigatorSectionHeaderControl.UpdateControl();
			this.navigatorSectionBodyControl.UpdateControl();
		}

		public virtual void LayoutControl(Graphics graphics, int width) {
			if (this.navigatorSection == null) {
				// A zero size lets the parent stack the next section with no space taken by this
				// one.
				this.Size = Size.Empty;
				return;
			}
			this.navigatorSectionHeaderControl.LayoutControl(graphics, width);
			this.navigatorSectionBodyControl.LayoutControl(graphics, width);
			// Example: a header 20 high and a body 45 high give a section of the given width and a
			// height of 65.
			this.Size = new Size(width, this.navigatorSectionHeaderControl.Height + this.navigatorSectionBodyControl.Height);
		}

		protected override string RootPath {
			get { return "/application/navigatorsectioncontrol"; }
		}

		protected override void LoadControl() {
			base.LoadControl();
		}

		protected override void OnLayout(LayoutEventArgs e) {
			base.OnLayout(e);
			this.navigatorSectionHeaderControl.Location = new Point(0, 0);
			// Placement uses the header's current Bottom, so it reflects the height set by the
			// latest LayoutControl.
			this.navigatorSectionBodyControl.Location = new Point(0, this.navigatorSectionHeaderControl.Bottom);
		}
	}
}
