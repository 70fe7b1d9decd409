/*
 * Describes one line in a navigator section: its text, indent depth, enabled, clickable and
 * highlighted states, an arbitrary Tag and the collection that owns it. Enabled, Highlighted and
 * Text raise their change events only when the new value differs from the old one. IndentLevel,
 * Clickable, Tag and Entries are stored without any notification, and Clicked is raised from
 * outside through RaiseClicked.
 */
namespace TALBETRA.Controls
{
	public class NavigatorSectionEntry
	{
		private int indentLevel;
		private bool enabled = true;
		private bool clickable = true;
		private bool highlighted;
		private InternationalString text;
		private object tag;

		public NavigatorSectionEntryCollection entries;

		public event System.EventHandler EnabledChanged;
		public event System.EventHandler HighlightedChanged;
		public event System.EventHandler TextChanged;
		public event System.EventHandler Clicked;

		public NavigatorSectionEntry()
		{
		}

		public int IndentLevel
		{
			get
			{
				return indentLevel;
			}
			set
			{
				indentLevel = value;
			}
		}

		public bool Clickable
		{
			get
			{
				return clickable;
			}
			set
			{
				clickable = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					OnEnabledChanged(System.EventArgs.Empty);
				}
			}
		}

		public bool Highlighted
		{
			get
			{
				return highlighted;
			}
			set
			{
				if (highlighted != value)
				{
					highlighted = value;
					OnHighlightedChanged(System.EventArgs.Empty);
				}
			}
		}

		public NavigatorSectionEntryCollection Entries
		{
			get
			{
				return entries;
			}
			set
			{
				entries = value;
			}
		}

		public InternationalString Text
		{
			get
			{
				return text;
			}
			set
			{
				// The comparison is by reference, not by contents, so assigning a different
				// InternationalString instance with the same text still raises TextChanged, while
				// reassigning the same instance does not.
				if ((object) text != (object) value)
				{
					text = value;
					OnTextChanged(System.EventArgs.Empty);
				}
			}
		}

		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// The owning control raises Clicked through this method, because C# only lets the
		/// declaring class invoke an event.
		/// </summary>
		public void RaiseClicked(System.EventArgs e)
		{
			OnClicked(e);
		}

		protected virtual void OnEnabledChanged(System.EventArgs e)
		{
			if (EnabledChanged != null)
				EnabledChanged(this, e);
		}

		protected virtual void OnHighlightedChanged(System.EventArgs e)
		{
			if (HighlightedChanged != null)
				HighlightedChanged(this, e);
		}

		protected virtual void OnTextChanged(System.EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(this, e);
		}

		protected virtual void OnClicked(System.EventArgs e)
		{
			if (Clicked != null)
				Clicked(this, e);
		}
	}
}
