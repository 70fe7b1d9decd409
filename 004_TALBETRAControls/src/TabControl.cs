/*
 * A tab control built on the Windows Forms one that reports each change of page through
 * SelectionChanged, passing the page that was showing and the page that now shows. The page that
 * loses the selection is noted when the base control deselects it and is handed on when the
 * selected index has changed. The office look settings are kept as given; the tabs themselves
 * are drawn by the base control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TALBETRA.UI.Controls
{
	/// <summary>
	/// Raised after the selected page has changed; oldPage is null when no page was selected.
	/// </summary>
	public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

	/// <summary>
	/// The look of the tabs; Default is the base control's own look.
	/// </summary>
	public enum OfficeStyle
	{
		Default
	}

	/// <summary>
	/// Windows Forms tab control with the page-change event and settings this library's pages use.
	/// </summary>
	public class TabControl : System.Windows.Forms.TabControl
	{
		private bool officeDockSides = false;
		private OfficeStyle officeStyle = OfficeStyle.Default;
		/// <summary>
		/// The page the base control last deselected, held until the index change that follows.
		/// </summary>
		private TabPage deselectedPage = null;

		public event SelectTabHandler SelectionChanged;

		public TabControl()
		{
		}

		/// <summary>
		/// Kept for the office look, which only the designer code sets; the base control's drawing
		/// does not read it.
		/// </summary>
		[DefaultValue(false)]
		public bool OfficeDockSides
		{
			get
			{
				return this.officeDockSides;
			}
			set
			{
				this.officeDockSides = value;
			}
		}

		/// <summary>
		/// Kept like OfficeDockSides; Default leaves the base control's look.
		/// </summary>
		[DefaultValue(OfficeStyle.Default)]
		public OfficeStyle OfficeStyle
		{
			get
			{
				return this.officeStyle;
			}
			set
			{
				this.officeStyle = value;
			}
		}

		/// <summary>
		/// Shows each page's ToolTip when the pointer rests on its tab.
		/// </summary>
		[DefaultValue(false)]
		public bool TextTips
		{
			get
			{
				return this.ShowToolTips;
			}
			set
			{
				this.ShowToolTips = value;
			}
		}

		/// <summary>
		/// The selected page as this library's page type; null when none is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new TabPage SelectedTab
		{
			get
			{
				return base.SelectedTab as TabPage;
			}
			set
			{
				base.SelectedTab = value;
			}
		}

		protected override void OnDeselected(TabControlEventArgs e)
		{
			this.deselectedPage = e.TabPage as TabPage;
			base.OnDeselected(e);
		}

		/// <summary>
		/// Raises SelectionChanged after the base event when the page really changed.
		/// </summary>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			TabPage oldPage = this.deselectedPage;
			TabPage newPage = this.SelectedTab;
			this.deselectedPage = null;

			base.OnSelectedIndexChanged(e);

			if (oldPage != newPage && SelectionChanged != null)
				SelectionChanged(this, oldPage, newPage);
		}
	}
}
