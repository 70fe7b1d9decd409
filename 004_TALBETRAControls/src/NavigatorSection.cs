/*
 * Holds a navigator section's title, name and entry collection, and raises a change event for each
 * so that controls showing the section can refresh.
 */
using System;

namespace TALBETRA.Controls {
	/// <summary>
	/// Summary description for NavigatorSection.
	/// </summary>
	public class NavigatorSection {
		private InternationalString title = InternationalString.Empty ;
		private string name           = String.Empty ;
		private NavigatorSectionEntryCollection entries = new NavigatorSectionEntryCollection() ;

		public event EventHandler TitleChanged;

		public event EventHandler NameChanged;

		public event EventHandler EntriesChanged;

		public NavigatorSection() {
			this.entries = new NavigatorSectionEntryCollection() ;
			this.entries.Changed += new EventHandler(entries_Changed);
		}

		public InternationalString Title {
			get { return this.title; }
			set {
				// Events fire only when the new value differs by !=, so assigning the same value
				// again raises nothing.
				if (this.title != value) {
					this.title = value;
					OnTitleChanged(EventArgs.Empty);
				}
			}
		}

		public string Name {
			get { return this.name; }
			set {
				if (this.name != value) {
					this.name = value;
					OnNameChanged(EventArgs.Empty);
				}
			}
		}

		public NavigatorSectionEntryCollection Entries {
			get { return this.entries; }
		}

		protected virtual void OnTitleChanged(EventArgs e) {
			if (TitleChanged != null) {
				TitleChanged(this, e);
			}
		}

		protected virtual void OnNameChanged(EventArgs e) {
			if (NameChanged != null) {
				NameChanged(this, e);
			}
		}

		protected virtual void OnEntriesChanged(EventArgs e) {
			if (EntriesChanged != null) {
				EntriesChanged(this, e);
			}
		}

		/// <summary>
		/// Forwards the collection's Changed event with this section as sender, so listeners can
		/// subscribe to the section alone without tracking the collection instance.
		/// </summary>
		private void entries_Changed(Object sender, EventArgs e) {
			OnEntriesChanged(EventArgs.Empty);
		}
	}
}
